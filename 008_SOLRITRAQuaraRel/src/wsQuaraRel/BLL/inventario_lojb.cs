using System;
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class inventario_lojb
    {
        public inventario_lojb()
        {
        }

        public string validaInventario(decimal NumInv, string SystemUser, decimal Store)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return(objInventario.validaInventario(NumInv, SystemUser, Store));
        }

        public bool validaLoteInventarioAberto(decimal NumInv, decimal NumLote, string SystemUser)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return (objInventario.validaLoteInventarioAberto(NumInv, NumLote, SystemUser));
        }
        public bool validaLoteInventario(decimal NumInv, decimal NumLote, string SystemUser, decimal Store)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return (objInventario.validaLoteInventario(NumInv, NumLote, SystemUser, Store));
        }

        public void atualizaInventario(decimal NumInv, string SystemUser, decimal Store, decimal CodItem, string pEMB, string pOPER, decimal qtde, decimal EAN, decimal Coleta, string locFisica, decimal NumLote)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            objInventario.atualizaInventario(NumInv, SystemUser, common.GetCode(Store), common.GetCode(CodItem), pEMB, pOPER, qtde, EAN, Coleta, locFisica, NumLote);
        }

        public void FechaInventario(decimal NumInv, decimal Store, string SystemUser)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            objInventario.FechaInventario(NumInv, Store, SystemUser);
        }

        public System.Data.DataSet ListaProdutos(decimal NumInv, string SystemUser, decimal Store)
        {
            DAL.Product objProd = new DAL.Product();
            return (objProd.GetProductInvent(NumInv, 0, SystemUser, Store));
        }

        public System.Data.DataSet NovaListaProdutos(decimal NumInv, string SystemUser, decimal Store, string Capturados, decimal Lote)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return (objInventario.NovaListaProdutos(NumInv, SystemUser, Store, Capturados, Lote));
        }

        public System.Data.DataSet GetProductInvent (decimal NumInv, decimal NumLote, decimal CodItem, string SystemUser, decimal Store, string localizacao)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            System.Data.DataSet dsDados = objInventario.GetProductInvent(NumInv, NumLote, CodItem, SystemUser, Store, localizacao);
            return (dsDados);
        }

        public string ParamAloc(decimal Store)
        {
            return common.GetParameter(3, "INVALOC" + common.GetCode(Store).ToString().PadLeft(3, '0')).Trim();

        }

        public System.Data.DataSet ProximoEndereco(decimal NumInv, decimal NumLote, string SystemUser, decimal Store)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return ( objInventario.ProximoEndereco(NumInv, NumLote, SystemUser, Store));
        }

        public object[] Parametros(decimal Store, string SystemUser)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return (objInventario.Parametros(Store, SystemUser));
        }

        public System.Data.DataSet ListaEndProdutos(decimal NumInv, string SystemUser, decimal Store, decimal cod_produto, decimal lote)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            return (objInventario.ListaEndProdutos(NumInv, SystemUser, Store, cod_produto, lote));
        }

        public System.Data.DataSet ObterEndereco(decimal pStore, decimal pCodigoItem)
        {
            DAL.inventario_lojb objInventario = new DAL.inventario_lojb();
            DataSet dsRetorno = objInventario.ObterEndereco(pStore, pCodigoItem);
            return dsRetorno;
        }
    }
}
