using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace SOLRITRA.QuaraRel.wsInventario_lojb
{
	[WebService(Namespace="http://localhost/wsInventario_lojb/")]
	public class wsInventario_lojb : System.Web.Services.WebService
	{
		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		private IContainer components = null;
				
		public wsInventario_lojb()
		{
			InitializeComponent();
		}
		#endregion

		private void InitializeComponent()
		{
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}

		[WebMethod(Description="Lista de produtos de um inventário.")]
		public System.Data.DataSet ListaProdutos(decimal NumInv, string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.ListaProdutos(NumInv, SystemUser, Store));
		}

		[WebMethod(Description="Lista detalhes de um produto do inventário.")]
		public System.Data.DataSet ListaDetalhesProduto (decimal NumInv, decimal NumLote, decimal CodItem, string SystemUser, decimal Store, string localizacao)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.GetProductInvent(NumInv, NumLote, CodItem, SystemUser, Store, localizacao));
		}
		
		[WebMethod( Description = "Valida se o número de inventário é válido.")]
		public string validaInventario(decimal NumInv, string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return (objInventario.validaInventario(NumInv, SystemUser, Store));
		}

		[WebMethod(Description="Valida se o Lote do Inventário está aberto.")]
		public Boolean validaLoteInventarioAberto(decimal NumInv, decimal NumLote, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return (objInventario.validaLoteInventarioAberto(NumInv, NumLote, SystemUser));
		}

		[WebMethod(Description="Valida o Lote do Inventário.")]
		public Boolean validaLoteInventario(decimal NumInv, decimal NumLote, string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return (objInventario.validaLoteInventario(NumInv, NumLote, SystemUser, Store));
		}

		[WebMethod( Description = "Atualiza a contagem de inventário.")]
		public void atualizaInventario(decimal NumInv, string SystemUser, decimal Store, decimal CodItem, string pEMB, string pOPER, decimal qtde, decimal EAN, decimal Coleta, string locFisica, decimal NumLote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			objInventario.atualizaInventario(NumInv, SystemUser, Store, CodItem, pEMB, pOPER, qtde, EAN, Coleta, locFisica, NumLote);
		}

		[WebMethod(Description="Fecha o inventário.")]
		public void FechaInventario(decimal NumInv, decimal Store, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			objInventario.FechaInventario(NumInv, Store, SystemUser);
		}

		[WebMethod(Description="Recupera Informações do produto digitado.")]
		public System.Data.DataSet detProduto(decimal Prod, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product objProduto = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();
			return(objProduto.detProdutos(Prod, Store));
		}

		[WebMethod(Description="Nova lista de Produtos do Inventário.")]
		public DataSet NovaListaProdutos(decimal NumInv, string SystemUser, decimal Store, string Capturados, decimal Lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.NovaListaProdutos(NumInv, SystemUser, Store, Capturados, Lote));
		}

		[WebMethod(Description="Nova lista de Produtos do Inventário.")]
		public string ParamAloc(decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.ParamAloc(Store));
		}

		[WebMethod(Description="Busca próximo endereco a ser contado.")]
		public System.Data.DataSet ProximoEndereco(decimal NumInv, decimal NumLote, string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.ProximoEndereco(NumInv, NumLote, SystemUser, Store));
		}

		[WebMethod(Description="Lista parametros.")]
		public object[] Parametros(decimal Store, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.Parametros(Store, SystemUser));
		}

		[WebMethod(Description="Lista endereços de um produto.")]
		public System.Data.DataSet ListaEndProdutos(decimal NumInv, string SystemUser, decimal Store, decimal cod_produto, decimal lote)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.ListaEndProdutos(NumInv, SystemUser, Store, cod_produto, lote));
		}

		[WebMethod(Description="Busca endereço cadastrado por item.")]
		public DataSet ObterEndereco(decimal pStore, decimal pCodigoItem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb objInventario = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.inventario_lojb();
			return(objInventario.ObterEndereco(pStore, pCodigoItem));
		}
	}
}
