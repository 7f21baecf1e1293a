/*
 * Reads and writes inventory-count data. Lookups build SQL text and run it through
 * common.ExecuteDataSet, while writes call stored procedures over OleDb. validaInventario checks
 * an inventory header against a store, ValidaProduto checks a barcode against that inventory's
 * item list, and atualizaInventario records a counted quantity. FechaInventario runs the closing
 * procedure, while the list, parameter and freeze-check methods read back state. Each write picks
 * a Brazil or Europe procedure from Funcoes.Pais, and every method writes start and end lines to
 * the system log through common.WriteSystemLog.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;	

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    /// <summary>
    /// Summary description for Inventario.
    /// </summary>
    public class inventario
    {
        public inventario()
        { }

        /// <summary>
        /// Doubles every single quote so that user text can sit inside a quoted SQL literal, for
        /// example d'agua becomes d''agua. Null comes back as null, and concatenating null adds
        /// nothing to the query text.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Records one counted quantity by calling the Brazil or the Europe collection procedure.
        /// The Brazil call also sends lot and validity, while the Europe call leaves them out.
        /// </summary>
        public void atualizaInventario(decimal pNumeroInventario,
                    string pSystemUser,
                    decimal pStore, 
                    decimal pCodigoItem,
                    string pEmbalagem,
                    string pOperador,
                    decimal pQuantidade,
                    decimal pEAN,
                    string pLoteFabricacao, 
                    string pDataValidade)
        {            

            // Logs every input before any database work, so a failed call can still be traced to
            // the values it received.
            common.WriteSystemLog("Inventario", "AtualizaInventario", "AtualizaInventario", 
                                    "INICIO: " + pNumeroInventario + "; " + pSystemUser + "; " + pStore + "; " + 
                                    pCodigoItem + "; " + pEmbalagem + "; " + pOperador + "; " + pQuantidade + "; " +
                                    pEAN + "; " + pLoteFabricacao + "; " + pDataValidade + ";");

            // Declared outside the try block so that the finally block can reach the connection
            // and close it on every exit path.
            OleDbConnection connection = null;
            try
            {
                Funcoes internacional = new Funcoes();

                // The country lookup receives the store multiplied by ten, so store 12 is looked
                // up as 120; FechaInventario passes the store without scaling.
                if (internacional.Pais(pStore * 10) == "BRA")
                {                    
                    connection = new OleDbConnection(common.ConnectionString());
                    OleDbCommand    command = new OleDbCommand();
        
                    connection.Open();
                    
                    command.Connection = connection;
                    command.CommandType = CommandType.StoredProcedure;
                    
                    //Inclui os parâmetros necessários para enviar a mensagem
                    command.Parameters.Add("pNroInvent", OleDbType.Decimal);
                    // OleDb binds stored-procedure parameters by position, not by name, so the
                    // order of these Add calls must follow the procedure's parameter list;
                    // renaming a parameter changes nothing, but reordering does.
                    command.Parameters.Add("pFilial", OleDbType.Decimal);
                    command.Parameters.Add("pOper", OleDbType.VarChar);
                    command.Parameters.Add("pProduto", OleDbType.Decimal);
                    command.Parameters.Add("pEmb", OleDbType.VarChar);
                    command.Parameters.Add("pQtde", OleDbType.Decimal);
                    command.Parameters.Add("pUsuario", OleDbType.VarChar);
                    command.Parameters.Add("pEAN", OleDbType.VarChar);
                    command.Parameters.Add("pLoteFabricacao", OleDbType.VarChar);
                    command.Parameters.Add("pDataValidade", OleDbType.VarChar);

                    command.Parameters["pNroInvent"].Value = pNumeroInventario;
                    command.Parameters["pFilial"].Value = pStore;
                    command.Parameters["pOper"].Value = pOperador;
                    command.Parameters["pProduto"].Value = pCodigoItem;
                    command.Parameters["pEmb"].Value = pEmbalagem;
                    command.Parameters["pQtde"].Value = pQuantidade;
                    command.Parameters["pUsuario"].Value = pSystemUser;
                    command.Parameters["pEAN"].Value = pEAN;
                    // A null lot or validity string makes ToUpper throw, and the exception ends in
                    // the catch below as the generic error message.
                    command.Parameters["pLoteFabricacao"].Value = pLoteFabricacao.ToUpper();
                    command.Parameters["pDataValidade"].Value = pDataValidade.ToUpper();
                    
                    //Informa o necessário para a execução da procedure
                    command.CommandText = "PC_COLETA_INVENT.proc_grava_rf_coleta_Brasil";

                    //Executar o comando.
                    int i = command.ExecuteNonQuery();

                    // Logs the count returned by ExecuteNonQuery, so the log shows what the
                    // procedure reported for each recorded count.
                    common.WriteSystemLog("Inventario", "AtualizaInventario", "WARNING ***", "PC_COLETA_INVENT.PROC_GRAVA_RF_COLETA_BRASIL:" + i.ToString() + ";");
                    
                    command.Dispose();
                    connection.Close();
                }
                else
                {
                    // This branch sends only eight parameters, so pLoteFabricacao and
                    // pDataValidade are ignored here and may even be null.
                    connection = new OleDbConnection(common.ConnectionString());
                    OleDbCommand    command = new OleDbCommand();
        
                    connection.Open();
                    
                    command.Connection = connection;
                    command.CommandType = CommandType.StoredProcedure;
                    
                    //Inclui os parâmetros necessários para enviar a mensagem
                    command.Parameters.Add("pNroInvent", OleDbType.Decimal);
                    command.Parameters.Add("pFilial", OleDbType.Decimal);
                    command.Parameters.Add("pOper", OleDbType.VarChar);
                    command.Parameters.Add("pProduto", OleDbType.Decimal);
                    command.Parameters.Add("pEmb", OleDbType.VarChar);
                    command.Parameters.Add("pQtde", OleDbType.Decimal);
                    command.Parameters.Add("pUsuario", OleDbType.VarChar);
                    command.Parameters.Add("pEAN", OleDbType.VarChar);

                    command.Parameters["pNroInvent"].Value = pNumeroInventario;
                    command.Parameters["pFilial"].Value = pStore;
                    command.Parameters["pOper"].Value = pOperador;
                    command.Parameters["pProduto"].Value = pCodigoItem;
                    command.Parameters["pEmb"].Value = pEmbalagem;
                    command.Parameters["pQtde"].Value = pQuantidade;
                    command.Parameters["pUsuario"].Value = pSystemUser;
                    command.Parameters["pEAN"].Value = pEAN;
                    
                    //Informa o necessário para a execução da procedure
                    command.CommandText = "PC_COLETA_INVENT.proc_grava_rf_coleta_europa";

                    //Executar o comando.
                    int i = command.ExecuteNonQuery();

                    common.WriteSystemLog("Inventario", "AtualizaInventario", "PC_COLETA_INVENT.PROC_GRAVA_RF_COLETA_EUROPA", i.ToString() + ";");
                    
                    // The command and connection are released here on success; if an exception is
                    // thrown first, the finally block still closes the connection.
                    command.Dispose();
                    connection.Close();
                }
            }                        
            catch (Exception ex)
            {
                // Callers receive only the fixed message, and the original exception text survives
                // only in this log line.
                common.WriteSystemLog("Inventario", "AtualizaInventario", "ERRO ***", ex.Message + ";");
                throw new Exception("Erro ao atualizar o Inventário");
            }
            finally
            {
                // Close is harmless on a connection that is already closed, so this runs even
                // after the branch has closed it.
                if (connection != null) connection.Close();
            }

            // Reached only when no exception occurred, so a log without FIM marks a failed call.
            common.WriteSystemLog("Inventario", "AtualizaInventario", "AtualizaInventario", "FIM");
        }

        /// <summary>
        /// Esse método é responsável por verificar se o produto informado está dentro da lista de ítens a serem contados
        /// </summary>
        /// <returns>Retorna os dados do produto</returns>
        public DataSet ValidaProduto(decimal pNumeroInventario, 
                                     decimal pCodigoItem, 
                                     decimal pStore)
        {
            // Returns the item's code, check digit and EAN13 when the barcode belongs to the
            // inventory's item list for that store. A barcode that is not on the list gives an
            // empty table rather than an exception.
            common.WriteSystemLog("Inventario", "ValidaProduto", "ValidaProduto", "INICIO");

            StringBuilder   strQuery = new StringBuilder();
            DataSet         dataSet = new DataSet();
            
            try
            {
                strQuery.Append("SELECT GIT_COD_ITEM, GIT_DIGITO, GIT_CODIGO_EAN13 ");
			    strQuery.Append("FROM AA3CITEM, AG5ITINV ");
                strQuery.Append("WHERE ITV_NUM_INVENT = " + pNumeroInventario.ToString() + " ");
                strQuery.Append("AND ITV_LOJA = " + pStore.ToString() + " ");
                strQuery.Append("AND GIT_COD_ITEM = ITV_ITEM ");
                // pCodigoItem is compared with the EAN13 column, not the item code, so callers
                // must pass the scanned barcode here.
                strQuery.Append("AND GIT_CODIGO_EAN13 = " + pCodigoItem.ToString());

                dataSet = common.ExecuteDataSet(strQuery.ToString());		
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Inventario", "ValidaProduto", "WARNING ***", ex.Message + ";");
                // Rethrows after logging, so the caller still sees the failure.
                throw ex;
            }

            common.WriteSystemLog("Inventario", "ValidaProduto", "ValidaProduto", "FIM");	
            return dataSet;
        }	        

        /// <summary>
        /// Esse método é responsável por verificar se o inventário informado está aberto para a loja
        /// </summary>
        /// <returns>Retorna a descrição do inventário</returns>
        public string validaInventario(decimal pNumeroInventario, 
                                       string pSystemUser, 
                                       decimal pStore)
        {
            common.WriteSystemLog("Inventario", "ValidaInventario", "ValidaInventario", "INICIO");

            StringBuilder   strQuery = new StringBuilder();
            string          strDescricao = string.Empty;

            //Recuperar os dados do inventário
            strQuery.Append("SELECT * ");
            strQuery.Append("FROM AG2ICNTR ");
            strQuery.Append("WHERE CNI_SEQUEN = " + pNumeroInventario.ToString());
        
            DataSet dataSet = common.ExecuteDataSet(strQuery.ToString());
			// An unknown inventory number gives no rows and is rejected before any column is read.
			if (dataSet.Tables[0].Rows.Count == 0)
			{
                common.WriteSystemLog("Inventario", "ValidaInventario", "WARNING ***", "Número de inventário inválido;");
				throw new Exception("Número de inventário inválido");
			}
			
			// A status of A stops the check, so counts are never validated against an inventory
			// that is already marked as updated.
			string strStatus = dataSet.Tables[0].Rows[0]["CNI_ATUALIZACAO"].ToString();

            if (strStatus.Equals("A"))
			{
                common.WriteSystemLog("Inventario", "ValidaInventario", "WARNING ***", "Inventário já atualizado;");
				throw new Exception("Inventário já atualizado");
			}
			
		    // A first store slot holding 99999999 accepts the inventory for any store, and then
		    // the fifty slots are not examined.
		    string strLoja = dataSet.Tables[0].Rows[0]["CNI_LOJA_1"].ToString();

			bool    blnLojaInv = false;
			
			//Verificar o código especial de loja
			if (strLoja.Equals("99999999"))
				blnLojaInv = true;
			else
			{
		        //Verificar se a loja está em algum campo do inventário
				for (int i=1; i <= 50; i++)
				{
					// Reads CNI_LOJA_1 through CNI_LOJA_50 and keeps going after a match. The
					// comparison is textual, so the column value and pStore.ToString() must print
					// the same way, for example both as 12.
					strLoja = dataSet.Tables[0].Rows[0]["CNI_LOJA_" + i.ToString()].ToString();

					if (strLoja.Equals(pStore.ToString()))
						blnLojaInv = true;
				}
			}

			//Verificar se a loja do serviço está incluida no inventário
			if (blnLojaInv)
				strDescricao = dataSet.Tables[0].Rows[0]["CNI_DESCRICAO"].ToString();
			else
			{
                // Reached when no slot matches, so an inventory that exists but belongs to other
                // stores fails with its own message.
                common.WriteSystemLog("Inventario", "ValidaInventario", "WARNING ***", 
                                    "Inventário não foi aberto para a loja " + pStore.ToString() + ";");
				throw new Exception("Inventário não foi aberto para a loja " + pStore.ToString());
			}
			
            common.WriteSystemLog("Inventario", "ValidaInventario", "ValidaInventario", "FIM: " + strDescricao + ";");
            return strDescricao;           
        }	       

        public void FechaInventario(decimal pNumeroInventario, 
                                    decimal pStore,
                                    string pSystemUser)
        {

            // Closes the count for a store by running the Brazil or the Europe closing procedure
            // with the store, the inventory number, the current day as a number and the user.
            common.WriteSystemLog("Inventario", "FechaInventario", "FechaInventario", "INICIO: " + pNumeroInventario + "; " + pStore + "; " + pSystemUser + ";");
                        
            OleDbConnection connection = null;
            try
            {
                connection = new OleDbConnection(common.ConnectionString());
                OleDbCommand     command = new OleDbCommand();
                Funcoes          internacional = new Funcoes();

                // The store goes to the country lookup without the tenfold scaling used in
                // atualizaInventario.
                if (internacional.Pais(pStore) == "BRA")
                {
                    connection.Open();
                    
                    command.Connection = connection;
                    command.CommandType = CommandType.StoredProcedure;
                    
                    //Inclui os parâmetros necessários para enviar a mensagem
                    command.Parameters.Add("v_filial", OleDbType.Decimal);
                    command.Parameters.Add("v_invent", OleDbType.Decimal);
                    command.Parameters.Add("v_data", OleDbType.Decimal);
                    command.Parameters.Add("strUsuario", OleDbType.VarChar);
                    
                    string strDia = System.DateTime.Now.ToString("dd");
                    string strMes = System.DateTime.Now.ToString("MM");
                    string strAno = System.DateTime.Now.ToString("yy");
                    // Joins the day, month and two-digit year as text and converts the result to a
                    // number, so a day below 10 loses its leading zero and the value has five
                    // digits instead of six.
                    decimal decData = Convert.ToDecimal(strDia + strMes + strAno);

                    //Passa os valores para as variáveis
                    command.Parameters["v_filial"].Value = pStore;
                    command.Parameters["v_invent"].Value = pNumeroInventario;
                    command.Parameters["v_data"].Value = decData;
                    command.Parameters["strUsuario"].Value = pSystemUser;
                    
                    //Informa o necessário para a execução da procedure
                    command.CommandText = "PC_COLETA_INVENT.proc_gera_CapDet_Lote_Brasil";

                    //Executar o comando.
                    int i = command.ExecuteNonQuery();

                    // Apart from the procedure name and this log text, the two branches are the
                    // same, so any change to the parameters must be made in both.
                    common.WriteSystemLog("Inventario", "FechaInventario", "PC_COLETA_INVENT.PROC_GERA_CAPDET_LOTE_BRASIL", i.ToString() + ";");
                    
                    command.Dispose();
                    connection.Close();
                }
                else
                {
                    connection.Open();
                    
                    command.Connection = connection;
                    command.CommandType = CommandType.StoredProcedure;
                    
                    //Inclui os parâmetros necessários para enviar a mensagem
                    command.Parameters.Add("v_filial", OleDbType.Decimal);
                    command.Parameters.Add("v_invent", OleDbType.Decimal);
                    command.Parameters.Add("v_data", OleDbType.Decimal);
                    command.Parameters.Add("strUsuario", OleDbType.VarChar);
                    
                    string strDia = System.DateTime.Now.ToString("dd");
                    string strMes = System.DateTime.Now.ToString("MM");
                    string strAno = System.DateTime.Now.ToString("yy");
                    decimal decData = Convert.ToDecimal(strDia + strMes + strAno);

                    //Passa os valores para as variáveis
                    command.Parameters["v_filial"].Value = pStore;
                    command.Parameters["v_invent"].Value = pNumeroInventario;
                    command.Parameters["v_data"].Value = decData;
                    command.Parameters["strUsuario"].Value = pSystemUser;
                    
                    //Informa o necessário para a execução da procedure
                    command.CommandText = "PC_COLETA_INVENT.proc_gera_CapDet_Lote_europa";

                    //Executar o comando.
                    int i = command.ExecuteNonQuery();
                    
                    common.WriteSystemLog("Inventario", "FechaInventario", "PC_COLETA_INVENT.PROC_GERA_CAPDET_LOTE_EUROPA", i.ToString() + ";");
                    
                    command.Dispose();
                    connection.Close();
                }
            }                        
            catch (Exception ex)
            {
                 common.WriteSystemLog("Inventario", "FechaInventario", "ERRO ***", ex.Message);
                 // The bare throw keeps the original exception and its stack trace for the caller.
                 throw;
            }
            finally
            {
                if (connection != null) connection.Close();
            }

            common.WriteSystemLog("Inventario", "FechaInventario", "FechaInventario", "FIM");
        }

        public DataSet ListaProdutos(decimal pNumeroInventario, 
                                    string pSystemUser,
                                    decimal pStore)
        {
            // Returns the products this user counted in the inventory, with summed units. The ean
            // and alternativo columns are filled by one extra query for each product.
            common.WriteSystemLog("Inventario", "ListaProdutos", "ListaProdutos", "INICIO");

            StringBuilder strQuery = new StringBuilder();
            DataSet       dtsProd = new DataSet();

            try
            {
                strQuery.Append("SELECT INV_CODPROD, SUM(INV_QTDEUN) AS INV_QTDEUN, ");
                // The EAN, ALTERNATIVO and ALTERACAO columns start as constants, so that the loop
                // below can overwrite EAN and ALTERNATIVO for each row.
                strQuery.Append("'' AS EAN, 'N' AS ALTERNATIVO, GIT_DIGITO, GIT_DESCRICAO, ");
                strQuery.Append("GIT_TPO_EMB_FOR, GIT_EMB_FOR, 'TRUE' AS ALTERACAO ");
                strQuery.Append("FROM AG2WCINV, AA3CITEM ");
                strQuery.Append("WHERE INV_NUMERO = " + pNumeroInventario.ToString() + " ");
                strQuery.Append("AND INV_LOJA = " + pStore.ToString() + " ");
                // The user name is padded with blanks to 20 characters so that it equals the
                // padded value stored in INV_USUARIO.
                strQuery.Append("AND INV_USUARIO = RPAD('" + TextoSql(pSystemUser) + "',20,' ') ");
                strQuery.Append("AND GIT_COD_ITEM = INV_CODPROD ");
                strQuery.Append("GROUP BY INV_CODPROD, GIT_DIGITO, GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR");

                dtsProd = common.ExecuteDataSet(strQuery.ToString());

                // Clears the builder and reuses it for one EAN query per grouped product, so a
                // list of n products runs n + 1 queries.
                for (int i=0; i < dtsProd.Tables[0].Rows.Count; i++)
                {
                    //Recuperar todos os eans do produto informado
                    strQuery.Remove(0, strQuery.Length);
                    strQuery.Append("SELECT INV_EAN FROM AG2WCINV ");
                    strQuery.Append("WHERE INV_NUMERO = " + pNumeroInventario.ToString() + " ");
                    strQuery.Append("AND INV_LOJA = " + pStore.ToString() + " ");
                    strQuery.Append("AND INV_USUARIO = RPAD('" + TextoSql(pSystemUser) + "',20,' ') ");
                    strQuery.Append("AND INV_CODPROD = " + dtsProd.Tables[0].Rows[i]["INV_CODPROD"].ToString());

                    DataSet dtsEan = common.ExecuteDataSet(strQuery.ToString());
                    // The product came from the same table under the same filters, so at least one
                    // EAN row exists, and the first one becomes the displayed barcode.
                    dtsProd.Tables[0].Rows[i]["ean"] = dtsEan.Tables[0].Rows[0][0].ToString();

                    //Verificar se o produto possui ean alternativo
                    if (dtsEan.Tables[0].Rows.Count > 1)
                        dtsProd.Tables[0].Rows[i]["Alternativo"] = "S";
                }            
            }
            catch (Exception ex)
            {
                // Errors are only logged here, so the caller gets whatever was filled before the
                // failure, which may be a DataSet with no tables.
                common.WriteSystemLog("Inventario", "ListaProdutos", "ERRO ***", ex.Message + ";");
            }

            common.WriteSystemLog("Inventario", "ListaProdutos", "ListaProdutos", "FIM");
            return dtsProd;
        }

        public DataSet NovaListaProdutos(decimal pNumeroInventario, 
                                        string pSystemUser,
                                        decimal pStore)
        {
            common.WriteSystemLog("Inventario", "NovaListaProdutos", "NovaListaProdutos", "INICIO");

            StringBuilder strQuery = new StringBuilder();
            DataSet       dtsProd = new DataSet();

            try
            {
                // Joins the item code and check digit into one CODITEM value; for example, item
                // 123 with digit 4 gives 1234.
                strQuery.Append("SELECT ITV_ITEM || ITV_DIGITO AS CODITEM, ITV_DIGITADO, GIT_DESCRICAO ");
                strQuery.Append("FROM  AG5ITINV, AA3CITEM ");
                strQuery.Append("WHERE ITV_NUM_INVENT = " + pNumeroInventario.ToString() + " ");
                strQuery.Append("AND ITV_LOJA = " + pStore.ToString() + " ");
                // Trims both sides instead of padding, so the match holds however the stored user
                // name is padded.
                strQuery.Append("AND LTRIM(RTRIM(ITV_USUARIO)) = LTRIM(RTRIM('" + TextoSql(pSystemUser) + "')) ");
                strQuery.Append("AND GIT_COD_ITEM = ITV_ITEM");

                dtsProd = common.ExecuteDataSet(strQuery.ToString());
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Inventario", "NovaListaProdutos", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            common.WriteSystemLog("Inventario", "NovaListaProdutos", "NovaListaProdutos", "FIM");		
            return dtsProd;
        }

        /// <summary>
        /// Returns three values in fixed slots: the client parameter, the store's user-inventory
        /// parameter and the farm-lot parameter. Each slot falls back to a default when its lookup
        /// fails.
        /// </summary>
        public object[] Parametros(string pSystemUser, decimal pStore)
        {
            common.WriteSystemLog("Inventario", "Parametros", "Parametros", "INICIO");

            StringBuilder strQuery = new StringBuilder();
            object[] arrRetorno = new object[3];

            try
            {
                // A missing value comes back as the text NULL, and the catch below uses the same
                // text when the query fails or returns no row.
                strQuery.Append("SELECT NVL(PAR_CONTEUDO,'NULL') AS CLIENTE ");
				strQuery.Append("FROM AA2CPARA ");
                strQuery.Append("WHERE PAR_CODIGO = 30 ");
				strQuery.Append("AND LTRIM(RTRIM(PAR_ACESSO)) = 'CLIENTE'");

                arrRetorno[0] = common.ExecuteDataSet(strQuery.ToString()).Tables[0].Rows[0]["CLIENTE"].ToString();
            }
            catch
            {
                arrRetorno[0] = "NULL";
            }

            try
            {
                // The key is INVUSR followed by the store code padded to four digits, so code 7
                // gives INVUSR0007; any failure gives "0".
                arrRetorno[1] = common.GetParameter(3, "INVUSR" + common.GetCode(pStore).ToString().PadLeft(4,'0'));
            }
            catch (Exception)
            {
                arrRetorno[1] = "0";
            }

            try
            {
                arrRetorno[2] = common.GetParameter(45, "INVFARMLOT");
            }
            catch (Exception)
            {
                arrRetorno[2] = "0";
            }

            // Logs each of the three values on its own FIM line, in slot order.
            foreach (object param in arrRetorno)
                common.WriteSystemLog("Inventario", "Parametros", "Parametros", "FIM: " + param.ToString() + ";");

            return arrRetorno;
        }

        /// <summary>
        /// Returns true when AG1IESTQ holds at least one row for this inventory number and store,
        /// and false when the count is zero.
        /// </summary>
        public bool VerificaInvCongelado(decimal pNumeroInventario, decimal pStore)
        {
            common.WriteSystemLog("Inventario", "VerificaInvCongelado", "VerificaInvCongelado", "INICIO");
            
            StringBuilder   strQuery = new StringBuilder();
            bool            blnRetorno = false;

            try
            {
                strQuery.Append("SELECT COUNT(*) AS INV ");
                strQuery.Append("FROM AG1IESTQ ");
                strQuery.Append("WHERE INV_NUM_ESTQ_INVENT = " + pNumeroInventario.ToString() + " ");
                strQuery.Append("AND INV_ALT_COD_LOCAL = " + pStore.ToString());
                
                //Executar o comando.
                DataSet dtsInv = common.ExecuteDataSet(strQuery.ToString());

                // COUNT(*) always yields one row, so Rows[0] exists and only the number decides
                // the result.
                if (Convert.ToInt32(dtsInv.Tables[0].Rows[0]["INV"]) > 0)
                    blnRetorno = true;
            }                        
            catch (Exception ex)
            {
                common.WriteSystemLog("Inventario", "VerificaInvCongelado", "ERRO ***", ex.Message + ";");
                throw ex;
            }

            common.WriteSystemLog("Inventario", "VerificaInvCongelado", "VerificaInvCongelado", "FIM: " + blnRetorno.ToString() + ";");
            return blnRetorno;            
        }
    }
}
