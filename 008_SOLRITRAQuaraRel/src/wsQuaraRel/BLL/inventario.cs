/*
 * Inventory operations for the service layer, each creating a new DAL inventario and forwarding to
 * it. Only atualizaInventario changes its input: it runs Store and the item code through
 * common.GetCode before the DAL call. Every other method passes its arguments through unchanged
 * and returns the DAL result as is, and no state is held between calls.
 */
using System.Data;
using System.Security.Cryptography;
//Classe de Dados SOLRITRA - Início
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
//Classe de Dados SOLRITRA - Final

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Summary description for InventarioBLL.
    /// </summary>
    public class inventario
    {
        public inventario()
        {
        }

        /// <summary>
        /// The DAL's string is returned as is; its meaning is set by the DAL.
        /// </summary>
        public string validaInventario(decimal NumInv, string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            return inv.validaInventario(NumInv, SystemUser, Store);
        }

        public void atualizaInventario(decimal pNumeroInventario, string pSystemUser, decimal pStore, 
                                       decimal pCodigoItem, string pEmbalagem, string pOperador, decimal pQuantidade,
                                       decimal pEAN, string pLoteFabricacao, string pDataValidade)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            // pStore and pCodigoItem go through common.GetCode here, while the other methods hand
            // Store to the DAL as received. The DAL therefore gets converted values on this path
            // only, so keep that in mind if the conversion is moved or added elsewhere.
            inv.atualizaInventario(pNumeroInventario, pSystemUser, common.GetCode(pStore), common.GetCode(pCodigoItem), pEmbalagem,
                                   pOperador, pQuantidade, pEAN, pLoteFabricacao, pDataValidade);
        }

        public void FechaInventario(decimal NumInv, decimal Store, string SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            inv.FechaInventario(NumInv, Store, SystemUser);
        }

        public DataSet ListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            return inv.ListaProdutos(NumInv, SystemUser, Store);
        }
        /// <summary>
        /// Takes the same arguments as ListaProdutos and differs only in which DAL method it calls.
        /// </summary>
        public DataSet NovaListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            return inv.NovaListaProdutos(NumInv, SystemUser, Store);
        }

        /// <summary>
        /// The object[] is returned untouched; its element layout comes from the DAL.
        /// </summary>
        public object[] Parametros(string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            return inv.Parametros(SystemUser, Store);
        }

        /// <summary>
        /// The bool comes straight from the DAL, with no caching at this layer.
        /// </summary>
        public bool VerificaInvCongelado(decimal pNumeroInventario, decimal pStore)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario inv = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario();
            return inv.VerificaInvCongelado(pNumeroInventario, pStore);
        }
    }
}
