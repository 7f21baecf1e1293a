/*
 * Returns the trade name of the branch whose code matches common.GetCode(pStore) and whose
 * TIP_LOJ_CLI is 'D' or 'L', and throws "Filial inválida" when no such row exists.
 */
using System;
using System.Web;

using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	public class store
	{
		public store()
		{
		}
		public string GetStore(decimal pStore)
        {
            common.WriteSystemLog("Store", "GetStore", "GetStore", "INICIO: " + pStore + ";"); 
            
            string Command = string.Empty;
            string code = "0";

            Command += "SELECT TIP_NOME_FANTASIA ";
            Command += "FROM AA2CTIPO ";
            Command += "WHERE TIP_CODIGO = " + common.GetCode(pStore);
            Command += " AND (TIP_LOJ_CLI = 'D' OR TIP_LOJ_CLI = 'L')";


            DataSet ds = common.ExecuteDataSet(Command);

            // The first column of the first row is returned untrimmed, since only the log trims
            // it; the initial "0" is never returned because an empty result throws.
            if (ds.Tables[0].Rows.Count > 0)
                code = ds.Tables[0].Rows[0][0].ToString();
            else
                throw new Exception("Filial inválida");

            common.WriteSystemLog("Store", "GetStore", "GetStore", "FIM: " + code.Trim() + ";"); 

            return code;
        }
	}
}
