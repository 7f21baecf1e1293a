/*
 * Business-layer pass-through for inventory work done by address and pallet. Each method creates a
 * new data-access object and forwards its arguments, returning whatever that object returns. Most
 * calls go to DAL.inventario_invb. Finishing a count goes to DAL.inventario_inva, product checks
 * to DAL.Product and lot checks to DAL.Funcoes. No fields are kept, so every call stands on its
 * own.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


    namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
    {
        public class inventario_invb
        {
            public inventario_invb() 
            {
            }

            /// <summary>
            /// Validates by the inventory number alone, unlike the web service's validaInventario,
            /// which also takes a user and a store.
            /// </summary>
            public string validaInventario(decimal NumInv)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();

                return inventario_invb.validaInventario(NumInv);
            }

            public object[] ProxItem(decimal NumInv, decimal Store, string SystemUser)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();

                return inventario_invb.ProxItem(NumInv, Store, SystemUser);
            }

            /// <summary>
            /// Both Lote and Lote_Anterior are forwarded. Here validade is a decimal, not a date
            /// string, so callers must convert it before calling.
            /// </summary>
            public void Grava_invent(decimal NumInv, decimal Store, string SystemUser, decimal Prod, string endereco, decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();

                inventario_invb.Grava_invent(NumInv, Store, SystemUser, Prod, endereco, Pallet, qtdemb, qtduni, validade, Lote, Lote_Anterior);
            }

            public void Finaliza_invent(decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser)
            {
                // Finishing uses the inva data class, scoped by Rua and lado, rather than the invb
                // class that the other inventory calls here use.
                DAL.inventario_inva inventario_inva = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_inva();

                inventario_inva.Finaliza_invent(NumInv, Store, Rua, lado, SystemUser);
            }

            public DataSet Valida_Prod(decimal CodItem, decimal Store)
            {
                // Calls DAL.Product.detProdutos directly instead of going through a business-layer
                // product class.
                DAL.Product PRODUTO = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Product();

                return PRODUTO.detProdutos(CodItem, Store);
            }

            public int Valida_endereco(decimal NumInv, decimal Store, string SystemUser, string endereco)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();

                return inventario_invb.Valida_endereco(NumInv, Store, SystemUser, endereco);
            }

            /// <summary>
            /// Prod is an int here, as in LimparEnderecos and ExcluiEndereco, while Grava_invent
            /// takes it as a decimal.
            /// </summary>
            public object[] ProxEndereco(decimal NumInv, decimal Store, string SystemUser, int Prod)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();

                return inventario_invb.ProxEndereco(NumInv, Store, SystemUser, Prod);
            }

            public void LimparEnderecos(decimal NumInv, decimal Store, string SystemUser, int Prod)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();
                inventario_invb.LimparEnderecos(NumInv, Store, SystemUser, Prod);
            }

            public void ExcluiEndereco(decimal NumInv, decimal Store, string SystemUser, int Prod, string endereco)
            {
                DAL.inventario_invb inventario_invb = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.inventario_invb();
                inventario_invb.ExcluiEndereco(NumInv, Store, SystemUser, Prod, endereco);
            }

            public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
            {
                DAL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Funcoes();
                // The method returns void, so the result of the lot check is not passed back to
                // the caller from here.
                obj.valida_lote(Store, fabricante, produto, lote);
            }
        }
    }
