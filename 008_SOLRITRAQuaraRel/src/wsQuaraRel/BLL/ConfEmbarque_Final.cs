/*
 * Passes each call unchanged to a new DAL.ConfEmbarque_Final object and returns its result, adding
 * no checks or conversions of its own. Every method builds its own DAL object, so no state is
 * shared between calls and any order rules come only from the data layer.
 */
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Descrição resumida de ConfEmbarque_Final.
	/// </summary>
	public class ConfEmbarque_Final
	{
		public ConfEmbarque_Final()
		{
			
		}
		/// <summary>
		/// Returns nothing, so a driver code the DAL rejects can only reach the caller as an
		/// exception.
		/// </summary>
		public void ValidaMotorista(decimal CodMotorista)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			obj.ValidaMotorista(CodMotorista);
		}

		public DataSet SelMotoristas(string Nome)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			return obj.SelMotoristas(Nome);
		}

		public System.Data.DataSet SelVeiculos()
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			return obj.SelVeiculos();
		}

		/// <summary>
		/// The object array comes back exactly as the DAL built it; its length and the meaning of
		/// each slot are set there.
		/// </summary>
		public object[] RecuperaItem(decimal Store, decimal carga, string SystemUser)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			return obj.RecuperaItem(Store, carga, SystemUser);
		}

		public DataSet DetItem(decimal Codigo)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			return obj.DetItem(Codigo);
		}

		public void Cancelar(decimal Store, decimal carga, decimal produto, string SystemUser)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			obj.Cancelar(Store, carga, produto, SystemUser);
		}

		public void Finalizar(decimal Store, string SystemUser, decimal Doca, 
			decimal Carga, decimal Motorista, string Veiculo)
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			obj.Finalizar(Store, SystemUser, Doca, Carga, Motorista, Veiculo);
		}

		public DataSet SelCarga()
		{
			DAL.ConfEmbarque_Final obj = new DAL.ConfEmbarque_Final();
			return obj.SelCarga();
		}

	}
}
