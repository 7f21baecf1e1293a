/*
 * Business layer for returns that adds no rules of its own. Every public method builds a fresh
 * data-access object, passes its arguments through unchanged and in the same order, and returns
 * whatever that object returns. Most calls go to DAL.Devolucao, but the retail-customer lookup
 * goes to DAL.Purchaser. No field holds state between calls, so an instance can be created
 * anywhere and reused. Exceptions from the data layer are not caught here and reach the caller as
 * thrown.
 */
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Web.Services.Protocols;
using System.Web.Mail;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class Devolucao
    {
        /// <summary>
        /// Empty constructor: the class keeps no fields, so there is nothing to set up.
        /// </summary>
        public Devolucao()
        {
        }

        public DataSet SelecionarRepresentante(decimal Store, decimal CodigoRE)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.SelecionarRepresentante(Store, CodigoRE);
        }

        public DataSet SelecionarCLIENTE_VAREJO(decimal Store, string CpfCnpj)
        {
            // Unlike the other methods here, this lookup is served by DAL.Purchaser, so changes to
            // retail-customer queries belong there and not in DAL.Devolucao.
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Purchaser oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Purchaser();
            return oDev.SelecionarCLIENTE_VAREJO(Store, CpfCnpj);
        }
        
        public bool Obriga_Cpm_Caixa()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.Obriga_Cpm_Caixa();
        }

        public DataSet SelecionarMotivos()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.SelecionarMotivos();
        }

        public DataSet VerificaProdutoDevolucao(decimal CodDev, decimal CodLoja, decimal Cupom, decimal CodProd)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.VerificaProdutoDevolucao(CodDev, CodLoja, Cupom, CodProd);
        }

        /// <summary>
        /// The seven arguments are forwarded by position. Several are decimals, so swapping Data,
        /// Caixa and Cupom would still compile while sending wrong values; keep the order in step
        /// with DAL.Devolucao.ValidaProduto.
        /// </summary>
        public DataSet ValidaProduto(decimal Store, decimal CodDev, decimal CodPro, bool Obriga_Cmp_Caixa, decimal Data, decimal Caixa, decimal Cupom)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.ValidaProduto(Store, CodDev, CodPro, Obriga_Cmp_Caixa, Data, Caixa, Cupom);
        }

        public decimal Preco_Unitario(decimal Store, decimal CodPro, decimal Motivo)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.Preco_Unitario(Store, CodPro, Motivo);
        }

        /// <summary>
        /// CpfCnpj is a decimal here but a string in SelecionarCLIENTE_VAREJO, GravaItem and
        /// SelecionarCupom, so callers must convert it differently depending on the method they
        /// call.
        /// </summary>
        public void Cadastra_Cliente(decimal Store, string SystemUser, decimal CpfCnpj, string Nome, decimal CEP, decimal DDD, decimal Telefone)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.Cadastra_Cliente( Store,  SystemUser,  CpfCnpj,  Nome,  CEP,  DDD,  Telefone);
        }

        /// <summary>
        /// All fifteen arguments pass straight through in the same order. The decimal result is
        /// whatever the data layer returns; nothing is computed here.
        /// </summary>
        public decimal GravaItem(decimal Store, string SystemUser, string Operacao, decimal CodDev, string CpfCnpj, decimal caixa, decimal cupom, decimal dtVenda, decimal prod, decimal qtde, decimal preco, decimal preco_conc, decimal natFiscal, decimal motivo, string obs)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.GravaItem(Store, SystemUser, Operacao, CodDev, CpfCnpj, caixa, cupom, dtVenda, prod, qtde, preco, preco_conc, natFiscal, motivo, obs);
        }

        public DataSet SelecionarRegistros(decimal Store, decimal CodMov)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.SelecionarRegistros(Store, CodMov);
        }

        /// <summary>
        /// Returns nothing, so the result of the check can reach the caller only as an exception
        /// raised by the data layer.
        /// </summary>
        public void ValidaParametros()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.ValidaParametros();
        }

        public void FinalizaDevolucao(decimal Store, string SystemUser, decimal CodDev)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.FinalizaDevolucao(Store, SystemUser, CodDev);
        }

        public void CancelaDevolucao(decimal Store, string SystemUser, decimal CodDev)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.CancelaDevolucao(Store, SystemUser, CodDev);
        }

        public void ExcluirItem(decimal Store, string SystemUser, decimal CodDev, decimal CodProd)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.ExcluirItem(Store, SystemUser, CodDev, CodProd);
        }

        public DataSet ConsultaCliente(decimal Store, string Nome)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.ConsultaCliente(Store, Nome);
        }

        public void Impressao(decimal loja, string PrintName, string TipoEtiqueta, decimal codigo)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            oDev.Impressao(loja, PrintName, TipoEtiqueta, codigo);
        }

        /// <summary>
        /// The decimal result comes from the data layer as is. The argument order matches the DAL
        /// method one for one.
        /// </summary>
        public decimal SelecionarCupom(decimal Store, string SystemUser, decimal Data, decimal Caixa, decimal Cupom, string CpfCnpj, decimal Motivo)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.SelecionarCupom(Store, SystemUser, Data, Caixa, Cupom, CpfCnpj, Motivo);
        }

        /// <summary>
        /// Differs from Impressao: it takes only the store and returns a string, while Impressao
        /// takes a printer name, label type and code and returns nothing.
        /// </summary>
        public string Impressao_Etiquetas(decimal loja)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao oDev = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Devolucao();
            return oDev.Impressao_Etiquetas(loja);
        }
    }
}
