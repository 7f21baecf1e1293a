/*
 * Web service for program version updates. Two methods delegate to a WMUpdate held in a field,
 * CompareRelease hands the client's release string to a new ServerSync, and Ping only answers
 * true.
 */
using System;
using System.Web;
using System.Web.Services;
using QuaraRel.Server.Update;
using QuaraRel.Sync;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
    /// <summary>
    /// Summary description for wsAtualizacao
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class wsAtualizacao : System.Web.Services.WebService
    {


        /// <summary>
        /// ASMX creates a service object per request, so this WMUpdate is not shared between calls.
        /// </summary>
        private WMUpdate objUpdate = new WMUpdate();

        [WebMethod]
        public DataSet ListarVersoesProgramas()
        {
            return objUpdate.LoadVersions();
        }

        [WebMethod(Description = "Atualizar lista de versões")]
        public string AtualizarVersoesProgramas()
        {
            try
            {
                objUpdate.VerifyVersions();
                return "Atualização executada com sucesso!";
            }
            catch (Exception ex)
            {
                // Failures come back as the exception message instead of a SOAP fault, so callers
                // must compare the returned text with the success message.
                return ex.Message;
            }
        }

        [WebMethod(Description = "Testar conexao com servidor")]
        public bool Ping()
        {
            return true;
        }

        [WebMethod(Description = "Verificar os programas que estão desatualizados")]
        public string CompareRelease(string strMobileRelease)
        {
            global::QuaraRel.Sync.ServerSync objServerSync = new global::QuaraRel.Sync.ServerSync();
      		return (objServerSync.CompareRelease(strMobileRelease));
        }

    }
}
