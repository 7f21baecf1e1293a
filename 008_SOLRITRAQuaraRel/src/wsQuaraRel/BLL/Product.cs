/*
 * Wraps the data-access Product class, adding date and supplier conversion, logging and product
 * resolution on top of plain pass-through lookups. The list and saved-product searches turn the
 * DateTime into the numeric form from common.GetSOLRITRADate and map the supplier through
 * common.GetCode before querying. GetSavedProduct resolves the item code first. When no saved row
 * exists, it asks Suggest to record a manual entry with zeros in its last seven arguments and then
 * queries again. GetProductInvent falls back to the general product detail query when the
 * inventory lookup is empty.
 */
using System;
using System.Web;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class Product
    {
        public Product()
        {
        }

        /// <summary>
        /// Returns the resolved product code; GetSavedProduct treats 0 as not found.
        /// </summary>
        public decimal GetProduct(decimal CodItem)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.GetProduct(CodItem);
        }

        /// <summary>
        /// Logs the incoming date and its converted value before the query; the conversion runs
        /// twice, once for the log and once for the value sent to the data layer.
        /// </summary>
        public System.Data.DataSet GetProductList(decimal lot, decimal Store, decimal supplier, DateTime date, int purchaser)
        {
            string mensagem = "";
            mensagem += "Usou a função GetProductList passando a data: ";
            mensagem += date.ToString();
            common.Log(mensagem);

            mensagem = "Após a conversao ficou: ";
            mensagem += (common.GetSOLRITRADate(date)).ToString();
            common.Log(mensagem);

            DAL.Product l_product = new DAL.Product();
            decimal solritra_date = common.GetSOLRITRADate(date);
            supplier = common.GetCode(supplier);
            return l_product.GetProductList(lot, Store, supplier, solritra_date, purchaser);
        }

        public System.Data.DataSet GetSavedProduct(decimal lot, decimal supplier, DateTime date, int purchaser, decimal CodItem, string SystemUser, decimal Store)
        {
            string mensagem = "";
            mensagem += "Usou a função GetSavedProduct passando a data: ";
            mensagem += date.ToString();
            common.Log(mensagem);

            mensagem = "Após a conversao ficou: ";
            mensagem += (common.GetSOLRITRADate(date)).ToString();
            common.Log(mensagem);

            // cod_s keeps the code as sent, because CodItem is overwritten by the resolved code
            // and the error messages must show the caller's value.
            decimal cod_s = CodItem;
            DAL.Product l_product = new DAL.Product();
            decimal solritra_date = common.GetSOLRITRADate(date);
            CodItem = l_product.GetProduct(CodItem);
            // A resolved code of 0 means not found; for example, an unrecognised input 123 throws
            // "Produto inválido: 123".
            if (CodItem == 0)
            {
                throw new Exception("Produto inválido: " + cod_s);
            }

            System.Data.DataSet ds = l_product.GetSavedProduct(lot, Store, common.GetCode(supplier), solritra_date, purchaser, CodItem);
            // Reads Tables[0] directly, so the data layer must return at least one table. No rows
            // means nothing is saved yet for this combination, which leads to creating one and
            // querying again.
            if (ds.Tables[0].Rows.Count == 0)
            {
                CodItem = l_product.GetProduct(CodItem);
                if (CodItem == 0)
                {
                    throw new Exception("Produto inválido: " + cod_s);
                }

                Suggest l_sugest = new Suggest();
                // The seven trailing zeros go positionally to CallProcGravaSugManual; after it
                // runs, the same query is repeated, and an empty result then throws.
                l_sugest.CallProcGravaSugManual(SystemUser, purchaser, Store, supplier, CodItem,
                                                0, 0, 0, 0, 0, 0, 0);
                ds = l_product.GetSavedProduct(lot, Store, common.GetCode(supplier), solritra_date, purchaser, CodItem);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    throw new Exception("Falha ao incluir o produto: " + cod_s);
                }
            }
            return ds;
        }

        public System.Data.DataSet GetProductLote(decimal lote)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.GetProductLote(lote);
        }

        public System.Data.DataSet GetProductInvent(decimal NumInv, decimal CodItem, string SystemUser, decimal Store)
        {
            DAL.Product l_product = new DAL.Product();
            System.Data.DataSet ds = l_product.GetProductInvent(NumInv, CodItem, SystemUser, Store);
            // Falls back to detProdutos only when the inventory query is empty and CodItem is
            // positive; with CodItem 0 the empty inventory set is returned as it is.
            if (ds.Tables[0].Rows.Count == 0 && CodItem > 0)
            {
                ds = l_product.detProdutos(CodItem, Store);
            }
            return ds;
        }

        public System.Data.DataSet VerificaProdutosAvaria(decimal lote, decimal ean, decimal Store)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.VerificaProdutosAvaria(lote, ean, Store);
        }

        public System.Data.DataSet detProdutos(decimal codigo, decimal filial)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.detProdutos(codigo, filial);
        }

        public System.Data.DataSet RetornaUltEntEstqCD(decimal pItem, decimal pStore)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.RetornaUltEntEstqCD(pItem, pStore);
        }

        public void Impressao(decimal filial, decimal CodItem)
        {
            DAL.Product l_product = new DAL.Product();
            l_product.Impressao(filial, CodItem);
        }

        public string Controle_Lote(decimal CodItem)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.Controle_Lote(CodItem);
        }

        public System.Data.DataSet ZonaArmazenagem(decimal Store, decimal CodItem)
        {
            DAL.Product l_product = new DAL.Product();
            return l_product.ZonaArmazenagem(Store, CodItem);
        }
    }
}
