/*
 * Exposes the production-order operations (sections, requisitions, deliveries and production
 * counts) to the web service layer. No method here catches anything, so results and exceptions
 * from the data layer reach the caller as they are. The class keeps no fields and no state between
 * calls, so the methods carry no ordering rule of their own; any sequence comes from the data
 * layer or the caller.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using QuaraRel.Core;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Business-layer class that forwards every call to a new DAL instance. Requisicao handles
    /// the requisition number; DAL.OrdemProducao handles sections, requisitions, deliveries and
    /// production counts.
    /// </summary>
    public class OrdemProducao
    {
        /// <summary>
        /// The class has no fields, so there is nothing to initialise; every method builds what it
        /// needs per call.
        /// </summary>
        public OrdemProducao()
        {
        }

        /// <summary>
        /// Delegates to DAL.OrdemProducao, which filters by the section number and by descricao.
        /// </summary>
        public DataSet Secao(decimal store, decimal NumSecao, string descricao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.Secao(store, NumSecao, descricao);

        }

        /// <summary>
        /// The decimal from DAL.Requisicao is returned as it is; Grava_Requisicao and Grava_Entrega
        /// take a decimal num_req of the same type from the caller.
        /// </summary>
        public decimal Rec_Requisicao(decimal store, string SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Requisicao Requisicao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Requisicao();

            return Requisicao1.Rec_Requisicao(store, SystemUser);

        }

        /// <summary>
        /// acao and qtde go to the data layer as they are, so whatever rule separates the kinds of
        /// action lives there; this method returns nothing and reports failure only by exception.
        /// </summary>
        public void Grava_Requisicao(decimal store, string SystemUser, decimal num_req, string acao, decimal codprod, decimal qtde)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();
            OrdemProducao1.Grava_Requisicao(store, SystemUser, num_req, acao, codprod, qtde);
        }

        /// <summary>
        /// Separados and N_Separados are passed as strings with no parsing or defaulting here, so a
        /// null or empty flag reaches the data layer as it is.
        /// </summary>
        public DataSet ConsultaProdutos(decimal store, decimal Prod, decimal CodOP, string Separados, string N_Separados, decimal Secao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaProdutos(store, Prod, CodOP, Separados, N_Separados, Secao);

        }

        public DataSet ConsultaDocumentos(decimal store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaDocumentos(store);
        }

        /// <summary>
        /// The int result is returned as it is; its meaning comes from
        /// DAL.OrdemProducao.Valida_FechaColeta.
        /// </summary>
        public int Valida_FechaColeta(decimal store, decimal CodOP)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.Valida_FechaColeta(store, CodOP);
        }

        /// <summary>
        /// Returns nothing, so a failed close shows up only as an exception from the data layer.
        /// </summary>
        public void Fechar_Requisicao(decimal store, string SystemUser, decimal CodOP)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();
            OrdemProducao1.Fechar_Requisicao(store, SystemUser, CodOP);
        }

        public DataSet ConsultaSecao(decimal store, decimal CodOP)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaSecao(store, CodOP);

        }

        public DataSet ConsultaDocumentos_Entrega(decimal store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaDocumentos_Entrega(store);
        }

        public DataSet ConsultaSecao_Entrega(decimal store, decimal CodOP)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaSecao_Entrega(store, CodOP);

        }

        /// <summary>
        /// Entregue and Pendentes are passed as strings without change, like the flags of
        /// ConsultaProdutos.
        /// </summary>
        public DataSet ConsultaProdutos_Entrega(decimal store, decimal CodOP, decimal Secao, string Entregue, string Pendentes)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaProdutos_Entrega(store, CodOP, Secao, Entregue, Pendentes);

        }

        public void Grava_Entrega(decimal store, string SystemUser, decimal num_req, decimal secao, decimal codprod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();
            OrdemProducao1.Grava_Entrega(store, SystemUser, num_req, secao, codprod);
        }

        #region "PRODUCAO"

        /// <summary>
        /// DataProducao is a decimal, so the production date travels as a number and no date
        /// conversion happens at this layer.
        /// </summary>
        public DataSet ConsultaSecao_lpro(decimal Store, decimal DataProducao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaSecao_lpro(Store, DataProducao);

        }

        public DataSet ConsultaProdutos_lprod(decimal Store, decimal DataProducao, decimal Secao, string Coletados, string NColetados)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.ConsultaProdutos_lprod(Store, DataProducao, Secao, Coletados, NColetados);

        }

        /// <summary>
        /// Takes the same key values as Lancar_Contagem_lpro (store, num_Romaneio, secao, data,
        /// codprod) but no quantity.
        /// </summary>
        public void Zerar_Contagem_lpro(decimal store, decimal num_Romaneio, decimal secao, decimal data, decimal codprod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();
            OrdemProducao1.Zerar_Contagem_lpro(store, num_Romaneio, secao, data, codprod);
        }

        /// <summary>
        /// The decimal result from the data layer is returned without change.
        /// </summary>
        public decimal Lancar_Contagem_lpro(decimal store, decimal num_Romaneio, decimal secao, decimal data, decimal codprod, decimal qtde)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao OrdemProducao1 = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.OrdemProducao();

            return OrdemProducao1.Lancar_Contagem_lpro(store, num_Romaneio, secao, data, codprod, qtde);

        }
        #endregion
    }
}
