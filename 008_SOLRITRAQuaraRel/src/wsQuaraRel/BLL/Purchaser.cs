using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data.SqlClient;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Classe que implementa os métodos necessários para consultar os compradores cadastrados no SOLRITRA.
    /// </summary>
    public class Purchaser
    {
        public Purchaser()
        {}

        /// <summary>
        /// Recupera os compradores cadastrados no SOLRITRA.
        /// </summary>
        public static string GetPurchaser(decimal purchaser)
        {
            // The code is formatted with at least three digits, so 7 becomes "007". This matches
            // the three-character keys parsed below.
            return common.GetTable(1, purchaser.ToString("000"));
        }

        /// <summary>
        /// Recupera os compradores cadastrados no SOLRITRA.
        /// </summary>
        public static string GetPurchaser(decimal purchaser, string user)
        {
            string strPurchaser = null;
            bool bPurchaserFound = false;

            try
            {
                strPurchaser = common.GetTable(1, user);
            }
            catch(Exception)
            {
                // If the user's list cannot be read, "999" is used and the purchaser is treated as
                // found, so only the final lookup can still fail.
                strPurchaser = "999";
                bPurchaserFound = true;
            }

            if (strPurchaser == "")
            {
                throw new Exception("Nenhum comprador cadastrado para este usuário.");
            }

            string key = "";

            // The list is read as back-to-back three-character codes: "007012" yields "007" and
            // "012". One or two trailing characters are ignored.
            for (int i=0; i <= strPurchaser.Length - 3; i+=3)
            {
                key = strPurchaser.Substring(i,3);

                if (key == purchaser.ToString("000"))
                {
                    bPurchaserFound = true;
                }
            }

            if (!bPurchaserFound)
            {
                throw new Exception("Comprador não cadastrado para este usuário.");
            }

            strPurchaser = GetPurchaser(purchaser);
            return strPurchaser;
        }

        /// <summary>
        /// Busca os compradores de acordo com o usuário passado.
        /// </summary>
        /// <param name="texto">Texto a ser pesquisado</param>
        /// <param name="user">Usuário a ser pesquisado.</param>
        public DataSet ListaCompradores(string texto, string user)
        {
            DAL.Purchaser buscaCompradores = new DAL.Purchaser();
            return buscaCompradores.ListaCompradores(texto, user);
        }
    }
}
