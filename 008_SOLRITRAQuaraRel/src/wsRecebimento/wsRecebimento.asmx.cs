/*
 * Publishes the receiving workflow as SOAP web methods. It covers vehicle and EAN validation,
 * recording received pallets and damage, finishing or cancelling a receipt, handling divergent
 * items, addressing the load, label printing and returned components. Each method creates a new
 * BLL Recebimento, or Funcoes or Product for two lookups, and forwards its arguments, so no state
 * is shared between requests. The same concept is typed differently across methods, Doca being
 * string, int or decimal and Store once a string, so clients must match each signature.
 */
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;
namespace SOLRITRA.QuaraRel.wsRecebimento
{
	/// <summary>
	/// Names the XML namespace of this service's SOAP messages; clients must use the same value.
	/// </summary>
	[WebService(Namespace="http://localhost/wsRecebimento/")]
	public class wsRecebimento : System.Web.Services.WebService
	{
        #region WEB SERVICE
		/// <summary>
		/// Always null because InitializeComponent is empty, so Dispose skips it.
		/// </summary>
		private IContainer components = null;

		public wsRecebimento()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}

		/// <summary>
		/// The null check keeps Dispose from failing since components is never assigned.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Returns an untyped object array built by the BLL; clients read it by position, and Doca
        /// travels as a string here.
        /// </summary>
        [WebMethod(Description="Valida a placa do Veículo.")]
        public object[] ValidaVeiculo(string SystemUser, decimal Store, string Doca, string Placa, decimal CodAtiv)
        {         
                SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
                return objRec.ValidaVeiculo(SystemUser,Store, Doca, Placa, CodAtiv);
        }
        /// <summary>
        /// CodRec identifies the receipt the EAN is checked against; vehicle and dock go along so
        /// the BLL can tie the scan to that receipt.
        /// </summary>
        [WebMethod(Description="Valida e recupera as informações do EAN")]
        public System.Data.DataSet ValidaEAN(decimal EAN, decimal CodRec, decimal Store, string SystemUser, string Doca, string Placa)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.ValidaEAN(EAN,CodRec,Store,SystemUser,Doca,Placa);
        }
        /// <summary>
        /// Takes no arguments, so the unitization records returned are not filtered by store or
        /// user.
        /// </summary>
        [WebMethod(Description="Recupera os registros de Unitização")]
        public System.Data.DataSet DsUnitizacao()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.DsUnitizacao();
        }
        /// <summary>
        /// Returns module parameters as a positional object array for the given user and store.
        /// </summary>
        [WebMethod(Description="Recupera os parametros do Módulo")]
        public object[] Parametros(string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.Parametros(SystemUser,Store);
        }
        /// <summary>
        /// Doca is int and QtdePallet int here, while other methods take Doca as string or decimal;
        /// the sixteen arguments are forwarded in order to the BLL.
        /// </summary>
        [WebMethod(Description="Grava o produto recebido")]
        public void Grava_Recebimento(
            string SystemUser, 
            decimal Store, 
            int Doca, 
            string Placa, 
            decimal CodItem, 
            int QtdePallet, 
            decimal BasePallet, 
            decimal AlturaPallet, 
            decimal QtdeCaixas, 
            string Lote, 
            decimal Validade, 
            decimal Ean_Pallet, 
            decimal Cod_Unit,
            decimal Atividade,
            string Referencia,
            decimal EAN_Prod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            objRec.Grava_Recebimento(SystemUser, Store,  Doca,  Placa,  CodItem,  QtdePallet,  BasePallet,  AlturaPallet,  QtdeCaixas,  Lote,  Validade,  Ean_Pallet,  Cod_Unit, Atividade, Referencia, EAN_Prod);
        }
        /// <summary>
        /// Returns a DataSet from the BLL rather than void, so the client receives data when
        /// finishing.
        /// </summary>
        [WebMethod(Description="Finaliza o recebimento")]
        public System.Data.DataSet Fin_Recebimento(string SystemUser, decimal Store, string Doca, string Placa, decimal CodAtiv)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.Fin_Recebimento(SystemUser, Store, Doca, Placa, CodAtiv);
        }
        [WebMethod(Description="Cancela Finalização")]
        public void Cancela_Finalizacao(string SystemUser, decimal Store, string Doca, string Placa, decimal CodAtiv)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            objRec.Cancela_Finalizacao(SystemUser,Store,Doca,Placa,CodAtiv);
        }
        [WebMethod(Description="Exibe as conferencias pendentes")]
        public System.Data.DataSet ListaConf(decimal Store, string SystemUser, bool finalizacao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.ListaConf(Store, SystemUser, finalizacao);
        }
        /// <summary>
        /// Uses BLL Funcoes instead of Recebimento; the country code for the store is returned as
        /// the BLL gives it.
        /// </summary>
        [WebMethod(Description="Retorna a sigla do pais (configuração regional)")]
        public string country(decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes objFunc = new Funcoes();
            return objFunc.Pais(Store);
        }
        /// <summary>
        /// Void, so a product whose validity falls short of Prazo days is rejected only by an
        /// exception, which reaches the client as a SOAP fault.
        /// </summary>
        [WebMethod(Description="Testa se a validade do produto é inferior à quantidade de dias mínimo para recepção")]
        public void valida_vida_util(decimal Validade, int Prazo, decimal codProd)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRecebimento = 
                new Recebimento();
            objRecebimento.valida_vida_util(Validade,Prazo,codProd);					
        }
        /// <summary>
        /// Doca is int here, matching Grava_Recebimento rather than ValidaItemAvaria, which takes
        /// it as string.
        /// </summary>
        [WebMethod(Description="Grava o registro de Avarias no Recebimento")]
        public void Grava_Avaria(string SystemUser, decimal Store, int Doca, string Placa, decimal CodItem, decimal Qtde, decimal Motivo, decimal Validade, string Lote, decimal Atividade)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            objRec.Grava_Avaria(SystemUser,Store,Doca,Placa,CodItem,Qtde,Motivo,Validade,Lote,Atividade);
        }
        [WebMethod(Description="Retorna os motivos de avarias")]
        public System.Data.DataSet MotivosAvarias()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            return objRec.MotivosAvarias();
        }
        [WebMethod(Description="Valida o item digitado na avaria")]
        public void ValidaItemAvaria(string SystemUser, decimal  Store, string Doca, string Placa, decimal CodItem, decimal CodAtiv)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
            objRec.ValidaItemAvaria(SystemUser, Store, Doca, Placa, CodItem, CodAtiv);
        }
        /// <summary>
        /// Looks up data for a product not yet registered from its EAN and activity, returning a
        /// positional object array.
        /// </summary>
        [WebMethod(Description="Recupera informações para novos produtos")]
        public object[] ValidaProdNCad(decimal EAN, decimal Atividade)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();            
            return objRec.ValidaProdNCad(EAN,Atividade);
        }
        /// <summary>
        /// Doca is decimal in this method, the third type used for the dock across this service.
        /// </summary>
        [WebMethod(Description="Critica Item a Item.")]
        public System.Data.DataSet Busca_Item_Divergente(
            string SystemUser,
            decimal Store,
            decimal Atividade,
            decimal CodItem,
            string Placa,
            decimal Doca)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();            
            return objRec.Busca_Item_Divergente(SystemUser,Store,Atividade,CodItem,Placa,Doca);
        }
		/// <summary>
		/// Goes through BLL Product and returns a single decimal code for the given item.
		/// </summary>
		[WebMethod(Description="Recupera o código do Produto.")]
		public decimal GetProduct(decimal CodItem) {
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product objProd = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Product();			
			return objProd.GetProduct(CodItem);
		}
		[WebMethod(Description="Busca os itens da carga que tiveram divergencia na contagem.")]
		public System.Data.DataSet VerificaContagens(string SystemUser, decimal Store, decimal CodAtiv)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.VerificaContagens(SystemUser,Store, CodAtiv);
		}
		/// <summary>
		/// Returns the DataSet from the BLL for the addressed load.
		/// </summary>
		[WebMethod(Description="Endereca os itens de uma carga que nao houve divergencia")]
		public System.Data.DataSet EnderecarCarga(decimal Store, string SystemUser, string Placa, decimal Doca, decimal CodAtiv)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.EnderecarCarga(Store, SystemUser, Placa, Doca, CodAtiv);
		}
		[WebMethod(Description="Busca os item que ainda não foram coletados")]
		public System.Data.DataSet ListaItensNaoColetados(decimal CodAtiv)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.ListaItensNaoColetados(CodAtiv);
		}
		/// <summary>
		/// The whole DataSet of items is sent in the SOAP body; Store is a string here, unlike
		/// every other method.
		/// </summary>
		[WebMethod(Description="Critica os itens com divergencia")]
		public void CriticaItens(System.Data.DataSet itens ,string SystemUser, string Store, string Placa, decimal Doca)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			objRec.CriticaItens(itens, SystemUser, Store, Placa,Doca);
		}
		/// <summary>
		/// The printers listed are those on the server running the service, not on the client
		/// device.
		/// </summary>
		[WebMethod(Description="Lista as impressoras instaladas no servidor do web service")]
		public System.Data.DataSet ListaImpressoras(decimal loja, string usuario)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.ListaImpressoras( loja, usuario);
		}
		[WebMethod(Description="Imprimir etiqueta do pallet")]
		public void ImprimirEtiqueta(decimal Store, string User, decimal CodRec, string Impressora)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			// MapPath resolves the "etqs" folder relative to the current request, so this only
			// works inside an HTTP request where HttpContext.Current is set.
			objRec.ImprimirEtiqueta(Store, User, CodRec,HttpContext.Current.Request.MapPath("etqs"), Impressora);
		}
		[WebMethod(Description="Libera o item recebido com divergência")]
		public void LiberarItem(string SystemUser, decimal Store, string Placa, decimal Doca, decimal CodAtiv, decimal CodItem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			objRec.LiberarItem(SystemUser, Store, Placa, Doca, CodAtiv,CodItem);
		}
		/// <summary>
		/// The only method here without a Description, so its WSDL entry carries no text.
		/// </summary>
		[WebMethod]
		public System.Data.DataSet ListarPallets(string SystemUser, decimal Store, decimal CodAtiv, decimal CodItem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.ListarPallets(SystemUser, Store,CodAtiv,CodItem);
		}
		/// <summary>
		/// CodAtiv is int here, while other methods take the activity as decimal.
		/// </summary>
		[WebMethod(Description="Lista os componentes de um produto")]
		public System.Data.DataSet ListarComponentes(decimal CodProd, int CodAtiv)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.ListarComponentes(CodProd, CodAtiv);
		}
		/// <summary>
		/// The client sends the component quantities as a DataSet, which is passed to the BLL to
		/// record.
		/// </summary>
		[WebMethod(Description="Registra quantidade dos componentes a serem devolvidos")]
		public void GravaProdutosDevolucao(System.Data.DataSet ds)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			objRec.GravaProdutosDevolucao(ds);
		}
		/// <summary>
		/// Reads back the returned components for an activity and branch as a DataSet, although its
		/// description matches the write method above.
		/// </summary>
		[WebMethod(Description="Registra quantidade dos componentes a serem devolvidos")]
		public System.Data.DataSet RetornaProdutosDevolucao(decimal atividade, decimal filial)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.RetornaProdutosDevolucao(atividade,filial);
		}
		/// <summary>
		/// Returns an int result from the BLL check of the DUN-14 code; its meaning is set there.
		/// </summary>
		[WebMethod(Description="Valida DUN14")]
		public int ValidaDUN14(decimal dun14)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.ValidaDUN14(dun14);
		}
		/// <summary>
		/// Returns the EAN data linked to the given DUN-14 as a DataSet.
		/// </summary>
		[WebMethod(Description="RetornaEAN")]
		public System.Data.DataSet RetornaEAN(decimal dun14)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			return objRec.RetornaEAN(dun14);
		}
		/// <summary>
		/// Records an error for branch, plate, activity and item; it returns nothing to the client.
		/// </summary>
		[WebMethod(Description="Grava Erro")]
		public void GravaErro(decimal pFilial, string pPlaca, decimal pAtividade, decimal pItem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento objRec = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Recebimento();
			objRec.GravaErro(pFilial, pPlaca, pAtividade, pItem);
		}
		#endregion
	}
}
