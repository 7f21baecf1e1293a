/*
 * Business layer for product exchanges that only forwards calls. Each method creates a new
 * data-access object and returns its result unchanged, and no state is held between calls. Most
 * methods use DAL.troca, but reasons come from DAL.Recebimento and lot control comes from
 * DAL.Product. As a result, the data behind one exchange is spread over three data-layer classes.
 * Exceptions are not caught here.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Web.Services.Protocols;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class troca
    {
        public troca()
        {
        }


        public DataSet ListaItens(string SystemUser, decimal Store, decimal CodEan)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            return oTroca.ListaItens(SystemUser, Store, CodEan);
        }

        /// <summary>
        /// Ten arguments are forwarded in the same order. pDataValidade stays a string, so its
        /// format is whatever DAL.troca.registraTroca accepts.
        /// </summary>
        public void registraTroca(string pSystemUser, decimal pStore, decimal pCodigoProduto, decimal pQuantidade, decimal pMotivo, string pObservacao, int pOperacao, decimal pFornecedor, string pLote, string pDataValidade)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            oTroca.registraTroca(pSystemUser, pStore, pCodigoProduto, pQuantidade, pMotivo, pObservacao, pOperacao, pFornecedor, pLote, pDataValidade);
        }

        /// <summary>
        /// Exchange reasons (8000-8999) are the damage reasons of DAL.Recebimento, not DAL.troca.
        /// </summary>
        public DataSet listaMotivos()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Recebimento oRec = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Recebimento();
            return oRec.MotivosAvarias();
        }

        public string Controle_Lote(decimal CodItem)
        {
            // Lot control is answered by DAL.Product rather than DAL.troca, and its string result
            // is returned unchanged.
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product oLote = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product();
            return oLote.Controle_Lote(CodItem);
        }

        public bool validaForn(decimal CodForn, decimal CodProd)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            // The bool result comes straight from the data layer; no check is added here.
            return oTroca.validaForn(CodForn, CodProd);
        }

        public int ConsultaTipoProduto(decimal cod_produto, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            return oTroca.ConsultaTipoProduto(cod_produto, Store);
        }

        public DataSet EstoqueReceita(decimal pCodigoInternoItem, decimal pCodigoLoja)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            return oTroca.EstoqueReceita(pCodigoInternoItem, pCodigoLoja);
        }

        /// <summary>
        /// Returns the data layer's untyped array as is. Callers must know the position and type of
        /// each element, because the array carries no names.
        /// </summary>
        public Object[] Parametros()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca oTroca = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.troca();
            return oTroca.Parametros();
        }
    }
}
