/*
 * Exposes inventory operations as SOAP web methods. Each method creates a fresh wsQuaraRel.BLL
 * object (Product or inventario), passes its arguments straight through and returns that object's
 * result unchanged. No state is kept between calls. Any order an inventory needs, such as
 * validating the number, recording counts and then closing, is left to the caller and the business
 * layer.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SOLRITRA.QuaraRel.wsInventario
{
    /// <summary>
    /// Summary description for wsInventario
    /// </summary>
    [WebService(Namespace = "http://localhost/wsInventario/")]
    public class wsInventario : System.Web.Services.WebService
    {

        public wsInventario()
        {
            InitializeComponent();
        }

        #region Disposing

        #region Component Designer generated code

        //Required by the Web Services Designer 
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
        }



        /// <summary>
        /// Releases the designer container only when disposing explicitly, then always calls the
        /// base web service's Dispose so its own cleanup still runs. The null check keeps Dispose
        /// from failing when no container was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion

        #region Inventario

        [WebMethod(Description = "Lista de produtos de um inventário.")]
        public DataSet ListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            wsQuaraRel.BLL.Product PRODUTOS = new wsQuaraRel.BLL.Product();

            // Passes 0 as the item code to the same query that ListaDetalhesProduto calls with a
            // real code, so the two web methods differ only in that argument.
            return PRODUTOS.GetProductInvent(NumInv, 0, SystemUser, Store);
        }

        [WebMethod(Description = "Lista detalhes de um produto do inventário.")]
        public DataSet ListaDetalhesProduto(decimal NumInv, decimal CodItem, string SystemUser, decimal Store)
        {
            wsQuaraRel.BLL.Product PRODUTO = new wsQuaraRel.BLL.Product();

            // Same business call as ListaProdutos, narrowed to one item by CodItem.
            return PRODUTO.GetProductInvent(NumInv, CodItem, SystemUser, Store);
        }

        [WebMethod(Description = "Valida se o número de inventário é válido.")]
        public string validaInventario(decimal NumInv, string SystemUser, decimal Store)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            return INVENTARIO.validaInventario(NumInv, SystemUser, Store);
        }

        [WebMethod(Description = "Atualiza a contagem de inventário.")]
        public void atualizaInventario(decimal pNumeroInventario, string pSystemUser, decimal pStore, decimal pCodigoItem,
            string pEmbalagem, string pOperador, decimal pQuantidade, decimal pEAN, string pLoteFabricacao, string pDataValidade)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            // All ten count fields are forwarded in the order this web method receives them, with
            // no conversion or checks at this layer.
            INVENTARIO.atualizaInventario(pNumeroInventario, pSystemUser, pStore, pCodigoItem, pEmbalagem, pOperador, pQuantidade, pEAN, pLoteFabricacao, pDataValidade);
        }

        [WebMethod(Description = "Fecha o inventário.")]
        public void FechaInventario(decimal NumInv, decimal Store, string SystemUser)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            // The arguments here are number, store, user, unlike validaInventario's number, user,
            // store. The business call uses this same order, so callers must follow it.
            INVENTARIO.FechaInventario(NumInv, Store, SystemUser);
        }

        [WebMethod(Description = "Recupera Informações do produto digitado.")]
        public DataSet detProduto(decimal Prod, decimal Store)
        {
            wsQuaraRel.BLL.Product PROD = new wsQuaraRel.BLL.Product();

            // Looks up the product by code and store only, with no inventory number or user.
            return PROD.detProdutos(Prod, Store);
        }

        [WebMethod(Description = "Nova lista de Produtos do Inventário.")]
        public DataSet NovaListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            return INVENTARIO.NovaListaProdutos(NumInv, SystemUser, Store);
        }


        [WebMethod(Description = "Retorna Sigla do Cliente")]
        public object[] Parametros(string SystemUser, decimal Store)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            // Returns the business layer's object array as it is; its layout is set there.
            return INVENTARIO.Parametros(SystemUser, Store);
        }

        [WebMethod(Description = "Verifica se o inventário foi congelado")]
        public bool VerificaInvCongelado(decimal pNumeroInventario, decimal pStore)
        {
            wsQuaraRel.BLL.inventario INVENTARIO = new wsQuaraRel.BLL.inventario();

            // Checks by inventory number and store only, without a user.
            return INVENTARIO.VerificaInvCongelado(pNumeroInventario, pStore);
        }

        #endregion
    }
}
