/*
 * Forwards each request to a new DAL.Funcoes object and hands back its DataSet, string, number,
 * flag or object array untouched. No method here validates arguments or catches exceptions, so
 * every failure from the data layer reaches the caller as is. Nothing is cached between calls:
 * each request, including the parameter and store-type lookups, makes a fresh DAL call.
 */
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Descrição resumida de Funcoes.
	/// </summary>
	public class Funcoes
	{
		public Funcoes()
		{
			
		}

		
		public DataSet Dados_Usuario(string SystemUser, decimal Store)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Dados_Usuario(SystemUser, Store);
		}

		public DataSet Valida_Equipamento(decimal Equipamento, decimal Store)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
            return obj.Valida_Equipamento(Equipamento, Store);
		}

		/// <summary>
		/// The ten equipment codes are passed positionally in the order received, so reordering
		/// parameters here or in the DAL would write codes into the wrong slots without any error.
		/// </summary>
		public void Grava_Equipamentos(decimal Store, string SystemUser, decimal Motivo,
			decimal Equip1, decimal Equip2, decimal Equip3, decimal Equip4, 
			decimal Equip5, decimal Equip6, decimal Equip7, decimal Equip8, 
			decimal Equip9, decimal Equip10)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			obj.Grava_Equipamentos(Store,SystemUser,Motivo,
				Equip1, Equip2, Equip3, Equip4, Equip5,
				Equip6, Equip7, Equip8, Equip9, Equip10);
		}

		public bool Logoff_Inesperado(decimal Store, string SystemUser)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Logoff_Inesperado(Store, SystemUser);
		}
		
		public DataSet Menu_Usuario(string SystemUser)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Menu_Usuario(SystemUser);
		}

		public string Tipo_Loja(decimal Store)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Tipo_Loja(Store);
		}

		public string Utiliza_Convocacao_Ativa(decimal Store)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Utiliza_Convocacao_Ativa(Store);
		}

		/// <summary>
		/// Takes no store, unlike the other lookups here, so at this layer the value returned is
		/// the same for every store.
		/// </summary>
		public string Parametro_Tempo_Pooling()
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Parametro_Tempo_Pooling();
		}

		/// <summary>
		/// Returns an untyped object array whose layout is defined by the DAL; callers must index
		/// it the same way the DAL fills it.
		/// </summary>
		public object[] Convocacao_Ativa(decimal Store, string SystemUser, 
			string Equip, decimal Modulo)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Convocacao_Ativa(Store, SystemUser, Equip, Modulo);
		}

		public void Aceita_Tarefa_Convocada(string TarefaAceita, decimal Store, 
			string SystemUser, string Equip, decimal Tarefa)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			obj.Aceita_Tarefa_Convocada(TarefaAceita, Store, SystemUser, Equip, Tarefa);
		}

		/// <summary>
		/// Takes the equipment as a string, whereas Valida_Equipamento takes a decimal code and
		/// returns a DataSet; this one returns nothing, so a rejection arrives only as an
		/// exception.
		/// </summary>
		public void ValidaEqpto(decimal Store, string Eqto)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			obj.ValidaEqpto(Store, Eqto);
		}

		public decimal Rec_CodEquipamento(decimal Store, string Equip)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Rec_CodEquipamento(Store, Equip);
		}
		public string Pais(decimal Store)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Pais(Store);
		}

		public void VerificarObjetos(string strObjetos)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			obj.VerificarObjetos(strObjetos);
		}

		public DataSet Clientes_Varejo(decimal Store, string CpfCnpj)
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Clientes_Varejo(Store, CpfCnpj);
		}

		public string Impressoras()
		{
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Impressoras();
		}

		public DataSet Formatos_Etiqueta()
		{		
			DAL.Funcoes obj = new DAL.Funcoes();
			return obj.Formatos_Etiqueta();
		}


	}
}
