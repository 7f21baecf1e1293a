/*
 * Business layer for address-by-address inventory counting. Most calls create a DAL
 * inventario_inva and forward their arguments unchanged; product and lot lookups go to DAL Product
 * and the lot check to DAL Funcoes. ProxEndereco, Grava_invent and Finaliza_invent share the key
 * NumInv, Store, Rua, lado and SystemUser, so a caller must pass the same values to stay on one
 * count. No state is held between calls.
 */
using System;
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;


namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Descrição resumida de inventario_inva
    /// </summary>
    public class inventario_inva
    {
        public inventario_inva()
        {
        }
        /// <summary>
        /// Returns the DAL's string verdict for the inventory number unchanged.
        /// </summary>
        public string validaInventario(decimal NumInv)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva objInv =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva();
            return objInv.validaInventario(NumInv);

        }

        /// <summary>
        /// The object array's contents and order are set by the DAL; callers index into it
        /// positionally.
        /// </summary>
        public Object[] ProxEndereco(decimal NumInv,
                         decimal Store,
                         decimal Rua,
                         decimal lado,
                         string SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva objInv =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva();
            return objInv.ProxEndereco(NumInv,Store,Rua,lado,SystemUser);
        }

        /// <summary>
        /// Thirteen arguments are passed in declaration order; Lote_Anterior travels with Lote so a
        /// changed lot can be recognised on the same record.
        /// </summary>
        public void  Grava_invent(
                        decimal NumInv,
                        decimal Store,
                        decimal Rua,
                        decimal lado,
                        string SystemUser,
                        decimal Seq,
                        decimal Prod,
                        decimal Pallet,
                        decimal qtdemb,
                        decimal qtduni,
                        decimal validade,
                        string Lote,
                        string Lote_Anterior)
        {
             SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva objInv =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva();
            objInv.Grava_invent(NumInv,Store,Rua,lado,SystemUser,Seq,Prod,Pallet,qtdemb,qtduni,validade,Lote,Lote_Anterior);
        }

        public void Finaliza_invent(
                        decimal NumInv,
                        decimal Store,
                        decimal Rua,
                        decimal lado,
                        string SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva objInv =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva();
            objInv.Finaliza_invent(NumInv,Store,Rua,lado,SystemUser);
        }

        /// <summary>
        /// Despite the inventory class, this reads product details through DAL Product.detProdutos
        /// using item code and store.
        /// </summary>
        public DataSet Valida_Prod(decimal CodItem, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product objInv =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product();
            return objInv.detProdutos(CodItem,Store);
        }
        /// <summary>
        /// Void, so an unknown lot is reported only by an exception from Funcoes.
        /// </summary>
        public void valida_lote(decimal Store,decimal fabricante,decimal produto,string lote)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Funcoes objFunc =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Funcoes();

            objFunc.valida_lote(Store,fabricante,produto,lote);

        }

        /// <summary>
        /// Endereco is passed as a string address for the lot lookup on that item and store.
        /// </summary>
        public DataSet ConsultaLotes(decimal Store,decimal CodItem, string Endereco)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product objProd =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product();
            return objProd.ConsultaLotes(Store,CodItem,Endereco);
        }

    }
}
