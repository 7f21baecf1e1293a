/*
 * Publishes an ASMX SOAP service whose web methods forward to business classes, mostly
 * BLL.Funcoes, or to the common helper. GetLogin is the only method with its own logic: it checks
 * the client's programa and versao against the versions in common before handing credentials to
 * BLL.SystemUser.GetLogin. Each web method creates its business object on demand and keeps nothing
 * in fields, so every request is independent. Exceptions are not caught here, so the ASMX runtime
 * returns them to the client as SOAP faults.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using Microsoft.Win32;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
	/// <summary>
	/// The XML namespace set here qualifies the service's SOAP messages and WSDL, so proxies
	/// generated by clients depend on it staying the same.
	/// </summary>
	[WebService(Namespace="http://localhost/wsQuaraRel/")]
	public class wsQuaraRel : System.Web.Services.WebService
	{
		/// <summary>
		/// Holds designer components for Dispose; nothing in this class adds to it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public wsQuaraRel()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		
		//Required by the Web Services Designer 
		
		private void InitializeComponent()
		{
		}
		/// <summary>
		/// Disposes the container only when called from Dispose and it exists, then always lets the
		/// base class release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && !(components == null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
		#endregion

		#region Usuario e Login

		/// <summary>
		/// Only programa values WMS and Store are accepted, compared case-sensitively, each with
		/// its own expected version string. Example: programa WMS with versao equal to
		/// common.versao_WMS passes to BLL.SystemUser.GetLogin; programa wms, or WMS with any other
		/// versao, throws before credentials are checked.
		/// </summary>
		[WebMethod(Description="Valida o usuário do sistema.")] 
		public string[] GetLogin(string user, string password, string contexto, string servidor, string versao, string programa)
		{
			System.String[] retorno;
			//Verificando se programa para utilização do WebService é coletor ou Cliente
			if(programa == "WMS")
			{
				//Verifica se versão do programa compativel com WebService
				if (!(versao.Equals(common.versao_WMS)))
				{
					throw new System.Exception("Versão incompatível no servidor");
				}
			}
			else if(programa == "Store")
			{
				if (!(versao.Equals(common.versao_Store)))
				{
					throw new System.Exception("Versão incompatível no servidor");
				}
			}
			else
			{
				throw new System.Exception("Programa não previsto para utilização do WebService");
			}

			// The string array from the login call is returned as is; its layout is defined by
			// BLL.SystemUser.
			retorno = SOLRITRA.QuaraRel.wsQuaraRel.BLL.SystemUser.GetLogin(user,password,contexto,servidor, programa);
		
			return retorno;
		}

		/// <summary>
		/// Returns the server's local DateTime.Now, while DateTimeServer below goes through
		/// common.DateTimeNow, so the two take different code paths.
		/// </summary>
		[WebMethod(Description="Sincroniza data e hora do coletor")] 
		public DateTime SyncDateTime()
		{
			return System.DateTime.Now;
		}
		
		[WebMethod(Description="Libera a sessão do usuário do sistema.")] 
		public void Logoff(string servidor, int sessao, decimal Store, string User, string Equip)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.SystemUser.Logoff(servidor, sessao, Store, User, Equip);
		}

		#endregion

		#region Version

		/// <summary>
		/// This and GetVersao_WMS expose the values GetLogin compares against for programa Store
		/// and WMS, letting a client check compatibility before logging in.
		/// </summary>
		[WebMethod(Description="Consulta a versão do sistema WebService - Store.")]
		public string GetVersao_Store()
		{
			return common.versao_Store;
		}

		[WebMethod(Description="Consulta a versão do sistema WebService - WMS.")]
		public string GetVersao_WMS()
		{
			return common.versao_WMS;
		}

		#endregion

	    /// <summary>
	    /// Passes code and access straight to common.GetParameter with no check in this layer.
	    /// </summary>
	    [WebMethod]
		public string GetParameter(int code, string access)
		{
		    return common.GetParameter(code, access);
		}

	    /// <summary>
	    /// Builds a BLL.store per request and returns its string unchanged.
	    /// </summary>
	    [WebMethod]
		public string GetStore(decimal store)
		{
            SOLRITRA.QuaraRel.wsQuaraRel.BLL.store objStore = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.store();
		    return objStore.GetStore(store);
		}

		#region funções
		[WebMethod]
		public void VerificarObjetos(string strObjetos)
		{
			BLL.Funcoes obj = new BLL.Funcoes();
			obj.VerificarObjetos(strObjetos);
		}

		[WebMethod]
		public DataSet Dados_Usuario(string SystemUser, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Dados_Usuario(SystemUser, Store);
		}
		
		[WebMethod]
		public DataSet Valida_Equipamento(decimal Equipamento, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Valida_Equipamento(Equipamento, Store);
		}

		/// <summary>
		/// The ten equipment codes are forwarded in the received order to BLL.Funcoes, which passes
		/// them on the same way.
		/// </summary>
		[WebMethod]
		public void Grava_Equipamentos(decimal Store, string SystemUser, decimal Motivo,
			decimal Equip1, decimal Equip2, decimal Equip3, decimal Equip4, 
			decimal Equip5, decimal Equip6, decimal Equip7, decimal Equip8, 
			decimal Equip9, decimal Equip10)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			obj.Grava_Equipamentos(Store,SystemUser,Motivo,
				Equip1, Equip2, Equip3, Equip4, Equip5,
				Equip6, Equip7, Equip8, Equip9, Equip10);
		}

		[WebMethod]
		public bool Logoff_Inesperado(decimal Store, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Logoff_Inesperado(Store, SystemUser);
		}
		
		[WebMethod]
		public DataSet Menu_Usuario(string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Menu_Usuario(SystemUser);
		}

		[WebMethod]
		public string Tipo_Loja(decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Tipo_Loja(Store);
		}

		[WebMethod]
		public string Utiliza_Convocacao_Ativa(decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Utiliza_Convocacao_Ativa(Store);
		}

		[WebMethod]
		public string Parametro_Tempo_Pooling()
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Parametro_Tempo_Pooling();
		}

		/// <summary>
		/// Returned as a plain object array, so SOAP clients receive untyped elements whose order
		/// is set by the data layer.
		/// </summary>
		[WebMethod]
		public System.Object[] Convocacao_Ativa(decimal Store, string SystemUser, string Equip, decimal Modulo)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Convocacao_Ativa(Store, SystemUser, Equip, Modulo);
		}

		[WebMethod]
		public void Aceita_Tarefa_Convocada(string TarefaAceita, decimal Store, 
			string SystemUser, string Equip, decimal Tarefa)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			obj.Aceita_Tarefa_Convocada(TarefaAceita, Store, SystemUser, Equip, Tarefa);
		}

		[WebMethod]
		public void ValidaEqpto(decimal Store, string Eqto)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			obj.ValidaEqpto(Store, Eqto);
		}

		[WebMethod]
		public decimal Rec_CodEquipamento(decimal Store, string Equip)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Rec_CodEquipamento(Store, Equip);
		}

		[WebMethod(Description="Retorna o Pais da Loja.")]
		public string Pais(decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Pais(Store);
		}

		[WebMethod(Description="Retorna os clientes da loja")]
		public DataSet Clientes_Varejo(decimal Store, string CpfCnpj)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Clientes_Varejo(Store, CpfCnpj);
		}

		[WebMethod(Description="Impressoras.")]
		public System.String Impressoras()
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Impressoras();
		}

		[WebMethod(Description="Formatos de Etiquetas.")]
		public DataSet Formatos_Etiqueta()
		{
			SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes obj = new SOLRITRA.QuaraRel.wsQuaraRel.BLL.Funcoes();
			return obj.Formatos_Etiqueta();
		}
		#endregion

        [WebMethod(Description="Retorna valor extenso")]
        public System.String GetValExtenso(decimal valor)
        {
            return common.GetValExtenso(valor);
        }

        [WebMethod(Description="Retorna a data do servidor")]
        public System.DateTime DateTimeServer()
        {
            return common.DateTimeNow();
        }

        /// <summary>
        /// Uses BLL.Movimentacao and takes store as Int32, unlike the decimal store code in the
        /// other methods, so clients must send a whole number within int range.
        /// </summary>
        [WebMethod(Description="Retorna a permissao de alocação de usuário")]
        public System.String[] ParametrosPermissao(String SystemUser, Int32 store)
        {
            BLL.Movimentacao obj = new BLL.Movimentacao();
            return obj.ParametrosPermissao(SystemUser, store);
        }
	}


}
