/*
 * Runs the customer-return workflow against the database: it reads return reasons, parameters,
 * representatives, customers and sales-receipt lines with SQL text passed to
 * common.ExecuteDataSet, and writes through the pc_solritra_rf_devcli stored procedures over a new
 * OleDbConnection per call. A return is usually started by SelecionarCupom, which searches
 * DETCUPOM, falls back to SOLRITRA_DBF.DETCUPOM, and calls GravaItem once per grouped item,
 * feeding the return number from the first write into every later write. ValidaProduto,
 * Preco_Unitario and VerificaProdutoDevolucao check single products, and FinalizaDevolucao,
 * CancelaDevolucao and ExcluirItem act on a return by its number. Impressao fills placeholder
 * arrays from the stored return and hands them to Impressao_Dinamico. The class declares no
 * fields, so calls share no state of their own beyond what common holds.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
using System.Collections;
using SOLRITRA.QuaraRel.wsQuaraRel.Classes;
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

/// <summary>
/// Derives from Campos; Impressao calls c_Campos() without qualification to get its header and
/// footer placeholder table, and its local variable of that name refers to that array, not to this
/// base type.
/// </summary>
public class Devolucao : Campos
{
/// <summary>
/// Nothing is set up here; every method builds its own SQL or command and connection on each call.
/// </summary>
public Devolucao()
{
}

/// <summary>
/// Looks up the display name of a record in AA2CTIPO whose code equals CodigoRE and whose
/// TIP_LOJ_CLI is 'R' and TIP_NATUREZA is 'VE'. No match still returns a DataSet, with an empty
/// first table, so callers must check the row count themselves.
/// </summary>
public DataSet SelecionarRepresentante(decimal Store,decimal CodigoRE)
{
string someString="";

try
{
string mySQL="";

mySQL = " SELECT tip_nome_fantasia FROM AA2CTIPO";
mySQL += " WHERE TIP_CODIGO   > 0 ";
// The code is appended as its plain ToString text with no GetCode step, unlike the store codes in
// the later queries.
mySQL += " AND   TIP_CODIGO   = "+CodigoRE.ToString();
mySQL += " AND   TIP_LOJ_CLI  = 'R' ";
mySQL += " AND   TIP_NATUREZA = 'VE' ";

someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/SelecionarRepresentante: ";			
someString += mySQL;
common.Log(someString,true);	

DataSet myDataSet = common.ExecuteDataSet(mySQL);

someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/SelecionarRepresentante retorno: ";			
// Reading Tables[0] relies on ExecuteDataSet putting the query result in the first table; the
// count is logged so an empty lookup shows as 0 in the log.
someString += myDataSet.Tables[0].Rows.Count.ToString();
common.Log(someString);

return myDataSet;
}
		
catch (Exception e)
{
// Errors are logged and passed on to the caller here, whereas Obriga_Cpm_Caixa and
// Impressao_Etiquetas log and return a default instead.
someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/SelecionarRepresentante erro: ";			
someString += e.Message;
common.Log(someString);				
throw e;
}
}


/// <summary>
/// Returns the list of return reasons as pairs of a four-character code and its text, read from
/// AA2CTABE rows with table code 76 whose access key starts with 'MOTIVO'.
/// </summary>
public DataSet SelecionarMotivos() 
{ 			
// The INICIO line is written on every call, but the FIM line further down only on success, because
// the catch block rethrows before reaching it.
common.WriteSystemLog("Devolucao","SelecionarMotivos","SelecionarMotivos","INICIO");

System.Text.StringBuilder myStringBuilder = new System.Text.StringBuilder();
DataSet myDataSet = new DataSet();

try
{ 
// The access key carries the word in positions 1 to 6 and the code in positions 7 to 10, so a key
// of MOTIVO0012 yields the column value 0012.
myStringBuilder.Append("SELECT SUBSTR(TAB_ACESSO,7,4) AS TAB_ACESSO, TAB_CONTEUDO ");
myStringBuilder.Append("FROM AA2CTABE ");
myStringBuilder.Append("WHERE TAB_CODIGO = 76 ");
myStringBuilder.Append("AND SUBSTR(TAB_ACESSO,1,6) = 'MOTIVO' ");
// The code part is trimmed and compared as a number, so 0012 counts as 12 and is kept, while any
// code of 8000 or more is left out of the list.
myStringBuilder.Append("AND TO_NUMBER(TRIM(SUBSTR(TAB_ACESSO,7,4))) < 8000 ");
// Sorting is on the extracted text, so the order matches numeric order only while all codes have
// the same width, for example 0012 before 0100.
myStringBuilder.Append("ORDER BY 1");

// Any failure from the query, including a code part that is not numeric, reaches the catch block,
// which logs it with the ERRO marker and rethrows.
myDataSet = common.ExecuteDataSet(myStringBuilder.ToString());
}
catch(Exception e)
{
common.WriteSystemLog("Devolucao","SelecionarMotivos","ERRO ***",e.Message+";");
throw e;
}

common.WriteSystemLog("Devolucao","SelecionarMotivos","SelecionarMotivos","FIM");

return myDataSet;
}


/// <summary>
/// Answers whether the receipt check in ValidaProduto's style should be enforced by comparing two
/// numeric parameters of group 160. It returns true only when DEVCLINFIS is nonzero and DEVCLIFIS
/// holds the same value: 5 and 5 gives true, 5 and 3 gives false, and a DEVCLINFIS of 0 gives false
/// without reading DEVCLIFIS.
/// </summary>
public bool Obriga_Cpm_Caixa()
{
string someString="";

try
{
decimal Tes_Fis;
try
{
// The inner try turns a missing or non-numeric DEVCLINFIS into 0, which switches the requirement
// off instead of raising an error.
Tes_Fis = Convert.ToDecimal(common.GetParameter(160,"DEVCLINFIS"));
someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/Obriga_Cpm_Caixa (DEVCLINFIS): ";			
someString += Tes_Fis.ToString();
common.Log(someString,true);	
}
catch
{
Tes_Fis=0;
}

if (Tes_Fis !=0)
{
// This second read has no inner catch; if it fails, the outer catch logs the message and the
// method still returns false.
decimal Tes_For = Convert.ToDecimal(common.GetParameter(160,"DEVCLIFIS"));
someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/Obriga_Cpm_Caixa (DEVCLIFIS): ";			
someString += Tes_For.ToString();
common.Log(someString);	
if (Tes_For == Tes_Fis) return true;
}

return false;
}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/Obriga_Cpm_Caixa erro: ";			
someString += e.Message.ToString();
common.Log(someString);							
return false;
}
}


/// <summary>
/// Resolves the label layout to use for a store: first the store's own parameter of group 3, then
/// the ETQDEVPADR default. The key is ETQDEV followed by GetCode(loja) padded on the left to four
/// digits, so a code of 12 gives ETQDEV0012; PadLeft never cuts, so 12345 gives ETQDEV12345. It
/// returns the parameter text, or an empty string when neither is set or anything fails.
/// </summary>
public string Impressao_Etiquetas(decimal loja)
{
string someString="";

try
{
string VdlETQDEV;
try
{
// GetCode(loja) is called again for the log text on the next lines, so the logged key is built the
// same way as the looked-up key.
VdlETQDEV = common.GetParameter(3,"ETQDEV"+common.GetCode(loja).ToString().PadLeft(4,'0'));
someString = DateTime.Now.TimeOfDay.ToString(); 
someString += " - DEV_MCLI/Impressao_Etiquetas (ETQDEV"+common.GetCode(loja).ToString().PadLeft(4,'0')+"): ";	
someString += VdlETQDEV;
common.Log(someString,true);
}
catch
{
// A failed store lookup is treated as an empty value, which makes the default lookup below run.
VdlETQDEV = "";
}	

// The default is read only when the store has no label of its own.
if (VdlETQDEV == "")
try
{
// Only reached when the store value came back empty; a failure here also degrades to an empty
// string instead of raising.
VdlETQDEV = common.GetParameter(3,"ETQDEVPADR");
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Impressao_Etiquetas (ETQDEVPADR): ";	
someString += VdlETQDEV;	
common.Log(someString,true);
}
catch
{
VdlETQDEV = "";
}	

// With both lookups empty this throws, but the outer catch below converts that into a logged
// message and an empty return, so callers never see an exception from this method.
if (VdlETQDEV == "")  throw new Exception("Parâmetro de Etiquetas não cadastrado");		

return VdlETQDEV;
}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Impressao_Etiquetas erro: ";			
someString += e.Message.ToString();
common.Log(someString);	
return "";
}
}

 
/// <summary>
/// Finds the lines already recorded for return pCodigoDevolucao at store pCodigoLoja whose product
/// matches pCodigoProduto, with code, EAN, reason, quantity, unit price and remark. The product may
/// be given either as an EAN or as the alternate product code held in AA3CCEAN.
/// </summary>
public DataSet VerificaProdutoDevolucao(decimal pCodigoDevolucao, decimal pCodigoLoja, decimal pCupom, decimal pCodigoProduto) 
{ 			
common.WriteSystemLog("Devolucao","VerificaProdutoDevolucao","VerificaProdutoDevolucao","INICIO");

System.Text.StringBuilder myStringBuilder = new System.Text.StringBuilder();
DataSet myDataSet = new DataSet();

try
{ 
myStringBuilder.Append("SELECT CD_PROD AS CODIGO, EAN_COD_EAN AS EAN13, ");
myStringBuilder.Append("CD_MTVO_DEV AS MOTIVO, D.QTDE_DEV AS QTDE, ");
myStringBuilder.Append("VLR_PRC_UNIT AS PRECO, OBSERV AS OBS ");
myStringBuilder.Append("FROM DEV_CLI_PROD D, AA3CCEAN C, DEV_CLI_CP DC ");
// The numbers are appended as raw text; the store code here is used as passed, without GetCode.
myStringBuilder.Append("WHERE D.NR_SEQ_DEV = "+pCodigoDevolucao.ToString()+" ");
myStringBuilder.Append("AND D.CD_LOJ_EMTT = "+pCodigoLoja.ToString()+" ");
// The alternate code holds the product code plus one trailing digit, so dividing by 10 and
// truncating recovers it: EAN_COD_PRO_ALT 123456 becomes TRUNC(12345.6) = 12345, which must equal
// CD_PROD.
myStringBuilder.Append("AND D.CD_PROD = TRUNC(C.EAN_COD_PRO_ALT/10) ");
// Matching either column lets a caller pass a scanned EAN or a typed alternate code with the same
// parameter.
myStringBuilder.Append("AND (C.EAN_COD_EAN = "+pCodigoProduto.ToString()+" ");
myStringBuilder.Append("OR C.EAN_COD_PRO_ALT = "+pCodigoProduto.ToString()+") ");
myStringBuilder.Append("AND DC.NR_SEQ_DEV = D.NR_SEQ_DEV ");
myStringBuilder.Append("AND DC.CD_LOJ_EMTT = D.CD_LOJ_EMTT ");
// Only returns whose header in DEV_CLI_CP has a date above zero are matched, and the header must
// share the item's return number, store and coupon.
myStringBuilder.Append("AND DC.DT_DEV > 0 ");
myStringBuilder.Append("AND DC.CUPOM = D.CUPOM ");

myDataSet = common.ExecuteDataSet(myStringBuilder.ToString());
}
catch(Exception e)
{
common.WriteSystemLog("Devolucao","VerificaProdutoDevolucao","ERRO ***",e.Message+";");
throw e;
}

common.WriteSystemLog("Devolucao","VerificaProdutoDevolucao","VerificaProdutoDevolucao","FIM");

return myDataSet;
}

 
/// <summary>
/// Checks that a product may be returned at this store and, when Obriga_Cmp_Caixa is true, that it
/// appears on the given receipt. It loads the product through Product.detProdutos, requires a row
/// in AA2CLINH for the product's line and the store, then optionally looks for uncancelled,
/// not-yet-returned receipt lines with the product's EAN. On success it returns the product DataSet
/// from detProdutos, not the receipt lines.
/// </summary>
public DataSet ValidaProduto(decimal Store,decimal CodDev, decimal CodPro, bool Obriga_Cmp_Caixa, decimal Data, decimal Caixa, decimal Cupom)
{
string someString="";

try
{
Product myProduct = new Product();
// Rows[0] is read directly below, so an unknown product with no rows throws an index error that
// goes through the catch block and is rethrown after logging.
DataSet TableProduct = myProduct.detProdutos(CodPro,Store);
string mySQL="";

mySQL=" SELECT * FROM AA2CLINH ";
// The product line is compared as quoted text, while the store is appended as a bare number
// without GetCode.
mySQL = mySQL + " WHERE CH_PRI_LINHA  = '"+ TableProduct.Tables[0].Rows[0]["Git_linha"].ToString() + "' ";
mySQL = mySQL + " AND   CH_PRI_LOJA   = "+Store.ToString();

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ValidaProduto 1: ";	
someString += mySQL;

DataSet myDataSet = common.ExecuteDataSet(mySQL);	

// The first query text is logged only after it has run, so a failing query leaves just the error
// line in the log.
common.Log(someString,true);							

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ValidaProduto retorno: ";	
someString += myDataSet.Tables[0].Rows.Count.ToString();	
common.Log(someString);	
			
// No line row for this store means the product cannot be returned here, whatever the receipt says.
if (myDataSet.Tables[0].Rows.Count <= 0)
throw new Exception("Produto não pode ser devolvido, pois não pertence à Linha da Loja");
			
// The receipt check runs only when the caller passes true, typically from a setting such as
// Obriga_Cpm_Caixa; with false, line membership alone decides.
if (Obriga_Cmp_Caixa)
{
mySQL = " SELECT GIT_COD_ITEM || GIT_DIGITO AS DET_COD_ITEM, GIT_DESCRICAO, DET_EAN, SUM(DET_QTDE) AS DET_QTDE, SUM(DET_TOTAL) AS DET_TOTAL, GIT_NAT_FISCAL ";
mySQL += " FROM DETCUPOM, AA3CITEM ";
// This filter uses GetCode(Store), unlike the AA2CLINH query above, which used the raw store
// value.
mySQL += " WHERE DET_FILIAL      = "+common.GetCode(Store);
mySQL += " AND   DET_DATA        = "+Data.ToString();
mySQL += " AND   DET_NR_PDV      = "+Caixa.ToString();
mySQL += " AND   DET_NR_CUPOM    = "+Cupom.ToString();
// The EAN is converted to decimal before being appended, so any leading zeros in the stored EAN
// text are dropped from the SQL.
mySQL += " AND   DET_EAN         = "+Convert.ToDecimal(TableProduct.Tables[0].Rows[0]["EAN"]);
mySQL += " AND   DET_CANCELADO   = 'N' ";
mySQL += " AND   DET_DEVOLUCAO   = 'N' ";
// The (+) marks an Oracle outer join on AA3CITEM, so receipt lines are kept even when no item row
// matches their code.
mySQL += " AND   GIT_COD_ITEM (+)= DET_COD_ITEM ";
// Grouping sums quantity and total per item, so several receipt lines for the same EAN count as
// one match.
mySQL += " GROUP BY GIT_COD_ITEM, GIT_DIGITO, GIT_DESCRICAO, DET_EAN, GIT_NAT_FISCAL ";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ValidaProduto 3: ";			
someString += mySQL;
common.Log(someString,true);	

DataSet myDataSet2 = common.ExecuteDataSet(mySQL);	

// Only the existence of at least one row matters; the grouped totals are not returned or checked
// against a quantity.
if (myDataSet2.Tables[0].Rows.Count <= 0)
throw new Exception("Produto inexistente no cupom");
}
return TableProduct;
}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCLIENTE_VAREJO erro: ";			
someString += e.Message.ToString();
common.Log(someString);					


throw e;
}
}


/// <summary>
/// Gets the unit price for a product returned with a given reason by calling the database function
/// f_calcstpr through DUAL and reading the single value it yields.
/// </summary>
public decimal Preco_Unitario(decimal Store,decimal CodPro, decimal Motivo)
{
string someString="";

try
{
string SqlPreco = "";

// f_calcstpr receives the reason, the product code, today in SOLRITRA date form and the store
// code. Its single value from DUAL is taken as the unit price.
SqlPreco = " SELECT f_calcstpr("+Motivo.ToString()+", ";
// Product and store go through GetCode before being placed in the call, while the reason is passed
// as given.
SqlPreco += common.GetCode(CodPro) +", ";
SqlPreco += common.GetSOLRITRADate(DateTime.Now) + ", ";
SqlPreco += common.GetCode(Store) +") FROM DUAL ";

someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/Preco_Unitario: ";			
someString += SqlPreco.ToString();
common.Log(someString,true);	

DataSet myDataSetPreco = common.ExecuteDataSet(SqlPreco);	
// The value is read as text first; a null result becomes an empty string, Convert.ToDecimal then
// throws a FormatException, and the catch logs and rethrows it.
decimal vlr_prc_unit = Convert.ToDecimal(myDataSetPreco.Tables[0].Rows[0][0].ToString());	
return vlr_prc_unit;
}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString() + " - DEV_MCLI/Preco_Unitario erro: ";			
someString += e.Message.ToString();
common.Log(someString);					

throw e;
}

}


/// <summary>
/// Registers a customer through PROC_GRAVA_CLIENTE with store, user, CpfCnpj, name, CEP, area code,
/// phone and today's date. A non-blank v_erro from the procedure is raised as an exception carrying
/// its text; the connection is always closed in the finally block.
/// </summary>
public void Cadastra_Cliente(decimal Store,string SystemUser,decimal CpfCnpj, string Nome,decimal CEP, decimal DDD,decimal Telefone)
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

// The OLE DB provider binds stored-procedure arguments by position, so this Add order, with v_erro
// added last, has to match the procedure's argument order.
cmdInsert.Parameters.Add("p_filial", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_usuario", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cpfcnpj", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_nome", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cep", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_ddd", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_telefone", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_data_cad", OleDbType.Numeric);
				
// The date is six digits, two-digit year first, then month and day, read as a number; a year below
// 10 loses its leading zero and leaves five digits.
decimal date = Convert.ToDecimal(DateTime.Now.ToString("yyMMdd"));

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente: ";			
someString += "Filial: "+Store.ToString()+", ";			
someString += "Usuario: "+SystemUser.ToString()+", ";			
someString += "CpfCnpj: "+CpfCnpj.ToString()+", ";			
someString += "Nome: "+Nome.ToString()+", ";						
someString += "Cep: "+DDD.ToString()+", ";	
someString += "Telefone: "+Telefone.ToString()+", ";	
someString += "Data: "+date.ToString();
common.Log(someString);			
				
// Numeric arguments are given as strings or decimals and left to the provider to convert to the
// declared Numeric type.
cmdInsert.Parameters["p_filial"].Value = common.GetCode(Store);
cmdInsert.Parameters["p_usuario"].Value = SystemUser;
cmdInsert.Parameters["p_cpfcnpj"].Value = CpfCnpj;
cmdInsert.Parameters["p_nome"].Value = Nome;
cmdInsert.Parameters["p_cep"].Value = CEP.ToString();
cmdInsert.Parameters["p_ddd"].Value = DDD.ToString();
cmdInsert.Parameters["p_telefone"].Value = Telefone.ToString();
cmdInsert.Parameters["p_data_cad"].Value = date.ToString();

cmdInsert.CommandType = CommandType.StoredProcedure;
				
// An output text of up to 260 characters through which the procedure reports an error; blank means
// success.
OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

// The connection opened here is closed in the finally block.
cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_GRAVA_CLIENTE";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

// A null output arrives as DBNull, whose text is empty, so it counts as success just like blank
// text.
if (!paErro.Value.ToString().Trim().Equals(""))
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente v_erro: ";	
someString += paErro.Value.ToString();					
common.Log(someString);
// The procedure's message becomes this exception, which the catch below logs a second time and
// rethrows.
throw new Exception(paErro.Value.ToString());
}

}
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
if (connInsert != null) connInsert.Close();
}
}

/// <summary>
/// Writes one return line through PROC_GRAVA_DEVOLUCAO and returns the return number. A CodDev of
/// zero or less asks the procedure to open a new return, and its p_cod_dev_ret output is returned;
/// any positive CodDev is returned unchanged. SelecionarCupom relies on this by passing the first
/// call's result into each later call for the same return.
/// </summary>
public decimal GravaItem(decimal Store,string SystemUser,string Operacao, decimal CodDev, string CpfCnpj,decimal caixa,decimal cupom,decimal dtVenda,decimal prod,decimal qtde,decimal preco,decimal preco_conc,decimal natFiscal,decimal motivo,string obs)
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

cmdInsert.Parameters.Add("p_filial", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_usuario", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_operacao", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cod_dev", OleDbType.Numeric);
// p_cliente is declared Numeric but receives the CpfCnpj string, so the provider must be able to
// convert that text to a number.
cmdInsert.Parameters.Add("p_cliente", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_caixa", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_cupom", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_dtvenda", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_prod", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_qtde", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_preco", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_preco_conc", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_natfiscal", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_motivo", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_obs", OleDbType.VarChar);

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/GravaItem: ";			
someString += "Filial: "+common.GetCode(Store).ToString()+", ";			
someString += "Usuario: "+SystemUser.ToString()+", ";			
someString += "Operacao: "+Operacao.ToString()+", ";			
someString += "CodDev: "+CodDev.ToString()+", ";						
someString += "CpfCnpj: "+CpfCnpj.ToString()+", ";			
someString += "Caixa: "+caixa.ToString()+", ";			
someString += "Cupom: "+cupom.ToString()+", ";			
someString += "DtVenda: "+dtVenda.ToString()+", ";			
someString += "Produto: "+common.GetCode(prod).ToString()+", ";			
someString += "Qtde: "+qtde.ToString()+", ";			
someString += "Preco: "+preco.ToString()+", ";	
someString += "Preco_Conc: "+preco_conc.ToString()+", ";			
someString += "NatFiscal: "+natFiscal.ToString()+", ";			
someString += "Motivo: "+motivo.ToString()+", ";			
someString += "Observ: "+obs;			
				
common.Log(someString);			
				
// Store and product go through GetCode; the other numbers are passed as their text forms.
cmdInsert.Parameters["p_filial"].Value = common.GetCode(Store);
cmdInsert.Parameters["p_usuario"].Value = SystemUser;
cmdInsert.Parameters["p_operacao"].Value = Operacao;
cmdInsert.Parameters["p_cod_dev"].Value = CodDev.ToString();
cmdInsert.Parameters["p_cliente"].Value = CpfCnpj;
cmdInsert.Parameters["p_caixa"].Value = caixa.ToString();
cmdInsert.Parameters["p_cupom"].Value = cupom.ToString();
cmdInsert.Parameters["p_dtvenda"].Value = dtVenda.ToString();
cmdInsert.Parameters["p_prod"].Value = common.GetCode(prod).ToString();
// Quantity and prices are sent as text in the current culture's decimal form, so 1.5 under a
// culture using a comma is sent as 1,5.
string lscQtde = qtde.ToString().Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
cmdInsert.Parameters["p_qtde"].Value = lscQtde.ToString();
string lscPreco = preco.ToString().Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
cmdInsert.Parameters["p_preco"].Value = lscPreco.ToString();
string lscPreco_conc = preco_conc.ToString().Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
cmdInsert.Parameters["p_preco_conc"].Value = lscPreco_conc.ToString();
cmdInsert.Parameters["p_natfiscal"].Value = natFiscal.ToString();
cmdInsert.Parameters["p_motivo"].Value = motivo.ToString();
cmdInsert.Parameters["p_obs"].Value = obs;
				
cmdInsert.CommandType = CommandType.StoredProcedure;
// Output for the number the procedure assigns, declared with precision 32 and scale 0 so it holds
// a whole number.
OleDbParameter paR = new OleDbParameter("p_cod_dev_ret",OleDbType.Numeric, 10, ParameterDirection.Output,false,((System.Byte)(32)),((System.Byte)(0)),"p_cod_dev_ret",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paR);										

OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_GRAVA_DEVOLUCAO";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente v_retorno: ";	
// The returned number is logged before the error check, so the log shows it even when the call
// then fails.
someString += paR.Value.ToString();						
common.Log(someString);

if (!paErro.Value.ToString().Trim().Equals(""))
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente v_erro: ";	
someString += paErro.Value.ToString();						
common.Log(someString);
throw new Exception(paErro.Value.ToString());
}
decimal retorno = 0;

try
{
// With CodDev 0 and the procedure returning 57 the result is 57; with CodDev 57 the result is 57
// whatever came back. An output that cannot be read as a number throws.
if (CodDev<=0) retorno = Convert.ToDecimal(paR.Value.ToString()); else retorno = CodDev;
}
catch
{
// This message carries the raw output text and, like the v_erro case, passes through the outer
// catch to be logged and rethrown.
throw new Exception("Erro no retorno do código de devolução"+paR.Value.ToString());
}

return retorno;

}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Cadastra_Cliente erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
// Closing here runs on success and after every exception, including those rethrown by the catch
// block.
if (connInsert != null) connInsert.Close();
}
}



/// <summary>
/// Lists the lines of return CodMov at a store with product code and check digit, quantity, prices,
/// reason code and text, fiscal figure, plus the header's remark, item count and total from
/// DEV_CLI_CP.
/// </summary>
public DataSet SelecionarRegistros(decimal Store, decimal CodMov) 
{
string someString="";

try
{
string mySQL="";

// DISTINCT removes repeated rows produced by the joins; the nvl calls put ' ' or 0 where the
// header values are null.
mySQL = " SELECT distinct d.cd_prod || i.git_digito as cd_prod, d.qtde_dev , d.vlr_prc_unit , d.cd_mtvo_dev, trim(i.git_descricao) as git_descricao, d.figura_fiscal, p.tab_conteudo as motivo, vlr_prc_unit_conc, nvl(c.observ,' ') as observ, nvl(c.qtde_dev,0) as QtdeItens, nvl(c.vlr_ttl_dev,0) as ValorTotal ";
mySQL += " FROM dev_cli_prod d, aa3citem i, Aa2ctabe p, dev_cli_cp c ";
mySQL += " WHERE d.nr_seq_dev = "+CodMov.ToString();
mySQL += " AND   i.git_cod_item  = d.cd_prod ";
mySQL += " and p.tab_codigo  = 76 ";
mySQL += " and SUBSTR(p.tab_acesso ,1,6) = 'MOTIVO' ";
// The reason row is found by its numeric code part, so a key of MOTIVO0012 matches a line whose
// cd_mtvo_dev is 12.
mySQL += " and to_number(trim(SUBSTR(p.TAB_ACESSO,7,4))) = d.cd_mtvo_dev ";
// The store goes through GetCode here while CodMov is appended as passed.
mySQL += " and d.cd_loj_emtt = "+common.GetCode(Store);
mySQL += " and d.cd_loj_emtt = c.cd_loj_emtt ";
mySQL += " and   c.nr_seq_dev (+)= d.nr_seq_dev ";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarRegistros: ";			
someString += mySQL;
common.Log(someString,true);	

DataSet myDataSet = common.ExecuteDataSet(mySQL);

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarRegistros retorno: ";			
someString += myDataSet.Tables[0].Rows.Count.ToString();
common.Log(someString);

return myDataSet;
}
		
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarRegistros erro: ";			
someString += e.Message.ToString();
common.Log(someString);				
throw e;
}
}


/// <summary>
/// Asks PROC_VALIDA_MOD_DEVCLI whether the return module is set up, passing nothing but the v_erro
/// output. Any text in v_erro is raised as the exception message; success is silent and nothing is
/// logged.
/// </summary>
public void ValidaParametros()
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

cmdInsert.CommandType = CommandType.StoredProcedure;
								
OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_VALIDA_MOD_DEVCLI";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

if (!paErro.Value.ToString().Trim().Equals(""))
{
throw new Exception(paErro.Value.ToString());
}

}
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ValidaParametros erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
if (connInsert != null) connInsert.Close();
}

}

/// <summary>
/// Closes a return through PROC_LIBERA_DEVOLUCAO with store, user and return number. Errors
/// reported in v_erro or raised by the provider are logged and rethrown, and the connection is
/// closed in every case.
/// </summary>
public void FinalizaDevolucao(decimal Store,string SystemUser, decimal CodDev)
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

cmdInsert.Parameters.Add("p_filial", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_usuario", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cod_dev", OleDbType.Numeric);
				
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/FinalizaDevolucao: ";			
someString += "Filial: "+common.GetCode(Store).ToString()+", ";			
someString += "Usuario: "+SystemUser.ToString()+", ";			
someString += "CodDev: "+CodDev.ToString();						

common.Log(someString);			
				
// As in the other procedure calls, these three arguments and v_erro are bound by position in the
// order they were added.
cmdInsert.Parameters["p_filial"].Value = common.GetCode(Store);
cmdInsert.Parameters["p_usuario"].Value = SystemUser;
cmdInsert.Parameters["p_cod_dev"].Value = CodDev.ToString();
				
cmdInsert.CommandType = CommandType.StoredProcedure;			

OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_LIBERA_DEVOLUCAO";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

if (!paErro.Value.ToString().Trim().Equals(""))
{
throw new Exception(paErro.Value.ToString());
}

}
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/FinalizaDevolucao erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
if (connInsert != null) connInsert.Close();
}
}


/// <summary>
/// Cancels a return through PROC_CANCELA_DEVOLUCAO with store, user and return number, using the
/// same v_erro pattern: blank output means success, any text is thrown.
/// </summary>
public void CancelaDevolucao(decimal Store,string SystemUser, decimal CodDev)
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

cmdInsert.Parameters.Add("p_filial", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_usuario", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cod_dev", OleDbType.Numeric);
				
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/CancelaDevolucao: ";			
someString += "Filial: "+common.GetCode(Store).ToString()+", ";			
someString += "Usuario: "+SystemUser.ToString()+", ";			
someString += "CodDev: "+CodDev.ToString();						

common.Log(someString);			
				
cmdInsert.Parameters["p_filial"].Value = common.GetCode(Store);
cmdInsert.Parameters["p_usuario"].Value = SystemUser;
cmdInsert.Parameters["p_cod_dev"].Value = CodDev.ToString();
				
cmdInsert.CommandType = CommandType.StoredProcedure;			

OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_CANCELA_DEVOLUCAO";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

if (!paErro.Value.ToString().Trim().Equals(""))
{
throw new Exception(paErro.Value.ToString());
}

}
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/FinalizaDevolucao erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
if (connInsert != null) connInsert.Close();
}
}


/// <summary>
/// Removes one product from a return through PROC_EXCLUI_ITEM; the product code passes through
/// GetCode before being sent, as the store code does.
/// </summary>
public void ExcluirItem(decimal Store,string SystemUser, decimal CodDev , decimal CodProd)
{
string someString="";
OleDbConnection connInsert = null;

try
{
OleDbCommand cmdInsert = new OleDbCommand();
connInsert = new OleDbConnection(common.ConnectionString());
cmdInsert.Connection = connInsert;	

cmdInsert.Parameters.Add("p_filial", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_usuario", OleDbType.VarChar);
cmdInsert.Parameters.Add("p_cod_dev", OleDbType.Numeric);
cmdInsert.Parameters.Add("p_Produto", OleDbType.Numeric);
				
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/CancelaDevolucao: ";			
someString += "Filial: "+common.GetCode(Store).ToString()+", ";			
someString += "Usuario: "+SystemUser.ToString()+", ";			
someString += "CodDev: "+CodDev.ToString()+", ";			
someString += "Produto: "+CodProd.ToString();						

common.Log(someString);			
				
cmdInsert.Parameters["p_filial"].Value = common.GetCode(Store);
cmdInsert.Parameters["p_usuario"].Value = SystemUser;
cmdInsert.Parameters["p_cod_dev"].Value = CodDev.ToString();
cmdInsert.Parameters["p_Produto"].Value = common.GetCode(CodProd);
				
cmdInsert.CommandType = CommandType.StoredProcedure;			

OleDbParameter paErro = new OleDbParameter("v_erro",OleDbType.VarChar, 260, ParameterDirection.Output,false,((System.Byte)(0)),((System.Byte)(0)),"v_erro",DataRowVersion.Current,0);
cmdInsert.Parameters.Add(paErro);										

cmdInsert.CommandText = "pc_solritra_rf_devcli.PROC_EXCLUI_ITEM";
connInsert.Open();
cmdInsert.ExecuteNonQuery();

if (!paErro.Value.ToString().Trim().Equals(""))
{
throw new Exception(paErro.Value.ToString());
}

}
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/FinalizaDevolucao erro: ";	
someString += e.Message.ToString();						
common.Log(someString);
throw e;
}
finally
{
if (connInsert != null) connInsert.Close();
}
}

/// <summary>
/// Searches customers in AA1CCVAR whose name starts with the given text and returns their CpfCnpj
/// and name. It refuses results of more than 100 rows by throwing, so callers get either a short
/// list or an error asking for a longer name.
/// </summary>
public DataSet ConsultaCliente(decimal Store,string Nome)
{
string someString="";

try
{
string mySQL="";
mySQL = " SELECT clv_cgc_cpf, clv_razao_social ";
mySQL += " FROM AA1CCVAR ";
// A null name becomes empty and matches every customer; single quotes are doubled, so O'B becomes
// the pattern 'O''B%'.
mySQL = mySQL + " WHERE clv_razao_social like '"+(Nome ?? "").Replace("'","''")+"%'";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ConsultaCliente: ";			
someString += mySQL;
common.Log(someString,true);				

DataSet myDataSet = common.ExecuteDataSet(mySQL);

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ConsultaCliente retorno: ";		
someString += myDataSet.Tables[0].Rows.Count.ToString();
common.Log(someString);						

// All rows are fetched before this check, so 100 rows are returned while 101 or more raise the
// error.
if (myDataSet.Tables[0].Rows.Count>100) throw new Exception("Consulta retornou excesso de registros. Especifique mais o Nome do cliente.");

return myDataSet;
}
		
catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/ConsultaCliente erro: ";			
someString += e.Message.ToString();
common.Log(someString);				
throw e;
}
}

/// <summary>
/// Prints the document for return codigo at a store. It reads the header, store and customer data
/// into the placeholder table from c_Campos(), builds one placeholder array per returned item from
/// ListaItens.c_ListaItens(), and passes both with the printer name and label type to
/// Impressao_Dinamico.
/// </summary>
public void Impressao(decimal loja,string PrintName,string TipoEtiqueta,decimal codigo)
{
string someString="";

try
{
//Busca dados de Cabeçalho e Cabeçalho do cupom
string mySQL="";
// Campos is a two-dimensional array: column 0 holds placeholder tokens and column 1 receives the
// value printed for each.
Array Campos = c_Campos();
ArrayList ListaItens = new ArrayList();

mySQL = " SELECT TIP_CODIGO || TIP_DIGITO AS TIP_CODIGO, ";
mySQL += "        NVL(TIP_RAZAO_SOCIAL,' ') AS TIP_RAZAO_SOCIAL, ";
mySQL += "        NVL(TIP_NOME_FANTASIA, ' ') AS TIP_NOME_FANTASIA, ";
mySQL += "        NVL(TIP_ENDERECO, ' ') AS TIP_ENDERECO, ";
mySQL += "        NVL(TIP_BAIRRO, ' ') AS TIP_BAIRRO, ";
mySQL += "        NVL(TIP_CIDADE, ' ') AS TIP_CIDADE, ";
mySQL += "        NVL(TIP_ESTADO, ' ') AS TIP_ESTADO, ";
mySQL += "        NVL(TIP_CEP, 0) AS TIP_CEP, ";
mySQL += "        NVL(TIP_CGC_CPF,0) AS TIP_CGC_CPF, ";
mySQL += "        NVL(CUPOM, 0) AS CUPOM, ";
mySQL += "        NVL(DT_DEV, 0) AS DT_DEV, ";
mySQL += "        NVL(DT_VDA,0) as DT_VDA, ";
mySQL += "        NVL(CUPOM,0) as DET_NR_CUPOM, ";
mySQL += "        NVL(NR_SEQ_DEV, 0) AS NR_SEQ_DEV, ";
mySQL += "        NVL(OBSERV,' ') AS OBSERV, ";
mySQL += "        NVL(QTDE_DEV, 0) AS QTDE_DEV, ";
mySQL += "        NVL(CD_CLIVAR, 0) || DAC(CD_CLIVAR) AS CD_CLIVAR, ";
mySQL += "        NVL(NRO_VALECOMPRA, 0) AS NRO_VALECOMPRA, ";
mySQL += "        NVL(VLR_TTL_DEV, 0) AS VLR_TTL_DEV, ";
mySQL += "        NVL(CGC_CPF_CLIVAR, 0) AS CGC_CPF_CLIVAR, ";
mySQL += "        NVL(CLV_RAZAO_SOCIAL, ' ') AS CLV_RAZAO_SOCIAL ";
// These are inner joins, so a return whose store or customer row cannot be matched yields no rows
// and the error below.
mySQL += " FROM DEV_CLI_CP, AA2CTIPO, AA1CCVAR ";
mySQL += " WHERE NR_SEQ_DEV  = "+codigo.ToString();
mySQL += "   AND CD_LOJ_EMTT = "+common.GetCode(loja);
mySQL += "   AND TIP_CODIGO  = CD_LOJ_EMTT ";
// The customer row is found by the CpfCnpj stored in the return header.
mySQL += "   AND CLV_CGC_CPF = CGC_CPF_CLIVAR ";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Impressao: ";			
someString += mySQL;
common.Log(someString,true);

DataSet myDataSet = common.ExecuteDataSet(mySQL);

if (myDataSet.Tables[0].Rows.Count <= 0) throw new Exception("Dados não encontrados");

if (myDataSet.Tables[0].Rows.Count > 0)
{
// Length counts every element of the two-column array, so halving it gives the row count: 30
// tokens make a Length of 60 and 30 passes.
for(int x = 0; x < (Campos.Length/2); x++)
{
// Each row's token is compared against every known name; a token not listed keeps whatever value
// c_Campos() gave it.
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_CODIGO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CODIGO"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_RAZAO_SOCIAL}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_RAZAO_SOCIAL"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_NOME_FANTAZIA}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_NOME_FANTASIA"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_CNPJ}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CGC_CPF"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_ENDERECO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_ENDERECO"].ToString(), x,1);				
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_BAIRRO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_BAIRRO"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_CIDADE}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CIDADE"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_ESTADO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_ESTADO"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{HEADER_LOJA_CEP}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CEP"].ToString(), x,1);	
// In a .NET custom format the slash is replaced by the current culture's date separator.
if (Campos.GetValue(x,0).ToString() == "{HEADER_DATA_ATUAL}") Campos.SetValue(DateTime.Now.ToString("dd/MM/yy").ToString(), x,1);
// Hours and minutes are padded separately, so 9 hours 5 minutes prints as 09:05.
if (Campos.GetValue(x,0).ToString() == "{HEADER_HORA_ATUAL}") Campos.SetValue(DateTime.Now.TimeOfDay.Hours.ToString().PadLeft(2,'0')+":"+DateTime.Now.TimeOfDay.Minutes.ToString().PadLeft(2,'0'), x,1);									
if (Campos.GetValue(x,0).ToString() == "{HEADER_DD}") Campos.SetValue(DateTime.Now.Day.ToString().PadLeft(2,'0'), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_MM}") Campos.SetValue(DateTime.Now.Month.ToString().PadLeft(2,'0'), x,1);									
if (Campos.GetValue(x,0).ToString() == "{HEADER_AA}") Campos.SetValue(DateTime.Now.ToString("yy").PadLeft(2,'0').ToString(), x,1);					
if (Campos.GetValue(x,0).ToString() == "{HEADER_AAAA}") Campos.SetValue(DateTime.Now.Year.ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_COD_CLIENTE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["CD_CLIVAR"].ToString(), x,1);					
if (Campos.GetValue(x,0).ToString() == "{HEADER_NOME_CLIENTE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["CLV_RAZAO_SOCIAL"].ToString(), x,1);					
if (Campos.GetValue(x,0).ToString() == "{HEADER_CPF_CLIENTE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["CGC_CPF_CLIVAR"].ToString(), x,1);
// DT_DEV and DT_VDA are numeric SOLRITRA dates, converted for display by GetDateSOLRITRA.
if (Campos.GetValue(x,0).ToString() == "{HEADER_DATA_DEVOLUCAO}") Campos.SetValue(common.GetDateSOLRITRA(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["DT_DEV"].ToString())), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_DATA_DEVOLUCAO}") Campos.SetValue(common.GetDateSOLRITRA(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["DT_DEV"].ToString())), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_DATA_VENDA_DEVOLUCAO}") Campos.SetValue(common.GetDateSOLRITRA(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["DT_VDA"].ToString())), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_NUM_VALE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["NRO_VALECOMPRA"].ToString(), x,1);
// The return's sequence number fills the return-coupon token, while the purchase-coupon token
// below takes the original receipt's CUPOM.
if (Campos.GetValue(x,0).ToString() == "{HEADER_NUM_CUPOM_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["NR_SEQ_DEV"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{HEADER_NUM_CUPOM_COMPRA}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["DET_NR_CUPOM"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{HEADER_OBSERV_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["OBSERV"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{HEADER_QTDE_ITENS_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["QTDE_DEV"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{HEADER_VALOR_TOTAL_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["VLR_TTL_DEV"].ToString(), x,1);						

//Rodapé
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_CODIGO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CODIGO"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_RAZAO_SOCIAL}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_RAZAO_SOCIAL"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_NOME_FANTAZIA}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_NOME_FANTASIA"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_ENDERECO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_ENDERECO"].ToString(), x,1);				
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_BAIRRO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_BAIRRO"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_CIDADE}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CIDADE"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_ESTADO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_ESTADO"].ToString(), x,1);								
if (Campos.GetValue(x,0).ToString() == "{FOOTER_LOJA_CEP}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["TIP_CEP"].ToString(), x,1);	
if (Campos.GetValue(x,0).ToString() == "{FOOTER_DATA_ATUAL}") Campos.SetValue(DateTime.Now.ToString("dd/MM/yy"), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_HORA_ATUAL}") Campos.SetValue(DateTime.Now.TimeOfDay.Hours.ToString().PadLeft(2,'0')+":"+DateTime.Now.TimeOfDay.Minutes.ToString().PadLeft(2,'0'), x,1);									
if (Campos.GetValue(x,0).ToString() == "{FOOTER_DD}") Campos.SetValue(DateTime.Now.Day.ToString().PadLeft(2,'0'), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_MM}") Campos.SetValue(DateTime.Now.Month.ToString().PadLeft(2,'0'), x,1);									
if (Campos.GetValue(x,0).ToString() == "{FOOTER_AA}") Campos.SetValue(DateTime.Now.ToString("yy").ToString().PadLeft(2,'0'), x,1);					
if (Campos.GetValue(x,0).ToString() == "{FOOTER_AAAA}") Campos.SetValue(DateTime.Now.Year.ToString(), x,1);

if (Campos.GetValue(x,0).ToString() == "{FOOTER_COD_CLIENTE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["CD_CLIVAR"].ToString(), x,1);					
if (Campos.GetValue(x,0).ToString() == "{FOOTER_CPF_CLIENTE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["CGC_CPF_CLIVAR"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_DATA_DEVOLUCAO}") Campos.SetValue(common.GetDateSOLRITRA(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["DT_DEV"].ToString())), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_DATA_VENDA_DEVOLUCAO}") Campos.SetValue(common.GetDateSOLRITRA(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["DT_VDA"].ToString())), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_NUM_VALE_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["NRO_VALECOMPRA"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_NUM_CUPOM_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["NR_SEQ_DEV"].ToString(), x,1);
if (Campos.GetValue(x,0).ToString() == "{FOOTER_NUM_CUPOM_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["NR_SEQ_DEV"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{FOOTER_OBSERV_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["OBSERV"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{FOOTER_QTDE_ITENS_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["QTDE_DEV"].ToString(), x,1);						
if (Campos.GetValue(x,0).ToString() == "{FOOTER_VALOR_TOTAL_DEVOLUCAO}") Campos.SetValue(myDataSet.Tables[0].Rows[0]["VLR_TTL_DEV"].ToString(), x,1);						
// The total is passed as a decimal to GetValExtenso and its result is placed in this footer token.
if (Campos.GetValue(x,0).ToString() == "{FOOTER_VALOR_TOTAL_EXTENSO}") Campos.SetValue(common.GetValExtenso(Convert.ToDecimal(myDataSet.Tables[0].Rows[0]["VLR_TTL_DEV"].ToString())), x,1);
}
}

//Busca dados dos itens do cupom

mySQL="";
mySQL += " SELECT PROD.CD_PROD || ITEM.GIT_DIGITO AS CD_PROD, ";
mySQL += "        NVL(PROD.QTDE_DEV, 0) AS QTDE_DEV, ";
mySQL += "        NVL(PROD.VLR_PRC_UNIT, 0) AS VLR_PRC_UNIT, ";
mySQL += "        NVL(PROD.VLR_PRC_UNIT_CONC, 0) AS VLR_PRC_UNIT_CONC, ";
// TRUNC cuts rather than rounds the line total: 3 units at 1.999 give 5.997, shown as 5.99.
mySQL += "        TRUNC(NVL(PROD.VLR_PRC_UNIT, 0) * NVL(PROD.QTDE_DEV, 0), 2) AS VLR_PRC_TOTAL, ";
mySQL += "        NVL(PROD.CD_MTVO_DEV, 0) AS CD_MTVO_DEV, ";
mySQL += "        NVL(PROD.FIGURA_FISCAL, 0) AS FIGURA_FISCAL, ";
mySQL += "        NVL(ITEM.GIT_DESCRICAO, ' ') AS GIT_DESCRICAO, ";
mySQL += "        NVL(ITEM.GIT_DESC_REDUZ, ' ') AS GIT_DESC_REDUZ, ";
mySQL += "        NVL(ITEM.GIT_DESC_COML, ' ') AS GIT_DESC_COML, ";
mySQL += "        NVL(ITEM.GIT_CODIGO_EAN13, 0) AS GIT_CODIGO_EAN13, ";
mySQL += "        NVL(ITEM.GIT_SECAO, 0) AS GIT_SECAO, ";
mySQL += "        NVL(ITEM.GIT_GRUPO, 0) AS GIT_GRUPO, ";
mySQL += "        NVL(ITEM.GIT_SUBGRUPO, 0) AS GIT_SUBGRUPO, ";
mySQL += "        ITEM.GIT_COD_FOR || DAC(GIT_COD_FOR) AS GIT_COD_FOR, ";
mySQL += "        NVL(ITEM.GIT_REFERENCIA, ' ') AS GIT_REFERENCIA, ";
// Each name comes from AA3CNVCC, where zeros in the lower levels select the section row or the
// group row.
mySQL += "        (SELECT ncc_descricao FROM AA3CNVCC WHERE NCC_SECAO = ITEM.GIT_SECAO AND NCC_GRUPO = 0 AND NCC_SUBGRUPO = 0) AS  NOME_SECAO, ";
mySQL += "        (SELECT ncc_descricao FROM AA3CNVCC WHERE NCC_SECAO = ITEM.GIT_SECAO AND NCC_GRUPO = ITEM.GIT_GRUPO AND NCC_SUBGRUPO = 0) AS  NOME_GRUPO, ";
mySQL += "        (SELECT ncc_descricao FROM AA3CNVCC WHERE NCC_SECAO = ITEM.GIT_SECAO AND NCC_GRUPO = ITEM.GIT_GRUPO AND NCC_SUBGRUPO = ITEM.GIT_SUBGRUPO) AS  NOME_SUBGRUPO, ";
mySQL += "        NVL(FORN.TIP_RAZAO_SOCIAL, ' ') AS TIP_RAZAO_SOCIAL, ";
mySQL += "        NVL(FORN.TIP_NOME_FANTASIA, ' ') AS TIP_NOME_FANTASIA, ";
mySQL += "        NVL(TAB_CONTEUDO, ' ') AS TAB_CONTEUDO, ";
// In Oracle an empty string is NULL, so NVL with '' keeps NULL when there is no date, which is
// what the DBNull test on the promo token below relies on.
mySQL += "        NVL(RMSTO_DATE(F_CALCSTPR(6, ITEM.GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), ITEM.GIT_COD_FOR)), '') AS DTINI, ";
mySQL += "        NVL(RMSTO_DATE(F_CALCSTPR(7, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), ITEM.GIT_COD_FOR)), '') AS DTFIM ";
mySQL += "    FROM DEV_CLI_PROD PROD, DEV_CLI_CP CAPA, AA3CITEM ITEM, AA2CTABE MOT, AA2CTIPO FORN ";
mySQL += "   WHERE PROD.NR_SEQ_DEV                               = "+codigo.ToString();
mySQL += "     AND PROD.NR_SEQ_DEV                               = CAPA.NR_SEQ_DEV ";
// The only ? placeholder; the OLE DB provider fills it by position from paLoja, while the return
// number is written into the text.
mySQL += "     AND PROD.CD_LOJ_EMTT                              = ? ";
mySQL += "     AND PROD.CD_LOJ_EMTT                              = CAPA.CD_LOJ_EMTT ";
mySQL += "	  AND PROD.CD_PROD                                  = ITEM.GIT_COD_ITEM ";
mySQL += "     AND MOT.TAB_CODIGO                                = 76";
mySQL += "     AND SUBSTR(MOT.TAB_ACESSO,1,6)                    = 'MOTIVO' ";
mySQL += "     AND   TO_NUMBER(TRIM(SUBSTR(MOT.TAB_ACESSO,7,4))) = PROD.CD_MTVO_DEV ";
mySQL += "     AND   FORN.TIP_CODIGO                             = ITEM.GIT_COD_FOR ";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Impressao 2: ";
someString += mySQL;
common.Log(someString);

OleDbParameter paLoja = new OleDbParameter("cd_loj_emtt", OleDbType.Numeric);
// The store code passes through GetCode as in the header query, keeping both queries aligned on
// the same store value.
paLoja.Value = common.GetCode(loja);
DataSet myDataSet2 = common.ExecuteDataSet(mySQL, paLoja);

if (myDataSet2.Tables[0].Rows.Count > 0)
{
foreach(DataRow itDataRow in myDataSet2.Tables[0].Rows)
{
// A fresh array per row keeps each item's values separate inside ListaItens.
Array Itens = SOLRITRA.QuaraRel.wsQuaraRel.Classes.ListaItens.c_ListaItens();
for(int x = 0; x < (Itens.Length/2); x++)
{
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_EAN13}") Itens.SetValue(itDataRow["GIT_CODIGO_EAN13"].ToString(), x,1);								
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_CBARRAS}") Itens.SetValue(itDataRow["GIT_CODIGO_EAN13"].ToString(), x,1);								
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_CODIGO}") Itens.SetValue(itDataRow["CD_PROD"].ToString(), x,1);									
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_D_MINUSCULA}") Itens.SetValue(itDataRow["GIT_DESCRICAO"].ToString().ToLower(), x,1);							
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_D_REDUZIDA}") Itens.SetValue(itDataRow["GIT_DESC_REDUZ"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_D_COMERCIAL}") Itens.SetValue(itDataRow["GIT_DESC_COML"].ToString(), x,1);												
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_M_COMERCIAL}") Itens.SetValue(itDataRow["GIT_DESC_COML"].ToString().ToLower(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_SECAO}") Itens.SetValue(itDataRow["GIT_SECAO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_GRUPO}") Itens.SetValue(itDataRow["GIT_GRUPO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_SUBGRUPO}") Itens.SetValue(itDataRow["GIT_SUBGRUPO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_N_SECAO}") Itens.SetValue(itDataRow["NOME_SECAO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_N_GRUPO}") Itens.SetValue(itDataRow["NOME_GRUPO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_N_SUBGRUPO}") Itens.SetValue(itDataRow["NOME_SUBGRUPO"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_COD_FORNECEDOR}") Itens.SetValue(itDataRow["GIT_COD_FOR"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_RAZAO_FORNECEDOR}") Itens.SetValue(itDataRow["TIP_RAZAO_SOCIAL"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_FANT_FORNECEDOR}") Itens.SetValue(itDataRow["TIP_NOME_FANTASIA"].ToString(), x,1);
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_REFERENCIA}") Itens.SetValue(itDataRow["GIT_REFERENCIA"].ToString(), x,1);
// The promo mark is set only when both date columns hold a value; otherwise a blank is printed so
// the column width stays constant.
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_PROMO_OFERTA}") { if (!itDataRow["DTINI"].Equals(System.DBNull.Value) && !itDataRow["DTFIM"].Equals(System.DBNull.Value)) Itens.SetValue("*", x,1); else Itens.SetValue(" ", x,1); }
// Formatted with three decimals in the current culture, so 2 prints as 2.000; if conversion fails
// the raw text is used instead.
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_QUANTIDADE}") { try { Itens.SetValue(Convert.ToDecimal(itDataRow["QTDE_DEV"]).ToString("0.000"), x,1);		} catch { Itens.SetValue(itDataRow["QTDE_DEV"].ToString(), x,1);} }
// Money values use two decimals, with the same fallback to raw text when conversion fails.
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_VALORTOT}") { try { Itens.SetValue(Convert.ToDecimal(itDataRow["VLR_PRC_TOTAL"]).ToString("0.00"), x,1);		} catch{ Itens.SetValue(itDataRow["VLR_PRC_TOTAL"].ToString(), x,1);}}
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_VALORUNIT}") { try { Itens.SetValue(Convert.ToDecimal(itDataRow["VLR_PRC_UNIT"]).ToString("0.00"), x,1);		} catch{ Itens.SetValue(itDataRow["VLR_PRC_UNIT"].ToString(), x,1);}}
if (Itens.GetValue(x,0).ToString() == "{LISTA_ITEM_VALOREXTENSO}") Itens.SetValue("Não implementado", x,1);

}
// Item arrays are added in the order the query returned the rows; the query has no ORDER BY.
ListaItens.Add(Itens);
}
}

//Imprime

Impressao myImpressao = new Impressao();
// The final argument true is passed as given; this call is where the header array and item list
// leave this class.
myImpressao.Impressao_Dinamico(Campos,ListaItens,PrintName,TipoEtiqueta,true);	
}

catch (Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/Impressao erro: ";			
someString += e.Message.ToString();
common.Log(someString);					
throw e;
}

}


/// <summary>
/// Returns the grouped lines of one receipt, with item code plus check digit, description, total
/// quantity, average price and fiscal nature. busca 1 reads DETCUPOM and busca 2 reads
/// SOLRITRA_DBF.DETCUPOM; only these two values add a FROM clause. Before that it throws if any
/// receipt line has an item code missing from AA3CITEM.
/// </summary>
public DataSet BuscaCupomDBF(decimal busca,decimal Store,decimal Data,decimal Caixa, decimal Cupom)
{
string someString="";
string mySQL="";
 
mySQL += " SELECT DET_COD_ITEM ";
if (busca == 1) mySQL += " FROM DETCUPOM ";
if (busca == 2) mySQL += " FROM SOLRITRA_DBF.DETCUPOM ";
mySQL += " WHERE DET_FILIAL          = "+common.GetCode(Store);
mySQL += " AND   DET_DATA            = "+Data.ToString();
mySQL += " AND   DET_NR_CUPOM        = "+Cupom.ToString();
// A Caixa of 0 or less drops the register filter, so the receipt number is searched across all
// registers for that store and date.
if (Caixa > 0) mySQL += " AND   DET_NR_PDV      = "+Caixa.ToString();
mySQL += " AND   DET_CANCELADO       = 'N' ";
// Lines whose EAN starts with 2 are left out of the missing-item check only; the item query below
// still drops them whenever their code has no AA3CITEM row.
mySQL += " AND   SUBSTR(DET_EAN,1,1) <> '2'";
mySQL += " AND   DET_DEVOLUCAO       = 'N' ";
mySQL += " AND   DET_COD_ITEM NOT IN (SELECT GIT_COD_ITEM FROM AA3CITEM)";

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom Busca "+busca.ToString()+" -Seleciona itens não cadastrados do cupom: ";			
someString += mySQL;
common.Log(someString,true);	

DataSet DataSetItensNCad = common.ExecuteDataSet(mySQL);	

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom Busca "+busca.ToString()+" - Seleciona itens não cadastrados do cupom (Retorno): ";			
someString += DataSetItensNCad.Tables[0].Rows.Count.ToString();												
common.Log(someString,true);

// This error is raised whenever unregistered items are found, whichever busca value was used.
if (DataSetItensNCad.Tables[0].Rows.Count > 0) throw new Exception("Existem itens no cupom informado que não estão cadastrados no sistema");

// The price is the average over all lines of the item: 2 units totalling 10.00 and 1 unit
// totalling 5.00 give 15 / 3 = 5.00. A group whose quantities sum to zero makes Oracle raise a
// division error.
mySQL = " SELECT GIT_COD_ITEM || GIT_DIGITO AS DET_COD_ITEM, GIT_DESCRICAO, SUM(DET_QTDE) AS DET_QTDE, (SUM(DET_TOTAL)/SUM(DET_QTDE))AS DET_PRECO, GIT_NAT_FISCAL ";
if (busca == 1) mySQL += " FROM  DETCUPOM, AA3CITEM ";
if (busca == 2) mySQL += " FROM  SOLRITRA_DBF.DETCUPOM, AA3CITEM ";
mySQL += " WHERE DET_FILIAL      = "+common.GetCode(Store);
mySQL += " AND   DET_DATA        = "+Data.ToString();
if (Caixa > 0) mySQL += " AND   DET_NR_PDV      = "+Caixa.ToString();
mySQL += " AND   DET_NR_CUPOM    = "+Cupom.ToString();
mySQL += " AND   DET_CANCELADO   = 'N' ";
mySQL += " AND   DET_DEVOLUCAO   = 'N' ";
// This inner join keeps only lines whose code exists in AA3CITEM, so the earlier check has already
// rejected receipts with unknown codes.
mySQL += " AND   GIT_COD_ITEM    = DET_COD_ITEM ";
mySQL += " GROUP BY GIT_COD_ITEM, GIT_DIGITO, GIT_DESCRICAO, GIT_NAT_FISCAL ";

common.Log(mySQL,true);

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom Busca "+busca.ToString()+": ";			
someString += mySQL;
common.Log(someString,true);	

DataSet myDataSet = common.ExecuteDataSet(mySQL);

someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom retorno Busca "+busca.ToString()+": ";			
someString += myDataSet.Tables[0].Rows.Count.ToString();
common.Log(someString);

// An empty result is an error only for busca 2; for busca 1 it is returned empty so the caller can
// try the second table.
if (myDataSet.Tables[0].Rows.Count <= 0 && busca >= 2)
throw new Exception("Cupom não encontrado");

return myDataSet;
}

/// <summary>
/// Starts a return from a sales receipt and returns the new return number. Every grouped item of
/// the receipt is written through GravaItem with the same reason, so a receipt with many items
/// produces one return with many lines.
/// </summary>
public decimal SelecionarCupom(decimal Store,string SystemUser, decimal Data, decimal Caixa, decimal Cupom,string CpfCnpj, decimal Motivo)
{
string someString="";
decimal codigo = 0;

try
{
// The first search uses DETCUPOM. BuscaCupomDBF does not throw when this search comes back empty,
// which lets the code fall through to the SOLRITRA_DBF table below.
DataSet myDataSet = BuscaCupomDBF(1,Store,Data,Caixa,Cupom);

// The second table is searched only when the first search returned no rows.
if (!(myDataSet.Tables[0].Rows.Count > 0))
{
try
{
// Any failure from the second search, including the unregistered-items error, is logged and
// replaced by the single message "Cupom não encontrado".
myDataSet = BuscaCupomDBF(2,Store,Data,Caixa,Cupom);
}
catch(Exception e)
{
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom erro: ";				
someString += e.Message;
common.Log(someString);		

throw new Exception("Cupom não encontrado");
}
}

// This loop always runs at least once, since an empty second search has already thrown. The first
// call passes 0 and gets a new number, say 57, which every later call passes back; each call uses
// its own connection, so a failure on a later item stops the loop after earlier items were already
// sent.
foreach(DataRow myDataRow in myDataSet.Tables[0].Rows)
{
// Each line is written with operation I, a concession price of 0 and a blank remark, using the
// receipt's average price as the unit price.
codigo = GravaItem(Store,SystemUser,"I",codigo,CpfCnpj,Caixa,Cupom,Data,Convert.ToDecimal(myDataRow["DET_COD_ITEM"]),Convert.ToDecimal(myDataRow["DET_QTDE"]),Convert.ToDecimal(myDataRow["DET_PRECO"]),0,Convert.ToDecimal(myDataRow["GIT_NAT_FISCAL"]),Motivo," ");			
}
return codigo;
		
}
catch (Exception e)
{
// Errors from the first search or from GravaItem keep their own message here; only second-search
// errors were replaced above.
someString = DateTime.Now.TimeOfDay.ToString();
someString += " - DEV_MCLI/SelecionarCupom erro: ";			
someString += e.Message;
common.Log(someString);					
throw e;
}
}
}
}
