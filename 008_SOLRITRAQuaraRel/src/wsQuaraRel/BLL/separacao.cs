/*
 * Forwards separation calls to a new DAL.separacao object per call, except the lot lookups, which
 * go to DAL.Product. Arguments and results pass through unchanged and exceptions are not caught.
 * No state is kept between calls, so values returned by one call, such as a new pallet number or
 * the decimal from Inicia_Coleta_Manual, must be held by the caller and passed back in later
 * requests.
 */
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Descrição resumida de separacao.
	/// </summary>
	public class separacao
	{
		public separacao()
		{
			
		}

		/// <summary>
		/// Thirteen arguments are forwarded positionally; origin and destination each come as a
		/// string plus a decimal dock, so swapping the pairs would still compile.
		/// </summary>
		public void GravaMov(decimal Store, string SystemUser, decimal CodMov,
			decimal Pallet_Prod, string Origem, decimal DocaOrigem, string Destino,
			decimal DocaDestino, decimal QtdeEmb, decimal QtdeUnid, decimal produto,
			string Lote, decimal Validade)
		{
			DAL.separacao obj = new DAL.separacao();
			obj.GravaMov(Store, SystemUser, CodMov,Pallet_Prod, Origem, DocaOrigem,
				Destino, DocaDestino, QtdeEmb, QtdeUnid, produto, Lote, Validade);
		}

		public DataSet SelectMovimentos(string SystemUser, decimal Store, decimal Atividade_Escolhida)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.SelectMovimentos(SystemUser, Store, Atividade_Escolhida);
		}

		public bool Parametro_PalletpreDefinido(decimal Store)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.Parametro_PalletpreDefinido(Store);
		}

		/// <summary>
		/// Takes no store or user, so any numbering scope is decided entirely by the DAL.
		/// </summary>
		public decimal Novo_Pallet()
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.Novo_Pallet();
		}

		/// <summary>
		/// Passes crossdocking through as a string and returns the DAL's decimal result without
		/// keeping it here.
		/// </summary>
		public decimal Inicia_Coleta_Manual(decimal Store, string SystemUser, decimal carga,
			decimal pedido, decimal cliente_destino, decimal nro_pallet, decimal galpao,
			decimal rua_ini, decimal rua_fim, string crossdocking)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.Inicia_Coleta_Manual(Store, SystemUser, carga, pedido, cliente_destino,
				nro_pallet, galpao, rua_ini, rua_fim, crossdocking);
		}

		public void Fecha_Coleta(decimal Store, decimal CodMov)
		{
			DAL.separacao obj = new DAL.separacao();
			obj.Fecha_Coleta(Store, CodMov);
		}

		public DataSet SelectCargas(decimal Store)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.SelectCargas(Store);
		}

		public DataSet SelectPedidos(decimal Store, decimal carga)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.SelectPedidos(Store, carga);
		}

		public DataSet SelectDestinos(decimal Store, decimal carga)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.SelectDestinos(Store, carga);
		}

		/// <summary>
		/// Goes to DAL.Product rather than DAL.separacao, as does ConsultaLotes below, so changes
		/// to those product queries affect separation too.
		/// </summary>
		public string Controle_Lote(decimal CodItem)
		{
			DAL.Product obj = new DAL.Product();
			return obj.Controle_Lote(CodItem);
		}


		public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
		{
			DAL.Product obj = new DAL.Product();
			return obj.ConsultaLotes(Store, CodItem, Endereco);
		}

		public int Seleciona_TipoEnd(decimal Store, string SystemUser, string endereco)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.Seleciona_TipoEnd(Store, SystemUser, endereco); 
		}

		public DataSet ValidaProd_SepCross(string SystemUser, decimal Store, 
			decimal Atividade_Escolhida, decimal CodProd, string EndOrigem)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.ValidaProd_SepCross(SystemUser, Store, Atividade_Escolhida,
				CodProd, EndOrigem);
		}

		/// <summary>
		/// Returns an int while dock values elsewhere in this class are decimals, so callers
		/// reusing it must convert.
		/// </summary>
		public int Seleciona_DocaDestino(decimal Store, decimal CodAtiv)
		{
			DAL.separacao obj = new DAL.separacao();
			return obj.Seleciona_DocaDestino(Store, CodAtiv); 
		}

		public void Abre_Novo_Pallet(decimal Store, string SystemUser, decimal Pallet,
			decimal Atividade, decimal destino)
		{
			DAL.separacao obj = new DAL.separacao();
			obj.Abre_Novo_Pallet(Store, SystemUser, Pallet, Atividade, destino);
		}
	}
}
