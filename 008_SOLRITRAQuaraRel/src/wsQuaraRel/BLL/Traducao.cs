/*
 * Business-layer pass-through: Grava_palavra creates a DAL.Traducao and hands it the word
 * unchanged, with no checks of its own.
 */
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class Traducao
    {
        public Traducao()
        {
        }

        public void Grava_palavra(string palavra)
        {
            DAL.Traducao trad = new DAL.Traducao();
            trad.Grava_palavra(palavra);
        }
    }
}
