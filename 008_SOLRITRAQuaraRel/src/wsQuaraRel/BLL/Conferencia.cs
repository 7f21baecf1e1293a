/*
 * Business-layer facade for conferência operations. Each method creates a new DAL.Conferencia, or
 * DAL.Funcoes for lot validation, passes its arguments straight through and returns the DAL
 * result. Nothing is cached or checked here, so preconditions and failures are those of the DAL
 * methods. A fresh DAL object per call means no state is shared between calls.
 */
using System.Data.OleDb;
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    using wsQuaraRel = SOLRITRA.QuaraRel.wsQuaraRel;
	public class Conferencia
	{
		public Conferencia()
		{
		}

		public DataSet SelectCargas(decimal Cliente, decimal doca)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.SelectCargas(Cliente, doca));
		}

		public void Inicia_Conferencia(decimal Store, string SystemUser, decimal ordem)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			Conf.Inicia_Conferencia(Store, SystemUser, ordem);
		}

		public DataSet Lista_Divergencias(decimal Store, string SystemUser, decimal ordem)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.Lista_Divergencias(Store, SystemUser, ordem));
		}

		public DataSet Finaliza_Conferencia(decimal Store, string SystemUser, decimal ordem)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.Finaliza_Conferencia(Store, SystemUser, ordem));
		}

		/// <summary>
		/// All nine arguments, including the int Validade and both lot strings, are forwarded in
		/// the same order, and the DAL decides how lot and validity are stored.
		/// </summary>
		public void Confirma_Conferencia(decimal Store, string SystemUser, decimal ordem, decimal produto, decimal qtdecx, decimal qtdeun, string Lote, 
		string Lote_Anterior, int Validade)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			Conf.Confirma_Conferencia(Store, SystemUser, ordem, produto, qtdecx, qtdeun, Lote, Lote_Anterior, Validade);
		}

		public void Libera_Conferencia(decimal Store, string SystemUser, decimal ordem, decimal produto)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			Conf.Libera_Conferencia(Store, SystemUser, ordem, produto);
		}

		public DataSet ValidaEAN(decimal EAN, decimal CodAtiv, decimal Store)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.ValidaEAN(EAN, CodAtiv, Store));
		}

		/// <summary>
		/// Lot validation goes to DAL.Funcoes rather than DAL.Conferencia. It returns nothing and
		/// the Funcoes object is discarded, so the caller learns of a rejected lot only if that
		/// call throws.
		/// </summary>
		public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
		{
			wsQuaraRel.DAL.Funcoes Funcoes = new DAL.Funcoes();
			Funcoes.valida_lote(Store, fabricante, produto, lote);
		}

		public DataSet SelectProdutos(decimal Store, decimal CodAtiv)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.SelectProdutos(Store, CodAtiv));
		}

		public DataSet Qtd_Conferida(decimal Store, decimal CodAtiv)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			return(Conf.Qtd_Conferida(Store, CodAtiv));
		}

		/// <summary>
		/// Unlike the other conferência mutators, which take an ordem, this one is keyed by carga,
		/// pedido, destino and palete.
		/// </summary>
		public void Gera_Conferencia(decimal Store, string SystemUser, decimal carga, decimal pedido, decimal destino, decimal palete)
		{
			wsQuaraRel.DAL.Conferencia Conf = new DAL.Conferencia();
			Conf.Gera_Conferencia(Store, SystemUser, carga, pedido, destino, palete);
		}

	}
}
