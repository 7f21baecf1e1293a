/*
 * Reads and writes item packaging data in an Oracle database over OLE DB. A barcode lookup returns
 * an item's packaging, pallet and stock columns. A check validates a package type and a DUN-14
 * code. Several writers pass packaging and pallet values to stored procedures in the
 * PC_CAD_PRODUTO package. Each public method opens its own connection from
 * common.ConnectionString(), so calls share no state here. The writers do not call
 * valida_tipo_emb, so a caller that wants the type and DUN-14 checked must call it before writing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using SOLRITRA.QuaraRel.wsQuaraRel;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Has no fields; every method gets its own connection and command, so one instance can be
	/// reused across calls.
	/// </summary>
	public class embalagem
	{

		public embalagem()
		{

		}

		/// <summary>
		/// Runs a SELECT that has exactly one '?' placeholder and returns the result in a new
		/// DataSet, with the rows in Tables[0].
		/// </summary>
		private DataSet ExecutaConsulta(string cmdSql, decimal valor)
		{
			DataSet data = new DataSet();
			// The connection is never opened here, because DataAdapter.Fill opens a closed
			// connection itself and closes it again afterwards.
			using (OleDbConnection conn = new OleDbConnection(common.ConnectionString()))
			using (OleDbCommand cmd = new OleDbCommand(cmdSql, conn))
			{
				// OLE DB binds '?' placeholders by position, so the name "pValor" does not affect
				// binding, and a query with a second '?' would have no value for it.
				cmd.Parameters.Add("pValor", OleDbType.Numeric).Value = valor;
				using (OleDbDataAdapter adapter = new OleDbDataAdapter(cmd))
				{
					adapter.Fill(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Looks up the item behind a barcode and returns its packaging, pallet and stock columns.
		/// Errors are logged and not rethrown, so the caller gets either the DataSet, possibly with
		/// zero rows, or null when the query itself failed.
		/// </summary>
		public DataSet valida_ean(decimal pLote)
		{
			common.WriteSystemLog("Embalagem","valida_ean","valida_ean","INICIO: " +  pLote + ";");
			DataSet data = null;
			try
			{
				string cmdSql = string.Empty;
				// The column order matters because the trimmed description and
				// NVL(DET_EMPIL_MAX,0) have no alias, so callers reading this result must do so by
				// position.
				cmdSql = "select GIT_COD_ITEM, trim(GIT_DESCRICAO), ";
				cmdSql = cmdSql + "git_tpo_emb_for, git_emb_for, git_peso, git_altura_emb, git_largura_emb, git_comprimento_emb, git_ean_emb_for, ";
				cmdSql = cmdSql + "GIT_TPO_EMB_TRANSF, GIT_EMB_TRANSF, GIT_PESO_TRF, GIT_ALTURA_EMB_TRF, GIT_LARGURA_EMB_TRF, GIT_COMPR_EMB_TRF, GIT_EAN_EMB_FOR, ";
				cmdSql = cmdSql + "git_tpo_emb_venda, git_emb_venda, git_peso_vnd, git_altura_emb_vnd, git_largura_emb_vnd, git_compr_emb_vnd, ";
				cmdSql = cmdSql + "GIT_BASE_PALLET, GIT_ALTURA_PALLET, NVL(DET_EMPIL_MAX,0), ";
				cmdSql = cmdSql + "GIT_ESTQ_LJ, GIT_ESTQ_DP, GIT_QDE_PEND, ";
				cmdSql = cmdSql + "GIT_TIPO_PALLET, GIT_TIPO_END, DET_NORMATIZACAO ";
				// The outer join on aa1ditem keeps items that have no aa1ditem row. The NVL above
				// then turns their missing stacking limit into 0, and their other det_ columns
				// come back as DBNull.
				cmdSql = cmdSql + "from AA3CCEAN, aa3citem left outer join aa1ditem on (GIT_COD_ITEM = det_cod_item) ";
				cmdSql = cmdSql + "WHERE EAN_COD_EAN = ? ";
				// Links a barcode row to its item by left-padding ean_cod_pro_alt to 8 digits and
				// keeping the first 7. For example, 12345678 becomes item 1234567, and 1234567
				// becomes "01234567", then "0123456", then 123456. Oracle treats a substr start of
				// 0 as 1.
				cmdSql = cmdSql + "AND GIT_COD_ITEM = to_number(substr(lpad(ean_cod_pro_alt,8,'0'),0,7))";
				data = ExecutaConsulta(cmdSql, pLote);
				
				
				// This exception is caught just below and only logged, so an unknown barcode
				// reaches the caller as an empty table, not as an error.
				if(data.Tables[0].Rows.Count == 0)   
					throw new Exception("Lote invalido");
				
			}
			catch(Exception e)
			{
				// Logs and swallows the error, so the FIM log line and the return below run on
				// every path.
				common.WriteSystemLog("Embalagem","valida_ean","ERRO ***",e.Message);
			}
			common.WriteSystemLog("Embalagem","valida_ean","valida_ean","FIM");
			return(data);

		} 
		/// <summary>
		/// Checks that a package type exists and, when a DUN-14 is given, that it is not already
		/// registered and that its last digit is a valid check digit. Each failure is logged and
		/// rethrown as an Exception whose message is the user-facing text.
		/// </summary>
		public void valida_tipo_emb(string pTipo,decimal pDUN14)
		{
			common.WriteSystemLog("Embalagem","valida_tipo_emb","valida_tipo_emb","INICIO: " + pTipo + "; " + pDUN14 + ";");
			try
			{
				try
				{
					// Any exception from common.GetTable, whatever its cause, is reported as the
					// package type not being registered.
					common.GetTable(18,pTipo); /// validar codigo do tipo de embalagem
				}
				catch(Exception)
				{
					// The message is logged here and again by the outer catch, so this failure
					// appears twice in the system log.
					common.WriteSystemLog("Embalagem","valida_tipo_emb","ERRO ***","Tipo de embalagem não cadastrada");
					throw new Exception("Tipo de embalagem não cadastrada");
				}

				// Zero means no DUN-14 was supplied, so only the package type is checked.
				if(pDUN14 == 0)  
					return;

				string cmdSql = string.Empty;
				cmdSql = "select ean_cod_pro_alt ";
				cmdSql = cmdSql + "from AA3CCEAN ";
				cmdSql = cmdSql + "where ean_cod_ean = ?";

				// The duplicate lookup runs before the check-digit arithmetic, so a code that is
				// already registered is rejected even if its check digit is wrong.
				DataSet data = ExecutaConsulta(cmdSql, pDUN14);
				if(data.Tables[0].Rows.Count > 0)
					throw new Exception("Código DUN14 já cadastrado");

				// Pads to 14 characters, so a shorter code is treated as having leading zeros. For
				// example, 12345 becomes "00000000012345".
				string sDun = pDUN14.ToString().PadLeft(14,'0');
				int somatoria = 0;
				// Applies the GTIN mod-10 weights to the first 13 digits: 3 on even positions
				// counted from 0, and 1 on odd ones. The largest possible sum is 7*27 + 6*9 = 243,
				// so the sum never exceeds three digits.
				somatoria += (Convert.ToInt32(sDun.Substring(0,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(1,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(2,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(3,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(4,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(5,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(6,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(7,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(8,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(9,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(10,1)) * 3);
				somatoria += (Convert.ToInt32(sDun.Substring(11,1)));
				somatoria += (Convert.ToInt32(sDun.Substring(12,1)) * 3);
				// The fourteenth digit is the check digit that the calculation below must
				// reproduce.
				int digito = Convert.ToInt32(sDun.Substring(13,1));

				// Takes the last digit of the sum. Padding to three characters makes
				// Substring(2,1) the units digit for any sum up to 999. For example, 57 becomes
				// "057", which gives 7.
				int tmpSoma = Convert.ToInt32(somatoria.ToString().PadLeft(3,'0').Substring(2,1));
				somatoria = 0;
				// The loop counts up from the units digit to the next multiple of 10, giving (10 -
				// units) mod 10. For units 7 it steps 8, 9, 0, so the expected digit is 3. For
				// units 0 the loop is skipped and the expected digit stays 0.
				if(tmpSoma != 0)
				{
					do
					{
						somatoria++;
						tmpSoma++; 
						if(somatoria == 10)
							somatoria = 0;
						if(tmpSoma == 10)
							tmpSoma = 0;
					}
					while(tmpSoma != 0);
				}
				// Example: if the weighted sum is 57, only a final digit of 3 passes.
				if(digito != somatoria)
					throw new Exception("Número de Dun14 inválido");
			}
			catch(Exception e)
			{
				common.WriteSystemLog("Embalagem","valida_tipo_emb","ERRO ***",e.Message);
				// The FIM line below is written only when every check passes.
				throw e;
			}
			common.WriteSystemLog("Embalagem","valida_tipo_emb","valida_tipo_emb","FIM");
		}

		/// <summary>
		/// Writes the supplier-package data for an item with three stored procedure calls on one
		/// connection, in order: the DUN-14, then the type and quantity of all three package
		/// levels, then the supplier package weight and dimensions. No transaction is opened here,
		/// so a failure in a later call leaves the earlier calls' work in place from this code's
		/// side.
		/// </summary>
		public void grava_Fornec_emb(string SystemUser,decimal codProd,
			decimal Dun14,
			string tipo_emb_for, 
			string tipo_emb_tra,
			string tipo_emb_vnd,
			decimal qtd_emb_for,
			decimal qtd_emb_tra,
			decimal qtd_emb_vnd,
			decimal peso_for,
			decimal altura_for,
			decimal largura_for,
			decimal comprimento_for) 
		{
			string cmdSql = "";

			try 
			{
				//Conexão
				OleDbConnection conn = new OleDbConnection(common.ConnectionString());
				OleDbCommand cmd  = new OleDbCommand();
				// The connection is opened before the inner try, so if Open fails the finally is
				// skipped and the outer catch logs and rethrows.
				conn.Open();
				try
				{
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
      
				// DUN14
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				// For stored procedures, OLE DB passes parameters in the order they were added, so
				// each Add sequence must follow the procedure's argument order. The names are used
				// only to assign values below.
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_EAN_EMB_FOR", OleDbType.Numeric);
				// Each log line starts with the time of day, then a tag naming the method and
				// step, then the values being sent.
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Fornec_emb1: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + Dun14.ToString() ;
				common.Log(cmdSql);

				cmd.Parameters["pUSUARIO"].Value  = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				cmd.Parameters["pGIT_EAN_EMB_FOR"].Value = Dun14;
				// Stores Dun14 as the item's supplier package barcode (pGIT_EAN_EMB_FOR), whatever
				// its value. valida_tipo_emb treats 0 as meaning none was given.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_03_DUN14";
				cmd.ExecuteNonQuery();
				cmd.Dispose();    
				// The same command object is reused for the next procedure, so its parameter list
				// is cleared first. Otherwise the next call would carry the earlier parameters
				// ahead of the new ones.
				cmd.Parameters.Clear();

				// TIPO E QUANTIDADE DE EMBALAGEM
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_FOR", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_FOR", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_TRANSF", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_TRANSF", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_VENDA", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_VENDA", OleDbType.Numeric);
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Fornec_emb2: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + tipo_emb_for.ToString() + ", " + qtd_emb_for.ToString() + ", " + tipo_emb_tra.ToString() + ", " + qtd_emb_tra.ToString() + ", " + tipo_emb_vnd.ToString() + ", "+ qtd_emb_vnd.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				cmd.Parameters["pGIT_TPO_EMB_FOR"].Value = tipo_emb_for;
				cmd.Parameters["pGIT_EMB_FOR"].Value = qtd_emb_for;
				cmd.Parameters["pGIT_TPO_EMB_TRANSF"].Value = tipo_emb_tra;
				cmd.Parameters["pGIT_EMB_TRANSF"].Value = qtd_emb_tra;
				cmd.Parameters["pGIT_TPO_EMB_VENDA"].Value = tipo_emb_vnd;
				cmd.Parameters["pGIT_EMB_VENDA"].Value = qtd_emb_vnd;
				// This call writes the type and quantity of all three package levels, supplier,
				// transfer and sale, even though this method changes only the supplier dimensions.
				// Callers must therefore pass the current values for the other two levels.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_04";
    
				cmd.ExecuteNonQuery();
				cmd.Dispose();  
				cmd.Parameters.Clear();

				// DIMENSOES DE EMBALAGEM DO FORNECEDOR
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_PESO", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_ALTURA_EMB", OleDbType.Numeric); 
				cmd.Parameters.Add("PGIT_LARGURA_EMB", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_COMPRIMENTO_EMB", OleDbType.Numeric); 
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Fornec_emb3: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + peso_for.ToString() + ", " + altura_for.ToString() + ", " + largura_for.ToString() + ", "+ comprimento_for.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				// The decimals are passed as text formatted for the current culture into Numeric
				// parameters, so how they convert depends on the server's culture. For example,
				// 1.5 under a comma-separator culture is sent as "1,5".
				string peso = peso_for.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_PESO"].Value = peso;
				string altura = altura_for.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_ALTURA_EMB"].Value = altura;
				string largura = largura_for.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["PGIT_LARGURA_EMB"].Value = largura;
				string comprimento = comprimento_for.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_COMPRIMENTO_EMB"].Value = comprimento;
				// The procedure for supplier-package dimensions, matching the peso, altura,
				// largura and comprimento columns read by valida_ean.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_05_DIM_FORN";
    
				cmd.ExecuteNonQuery();
				}
				finally
				{
				// Runs on success and on failure alike, releasing the command and closing the
				// connection opened above.
				cmd.Dispose();
				conn.Close();  
				}
			}
			catch (Exception ex) 
			{
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Fornec_emb erro: ";
				cmdSql = cmdSql + ex.Message.ToString();
				common.Log(cmdSql);
				// The error is rethrown after logging, so callers see the failure of whichever of
				// the three calls failed.
				throw ex;
			}    
		}

		/// <summary>
		/// Mirrors grava_Fornec_emb in the same three steps, except that the last call writes the
		/// transfer-package weight and dimensions, the _TRF columns. Dun14 is still written to the
		/// supplier barcode field by the same procedure.
		/// </summary>
		public void grava_Transf_emb(string SystemUser,decimal codProd,
			decimal Dun14,
			string tipo_emb_for, 
			string tipo_emb_tra,
			string tipo_emb_vnd,
			decimal qtd_emb_for,
			decimal qtd_emb_tra,
			decimal qtd_emb_vnd,
			decimal peso_tra,
			decimal altura_tra,
			decimal largura_tra,
			decimal comprimento_tra) 
		{
			string cmdSql = "";

			try
			{
				//Conexão
				OleDbConnection conn = new OleDbConnection(common.ConnectionString());
				OleDbCommand cmd  = new OleDbCommand();
				conn.Open();
				try
				{
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
      
				// DUN14
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_EAN_EMB_FOR", OleDbType.Numeric);
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Transf_emb1: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + Dun14.ToString() ;
				common.Log(cmdSql);

				cmd.Parameters["pUSUARIO"].Value  = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				cmd.Parameters["pGIT_EAN_EMB_FOR"].Value = Dun14;
				// The same DUN-14 procedure and supplier barcode parameter as in grava_Fornec_emb,
				// so both methods overwrite the same value.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_03_DUN14";
				cmd.ExecuteNonQuery();
				cmd.Dispose();    
				cmd.Parameters.Clear();

				// TIPO E QUANTIDADE DE EMBALAGEM
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_FOR", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_FOR", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_TRANSF", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_TRANSF", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_VENDA", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_VENDA", OleDbType.Numeric);
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Transf_emb2: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + tipo_emb_for.ToString() + ", " + qtd_emb_for.ToString() + ", " + tipo_emb_tra.ToString() + ", " + qtd_emb_tra.ToString() + ", " + tipo_emb_vnd.ToString() + ", "+ qtd_emb_vnd.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				cmd.Parameters["pGIT_TPO_EMB_FOR"].Value = tipo_emb_for;
				cmd.Parameters["pGIT_EMB_FOR"].Value = qtd_emb_for;
				cmd.Parameters["pGIT_TPO_EMB_TRANSF"].Value = tipo_emb_tra;
				cmd.Parameters["pGIT_EMB_TRANSF"].Value = qtd_emb_tra;
				cmd.Parameters["pGIT_TPO_EMB_VENDA"].Value = tipo_emb_vnd;
				cmd.Parameters["pGIT_EMB_VENDA"].Value = qtd_emb_vnd;
				
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_04";
    
				cmd.ExecuteNonQuery();
				cmd.Dispose();  
				cmd.Parameters.Clear();

				// DIMENSOES DE EMBALAGEM DA TRANSF
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_PESO_TRF", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_ALTURA_EMB_TRF", OleDbType.Numeric); 
				cmd.Parameters.Add("PGIT_LARGURA_EMB_TRF", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_COMPR_EMB_TRF", OleDbType.Numeric); 
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_Transf_emb3: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + peso_tra.ToString() + ", " + altura_tra.ToString() + ", " + largura_tra.ToString() + ", "+ comprimento_tra.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				string peso = peso_tra.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_PESO_TRF"].Value = peso;
				string altura = altura_tra.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_ALTURA_EMB_TRF"].Value = altura;
				string largura = largura_tra.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["PGIT_LARGURA_EMB_TRF"].Value = largura;
				string comprimento = comprimento_tra.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_COMPR_EMB_TRF"].Value = comprimento;
				// Writes the _TRF weight and dimensions, using the same culture-formatted text
				// conversion as the supplier version.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_05_DIM_TRANSF";
    
				cmd.ExecuteNonQuery();
				}
				finally
				{
				cmd.Dispose();
				conn.Close();  
				}
			}
			catch (Exception ex) 
			{
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				// Error lines from this method carry the same tag as its third step, so the " : "
				// suffix and the message tell an error apart from a normal step-3 line.
				cmdSql = cmdSql + " - CAD_PEMB/grava_Transf_emb3: ";
				cmdSql = cmdSql + ex.Message.ToString();
				common.Log(cmdSql);
				throw ex;
			}    
		}

		/// <summary>
		/// Writes sale-package data in two calls on one connection: the types and quantities of all
		/// three levels, then the sale weight and dimensions. It has no DUN-14 argument, so unlike
		/// the other two writers it leaves the barcode untouched.
		/// </summary>
		public void grava_venda_emb(string SystemUser,decimal codProd,
			string tipo_emb_for, 
			string tipo_emb_tra,
			string tipo_emb_vnd,
			decimal qtd_emb_for,
			decimal qtd_emb_tra,
			decimal qtd_emb_vnd,
			decimal peso_vnd,
			decimal altura_vnd,
			decimal largura_vnd,
			decimal comprimento_vnd) 
		{
			string cmdSql = "";

			try
			{
				//Conexão
				OleDbConnection conn = new OleDbConnection(common.ConnectionString());
				OleDbCommand cmd  = new OleDbCommand();
				conn.Open();
				try
				{

				// TIPO E QUANTIDADE DE EMBALAGEM
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_FOR", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_FOR", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_TRANSF", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_TRANSF", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_TPO_EMB_VENDA", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_EMB_VENDA", OleDbType.Numeric);
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_venda_emb1: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + tipo_emb_for.ToString() + ", " + qtd_emb_for.ToString() + ", " + tipo_emb_tra.ToString() + ", " + qtd_emb_tra.ToString() + ", " + tipo_emb_vnd.ToString() + ", "+ qtd_emb_vnd.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				cmd.Parameters["pGIT_TPO_EMB_FOR"].Value = tipo_emb_for;
				cmd.Parameters["pGIT_EMB_FOR"].Value = qtd_emb_for;
				cmd.Parameters["pGIT_TPO_EMB_TRANSF"].Value = tipo_emb_tra;
				cmd.Parameters["pGIT_EMB_TRANSF"].Value = qtd_emb_tra;
				cmd.Parameters["pGIT_TPO_EMB_VENDA"].Value = tipo_emb_vnd;
				cmd.Parameters["pGIT_EMB_VENDA"].Value = qtd_emb_vnd;
				// As in the other writers, the supplier and transfer types and quantities are
				// overwritten too, so they must hold the values to keep.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_04";
    
				cmd.ExecuteNonQuery();
				cmd.Dispose();  
				cmd.Parameters.Clear();

				// DIMENSOES DE EMBALAGEM DA VENDA
				cmd.Connection = conn;
				cmd.CommandType = CommandType.StoredProcedure; 
				
				cmd.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				cmd.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_PESO_VND", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_ALTURA_EMB_VND", OleDbType.Numeric); 
				cmd.Parameters.Add("PGIT_LARGURA_EMB_VND", OleDbType.Numeric); 
				cmd.Parameters.Add("pGIT_COMPR_EMB_VND", OleDbType.Numeric); 
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_venda_emb2: " + SystemUser.ToString()+ ", " + codProd.ToString() + ", " + peso_vnd.ToString() + ", " + altura_vnd.ToString() + ", " + largura_vnd.ToString() + ", "+ comprimento_vnd.ToString() ;
				common.Log(cmdSql);
			   
				cmd.Parameters["pUSUARIO"].Value = SystemUser;
				cmd.Parameters["pGIT_COD_ITEM"].Value = codProd;
				string peso = peso_vnd.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_PESO_VND"].Value = peso;
				string altura = altura_vnd.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_ALTURA_EMB_VND"].Value = altura;
				string largura = largura_vnd.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["PGIT_LARGURA_EMB_VND"].Value = largura;
				string comprimento = comprimento_vnd.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				cmd.Parameters["pGIT_COMPR_EMB_VND"].Value = comprimento;
				// Writes the _vnd weight and dimensions read by valida_ean.
				cmd.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_05_DIM_VENDA";
    
				cmd.ExecuteNonQuery();
				}
				finally
				{
				cmd.Dispose();
				conn.Close();  
				}
			}
			catch (Exception ex) 
			{
				cmdSql = System.DateTime.Now.TimeOfDay.ToString();
				cmdSql = cmdSql + " - CAD_PEMB/grava_venda_emb erro: ";
				cmdSql = cmdSql + ex.Message.ToString();
				common.Log(cmdSql);
				throw ex;
			}    
		}		
		
		/// <summary>
		/// Records pallet stacking settings for an item. A null normalization is rejected before
		/// any parameter is set. The connection is already open at that point and is closed in the finally.
		/// </summary>
		public void grava_Pallet(string pSystemUser,
									 decimal pCodicoProduto, 
									 decimal pQuantidadeBase,
									 decimal pQuantidadeAltura,
									 decimal pEmpilhamnetoMaximo, 
									 decimal pTipoPalete, 
									 decimal pTipoEndereco, 
									 string pNormatizacao) 
		{
			// The opening log line lists every argument. A null pNormatizacao shows as an empty
			// field because string concatenation treats null as empty.
			common.WriteSystemLog("embalagem","grava_Pallet","grava_Pallet","INICIO: " + pSystemUser +"; "+ pCodicoProduto + "; "+ pQuantidadeBase + "; "+ pQuantidadeAltura + "; "+ pEmpilhamnetoMaximo + "; "+ pTipoPalete + "; " + pTipoEndereco + "; " + pNormatizacao + ";");
			try 
			{

				//Conexão
				OleDbConnection conn = new OleDbConnection(common.ConnectionString());
				OleDbCommand comm = new OleDbCommand();
				conn.Open();
				try
				{
				comm.Connection = conn;
				comm.CommandType = CommandType.StoredProcedure; 
      
				if (pNormatizacao == null)
					throw new Exception("Normatização nula.");

				// The Add order here sets the binding order for the procedure: user, item, pallet
				// type, base, height, stacking limit, address type, normalization, then the fixed
				// flag. The Value assignments below follow a different order, which does not
				// matter because they are set by name.
				comm.Parameters.Add("pUSUARIO", OleDbType.VarChar); 
				comm.Parameters.Add("pGIT_COD_ITEM", OleDbType.Numeric); 
				comm.Parameters.Add("pGIT_TIPO_PALLET", OleDbType.Numeric); 
				comm.Parameters.Add("pGIT_BASE_PALLET", OleDbType.Numeric); 
				comm.Parameters.Add("pGIT_ALTURA_PALLET", OleDbType.Numeric); 
				comm.Parameters.Add("PGIT_EMPIL_MAX", OleDbType.Numeric); 
				comm.Parameters.Add("pGIT_TIPO_END", OleDbType.Numeric); 
				comm.Parameters.Add("pDET_NORMATIZACAO", OleDbType.VarChar); 
				comm.Parameters.Add("pDET_ITEM_MONTAVEL", OleDbType.VarChar); 

				comm.Parameters["pUSUARIO"].Value = pSystemUser;
				comm.Parameters["pGIT_COD_ITEM"].Value = pCodicoProduto;
				// The quantities use the same culture-formatted string conversion as the dimension
				// writers, while pTipoPalete and pTipoEndereco below are passed as decimals.
				string tipo = pQuantidadeBase.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				comm.Parameters["pGIT_BASE_PALLET"].Value = tipo;
				string mont = pQuantidadeAltura.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				comm.Parameters["pGIT_ALTURA_PALLET"].Value = mont;
				string emp = pEmpilhamnetoMaximo.ToString().Replace(".",System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				comm.Parameters["PGIT_EMPIL_MAX"].Value = emp;
				comm.Parameters["pGIT_TIPO_PALLET"].Value = pTipoPalete;
				comm.Parameters["pGIT_TIPO_END"].Value = pTipoEndereco;
				comm.Parameters["pDET_NORMATIZACAO"].Value = pNormatizacao;

				// The fixed "N" is sent on every call; no argument of this method can change it.
				comm.Parameters["pDET_ITEM_MONTAVEL"].Value = "N";
				comm.CommandText = "PC_CAD_PRODUTO.PROC_TRANS_05_PALLET";
    
				comm.ExecuteNonQuery();
				}
				finally
				{
				comm.Dispose();  
				conn.Close();   
				}
			}
			catch (Exception ex) 
			{
				common.WriteSystemLog("embalagem","grava_Pallet","ERRO ***",ex.Message);
				// The null-normalization rejection above also arrives here, so it is logged and
				// rethrown like a database error.
				throw ex;
			}   
			// Reached only when the procedure call succeeds, because the catch above always
			// rethrows.
			common.WriteSystemLog("embalagem","grava_Pallet","grava_Pallet","FIM");
		}

	}
}
