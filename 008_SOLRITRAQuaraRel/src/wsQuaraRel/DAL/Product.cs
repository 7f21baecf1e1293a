/*
 * Product lookups for collection, inventory counting, lot receipt, damage checks, label printing
 * and storage zones, each built as SQL text from the parameter values, run through
 * common.ExecuteDataSet and returned as a DataSet or a decimal. An instance holds campaign state:
 * Custo_Campanha fills CustoCampanha, DtIni_Campanha and DtFim_Campanha from a stored procedure,
 * and detProdutos calls it before building its SELECT because the price columns depend on
 * CustoCampanha. detProdutos first resolves the scanned code through ValidaEAN. GetProductInvent
 * and VerificaProdutosAvaria start from a detProdutos row produced on a separate Product instance.
 * Error handling differs by method: some log the error and return an empty DataSet or blank value,
 * others log it and throw again.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;

using SOLRITRA.QuaraRel.wsQuaraRel;
using QuaraRel.Core.EAN.Model;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
       /// <summary>
        /// Class responsible by the Products persistence.
	    /// Classe responsável pela persistência dos Produtos.
        /// </summary>
    public  class Product
    {
        /// <summary>
        /// Campaign price written only by Custo_Campanha and read by detProdutos when it builds its
        /// SELECT; a value above zero switches the price columns to the campaign values.
        /// Custo_Campanha sets it on every call, to the procedure's output or to 0 on any error.
        /// </summary>
        public decimal CustoCampanha = 0;
        /// <summary>
        /// Campaign start value from the procedure's P_DAT_INI_OFT output, inserted unchanged into
        /// rmsto_date(...) in detProdutos' SQL; 0 after a failed Custo_Campanha call.
        /// </summary>
        public decimal DtIni_Campanha = 0;
        /// <summary>
        /// Campaign end value from P_DAT_FIM_OFT, handled the same way as DtIni_Campanha.
        /// </summary>
        public decimal DtFim_Campanha = 0;

        public Product()
	    {
	    }
	
        /// <summary>
        /// Method Responsible by the products, loads lot, stock and collect.
		/// Método responsável por devolver os produtos, carrega lote, estoque e coleta.
        /// <param name="CodigoItem">
        /// CodigoItem
		/// Código do Item
        /// </param>
        /// <returns>
        /// Dataset
		/// Dataset
        /// </returns>
        /// </summary>
        public decimal GetProduct(decimal pCodigoItem)
        {
            common.WriteSystemLog("Product", "GetProduct", "GetProduct",
                    "INICIO: pCodigoItem: " + pCodigoItem + ";");

            // The query matches the code as an EAN and, for short codes, also as item code plus
            // check digit; the result is the first column of the first row returned, or 0 when
            // nothing matches.
            string lSql		= String.Empty;
            decimal CodigoEAN	= 0;
			
            // An EAN hit yields ean_cod_pro_alt, the alternate product code stored for that EAN.
            lSql += " select ean_cod_pro_alt AS cod_item from aa3ccean ";
			lSql += " where ean_cod_ean = " + pCodigoItem.ToString();			
			
            // Codes of at most 8 characters may also be internal item codes. For example 1234567
            // (7 characters) adds a UNION branch built from common.GetCode and common.GetDigit of
            // that value. A 13-digit value such as 7891234567890 is matched only as an EAN.
            if(pCodigoItem.ToString().Length <= 8)
            {
				// UNION removes duplicate rows, so a code found by both branches gives one row.
				// When both branches return different rows, the SQL sets no order and row 0 is
				// whichever the database returns first.
				lSql += " union ";
				lSql += " SELECT to_number(git_cod_item||git_digito) AS cod_item FROM aa3citem ";
				lSql += " WHERE git_cod_item = " + common.GetCode(pCodigoItem).ToString();
				lSql += " and git_digito = " + common.GetDigit(pCodigoItem).ToString();
            }

            common.WriteSystemLog("Product", "GetProduct", "Conteudo Select",
                    "lSql: "+lSql);

            DataSet lDataSet =  common.ExecuteDataSet(lSql);

            common.WriteSystemLog("Product", "GetProduct", "Conteudo Select",
                    "Resultado: " + lDataSet.Tables[0].Rows.Count.ToString() + ";");

            // No match leaves CodigoEAN at 0, which is the value callers receive for an unknown
            // code.
            if (lDataSet.Tables[0].Rows.Count > 0)
                CodigoEAN= Convert.ToDecimal(lDataSet.Tables[0].Rows[0][0]);				
				

			common.WriteSystemLog("Product", "GetProduct", "GetProduct",
				"FIM: "+CodigoEAN+";");			
						
			return CodigoEAN;
		}
		
		/// <summary>
        /// Method Responsible by the products list.
		/// Método responsável por devolver a lista de produtos.
        /// <param name="Lot">
        /// Publication number
		/// Número do Lote
        /// </param>
        /// <param name="Store">
        /// Filial
		/// Número da Filial
        /// </param>
        /// <param name="supplier">
        /// Supplier  code
		/// código do Fornecedor
        /// </param>
        /// <param name="Date">
        /// Date
		/// Data
        /// </param>
        /// <param name="purchaser">
        /// Purchaser
		/// Código do Comprador
        /// </param>
        /// <returns>
        /// Attributes relating to goods required for collection.
		/// Atributos dos produtos necessários para coleta.
        /// </returns>
        /// </summary>
		public DataSet GetProductList(decimal lot, decimal Store, decimal supplier, decimal date, int purchaser) 
		{	
			
			//retorna todos os registros
			return GetSavedProduct(lot, Store, supplier, date, purchaser, -1);
		}
		
		/// <summary>
        /// Method Responsible by the products list.
		/// Método responsável por devolver a lista de produtos coletados.        
        /// <param name="Lot">
        /// Publication number
		/// Número da Publicação        
        /// </param>
        /// <param name="Store">
        /// Filial
		/// Número da Filial        
        /// </param>
        /// <param name="supplier">
        /// Supplier
		/// Código do Fornecedor        
        /// </param>
        /// <param name="Date">
        /// Date
		/// Data
        /// </param>
        /// <param name="purchaser">
        /// Purchaser
		/// Código do Comprador        
        /// </param>
        /// <returns>
        /// Attributes about products needed to collect
		/// Atributos dos produtos necessários para coleta.        
        /// </returns>
        /// </summary>
		public DataSet GetSavedProduct(decimal pLote, decimal pStore, decimal pFornecedor, 
			decimal pData, int pCodigoComprador, decimal pCodigoItem)
		{
		    // GetProductList calls this method with pCodigoItem = -1, which skips the item filter
		    // further down.
		    common.WriteSystemLog("Product", "GetSavedProduct", "GetSavedProduct", 
                    "INICIO: " +
				pLote + "; " + pStore + "; " + pFornecedor + "; " +
                pData + "; " + pCodigoComprador + ";");

			StringBuilder lSql = new StringBuilder();
			// Created empty so the method still returns a DataSet when the query throws. That
			// DataSet has no tables, so callers that read Tables[0] after a failure get an
			// exception.
			DataSet lDataSet = new DataSet();
			try
			{
				// Column aliases (EAN, QTD, ESTOQUE, CUSTO, COD_PROD and so on) are the names
				// callers read. ALTERACAO is the constant 1 on every row.
				lSql.Append("SELECT MOV_EAN AS EAN, ");
				lSql.Append("MOV_DESCRICAO AS DESCRICAO, ");
				lSql.Append("MOV_QUANTIDADE AS QTD, ");
                lSql.Append("MOV_EST_ATUAL AS ESTOQUE, ");
				lSql.Append("MOV_CUSFOR AS CUSTO, ");
				lSql.Append("MOV_BONIFIC AS BONIFIC, ");
				lSql.Append("MOV_BONIF AS DESCONTO, ");
				lSql.Append("MOV_COD_ITEM||DAC(MOV_COD_ITEM) AS COD_PROD, ");
				lSql.Append("MOV_BASE_FOR AS EMBALAGEM, ");
                lSql.Append("GIT_REFERENCIA AS REF, ");
				lSql.Append("1 AS ALTERACAO, ");
                lSql.Append("MOV_LOTE AS LOTE, MOV_SIS_ABAST, MOV_CRED_PRES, MOV_VENDA, MOV_CND_PGT, GET_SAI_MEDIA_UN, GET_QTD_PEND ");
				// The three tables are joined in the WHERE clause: movement to item on
				// MOV_COD_ITEM = GIT_COD_ITEM, and stock to item on GET_COD_PRODUTO equal to item
				// code concatenated with digit.
				lSql.Append("FROM AG4SPEDL, AA3CITEM, AA2CESTQ ");
				lSql.Append("WHERE MOV_COD_FOR = " + pFornecedor.ToString() + " ");
				// A lot of 0 or below adds no lot filter, so every lot for this supplier, store,
				// buyer and date is returned.
				if (pLote > 0)
					lSql.Append("AND MOV_LOTE\t= " + pLote.ToString() + " ");
				
                lSql.Append("AND GET_COD_PRODUTO = GIT_COD_ITEM || GIT_DIGITO ");
				// The store filter uses common.GetCode(pStore), while the stock location below is
				// rebuilt from MOV_FILIAL_P and DAC(MOV_FILIAL_P), so both refer to the same
				// store.
				lSql.Append("AND MOV_FILIAL_P = " + common.GetCode(pStore) + " ");
                
                //Busca o estoque apenas na loja onde fez a coleta.
                lSql.Append("AND GET_COD_LOCAL = MOV_FILIAL_P || DAC(MOV_FILIAL_P) ");

				// Only movements dated today are listed; the date literal is produced by the
				// common date helper from DateTime.Today.
				lSql.Append("AND MOV_DATA = " + common.GetSOLRITRADate(System.DateTime.Today) + " ");
				lSql.Append("AND MOV_ALTFOR_LOTE < 0 ");
				lSql.Append("AND MOV_COMPRADOR = " + pCodigoComprador.ToString() + " ");
				lSql.Append("AND MOV_COD_ITEM = GIT_COD_ITEM ");

				// -1 means all items. Above 8 characters the value is matched as an EAN only.
				// Otherwise, for example 12345, it matches either MOV_COD_ITEM = GetCode(12345) or
				// MOV_EAN = 12345. The parentheses keep that OR from overriding the earlier AND
				// conditions.
				if (pCodigoItem > -1)
				{
					if (pCodigoItem.ToString().Length > 8)
						lSql.Append("AND MOV_EAN = " + pCodigoItem.ToString() + " ");
					else
					{
						lSql.Append("AND (MOV_COD_ITEM = " + common.GetCode(pCodigoItem).ToString() + " ");
						lSql.Append("OR MOV_EAN = " + pCodigoItem.ToString() + " )");
					}

				}
				lDataSet = common.ExecuteDataSet(lSql.ToString());
			}
			catch (Exception ex)
			{				
				// The error is logged and not rethrown; the caller receives the empty DataSet
				// created above.
				common.WriteSystemLog("Product", "GetSavedProduct", "ERRO ***", ex.Message + ";");
			}

			common.WriteSystemLog("Product", "GetSavedProduct", "GetSavedProduct",
                    "FIM");	
			
			return lDataSet;
		}

		/// <summary>
		/// Returns inventory rows for one item in one store. It first tries the rows that already
		/// have a count record; if there are none, it returns the item and inventory data alone
		/// with zero quantities. Errors are logged and thrown again as a new Exception that carries
		/// only the message.
		/// </summary>
		public DataSet ValidaProductInvent(decimal pNumInventario, decimal pCodigoItem, decimal pStore)
		{
			common.WriteSystemLog("Product", "ValidaProductInvent", "ValidaProductInvent",
                    "INICIO: " +	
				pNumInventario + "; " + pCodigoItem + "; " + pStore + ";");

			StringBuilder lSql = new StringBuilder();
			DataSet lDataSet = new DataSet();
			try
			{
				// DISTINCT applies to the whole selected row, not only to the EAN column.
				lSql.Append("SELECT DISTINCT(GIT_CODIGO_EAN13) AS EAN, ");
				lSql.Append("GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, ");
				lSql.Append("GIT_REFERENCIA, GIT_DESCRICAO, ");
				lSql.Append("GIT_TPO_EMB_FOR, GIT_EMB_FOR,");
				lSql.Append("0 AS INV_QTDEUN, 0 AS INV_QTDEMB, ");
				// NVL makes a missing load value 1, the same value the fallback query below puts
				// in INV_DATACARGA.
				lSql.Append("'TRUE' AS ALTERACAO, INV_USUARIO AS USUARIO, NVL(INV_DATACARGA,1) AS INV_DATACARGA ");
				lSql.Append("FROM AA3CITEM, AG5ITINV, AG2WCINV ");
				// AG2WCINV rows are tied to the inventory item by number, product, count and
				// store, so only count records for this exact item and count appear.
				lSql.Append("WHERE ITV_NUM_INVENT = " + pNumInventario + " ");	
				lSql.Append("AND ITV_ITEM = " + pCodigoItem + " ");
				lSql.Append("AND ITV_LOJA = " + pStore + " ");
				lSql.Append("AND ITV_ITEM = GIT_COD_ITEM ");
				lSql.Append("AND ITV_DIGITO = GIT_DIGITO ");
				lSql.Append("AND INV_NUMERO = ITV_NUM_INVENT ");
				lSql.Append("AND INV_CODPROD = ITV_ITEM ");
				lSql.Append("AND INV_CONTAGEM = ITV_CONTAGEM ");
				lSql.Append("AND ITV_LOJA = INV_LOJA ");
				lSql.Append("ORDER BY INV_DATACARGA");
				lDataSet = common.ExecuteDataSet(lSql.ToString());

				// No count records yet: the builder and DataSet are reset and a second query runs
				// without AG2WCINV. It supplies a blank user and 1 as INV_DATACARGA, so the result
				// has the same columns as the first query.
				if (lDataSet.Tables[0].Rows.Count <= 0)
				{
					lDataSet.Clear();
					// Remove(0, Length) empties the builder so the second statement does not get
					// appended to the first.
					lSql.Remove(0, lSql.Length);
					lSql.Append("SELECT GIT_CODIGO_EAN13 AS EAN, GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, ");
					lSql.Append("GIT_REFERENCIA, GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, ");
					lSql.Append("0 AS INV_QTDEUN, 0 AS INV_QTDEMB, 'TRUE' AS ALTERACAO, ");
					lSql.Append("'' AS USUARIO, 1 AS INV_DATACARGA ");
					lSql.Append("FROM AA3CITEM, AG5ITINV ");
					lSql.Append("WHERE ITV_NUM_INVENT = " + pNumInventario + " ");	
					lSql.Append("AND ITV_ITEM = " + pCodigoItem + " ");
					lSql.Append("AND ITV_LOJA = " + pStore + " ");
					lSql.Append("AND ITV_ITEM = GIT_COD_ITEM ");
					lSql.Append("AND ITV_DIGITO = GIT_DIGITO");
					lDataSet = common.ExecuteDataSet(lSql.ToString());
				}
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Product", "ValidaProductInvent", "ValidaProductInvent",
                    "ERRO*** " + ex.Message + ";");
				throw new Exception(ex.Message);
			}
			
			common.WriteSystemLog("Product", "ValidaProductInvent", "ValidaProductInvent",
                    "FIM");
			
			return lDataSet;
		}

		/// <summary>
        /// Method Responsible by the product lists on inventory.
		/// Método responsável por devolver a lista de produtos em inventário.
        /// <param name="Lot">
        /// Número do Inventário
		/// Número do Inventário
        /// </param>
        /// <param name="Store">
        /// CodigoItem
		/// Código do Item
        /// </param>
        /// <param name="supplier">
        /// user
		/// usuário
        /// </param>
        /// <returns>
        /// Attributes relating to products required for collection.inventory
		/// Atributos dos produtos necessários para coleta.inventário
        /// </returns>
        /// </summary>
		public DataSet GetProductInvent(decimal pNumInventario, decimal pCodigoItem, string pSystemUser, decimal pStore)
		{
			// Returns the inventory rows for the user, store and inventory number, narrowed to one
			// product when pCodigoItem is above zero. The store value itself is not included in
			// the log text.
			common.WriteSystemLog("Product", "GetProductInvent", "GetProductInvent",
                    "INICIO: pNumInventario:" + pNumInventario + "; pCodigoItem:" + pCodigoItem + "; pStore:;");
			try
			{			
				string lSql = string.Empty;
				DataSet lDataSet = new DataSet();
				DataSet lReturnDataSet;
                EANProdPesado lEAN = null;
				
				#region Adicionado para receber o valor do codigo do produto caso o mesmo
                // A code that EANProdPesado accepts is replaced by the Code that EANProdPesado
                // derives from it, using the client prefix from common.BuscaSiglaCliente. Every
                // later step works with that code.
                if (EANProdPesado.IsValid(pCodigoItem.ToString()))
				{			
					lEAN = new EANProdPesado(pCodigoItem.ToString(), common.BuscaSiglaCliente());	
					pCodigoItem = lEAN.Code;				
				}
				
				// The product is resolved on a new Product, so campaign fields set by detProdutos
				// land on that instance and not on this one. When pCodigoItem is 0 or below,
				// lDataSet stays an empty DataSet with no tables.
				if (pCodigoItem > 0)
				{
					Product prod = new Product();					
					lDataSet = prod.detProdutos(pCodigoItem, pStore);
					
					if (lDataSet.Tables[0].Rows.Count == 0)
						throw new Exception("Produto não cadastrado ou EAN inválido." + common.tagFimMsg);
				}
				#endregion
				
				// First half of the UNION: the LEFT JOIN conditions live in ON, so inv_numero IS
				// NULL keeps inventory items with no matching open count (itv_aceite = 0,
				// inv_datacarga = 0, this store). NVL turns their summed quantities into 0.
				lSql = " SELECT nvl(INV_DATACARGA,0) as INV_DATACARGA, GIT_CODIGO_EAN13 AS EAN, GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, git_referencia, "; 
				lSql += " GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, NVL(SUM(INV_QTDEUN),0) AS INV_QTDEUN, NVL(SUM(INV_QTDEMB),0) AS INV_QTDEMB, 'TRUE' AS ALTERACAO, nvl(ITV_DIGITADO,0) ITV_DIGITADO, nvl(ITV_CONTAGEM,0) ITV_CONTAGEM, nvl(trim(INV_USUARIO),' ') USUARIO, INV_LOJA ";
				lSql += " FROM AG5ITINV LEFT JOIN AG2WCINV ON (INV_NUMERO = itv_num_invent ";
				lSql += " AND INV_CODPROD = itv_item  AND inv_contagem = itv_contagem  AND  itv_aceite = 0 and inv_datacarga = 0 AND INV_LOJA = " + pStore.ToString() + "), AA3CITEM ";
				lSql += " WHERE ITV_NUM_INVENT = " + pNumInventario.ToString();
				lSql += " AND ITV_LOJA = " + pStore.ToString();
				lSql += " AND GIT_COD_ITEM = itv_item";
				lSql += " AND inv_numero is null";

				
				if (pCodigoItem > 0)
				{
					// The product filter uses COD_ITEM from the detProdutos row and not the raw
					// input. That row's code is split into code and digit through common.GetCode
					// and common.GetDigit.
					lSql += " AND inv_codprod = " + common.GetCode(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
					lSql += " AND inv_digprod = " + common.GetDigit(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
				}

				// The GROUP BY lists every non-aggregated column, so SUM adds up all count rows
				// for the same item, count, user and load value.
				lSql += " GROUP BY INV_DATACARGA, GIT_CODIGO_EAN13, GIT_COD_ITEM || GIT_DIGITO, ";
				lSql += " git_referencia,  GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, ITV_DIGITADO, ITV_CONTAGEM, INV_USUARIO, INV_LOJA ";
				lSql += " UNION ";
				// Second half: items that do have matching count records, limited to the
				// requesting user. Here the sums are not wrapped in NVL.
				lSql += " SELECT nvl(INV_DATACARGA,0) as INV_DATACARGA, GIT_CODIGO_EAN13 AS EAN, GIT_COD_ITEM || GIT_DIGITO AS COD_ITEM, git_referencia, "; 
				lSql += " GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, SUM(INV_QTDEUN) AS INV_QTDEUN, SUM(INV_QTDEMB) AS INV_QTDEMB, 'TRUE' AS ALTERACAO, nvl(ITV_DIGITADO,0) ITV_DIGITADO, nvl(ITV_CONTAGEM,0) ITV_CONTAGEM, trim(INV_USUARIO) USUARIO, INV_LOJA ";
				lSql += " FROM AG5ITINV LEFT JOIN AG2WCINV ON (INV_NUMERO   = itv_num_invent ";
				lSql += " AND  INV_CODPROD  = itv_item  AND inv_contagem = itv_contagem  AND  itv_aceite = 0 and inv_datacarga = 0 AND INV_LOJA = " + pStore.ToString() + "), AA3CITEM ";
				lSql += " WHERE ITV_NUM_INVENT      = " + pNumInventario.ToString();
				lSql += " AND ITV_LOJA        = " + pStore.ToString();
				lSql += " AND GIT_COD_ITEM    = itv_item";
				lSql += " AND inv_numero is not null";

				// The user name is uppercased and each single quote is doubled. This makes it
				// match the trimmed INV_USUARIO and keeps a name such as O'NEIL a single string
				// literal.
				lSql += " and trim(INV_USUARIO) = '" + pSystemUser.ToUpper().Replace("'", "''") + "'";

				if (pCodigoItem > 0)
				{
					lSql += " AND inv_codprod = " + common.GetCode(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
					lSql += " AND inv_digprod = " + common.GetDigit(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
				}
			
				lSql += " GROUP BY INV_DATACARGA, GIT_CODIGO_EAN13, GIT_COD_ITEM || GIT_DIGITO, ";
				lSql += " git_referencia, GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, ITV_DIGITADO, ITV_CONTAGEM, INV_USUARIO, INV_LOJA ";							
				
				lReturnDataSet = common.ExecuteDataSet(lSql);

				// Only for a specific product that returns exactly one row whose INV_DATACARGA
				// text is not "0". In that case the stored procedure runs and the detProdutos row
				// is returned marked as changed instead of the query result.
				if (pCodigoItem > 0)
				{
					if (lReturnDataSet.Tables[0].Rows.Count == 1)
					{
						if (lReturnDataSet.Tables[0].Rows[0]["INV_DATACARGA"].ToString() != "0")
						{
						    common.WriteSystemLog("Product", "GetProductInvent", "Conteudo DataSet" ,
												   "lDataSet.Tables[0].Rows[0][INV_DATACARGA]" + lReturnDataSet.Tables[0].Rows[0]["INV_DATACARGA"].ToString() + ";");
						
							// The connection is opened before the inner try; if Open throws, the
							// outer catch logs and rethrows. Once it is open, the finally block
							// disposes the command and closes the connection.
							OleDbConnection lOleDbconn = new OleDbConnection(common.ConnectionString());
							
							OleDbCommand SqlQuery = new OleDbCommand();
                    
							lOleDbconn.Open();
							try
							{
					
							SqlQuery.Connection = lOleDbconn;
							SqlQuery.CommandType = CommandType.StoredProcedure;
					
							// OleDb binds stored procedure parameters by position, not by name.
							// The order of these four Add calls must match the procedure's
							// parameter order.
							SqlQuery.Parameters.Add("pNroInvent", OleDbType.Numeric);
							SqlQuery.Parameters.Add("pFilial", OleDbType.Numeric);
							SqlQuery.Parameters.Add("pProduto", OleDbType.Numeric);
							SqlQuery.Parameters.Add("pUsuario", OleDbType.VarChar);

                            // ProdCod is written only to the log; the same value is computed again
                            // for pProduto below.
                            decimal ProdCod = common.GetCode(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
                            common.WriteSystemLog("Product", "GetProductInvent", "Conteudo DataSet Produto",
                                                   "COD_ITEM:" + ProdCod + ";");
							SqlQuery.Parameters["pNroInvent"].Value = pNumInventario;
							// The store is passed through common.GetCode here, while the SQL above
							// compared INV_LOJA and ITV_LOJA against pStore unchanged.
							SqlQuery.Parameters["pFilial"].Value = common.GetCode(pStore);
							SqlQuery.Parameters["pProduto"].Value = common.GetCode(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString()));
							SqlQuery.Parameters["pUsuario"].Value = pSystemUser;

							SqlQuery.CommandType = CommandType.StoredProcedure;
							SqlQuery.CommandText = "PC_COLETA_INVENT.proc_zera_lancamento_anterior";

							SqlQuery.ExecuteNonQuery();									
					
							}
							finally
							{
							SqlQuery.Dispose();
							lOleDbconn.Close();
							}
							// detProdutos returns ALTERACAO as 'FALSE'; this path flips it to
							// "TRUE" on the row handed back.
							lDataSet.Tables[0].Rows[0]["ALTERACAO"] = "TRUE";							
							return lDataSet;
						}
					}
				}
			    
                common.WriteSystemLog("Product", "GetProductInvent", "GetProductInvent",
                        "FIM");
				
				// A specific product with no inventory rows falls back to ValidaProductInvent. If
				// that also returns nothing, the detProdutos row is returned with ALTERACAO
				// "FALSE". For example, an item absent from this inventory comes back as its
				// master data with zero quantities.
				if ((lReturnDataSet.Tables[0].Rows.Count <= 0) && (pCodigoItem != 0))
                {
                    lReturnDataSet = ValidaProductInvent(pNumInventario, common.GetCode(System.Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["COD_ITEM"].ToString())), pStore);

                    // Any row from the fallback is returned as it is; only an empty fallback
                    // reaches the detProdutos row below.
                    if (!((lReturnDataSet.Tables[0].Rows.Count <= 0) && (pCodigoItem != 0)))
                    {
                        return lReturnDataSet;
                    }
                    
                    lDataSet.Tables[0].Rows[0]["ALTERACAO"] = "FALSE";
                    return lDataSet;
				}
				
				return lReturnDataSet;
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Product", "GetProductInvent", "GetProductInvent",
                    "ERRO*** " + ex.Message);
				// Rethrown as a new Exception with only the message, so callers see the text but
				// not the original exception type.
				throw new Exception(ex.Message);
			}
		}

        /// <summary>
        /// Method Responsible by the product lists on lot receive.
		/// Método responsável por devolver a lista de produtos no recebimento do lote.
        /// <param name="pLote">
        /// Number of lot
		/// Número do lote
        /// </param>
        /// <returns>
        /// xml
		/// Lista de produtos
        /// </returns>
        /// </summary>
	    public DataSet GetProductLote(decimal pLote)
		{
		    common.WriteSystemLog("Product", "GetProductLote", "GetProductLote",
                    "INICIO: " +
				pLote + ";");
			// Lists the received items of one lot, joined to the item master on code and digit.
			// RIT_DT_VALID is converted by the database date function and formatted as DD/MM/YY
			// text.
			StringBuilder lSql = new StringBuilder();
			DataSet lDataSet = new DataSet();
			
			try
			{
				lSql.Append("SELECT GIT_PERECIVEL, ");
				lSql.Append("(RIT_COD_PROD || RIT_DIG_PROD) COD_PRODUTO, ");
				lSql.Append("RIT_COD_EAN, RIT_TIP_PRO, RIT_DESCRICAO, ");
				lSql.Append("RIT_QTD_REC, RIT_CUS_REC, RIT_PRC_DSC_1, ");
				lSql.Append("TO_CHAR(SOLRITRA7TO_DATE(RIT_DT_VALID),'DD/MM/YY') RIT_DT_VALID, ");
				lSql.Append("GIT_EMB_FOR, GIT_TPO_EMB_FOR ");
				lSql.Append("FROM AG2RECDT, AA3CITEM ");
				lSql.Append("WHERE RIT_COD_ATIV = " + pLote.ToString() + " ");
				lSql.Append("AND GIT_COD_ITEM = RIT_COD_PROD ");
				lSql.Append("AND GIT_DIGITO = RIT_DIG_PROD ");

                lDataSet = common.ExecuteDataSet(lSql.ToString());
			}
			catch (Exception ex)
			{
				// Errors are only logged; the returned DataSet is then empty and has no tables.
				common.WriteSystemLog("Product", "GetProductLote", "ERRO ***", ex.Message + ";");
			}

			common.WriteSystemLog("Product", "GetProductLote", "GetProductLote",
                    "FIM");
			
			return lDataSet;
        }

        /// <summary>
        /// Method Responsible by verify if produtos comes with avaria.
		/// Método responsável por verificar se o produto é devolvido com avaria.
        /// <param name="pLote">
        /// Number of lot
		/// Número do lote        
        /// </param>
		/// <returns>
        /// XML
		/// Informações do produto
        /// </returns>
        /// </summary>
	    public DataSet VerificaProdutosAvaria(decimal pLote, decimal pEan, decimal pStore)
		{
		    // Resolves the scanned code through detProdutos, which throws for an unknown item. It
		    // then looks for the product in the lot, first with its damage quantity and, when that
		    // finds nothing, without damage.
		    common.WriteSystemLog("Product", "VerificaProdutosAvaria", "VerificaProdutosAvaria",
                    "INICIO: pLote:" + pLote + "; pEan:" + pEan + "; pStore:" + pStore + ";");
				
			string lSql	= string.Empty;
			
			// A separate instance keeps detProdutos' campaign fields off this object.
			Product Prod = new Product();
			DataSet lDataSet = Prod.detProdutos(pEan, pStore);
		
			if (lDataSet.Tables[0].Rows.Count == 0)
			{
				common.WriteSystemLog("Product", "VerificaProdutosAvaria", "VerificaProdutosAvaria", 
						"ERRO*** Produto não cadastrado");
				throw new Exception("Produto não cadastrado");
			}

			lSql += " SELECT rcp_dt_ativ,  ";
			lSql += " RIT_COD_PROD, RIT_DESCRICAO, RIT_TIP_PRO, vav_qtd_ava ";
			lSql += " FROM ag2recdt, ag2reccp, ag2veiav ";
			// The damage table is keyed by vehicle, built as the lot number left-padded with zeros
			// to 7 characters: lot 1234 gives '0001234'.
			lSql += " WHERE RIT_COD_ATIV =  " + pLote.ToString();
			lSql += " and rit_cod_ativ = rcp_cod_ativ ";
			// The EAN used is GIT_CODIGO_EAN13 from the detProdutos row, not pEan as scanned.
			lSql += " and vav_cod_ean = " + lDataSet.Tables[0].Rows[0]["EAN"].ToString();
			lSql += " and vav_veiculo = lpad('" + pLote + "',7,'0')";
			lSql += " and RIT_COD_EAN =  " + "vav_cod_ean";

			common.WriteSystemLog("Product", "VerificaProdutosAvaria", "Conteudo Select", 
                    "lSql: "+lSql);
					
			DataSet lDataSet_com_avaria = common.ExecuteDataSet(lSql);
			
			common.WriteSystemLog("Product", "VerificaProdutosAvaria", "Resultado", 
                    "lDataSet_com_avaria.Tables[0].Rows.Count:" + lDataSet_com_avaria.Tables[0].Rows.Count.ToString() + ";");
		
			// No damage record: the same lot and EAN are queried again with 0 as vav_qtd_ava, so
			// both outcomes have the same columns.
			if (lDataSet_com_avaria.Tables[0].Rows.Count == 0)
			{
				lSql = "";
				lSql += " SELECT rcp_dt_ativ,  ";
				lSql += " RIT_COD_PROD, RIT_DESCRICAO, RIT_TIP_PRO, 0 vav_qtd_ava ";
				lSql += " FROM ag2recdt, ag2reccp ";
				lSql += " WHERE RIT_COD_ATIV =  " + pLote.ToString();
				lSql += " and RIT_COD_EAN =  " + lDataSet.Tables[0].Rows[0]["EAN"].ToString();
				lSql += " and rit_cod_ativ = rcp_cod_ativ ";

				common.WriteSystemLog("Product", "VerificaProdutosAvaria", "Conteudo Select II", 
                    "lSql: "+lSql + ";");
					
			    DataSet lDataSet_sem_avaria = common.ExecuteDataSet(lSql);

				// The product is not in the lot at all, so an exception is thrown instead of
				// returning an empty set.
				if (lDataSet_sem_avaria.Tables[0].Rows.Count == 0)
				{
					common.WriteSystemLog("Product", "VerificaProdutosAvaria", "VerificaProdutosAvaria", 
						"ERRO*** Produto nao encontrado no lote");
					throw new Exception("Produto nao encontrado no lote");
				}
			
				common.WriteSystemLog("Product", "VerificaProdutosAvaria", "VerificaProdutosAvaria", 
						"FIM: Retorno produto sem avaria");
				return lDataSet_sem_avaria;
			}
			else
			{
				common.WriteSystemLog("Product", "VerificaProdutosAvaria", "VerificaProdutosAvaria", 
						"FIM: Retorno produto com avaria");
				return lDataSet_com_avaria;
			}				
		}
		
        /// <summary>
        /// Method Responsible by Validate the produto's EAN
		/// Método responsável por validar o EAN do produto.
        /// <param name="pEan">
        /// bar code
		/// código de barras
        /// </param>
        /// </summary>
		public decimal ValidaEAN(decimal pEan)
		{
			common.WriteSystemLog("Product", "ValidaEAN", "ValidaEAN", 
					"INICIO pEan: " + pEan);

			// Returns the item's GIT_CODIGO_EAN13 for a code that matches either an EAN or an
			// alternate product code. When nothing matches, it returns the Code of a valid
			// weighed-product EAN, or else 0.
			string lSql= string.Empty;
			decimal lCodigoEAN=0;
            EANProdPesado lEAN = null;

			try
			{			
			    lSql = "select distinct ean_cod_pro_alt, git_codigo_ean13 from aa3ccean, aa3citem where (ean_cod_ean =" + pEan.ToString();
			    lSql = lSql + " or ean_cod_pro_alt = " + pEan.ToString();
			    // trunc(ean_cod_pro_alt/10) drops the last digit of the alternate code to get the
			    // item code: 123456 matches git_cod_item 12345.
			    lSql += ") and trunc(ean_cod_pro_alt/10) = git_cod_item";
					
			    DataSet lDataSet = common.ExecuteDataSet(lSql);

                // The weighed-product path applies only when the table lookup finds nothing, so a
                // code that is registered wins over decoding it.
                if ((lDataSet.Tables[0].Rows.Count <= 0) && (EANProdPesado.IsValid(pEan.ToString())))
                {
                    lEAN = new EANProdPesado(pEan.ToString(), common.BuscaSiglaCliente());
                    lCodigoEAN = lEAN.Code;

                    common.WriteSystemLog("Product", "ValidaEAN", "ValidaEAN",
                                          "FIM: " + lCodigoEAN + ";");

                    return lCodigoEAN;			
                }
                
                // Several rows can match, for example the same value as both an EAN and an
                // alternate code; the first row's EAN13 is used.
                if (lDataSet.Tables[0].Rows.Count <= 0)
                    lCodigoEAN = 0;
                else
				    lCodigoEAN= Convert.ToDecimal(lDataSet.Tables[0].Rows[0]["git_codigo_ean13"].ToString()); 
			
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Product", "ValidaEAN", "ValidaEAN", 
						"ERRO*** " + ex.Message + ";");
				// Any failure, including conversion of the EAN13 text, is logged and replaced by
				// the exception that common.RaiseException builds.
				throw common.RaiseException("http://localhost/wsProduct", "Product",
					"Erro ao validar produto");
			}
            common.WriteSystemLog("Product", "ValidaEAN", "ValidaEAN",
                    "FIM: " + lCodigoEAN + ";");
			return lCodigoEAN;
		}

        /// <summary>
        /// Method Responsible by reading the products specific data.
		/// Metodo responsável por ler os dados específicos do produto.
        /// <param name="Code">
        /// bar code the number
		/// número do código de barras        
        /// </param>
        /// <param name="Filial">
        /// Número da Filial
		/// Filial        
        /// </param>
        /// </summary>
		public DataSet detProdutos(decimal pCodigo, decimal pFilial)
		{
				// Builds the full product record for one store: it resolves the code, loads
				// campaign data, runs the main SELECT and then appends a Boolean tem_picking
				// column. Each failure stage throws its own message.
				common.WriteSystemLog("Product", "detProdutos", "detProdutos", 
						"INICIO: pCodigo:" + pCodigo + "; pFilial:" + pFilial + ";");
					
				string lSql		= string.Empty;
				DataSet lDataSet = new DataSet();
				// ValidaEAN runs outside the try below, so its exception reaches the caller
				// unchanged. A result of 0 still goes into the lookup and normally ends in "Item
				// não cadastrado".
				decimal lEAN		= ValidaEAN(pCodigo);

				//EAN instalação, código na caixa
            try
            {
                // The resolved EAN is matched against three columns. The first row's
                // ean_cod_pro_alt becomes pCodigo, the item code with its digit, used for every
                // later step.
                lSql = "select ean_cod_pro_alt from aa3ccean where ean_cod_ean = " + lEAN.ToString();
                lSql = lSql + " or ean_cod_pro_alt = " + lEAN.ToString();
                lSql = lSql + " or ean_cod_ean_alt = " + lEAN.ToString();

                lDataSet = common.ExecuteDataSet(lSql);

                if (lDataSet.Tables[0].Rows.Count <= 0)
                {
                    common.WriteSystemLog("Product", "detProdutos", "detProdutos",
                        "ERRO ***Item não cadastrado;");
                    throw common.RaiseException("http://localhost/wsProduct", "Product",
                        "Item não cadastrado");
                }

                pCodigo = Convert.ToDecimal(lDataSet.Tables[0].Rows[0][0].ToString());
            }
            catch (Exception ex_1)
            {
                common.WriteSystemLog("Product", "detProdutos", "ERRO ***", ex_1.Message + ";");
                throw common.RaiseException("http://localhost/wsProduct", "Product",
                     "Item não cadastrado");
			  }
			
				// Must run before the SELECT is built because it sets CustoCampanha and the
				// campaign dates read below; on failure it leaves them at 0.
				Custo_Campanha(common.GetCode(pFilial),common.GetCode(pCodigo));
				
				lSql = string.Empty;
				lSql += "SELECT (GIT_COD_ITEM || GIT_DIGITO) COD_ITEM, GIT_CODIGO_EAN13 EAN, GIT_DESCRICAO, GIT_DESC_REDUZ, GIT_DESC_COML, NVL(GET_ESTOQUE,0) GET_ESTOQUE, GIT_TPO_EMB_VENDA,";
				// trunc(pFilial/10) drops the store's last digit inside SQL: store 123 is passed
				// to F_CALCSTPR as 12.
				lSql = lSql +" F_CALCSTPR(1, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + pFilial + "/10)) AS PRECO_VIG, GIT_SECAO, GIT_GRUPO, GIT_SUBGRUPO, GIT_REFERENCIA, ";
				lSql = lSql +" F_CALCSTPR(2, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + pFilial + "/10)) AS PRECO_NOR, ";
				if (CustoCampanha > 0)
				{
					// decimal.ToString follows the current culture. A comma culture gives "12,5",
					// which SQL would read as two values, so the comma is replaced: 12.5 is
					// written as 12.5 AS PRECO_PROMO.
					lSql = lSql + " " + CustoCampanha.ToString().Replace(",",".") + " AS PRECO_PROMO, ";
					lSql = lSql +" rmsto_date(" + DtIni_Campanha + ") AS DTINI, ";
					lSql = lSql +" rmsto_date(" + DtFim_Campanha + ") AS DTFIM, ";
				}
				else
				{
					// Without a campaign price, the promotional price and dates come from
					// F_CALCSTPR with other option values. NVL turns missing dates into empty
					// strings.
					lSql = lSql +" F_CALCSTPR(3, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + pFilial + "/10)) AS PRECO_PROMO,";
					lSql = lSql +" nvl(rmsto_date( F_CALCSTPR(6, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + pFilial + "/10))) ,'') AS DTINI, ";
					lSql = lSql +" nvl(rmsto_date( F_CALCSTPR(7, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE),trunc(" + pFilial + "/10))) ,'') AS DTFIM, ";
				}		
				// DECODE takes the store detail value unless it is 0, then falls back to the item
				// value. ALTERACAO, INV_QTDEUN, INV_QTDEMB and USUARIO are constants so the row
				// has the inventory columns GetProductInvent returns it with.
				lSql = lSql +" decode(det_base_pallet,0, git_base_pallet, det_base_pallet) as GIT_BASE_PALLET, GIT_ALTURA_PALLET, GIT_PERECIVEL, DECODE(nvl(DET_PRZ_VALIDADE,0),0,nvl(GIT_PRZ_VALIDADE,0), DET_PRZ_VALIDADE) AS GIT_PRZ_VALIDADE, git_tpo_emb_for, git_emb_for, git_tipo_pro, GIT_COD_FOR, DAC(GIT_COD_FOR) AS GIT_DIGITO_FOR, 0 AS INV_QTDEUN, 0 AS INV_QTDEMB, 'FALSE' AS ALTERACAO, ";
				lSql = lSql +" nvl(ADICIONA_SECULO(INVERTE_DATA(GIT_DAT_SAI_LIN)),0) as Dt_ForaLinha, Git_linha, git_nat_fiscal, nvl(det_anti_furto,'N') as det_anti_furto, '0' as Qtde_CodProd, ";
				lSql = lSql +" nvl(det_dias_carencia,0) det_dias_carencia, nvl(det_dias_recebimento,0) det_dias_recebimento, nvl(det_controle_lote_serie,0) det_controle_lote_serie, ";
				lSql = lSql +" nvl(det_gramatura,0) det_gramatura, nvl(det_tipo_grm,'') det_tipo_grm, ' ' as USUARIO";
				lSql	+= " FROM AA3CITEM, AA2CESTQ, aa1ditem ";
				// (+) makes the stock table optional: an item with no stock row for this location
				// is still returned, with GET_ESTOQUE 0 through NVL.
				lSql += " WHERE   GET_COD_PRODUTO (+) = GIT_COD_ITEM || GIT_DIGITO";
				lSql = lSql + " AND   GET_COD_LOCAL   (+) = " + pFilial;
				lSql	+= " and det_cod_item = GIT_COD_ITEM ";
			
				// Splitting pCodigo into code and digit is wrapped so that a failure surfaces as
				// "Produto inválido".
				try
				{
					decimal lCodigo = common.GetCode(pCodigo);
					lSql = lSql +" AND GIT_COD_ITEM        = " + common.GetCode(pCodigo);
					lSql = lSql +" AND git_digito = " + common.GetDigit(pCodigo);
				}
				catch (Exception ex_3)
				{
					common.WriteSystemLog("Product", "detProdutos", "ERRO ***", ex_3.Message + ";");
					throw new Exception("Produto inválido" + common.tagFimMsg);
				}
								
				lDataSet = common.ExecuteDataSet(lSql);
					
				if (lDataSet.Tables[0].Rows.Count == 0)
				{
					common.WriteSystemLog("Product", "detProdutos", "ERRO ***", 
						"Consulta não retornou registros;");
					throw new Exception("Produto inválido");
				}

				// count(*) always returns one row. The 0 or nonzero count is replaced with false
				// or true before it is copied into the product row.
				DataSet lDataSetPicking = new DataSet();
				try
				{
					string lSql_prod_rese = " select count(*) as tem_picking ";
					lSql_prod_rese += " from ag3ceest ";
					// ees_prod_rese is compared with pCodigo including its digit; deposit and
					// entity are both compared with the store value as passed.
					lSql_prod_rese += "  where  ees_prod_rese= " + pCodigo + " and ees_deposito = " + pFilial.ToString();
					lSql_prod_rese += " and ees_cod_entidade = " + pFilial.ToString();
					lDataSetPicking = common.ExecuteDataSet(lSql_prod_rese);

					if (lDataSetPicking.Tables[0].Rows.Count > 0)
					{
						if (Convert.ToInt32(lDataSetPicking.Tables[0].Rows[0]["tem_picking"]) == 0)
						{
							lDataSetPicking.Tables[0].Rows[0]["tem_picking"] = false;
							common.WriteSystemLog("Product", "detProdutos", "detProdutos", "Não tem picking;");
						}
						else
						{
							lDataSetPicking.Tables[0].Rows[0]["tem_picking"] = true;
							common.WriteSystemLog("Product", "detProdutos", "detProdutos", "Tem picking;");
						}
					}
				}
				catch (Exception ex)
				{
					common.WriteSystemLog("Product", "detProdutos", "detProdutos", "ERRO ***" + ex.Message + ";");
					throw new Exception("Problema na verificação de picking!" + common.tagFimMsg);
				}

				// The column is added to the product table and filled on row 0 only. AcceptChanges
				// marks the row unchanged, so the added value does not show as a pending edit.
				lDataSet.Tables[0].Columns.Add("tem_picking",Type.GetType("System.Boolean"));
				DataRow dataRow = lDataSet.Tables[0].Rows[0];
				dataRow["tem_picking"] = lDataSetPicking.Tables[0].Rows[0]["tem_picking"];
				lDataSet.AcceptChanges();

				common.WriteSystemLog("Product", "detProdutos", "detProdutos", "FIM");
				
				return lDataSet;
		}

		public void Impressao(decimal pStore, decimal pCodigoItem)
		{
															
			// Sends one label request to PROC_GERA_ETIQUETA_RF with store and item passed through
			// common.GetCode. The item goes in a VarChar parameter. The two parameters are bound
			// by position, in this order. Failures are logged and rethrown.
			common.WriteSystemLog("Product", "Impressao", "Impressao",
				"INICIO: pStore:" + pStore + "; pCodigoItem:" + pCodigoItem + ";");
			
			try
			{
				OleDbCommand MyCommand = new OleDbCommand();            
				OleDbConnection oMyConn = new OleDbConnection(common.ConnectionString());
                            
				MyCommand.Connection = oMyConn;
				MyCommand.Parameters.Add("pFilial",OleDbType.Numeric);
				MyCommand.Parameters.Add("pItem",OleDbType.VarChar);

				MyCommand.Parameters["pFilial"].Value=common.GetCode(pStore);
				MyCommand.Parameters["pItem"].Value=common.GetCode(pCodigoItem);

				MyCommand.CommandType = CommandType.StoredProcedure;
				MyCommand.CommandText = "PROC_GERA_ETIQUETA_RF";

				// The connection opens only after the command is fully set up. The finally block
				// disposes the command and closes the connection whether the call succeeds or not.
				oMyConn.Open();
				try
				{
				MyCommand.ExecuteNonQuery();
								
				}
				finally
				{
				MyCommand.Dispose();        
				oMyConn.Close();
				}
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Product", "Impressao", "Impressao",
					"ERRO*** " + ex.Message + ";");
				throw ex;
			}

			common.WriteSystemLog("Product", "Impressao", "Impressao",
                    "FIM");
		}
		
		// Controle de Lote-Serial
		public String Controle_Lote(decimal pCodigoItem)
		{											
			// Returns the item's DET_CONTROLE_LOTE_SERIE, trimmed. A blank value gives "0", while
			// no row or an error gives String.Empty, so callers can tell an unset flag from a
			// missing item.
			common.WriteSystemLog("Product", "Controle_Lote", "Controle_Lote",
				"INICIO: " + pCodigoItem + ";");

			StringBuilder lSql = new StringBuilder();
			String lRetorno = String.Empty;
			
			try
			{                				
				lSql.Append("SELECT DET_CONTROLE_LOTE_SERIE ");
				lSql.Append("FROM AA1DITEM ");
				lSql.Append("WHERE DET_COD_ITEM = " + common.GetCode(pCodigoItem));

				DataSet lDataSet = common.ExecuteDataSet(lSql.ToString());

				if (lDataSet.Tables[0].Rows.Count > 0)
				{				
                    if (lDataSet.Tables[0].Rows[0][0].ToString().Trim().Equals(""))
                        lRetorno = "0";
                    else
                        lRetorno = lDataSet.Tables[0].Rows[0][0].ToString().Trim();
                }                
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Product", "Controle_Lote", "Controle_Lote", 
                        "ERRO*** " + ex.Message);
			}

			common.WriteSystemLog("Product", "Controle_Lote", "Controle_Lote",
                    "FIM: " + lRetorno + ";");
			
			return lRetorno;
		}

		public DataSet ConsultaLotes(decimal pStore, decimal pCodigoItem, string pEndereco)
		{
			// Lists lots, quantities and expiry stored at one address for one item. The address
			// text is split by the common getGalpao, getRua, getPredio, getNivel and getApto
			// helpers into the five location columns. Errors are logged and an empty DataSet is
			// returned.
			common.WriteSystemLog("Product", "ConsultaLotes", "ConsultaLotes",
				"INICIO: " + pStore + "; " + pCodigoItem + "; " + pEndereco + ";");			

			StringBuilder lSql = new StringBuilder();
			DataSet lDataSet = new DataSet();
			
			try
			{				
				lSql.Append("SELECT ELT_LOTE, ");
				lSql.Append("ELT_QUANTIDADE, ");
				lSql.Append("ELT_VALIDADE ");
				lSql.Append("FROM AG5ENDLT ");
				lSql.Append("WHERE ELT_FILIAL = " + common.GetCode(pStore) + " ");
				lSql.Append("AND ELT_GALPAO = " + common.getGalpao(pEndereco) + " ");
				lSql.Append("AND ELT_RUA = " + common.getRua(pEndereco) + " ");
				lSql.Append("AND ELT_PREDIO = " + common.getPredio(pEndereco) + " ");
				lSql.Append("AND ELT_NIVEL = " + common.getNivel(pEndereco) + " ");
				lSql.Append("AND ELT_APTO = " + common.getApto(pEndereco) + " ");
				lSql.Append("AND ELT_COD_ITEM = " + common.GetCode(pCodigoItem));

				lDataSet = common.ExecuteDataSet(lSql.ToString());
			}
			catch (Exception ex)
			{				
				common.WriteSystemLog("Product", "ConsultaLotes", "ERRO ***", ex.Message + ";");
			}
			
			common.WriteSystemLog("Product", "ConsultaLotes", "ConsultaLotes",
                    "FIM");

			return lDataSet;
		}

		public DataSet ZonaArmazenagem(decimal pStore, decimal pCodigoItem)
		{
			// Adds a Nome_Zona column with the zone name to the item's zone row. Lookup failures
			// are logged and rethrown.
			common.WriteSystemLog("Product", "ZonaArmazenagem", "ZonaArmazenagem",
                    "INICIO: " +
				pStore + "; " + pCodigoItem + ";");			

			StringBuilder lSql = new StringBuilder();
			DataSet lDataSet = new DataSet();
			DataSet lDataTreatment;
			string lZona = string.Empty;

			try
			{
				lSql.Append("SELECT GIT_COD_ITEM || GIT_DIGITO AS PRODUTO, ");
				lSql.Append("F_SOLRITRA_NR_ZONA(GIT_SECAO, ");
				lSql.Append("GIT_GRUPO, ");
				lSql.Append("GIT_SUBGRUPO,GIT_COD_ITEM) AS ZONA ");
				lSql.Append("FROM AA3CITEM ");
				lSql.Append("WHERE GIT_COD_ITEM = " + common.GetCode(pCodigoItem) + " ");
				lSql.Append("AND GIT_DIGITO = " + common.GetDigit(pCodigoItem));
				
				lDataSet = common.ExecuteDataSet(lSql.ToString());

				if (lDataSet.Tables[0].Rows.Count > 0)
				{
					lSql.Remove(0, lSql.Length);					
					lSql.Append("SELECT NVL(TAB_CONTEUDO,' ') AS NOME_ZONA ");					
					lSql.Append("FROM AA2CTABE ");					
					lSql.Append("WHERE TAB_CODIGO = 32 ");					
					// The lookup key is 'ZONA' plus the zone as three digits, right-padded to 10
					// characters: zone 7 gives 'ZONA007' followed by three spaces. The zone value
					// is pasted into the SQL text.
					lSql.Append("AND TAB_ACESSO (+)= RPAD('ZONA' || TO_CHAR(NVL(" + lDataSet.Tables[0].Rows[0]["ZONA"].ToString() + ",0),'FM000'),10,' ') ");
					lDataTreatment = common.ExecuteDataSet(lSql.ToString());

					// No matching table entry leaves the name as an empty string.
					if (lDataTreatment.Tables[0].Rows.Count > 0)
						lZona = lDataTreatment.Tables[0].Rows[0][0].ToString().Trim();
				}

				// Row 0 is read without a check; when the item query returned no rows this throws,
				// and the catch logs and rethrows it.
				lDataSet.Tables[0].Columns.Add("Nome_Zona",Type.GetType("System.String"));
				DataRow dataRow = lDataSet.Tables[0].Rows[0];
				dataRow["Nome_Zona"] = lZona;
			}
			catch (Exception ex)
			{				
				common.WriteSystemLog("Product", "ZonaArmazenagem", "ZonaArmazenagem", 
					"ERRO*** " + ex.Message + ";");
				throw ex;
			}

			common.WriteSystemLog("Product", "ZonaArmazenagem", "ZonaArmazenagem",
                    "FIM");
				
			return lDataSet;
		}
		
		public void Custo_Campanha(decimal pStore, decimal pCodigoItem)
		{    							

			// Calls PROC_CALCSTPR_CAMP and stores its price and date outputs in the instance
			// fields. Any exception, including an output that is DBNull and cannot be converted,
			// resets all three fields to 0 instead of propagating.
			common.WriteSystemLog("Product", "Custo_Campanha", "Custo_Campanha",
                    "INICIO " +
					pStore + "; " + pCodigoItem + ";");
							
			try
			{
				OleDbCommand MyCommand	= new OleDbCommand();            
				OleDbConnection oMyConn	= new OleDbConnection(common.ConnectionString());
                            
				MyCommand.Connection	= oMyConn;
				// OleDb matches these by position: four inputs followed by five outputs, in the
				// order the procedure declares them.
				MyCommand.Parameters.Add("CDITEM",OleDbType.Numeric);
				MyCommand.Parameters.Add("DATESIS",OleDbType.Numeric);
				MyCommand.Parameters.Add("pFilial",OleDbType.Numeric);
                MyCommand.Parameters.Add("pSEGMENTACAO", OleDbType.VarChar);			
			
				//Data de hoje
				decimal pData = Convert.ToDecimal(DateTime.Now.ToString("ddMMyy"));            				

				MyCommand.Parameters["CDITEM"].Value	 = pCodigoItem;
				MyCommand.Parameters["DATESIS"].Value   = pData;
				MyCommand.Parameters["pFilial"].Value   = pStore;
                MyCommand.Parameters["pSEGMENTACAO"].Value = "N";

				MyCommand.CommandType = CommandType.StoredProcedure;

				OleDbParameter Free1 = new OleDbParameter(
					"P_CAMP_NUMERO", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0,"P_CAMP_NUMERO",
					DataRowVersion.Current, 0);
				MyCommand.Parameters.Add(Free1);

				OleDbParameter Free2 = new OleDbParameter (
					"P_DAT_INI_OFT", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0,"P_DAT_INI_OFT", 
					DataRowVersion.Current, 0);
				MyCommand.Parameters.Add(Free2);

				// The price output is declared with precision 8 and scale 2; the other outputs use
				// scale 0.
				OleDbParameter Free3 = new OleDbParameter (
					"P_VAL_PRC_OFT", OleDbType.Numeric, 10, ParameterDirection.Output, false, 8, 2,"P_VAL_PRC_OFT",
					DataRowVersion.Current, 0);
				MyCommand.Parameters.Add(Free3);

				OleDbParameter Free4 = new OleDbParameter (
					"P_DAT_FIM_OFT", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0,"P_DAT_FIM_OFT",
					DataRowVersion.Current, 0);
				MyCommand.Parameters.Add(Free4);

				OleDbParameter Free5 = new OleDbParameter (
					"P_PERC_CAMP", OleDbType.Numeric, 10, ParameterDirection.Output, false, 10, 0,"P_PERC_CAMP", 
					DataRowVersion.Current, 0);
				MyCommand.Parameters.Add(Free5);

				MyCommand.CommandText = "PROC_CALCSTPR_CAMP";

				oMyConn.Open();
				try
				{
				// For a stored procedure the returned count is not a product value; it is only
				// logged.
				int lRetorno = MyCommand.ExecuteNonQuery();
				common.WriteSystemLog("Product", "Custo_Campanha", "WARNING ***",
                        "PROC_CALCSTPR_CAMP: " + lRetorno + ";");
				}
				finally
				{
				MyCommand.Dispose();

				oMyConn.Close();
				}
                                				
				common.WriteSystemLog("Product", "Custo_Campanha", "Custo_Campanha", 
					Free3.Value.ToString() + ";");
				
				// Output values remain readable after the connection is closed. P_CAMP_NUMERO and
				// P_PERC_CAMP are read nowhere.
				CustoCampanha		= Convert.ToDecimal(Free3.Value);
				DtIni_Campanha	= Convert.ToDecimal(Free2.Value);
				DtFim_Campanha	= Convert.ToDecimal(Free4.Value);
			}
			catch (Exception ex)
			{				
				common.WriteSystemLog("Product", "Custo_Campanha", "Custo_Campanha", 
					"ERRO *** " + ex.Message + ";");
				CustoCampanha	= 0;
				DtIni_Campanha	= 0;
				DtFim_Campanha	= 0;
			}
			common.WriteSystemLog("Product", "Custo_Campanha", "Custo_Campanha",
					"FIM");                
		}
        
        #region "Ultima Entrada em Estoque" e "Qtd. em Estoque do CD"

        /// <summary>
        /// Para o produto passado, retorna a data da sua última entrada no estoque
        /// </summary>
        /// <param name="pItem"></param>
        /// <returns>DataSet com a data da última entrada no estoque (AA2CESTQ.GET_DT_ULT_ENT)
        /// e a quantidade em estoque no CD (AA2CESTQ.GET_ESTOQUE)</returns>
        public DataSet RetornaUltEntEstqCD(decimal pItem, decimal pStore)
        {
            // Returns the stock quantity and last entry at the item's deposit, with ULT_ENT
            // replaced by the last entry at pStore or DBNull. It returns null when the deposit has
            // no stock row, so callers must check for null before reading Tables.
            common.WriteSystemLog("Product", "GetProductLote", "GetProductLote",
                    "INICIO: " +
                pItem + ";");
            StringBuilder lSql = new StringBuilder();
            StringBuilder lSql1 = new StringBuilder();
            DataSet lDataSet = new DataSet();
            DataSet lDataSet1 = new DataSet();

            try
            {
                lSql.Append("SELECT SOLRITRA6TO_SOLRITRA7(GET_DT_ULT_ENT) AS ULT_ENT, NVL(GET_ESTOQUE,0) AS ESTQ_CD ");
                lSql.Append("FROM AA2CESTQ ");
                // GET_COD_PRODUTO is compared with pItem as given, while the deposit subquery uses
                // common.GetCode(pItem) against GIT_COD_ITEM.
                lSql.Append("WHERE GET_COD_PRODUTO = " + pItem + " ");
                lSql.Append("AND GET_COD_LOCAL in (SELECT GIT_DEPOSITO FROM AA3CITEM WHERE  GIT_COD_ITEM = " + common.GetCode(pItem) + ") ");

                lDataSet = common.ExecuteDataSet(lSql.ToString());
                if (lDataSet.Tables[0].Rows.Count > 0)
                {
                    lSql1.Append("SELECT SOLRITRA6TO_SOLRITRA7(GET_DT_ULT_ENT) AS ULT_ENT ");
                    lSql1.Append("FROM AA2CESTQ ");
                    lSql1.Append("WHERE GET_COD_PRODUTO = " + pItem + " ");
                    lSql1.Append("AND GET_COD_LOCAL = " + pStore);
                    lDataSet1 = common.ExecuteDataSet(lSql1.ToString());
                    // Only row 0's ULT_ENT is overwritten; ESTQ_CD still comes from the deposit
                    // row.
                    lDataSet.Tables[0].Rows[0]["ULT_ENT"] = lDataSet1.Tables[0].Rows.Count > 0 ? lDataSet1.Tables[0].Rows[0]["ULT_ENT"] : DBNull.Value;
                }
				else
					lDataSet= null;
            }
            catch (Exception ex)
            {
                // After an error the method returns whatever lDataSet holds at that point, which
                // may be the empty DataSet or a partly filled one.
                common.WriteSystemLog("Product", "RetornaUltEntEstqCD", "ERRO ***", ex.Message + ";");
            }
            common.WriteSystemLog("Product", "RetornaUltEntEstqCD", "RetornaUltEntEstqCD",
                    "FIM");
            return lDataSet;                
            
        }

        #endregion
    }
}
