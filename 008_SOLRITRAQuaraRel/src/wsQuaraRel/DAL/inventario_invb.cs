/*
 * Data access for a partial inventory count called from a web service. Each public method either
 * runs a literal SQL query through common.ExecuteDataSet, or calls a stored procedure in the
 * PC_SOLRITRA_RF_INV package over a new OleDb connection, or does both. A procedure's P_ERRO
 * output is turned into an exception whenever it is not blank. The class has no fields, so each
 * call carries its own inventory number, store and user, and each opens and closes its own
 * connection. Inputs and results are written through common.Log, and most failures are logged
 * again before they are rethrown.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Classe para o acesso a dados da aplicação
	/// </summary>
	public class inventario_invb
	{
		/// <summary>
		/// The class holds no state, so one instance can serve any number of calls.
		/// </summary>
		public inventario_invb()
		{
		
		}

		//******************  validaInventario XXXXXXXXXXXXXXXXXX
		public string validaInventario(decimal NumInv)
		{
			// Looks up the inventory header for NumInv and returns its description. This happens
			// only when the row exists and its CNI_ITENS is anything other than "G". A missing row
			// or a "G" value ends in an exception.
			string log="";
			
			try
			{
				string sql="";
				sql+= " SELECT CNI_DESCRICAO, CNI_ITENS FROM AG2ICNTR ";
				// NumInv is appended as its decimal text, so 1500 gives "WHERE CNI_SEQUEN = 1500".
				// Only the first row returned is read.
				sql+=" WHERE CNI_SEQUEN = " + NumInv;
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/validaInventario: ";
				log+=sql;
				// The extra true argument is passed on the SQL log lines here and in ProxItem and
				// Grava_invent. What it changes is decided inside common.Log.
				common.Log(log,true);
				DataSet ds = common.ExecuteDataSet(sql);

				// With no header for this number, the call fails before any column is read.
				if(ds.Tables[0].Rows.Count==0)
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/validaInventario: ";
					log+="Numero de inventario invalido - não achou o registro";
					common.Log(log,true);
					throw new Exception("Número de inventário inválido");
				}

				// The comparison is exact and case-sensitive, so "g" or " G" would not be rejected
				// here.
				if(ds.Tables[0].Rows[0]["CNI_ITENS"].ToString().Equals("G"))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/validaInventario: ";
					log+="Este inventário não é parcial - CNI_ITENS = " + ds.Tables[0].Rows[0]["CNI_ITENS"].ToString();
					common.Log(log);
					throw new Exception("Este inventário não é parcial");
				}

				// Index 0 is CNI_DESCRICAO, the first column in the SELECT list. Reordering that
				// list changes what this method returns.
				return ds.Tables[0].Rows[0][0].ToString();
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/validaInventario erro: ";
				log+=ex.Message.ToString();
				common.Log(log);
				// Every failure above, including the two built here, is logged with the "erro"
				// prefix and then rethrown. Rethrowing with throw ex makes the stack trace start
				// at this line.
				throw ex;
			}
			
		}

		//******************  ProxItem XXXXXXXXXXXXXXXXXX
		public object[] ProxItem (decimal NumInv,decimal Store,string SystemUser)
		{
			// Calls proc_proximo_item for the store, user and inventory. If the procedure returns
			// a nonzero product, the method then reads that product's description and packaging
			// columns. It returns a five-slot array whether or not a product came back.
			string log="";
			try
			{
			
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());
			
				//* Provider the params for the oracle procedure
				cmd.Connection=cn;
			
				// OleDb binds stored-procedure parameters by position, not by name. These Add
				// calls must therefore follow the procedure's argument order, and the outputs are
				// appended after the inputs for the same reason.
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_INVENT",OleDbType.Numeric);
			
				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem: ";
				log+=Store.ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=NumInv.ToString();
				common.Log(log);
			
				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=Store;
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				cmd.Parameters["P_INVENT"].Value=NumInv;
			
				cmd.CommandType=System.Data.CommandType.StoredProcedure;
			
				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_PRODUTO",OleDbType.Numeric,10,ParameterDirection.Output, false, 32, 0, "P_PRODUTO", DataRowVersion.Current, 0);
				// P_PRODUTO is an output with precision 32 and scale 0. The code below treats a
				// value of zero as "no next item".
				cmd.Parameters.Add(prm1);

				// P_ERRO returns up to 260 characters of error text. Blank text means the call
				// succeeded.
				OleDbParameter prm2 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				cmd.Parameters.Add(prm2);
			
				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_proximo_item";
			
				//* Execute the query 
				cn.Open();
				// The finally block disposes the command and closes the connection even when
				// ExecuteNonQuery throws. The output values stay readable afterwards because they
				// live on the prm1 and prm2 objects.
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}
			
				// Trim makes an all-space P_ERRO count as success. Any other text becomes the
				// exception message.
				if(!prm2.Value.ToString().Trim().Equals(""))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem retorno erro: ";
					log+=prm2.Value.ToString();
					common.Log(log);
					throw new Exception(prm2.Value.ToString());
				}
				// Slot layout: 0 is the product code with its digit appended, 1 is GIT_DESCRICAO,
				// 2 is GIT_TPO_EMB_FOR, 3 is GIT_EMB_FOR and 4 is GIT_COD_FOR.
				object[] ItemProxInv = new object[5];

				if(Convert.ToInt32(prm1.Value)!=0)
				{
					//--> SELECIONAR A DESCRIÇÃO DO PRODUTO
					string sql="";
					sql+=" SELECT GIT_DESCRICAO, GIT_TPO_EMB_FOR, GIT_EMB_FOR, GIT_COD_FOR, git_digito ";
					sql+=" FROM AA3CITEM ";
					// The product number comes straight from the procedure's output value, in the
					// text form its ToString gives.
					sql+=" WHERE GIT_COD_ITEM = " + prm1.Value;
					log = System.DateTime.Now.TimeOfDay + " - LOG_INVB/ProxItem sql: ";
					log+=sql.ToString();
					common.Log(log,true);
					DataSet ds = common.ExecuteDataSet(sql);

					// The procedure named a product that has no AA3CITEM row, so no partial result
					// is returned.
					if(ds.Tables[0].Rows.Count==0)
					{
						log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem sql: ";
						log+="Erro ao consultar a descricao do produto - nao retornou registros";
						common.Log(log);
						throw new Exception("Erro ao consultar a descrição do produto");
					}

					// An object plus a string concatenates text. A code of 12345 with git_digito
					// "6" therefore gives "123456", not a sum.
					ItemProxInv[0]=prm1.Value + ds.Tables[0].Rows[0]["git_digito"].ToString();
					ItemProxInv[1]=ds.Tables[0].Rows[0]["GIT_DESCRICAO"].ToString();
					ItemProxInv[2]=ds.Tables[0].Rows[0]["GIT_TPO_EMB_FOR"].ToString();
					ItemProxInv[3]=ds.Tables[0].Rows[0]["GIT_EMB_FOR"].ToString();
					ItemProxInv[4]=ds.Tables[0].Rows[0]["GIT_COD_FOR"].ToString();
				}
				else
				{
					// With no next item, every slot holds the integer 0 rather than a string. Slot
					// 0 then compares as the number 0, not as the text "0".
					ItemProxInv[0]=0;
					ItemProxInv[1]=0;
					ItemProxInv[2]=0;
					ItemProxInv[3]=0;
					ItemProxInv[4]=0;
				}


				// The returned slots are logged in order before the method returns.
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem retorno: ";
				log+=ItemProxInv[0].ToString() + ", ";
				log+=ItemProxInv[1].ToString() + ", ";
				log+=ItemProxInv[2].ToString() + ", ";
				log+=ItemProxInv[3].ToString() + ", ";
				log+=ItemProxInv[4].ToString();
				common.Log(log);

				cmd.Dispose();
				cn.Close();
				return ItemProxInv;
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem erro: ";
				log+=ex.Message.ToString();
				common.Log(log);
				throw ex;
			}
		}

		//******************  Grava_invent XXXXXXXXXXXXXXXXXX
		public void Grava_invent (decimal NumInv,decimal Store,string SystemUser,decimal Prod, string endereco, decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior)
		{
			// Saves one count in two stages. The first stage reads INV_NLOTE and INV_SECAO from
			// ag2wcinv for this inventory and product. The second stage passes those two values to
			// proc_confirma_captura_parcial, together with the address, pallet, quantities,
			// validade and both lot codes.
			string log="";
			// Filled by the first try block and read by the second. Slot 0 is INV_NLOTE and slot 1
			// is INV_SECAO, both as strings.
			object[] prod_dados = new Object[2];

			//pesquisa dados do produto em questao
			try
			{
				string sql = "";
				sql+=" select INV_NLOTE,INV_SECAO from ag2wcinv where ";
				sql+=" inv_numero = " + NumInv ;
				// Prod is matched in two columns, INV_CODPROD against common.GetCode(Prod) and
				// INV_DIGPROD against common.GetDigit(Prod).
				sql+=" AND INV_CODPROD= " +  common.GetCode(Prod) ;
				sql+=" AND INV_DIGPROD= " +  common.GetDigit(Prod) ;
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxItem sql: ";
				log+=sql.ToString();
				common.Log(log,true);

				DataSet ds = common.ExecuteDataSet(sql);
				// If no row matches this inventory and product, the save stops here and the stored
				// procedure is never called.
				if(ds.Tables[0].Rows.Count==0)
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Grava_invent sql: ";
					log+="Erro ao consultar dados do produto - nao retornou registros";
					common.Log(log);
					throw new Exception("Erro ao consultar a dados do produto");
				}

				prod_dados[0]=ds.Tables[0].Rows[0]["INV_NLOTE"].ToString();
				prod_dados[1]=ds.Tables[0].Rows[0]["INV_SECAO"].ToString();
			}
			catch(Exception)
			{
				// Without the product's lot and section the count is not saved; the error goes to
				// the caller.
				throw;
			}

			// Second stage: the procedure call, built, logged and error-checked the same way as in
			// the other methods.
			try
			{
				
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());

				//* Provider the params for the oracle procedure
				cmd.Connection=cn;

				// Binding is positional again. The inputs come in this order with P_ERRO added
				// last, and that order has to match the procedure's argument list.
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_NLOTE",OleDbType.Numeric);
				cmd.Parameters.Add("P_SECAO",OleDbType.Numeric);
				cmd.Parameters.Add("P_INVENT",OleDbType.Numeric);
				cmd.Parameters.Add("P_PRODUTO",OleDbType.Numeric);
				cmd.Parameters.Add("p_codlote",OleDbType.VarChar);
				cmd.Parameters.Add("p_codloteant",OleDbType.VarChar);
				
				// The endereco string is broken into five numeric parts by the common.get*
				// helpers. Each helper is called twice, once for the log line and once for the
				// parameter value.
				cmd.Parameters.Add("P_GALPAO",OleDbType.Numeric);
				cmd.Parameters.Add("P_RUA",OleDbType.Numeric);
				cmd.Parameters.Add("P_PREDIO",OleDbType.Numeric);
				cmd.Parameters.Add("P_NIVEL",OleDbType.Numeric);
				cmd.Parameters.Add("P_APTO",OleDbType.Numeric);

				cmd.Parameters.Add("P_PALETE",OleDbType.Numeric);
				cmd.Parameters.Add("P_QTDEMB",OleDbType.Numeric);
				cmd.Parameters.Add("P_QTDUNI",OleDbType.Numeric);
				cmd.Parameters.Add("P_VALIDADE",OleDbType.Numeric);

				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Grava_invent: ";
				log+=Store.ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=prod_dados[0].ToString() + ", ";
				log+=prod_dados[1].ToString() + ", ";
				log+=NumInv.ToString() + ", ";
				log+=common.GetCode(Prod).ToString() + ", ";
				log+=Lote.ToString() + ", ";
				log+=Lote_Anterior.ToString() + ", ";
				log+=common.getGalpao(endereco).ToString() + ", ";
				log+=common.getRua(endereco).ToString() + ", ";
				log+=common.getPredio(endereco).ToString() + ", ";
				log+=common.getNivel(endereco).ToString() + ", ";
				log+=common.getApto(endereco).ToString() + ", ";
				log+=Pallet.ToString() + ", ";
				log+=qtdemb.ToString() + ", ";
				log+=qtduni.ToString() + ", ";
				log+=validade.ToString();
				common.Log(log);

				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=Store;
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				// P_NLOTE and P_SECAO receive the strings read from ag2wcinv in the first stage.
				cmd.Parameters["P_NLOTE"].Value=prod_dados[0];
				cmd.Parameters["P_SECAO"].Value=prod_dados[1];
				cmd.Parameters["P_INVENT"].Value=NumInv;
				// Only common.GetCode(Prod) goes to the procedure. The digit is used only in the
				// lookup query above.
				cmd.Parameters["P_PRODUTO"].Value=common.GetCode(Prod);
				// Both lot strings are passed exactly as the caller gave them. Their ToString
				// calls in the log line above need them to be non-null.
				cmd.Parameters["p_codlote"].Value=Lote;
				cmd.Parameters["p_codloteant"].Value=Lote_Anterior;
				cmd.Parameters["P_GALPAO"].Value=common.getGalpao(endereco);
				cmd.Parameters["P_RUA"].Value=common.getRua(endereco);
				cmd.Parameters["P_PREDIO"].Value=common.getPredio(endereco);
				cmd.Parameters["P_NIVEL"].Value=common.getNivel(endereco);
				cmd.Parameters["P_APTO"].Value=common.getApto(endereco);

				cmd.Parameters["P_PALETE"].Value=Pallet;
				cmd.Parameters["P_QTDEMB"].Value=qtdemb;
				cmd.Parameters["P_QTDUNI"].Value=qtduni;
				cmd.Parameters["P_VALIDADE"].Value=validade;
				cmd.CommandType=System.Data.CommandType.StoredProcedure;

				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				cmd.Parameters.Add(prm1);

				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_confirma_captura_parcial";
			
				//* Execute the query 
				cn.Open();
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}

				// Any non-blank P_ERRO becomes the exception message. The outer catch then logs it
				// a second time before rethrowing.
				if(!prm1.Value.ToString().Trim().Equals(""))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Grava_invent: ";
					log+=prm1.Value.ToString();
					common.Log(log);
					throw new Exception(prm1.Value.ToString());
				}

				cmd.Dispose();
				cn.Close();
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Grava_invent: ";
				log+=ex.Message.ToString();
				common.Log(log);
				throw ex;
			}
		}
		
		//******************  Valida_endereco XXXXXXXXXXXXXXXXXX
		public int Valida_endereco(decimal NumInv,decimal Store,string SystemUser,string endereco)
		{

			// Asks proc_valida_endereco to check the five address parts for the store and user. It
			// returns the procedure's P_TIPO output converted to an int.
			string log="";
			try
			{
			
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());
			
				//* Provider the params for the oracle procedure
				cmd.Connection=cn;
			
				// Positional binding: the order of these inputs, followed by P_TIPO and P_ERRO,
				// has to match the procedure's argument list.
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_GALPAO",OleDbType.Numeric);
				cmd.Parameters.Add("P_RUA",OleDbType.Numeric);
				cmd.Parameters.Add("P_PREDIO",OleDbType.Numeric);
				cmd.Parameters.Add("P_NIVEL",OleDbType.Numeric);
				cmd.Parameters.Add("P_APTO",OleDbType.Numeric);
			
				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Valida_endereco: ";
				log+=Store.ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=common.getGalpao(endereco).ToString() + ", ";
				log+=common.getRua(endereco).ToString() + ", ";
				log+=common.getPredio(endereco).ToString() + ", ";
				log+=common.getNivel(endereco).ToString() + ", ";
				log+=common.getApto(endereco).ToString();
				common.Log(log);
			
				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=Store;
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				cmd.Parameters["P_GALPAO"].Value=common.getGalpao(endereco);
				cmd.Parameters["P_RUA"].Value=common.getRua(endereco);
				cmd.Parameters["P_PREDIO"].Value=common.getPredio(endereco);
				cmd.Parameters["P_NIVEL"].Value=common.getNivel(endereco);
				cmd.Parameters["P_APTO"].Value=common.getApto(endereco);
			
				cmd.CommandType=System.Data.CommandType.StoredProcedure;
			
				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_TIPO",OleDbType.Numeric,10,ParameterDirection.Output, false, 32, 0, "P_TIPO", DataRowVersion.Current, 0);
				// P_TIPO is read only after P_ERRO has been found blank.
				cmd.Parameters.Add(prm1);

				OleDbParameter prm2 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				cmd.Parameters.Add(prm2);
			
				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_valida_endereco";
			
				//* Execute the query 
				cn.Open();
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}
			
				// A non-blank P_ERRO is logged here with its own text. The catch below then
				// replaces that text.
				if(!prm2.Value.ToString().Trim().Equals(""))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Valida_endereco retorno erro: ";
					log+=prm2.Value.ToString();
					common.Log(log);
					throw new Exception(prm2.Value.ToString());
				}
			
				cmd.Dispose();
				cn.Close();

				// Convert.ToInt32 rounds a fractional value to the nearest integer, with ties
				// going to the even number, so 2.5 gives 2 and 3.5 gives 4.
				return Convert.ToInt32(prm1.Value);
			}
			catch
			{
				// This catch has no filter, so every failure becomes the same "Endereço Inválido"
				// exception. That includes a P_ERRO message, an exception from the address helpers
				// and a connection error. The original text survives only in any log line written
				// earlier.
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/Valida_endereco erro: ";
				log+="Endereço Inválido";
				common.Log(log);
				throw new Exception("Endereço Inválido");
			}
		}
		
		//******************  ProxEndereco XXXXXXXXXXXXXXXXXX
		public object[] ProxEndereco (decimal NumInv,decimal Store,string SystemUser,int Prod)
		{
			// Asks proc_proximo_endereco_parcial for the next address to count for a product and
			// returns an eight-slot array.
			string log="";
			try
			{
			
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());
			
				//* Provider the params for the oracle procedure
				cmd.Connection=cn;
			
				// Positional binding: the four inputs come first, then the nine outputs in the
				// order the procedure declares them.
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_INVENT",OleDbType.Numeric);
				cmd.Parameters.Add("P_PRODUTO",OleDbType.Numeric);
			
				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxEndereco: ";
				// Here Store passes through common.GetCode before it is logged and bound. The
				// other methods send Store as given.
				log+=common.GetCode(Store).ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=NumInv.ToString() + ", ";
				log+=common.GetCode((decimal)Prod).ToString();
				common.Log(log);
			
				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=common.GetCode(Store);
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				cmd.Parameters["P_INVENT"].Value=NumInv;
				// Prod arrives as an int and is widened to decimal for common.GetCode.
				cmd.Parameters["P_PRODUTO"].Value=common.GetCode((decimal)Prod);
			
				cmd.CommandType=System.Data.CommandType.StoredProcedure;
			
				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_SEQUENCIA",OleDbType.Numeric,10,ParameterDirection.Output, false, 10, 0, "P_SEQUENCIA", DataRowVersion.Current, 0);
				// Output sizes: 10 digits for the sequence, 3 for each address part, 8 for
				// p_validade and 30 characters for p_codlote.
				cmd.Parameters.Add(prm1);

				OleDbParameter prm2 = new OleDbParameter("P_GALPAO",OleDbType.Numeric,3,ParameterDirection.Output, false, 3, 0, "P_GALPAO", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm2);

				OleDbParameter prm3 = new OleDbParameter("P_RUA",OleDbType.Numeric,3,ParameterDirection.Output, false, 3, 0, "P_RUA", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm3);

				OleDbParameter prm4 = new OleDbParameter("P_PREDIO",OleDbType.Numeric,3,ParameterDirection.Output, false, 3, 0, "P_PREDIO", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm4);

				OleDbParameter prm5 = new OleDbParameter("P_NIVEL",OleDbType.Numeric,3,ParameterDirection.Output, false, 3, 0, "P_NIVEL", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm5);
			
				OleDbParameter prm6 = new OleDbParameter("P_APTO",OleDbType.Numeric,3,ParameterDirection.Output, false, 3, 0, "P_APTO", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm6);

				OleDbParameter prm7 = new OleDbParameter("p_codlote",OleDbType.VarChar,30,ParameterDirection.Output, false, 0, 0, "p_codlote", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm7);

				OleDbParameter prm8 = new OleDbParameter("p_validade",OleDbType.Numeric,8,ParameterDirection.Output, false, 8, 0, "p_validade", DataRowVersion.Current, 0);
				cmd.Parameters.Add(prm8);

				OleDbParameter prm9 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				// P_ERRO also carries a status here. The value "-1" is not thrown but is handled
				// as a separate case below.
				cmd.Parameters.Add(prm9);
			
				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_proximo_endereco_parcial";
			
				//* Execute the query 
				cn.Open();
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}
			
				// Blank text and "-1" both fall through this check. Any other text is thrown as
				// the exception message.
				if(!prm9.Value.ToString().Trim().Equals("") && !prm9.Value.ToString().Trim().Equals("-1"))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxEndereco retorno erro: ";
					log+=prm9.Value.ToString();
					common.Log(log);
					throw new Exception(prm9.Value.ToString());
				}
				// Slot layout: 0 is P_SEQUENCIA, 1 to 5 are P_GALPAO, P_RUA, P_PREDIO, P_NIVEL and
				// P_APTO, 6 is p_codlote and 7 is p_validade.
				object[] Acaoes = new object[8];

				// For "-1" the procedure's outputs are ignored and a fixed placeholder is
				// returned. It holds "-1" in slot 0, "0" in the numeric slots and an empty lot
				// code, all as strings.
				if(prm9.Value.ToString().Trim().Equals("-1"))
				{
					Acaoes[0]="-1";
					Acaoes[1]="0";
					Acaoes[2]="0";
					Acaoes[3]="0";
					Acaoes[4]="0";
					Acaoes[5]="0";
					Acaoes[6]="";
					Acaoes[7]="0";
				}
				else
				{
					// Otherwise the raw output values are returned as the provider filled them.
					// The slots may then be numeric, string or DBNull values rather than strings.
					Acaoes[0]=prm1.Value;
					Acaoes[1]=prm2.Value;
					Acaoes[2]=prm3.Value;
					Acaoes[3]=prm4.Value;
					Acaoes[4]=prm5.Value;
					Acaoes[5]=prm6.Value;
					Acaoes[6]=prm7.Value;
					Acaoes[7]=prm8.Value;
				}

				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxEndereco retorno: ";
				log+=Acaoes[0].ToString() + ", ";
				log+=Acaoes[1].ToString() + ", ";
				log+=Acaoes[2].ToString() + ", ";
				log+=Acaoes[3].ToString() + ", ";
				log+=Acaoes[4].ToString() + ", ";
				log+=Acaoes[5].ToString() + ", ";
				log+=Acaoes[6].ToString() + ", ";
				log+=Acaoes[7].ToString();
				common.Log(log);

				cmd.Dispose();
				cn.Close();
				return Acaoes;
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ProxEndereco retorno: ";
				log+=ex.Message.ToString();
				common.Log(log);
				// The message is logged under the same "retorno" prefix used for results, then
				// rethrown.
				throw ex;
			}
		}
		
		//******************  LimparEnderecos XXXXXXXXXXXXXXXXXX
		public void LimparEnderecos(decimal NumInv,decimal Store,string SystemUser,int Prod)
		{
			// Calls proc_limpa_enderecos for the store, user, inventory and product code. It
			// returns nothing and reports failure only through P_ERRO or a database exception.
			string log="";
			try
			{
			
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());
			
				//* Provider the params for the oracle procedure
				cmd.Connection=cn;
			
				// Positional binding: these four inputs come first, then P_ERRO, matching the
				// procedure's argument order.
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_INVENT",OleDbType.Numeric);
				cmd.Parameters.Add("P_PRODUTO",OleDbType.Numeric);
			
				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/LimparEnderecos: ";
				log+=Store.ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=NumInv.ToString() + ", ";
				log+=common.GetCode((decimal)Prod).ToString();
				common.Log(log);
			
				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=Store;
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				cmd.Parameters["P_INVENT"].Value=NumInv;
				// Prod is widened to decimal for common.GetCode, as in ProxEndereco. Store is sent
				// unchanged here.
				cmd.Parameters["P_PRODUTO"].Value=common.GetCode((decimal)Prod);
			
				cmd.CommandType=System.Data.CommandType.StoredProcedure;
			
				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				cmd.Parameters.Add(prm1);
			
				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_limpa_enderecos";
			
				//* Execute the query 
				cn.Open();
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}
			
				// A P_ERRO holding only whitespace counts as success.
				if(!prm1.Value.ToString().Trim().Equals(""))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/LimparEnderecos retorno erro: ";
					log+=prm1.Value.ToString();
					common.Log(log);
					throw new Exception(prm1.Value.ToString());
				}

				cmd.Dispose();
				cn.Close();
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/LimparEnderecos erro: ";
				log+=ex.Message.ToString();
				common.Log(log);
				throw ex;
			}
		}

		//******************  ExcluiEndereco XXXXXXXXXXXXXXXXXX
		public void ExcluiEndereco (decimal NumInv,decimal Store,string SystemUser,int Prod,string endereco)
		{
			// Calls proc_excluir_enderecos for one product at one address, sending the endereco
			// string as five numeric parts.
			string log="";
			try
			{
			
				OleDbCommand cmd = new OleDbCommand();
				OleDbConnection cn = new OleDbConnection(common.ConnectionString());
			
				//* Provider the params for the oracle procedure
				cmd.Connection=cn;
			
				cmd.Parameters.Add("P_LOJA",OleDbType.Numeric);
				cmd.Parameters.Add("P_USUARIO",OleDbType.VarChar);
				cmd.Parameters.Add("P_INVENT",OleDbType.Numeric);
				cmd.Parameters.Add("P_PRODUTO",OleDbType.Numeric);

				// These five names are lower case, while the other methods use upper case. Because
				// binding is positional, only their order matters.
				cmd.Parameters.Add("p_galpao",OleDbType.Numeric);
				cmd.Parameters.Add("p_rua",OleDbType.Numeric);
				cmd.Parameters.Add("p_predio",OleDbType.Numeric);
				cmd.Parameters.Add("p_nivel",OleDbType.Numeric);
				cmd.Parameters.Add("p_apto",OleDbType.Numeric);

		
				//**** LOG
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ExcluiEndereco: ";
				log+=Store.ToString() + ", ";
				log+=SystemUser.ToString() + ", ";
				log+=NumInv.ToString() + ", ";
				log+=common.GetCode((decimal)Prod).ToString() + ", ";
				log+=common.getGalpao(endereco).ToString() + ", ";
				log+=common.getRua(endereco).ToString() + ", ";
				log+=common.getPredio(endereco).ToString() + ", ";
				log+=common.getNivel(endereco).ToString() + ", ";
				log+=common.getApto(endereco).ToString();
				common.Log(log);
			
				//*Set the values for the proc
				cmd.Parameters["P_LOJA"].Value=Store;
				cmd.Parameters["P_USUARIO"].Value=SystemUser;
				cmd.Parameters["P_INVENT"].Value=NumInv;
				// Only the code part of Prod is sent. Its digit, if any, is not passed to the
				// procedure.
				cmd.Parameters["P_PRODUTO"].Value=common.GetCode((decimal)Prod);
				cmd.Parameters["p_galpao"].Value=common.getGalpao(endereco);
				cmd.Parameters["p_rua"].Value=common.getRua(endereco);
				cmd.Parameters["p_predio"].Value=common.getPredio(endereco);
				cmd.Parameters["p_nivel"].Value=common.getNivel(endereco);
				cmd.Parameters["p_apto"].Value=common.getApto(endereco);
			
				cmd.CommandType=System.Data.CommandType.StoredProcedure;
			
				//* Parameter declarations for the output paramters
				OleDbParameter prm1 = new OleDbParameter("P_ERRO",OleDbType.VarChar,260,ParameterDirection.Output, false, 0, 0, "P_ERRO", DataRowVersion.Current,0);
				cmd.Parameters.Add(prm1);
			
				//* Set the name of the procedure 
				cmd.CommandText = "PC_SOLRITRA_RF_INV.proc_excluir_enderecos";
			
				//* Execute the query 
				cn.Open();
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd.Dispose();
					cn.Close();
				}
			
				// As in the other methods, any non-blank P_ERRO text becomes the exception
				// message.
				if(!prm1.Value.ToString().Trim().Equals(""))
				{
					log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ExcluiEndereco retorno erro: ";
					log+=prm1.Value.ToString();
					common.Log(log);
					throw new Exception(prm1.Value.ToString());
				}

				cmd.Dispose();
				cn.Close();
			}
			catch(Exception ex)
			{
				log=System.DateTime.Now.TimeOfDay +" - LOG_INVB/ExcluiEndereco erro: ";
				log+=ex.Message.ToString();
				common.Log(log);
				// Failures are logged with the "ExcluiEndereco erro" prefix and rethrown to the
				// caller.
				throw ex;
			}

		}
	}
}
