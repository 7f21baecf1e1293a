/*
 * Exposes the warehouse movement operations as ASMX web methods, each a thin pass-through to the
 * business-layer Movimentacao class. Every call builds a new Movimentacao, hands it the request's
 * arguments unchanged and returns its result. The service therefore keeps no state between
 * requests and does no checking of its own. Any exception thrown by the business layer leaves the
 * method and reaches the SOAP client as a fault.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Configuration;
using System.Web.Configuration;

using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsMovimentacao
{
    /// <summary>
    /// Serviço de movimentação.
    /// </summary>
    [WebService(Namespace="http://localhost/wsMovimentacao/")]
    public class wsMovimentacao : System.Web.Services.WebService
    {
        /// <summary>
        /// The constructor only runs the designer hook, which is empty, so creating the service for
        /// each request adds nothing beyond the base WebService setup.
        /// </summary>
        public wsMovimentacao()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        
        //Required by the Web Services Designer 
        private System.ComponentModel.IContainer components = null;
                
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is never assigned because InitializeComponent is empty, so in practice
            // only the base cleanup runs; the null check keeps Dispose from throwing while the
            // field stays unassigned.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);           
        }
        
        #endregion

		/// <summary>
		/// Returns the DataSet the business layer builds for this user and store; enderecamento is
		/// passed through untouched and is not read here.
		/// </summary>
		[WebMethod(Description="Recupera a próxima movimentação a ser feita.")]
        public DataSet MovPendente(string SystemUser, Decimal Store, bool enderecamento)
        {
  			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
          	return mov.MovPendente(SystemUser, Store, enderecamento);
        }
		
		/// <summary>
		/// The argument order starts with Store and then SystemUser, the reverse of MovPendente.
		/// The values reach GravaMov in exactly the declared order, so clients must bind by
		/// parameter name or keep this order.
		/// </summary>
		[WebMethod(Description="Grava a movimentação efetuada.")]
        public void GravaMov(Decimal Store, string SystemUser, decimal CodMov, Decimal Pallet_Prod, string Origem,  Decimal DocaOrigem, 
     						 string Destino, Decimal DocaDestino, Decimal Qtde, string Lote, Decimal validade, string pCodigoAgregacao, string pDataFabricacao)            
        {
      		SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
          	mov.GravaMov(Store, SystemUser, CodMov, Pallet_Prod, Origem, DocaOrigem, Destino, DocaDestino, Qtde, Lote, validade, pCodigoAgregacao, pDataFabricacao);
        }
		
		/// <summary>
		/// Produto_ou_Pallet and Tipo_Pallet travel together to the business layer, and this layer
		/// reads neither of them.
		/// </summary>
		[WebMethod(Description="Busca a movimentação pendente de acordo com o Código passado.")]
        public DataSet SelectMovimentos(string SystemUser, Decimal Store, Decimal Produto_ou_Pallet , bool Tipo_Pallet, 
      		Decimal Atividade_Escolhida, bool enderecamento, string tipoMov)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.SelectMovimentos(SystemUser, Store, Produto_ou_Pallet, Tipo_Pallet, Atividade_Escolhida, enderecamento, tipoMov);
        }

		[WebMethod(Description="Consulta - Altera informações do Endereço consultado.")]
        public void Corrige_Endereco(Decimal Store, string SystemUser, decimal Produto, string Endereco, Int32 Tipo, Decimal Qtde, Decimal Validade, Decimal Patele)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.Corrige_Endereco(Store, SystemUser, Produto, Endereco, Tipo, Qtde, Validade, Patele);
        }
        
        [WebMethod(Description="Desaloca Tarefa do Usuário.")]
        public void DesalocaTarefa(string SystemUser, Decimal Store, Decimal Atividade_Escolhida)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.DesalocaTarefa(SystemUser, Store, Atividade_Escolhida);
        }

        /// <summary>
        /// store arrives as Int32 here while the other methods take Decimal; the string array comes
        /// back exactly as the business layer returns it.
        /// </summary>
        [WebMethod(Description="Recupera os parâmetros para permissão de alocação de usuário")]
        public string[] ParametrosPermissao(string SystemUser, Int32 store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.ParametrosPermissao(SystemUser, store);
        }

        /// <summary>
        /// Without a WebMethod attribute this method is not published as a web operation, so SOAP
        /// clients cannot reach it; only code holding a wsMovimentacao instance can call it.
        /// </summary>
        public void DesalocaAtividade(string SystemUser, Decimal Store, Decimal CodMov)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.DesalocaAtividade(SystemUser, Store, CodMov);
        }

        [WebMethod(Description="Lista Movimentações disponíveis para o usuario.")]
        public DataSet ListaMovimentacoes(string SystemUser, Decimal Store, string tipoMovimentacao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.ListaMovimentacoes(SystemUser, Store, tipoMovimentacao);
        }

		/// <summary>
		/// Unlike the other lookups, no store is passed; the activity is selected only by user,
		/// codAtiv and movement type.
		/// </summary>
		[WebMethod(Description="Busca uma atividade para o usuario")]
        public DataSet BuscaAtividade(string SystemUser, Decimal codAtiv, string tipoMovimentacao)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.BuscaAtividade(SystemUser, codAtiv, tipoMovimentacao);
        }

		/// <summary>
		/// Takes the same leading arguments as GravaMov but without validity, aggregation code and
		/// manufacture date, and forwards them to a separate business method.
		/// </summary>
		[WebMethod(Description="Salva a movimentação realizada")]
        public void SalvaMovimentacao(Decimal Store, string SystemUser, decimal CodMov, Decimal Pallet_Prod, string Origem, 
			                          Decimal DocaOrigem, string Destino, Decimal DocaDestino, Decimal Qtde, string Lote)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.SalvaMovimentacao(Store, SystemUser, CodMov, Pallet_Prod, Origem, DocaOrigem, Destino, DocaDestino, Qtde, Lote);
        }

		[WebMethod(Description="Gera atividade de Recolhe Pallet")]
        public void GeraAtividadeRecolhePallet(Decimal Store, Decimal CodMov, string Origem)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.GeraAtividadeRecolhePallet(Store, CodMov, Origem);
        }

        /// <summary>
        /// Takes no arguments, so at this layer the list of reasons does not depend on user or
        /// store.
        /// </summary>
        [WebMethod(Description = "Retorna a lista de motivos de quantidades inferiores")]
        public DataSet Motivos_Ajuste()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.Motivos_Ajuste();
        }

        [WebMethod(Description = "Grava logs de ajuste de mapa")]
        public void GravaLog_Ajuste(Decimal Store, string Transacao, Decimal atividade, Decimal CodProd, Decimal qtdeIni, Decimal qtdeAj, string SystemUser, Decimal Motivo, string Observ, Decimal Mapa)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.GravaLog_Ajuste(Store, Transacao, atividade, CodProd, qtdeIni, qtdeAj, SystemUser, Motivo, Observ, Mapa);
        }

        /// <summary>
        /// pallet and produto are int here rather than Decimal as elsewhere, so codes beyond the
        /// Int32 range cannot be sent through this method.
        /// </summary>
        [WebMethod(Description = "Retorna a quantidade dos pallets")]
        public DataSet Quant_Pallet(int pallet, int produto)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.Quant_Pallet(pallet, produto);
        }

        /// <summary>
        /// Returns nothing, so a client learns of a failed merge only through the fault raised by
        /// an exception.
        /// </summary>
        [WebMethod(Description = "Salva Junta Pallet")]
        public void JuntaPallet(decimal Store, decimal Cliente, decimal Carga, decimal PaleteOri, decimal PaleteDest, decimal Prod, decimal Quant, string Usuario)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            mov.JuntaPallet(Store, Cliente, Carga, PaleteOri, PaleteDest, Prod, Quant, Usuario);
        }

        [WebMethod(Description = "Retorna a Carga e o Cliente dos pallets")]
        public DataSet Carga_Cliente(int pallet)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao mov = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Movimentacao();
            return mov.Carga_Cliente(pallet);
        }
	}
}
