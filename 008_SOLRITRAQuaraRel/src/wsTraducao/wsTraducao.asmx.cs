using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsTraducao
{
    /// <summary>
    /// Tradução de palavras para o SOLRITRA Mobile
    /// </summary>
    [WebService(Namespace = "http://localhost/wsTraducao/")]
    public class wsTraducao : System.Web.Services.WebService
    {
		#region Métodos Gerados pelo Designer de Componentes

        public wsTraducao()
        {
            //CODEGEN: Esta chamada é requerida pelo Designer de Serviços Web ASP.NET
            InitializeComponent();
        }

        //Required by the Web Services Designer 
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned here, so this branch does not run and only base.Dispose
            // does work.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


		#region Métodos Web Service

        /// <summary>
        /// Void method: the word goes to Traducao.Grava_palavra, and no translation comes back to
        /// the caller.
        /// </summary>
        [WebMethod(Description = "Retorna a traducao da palavra.")]
        public void Grava_palavra(String palavra)
        {
            Traducao objTraducao = new Traducao();
            objTraducao.Grava_palavra(palavra);

        }
        #endregion
	}
}
