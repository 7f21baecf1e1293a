/*
 * Provides business-layer queries for addresses, pallets, product details, lots and movements.
 * Each method creates a new DAL.Consultas, or DAL.Product for the two lot methods, and returns its
 * DataSet or string unchanged. The class has no fields, so nothing is shared between calls and the
 * order of calls does not matter here.
 */
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	public class Consultas
	{
		public Consultas()
		{
		}

		public DataSet Select_Endereco(decimal Store,string Endereco,decimal CodProd,string SystemUser)
		{
			DAL.Consultas Consultas = new DAL.Consultas();
			return Consultas.Select_Endereco(Store,Endereco,CodProd,SystemUser);
		}

		public DataSet Select_Pallet(decimal Store,decimal Pallet,string SystemUser)
		{
			DAL.Consultas Consultas = new DAL.Consultas();
			return Consultas.Select_Pallet(Store,Pallet,SystemUser);
		}

		public DataSet Select_EndProd(decimal Store,decimal CodProd)
		{
			DAL.Consultas Consultas = new DAL.Consultas();
			return Consultas.Select_EndProd(Store,CodProd);
		}
		
		/// <summary>
		/// The lot queries go to DAL.Product rather than DAL.Consultas, the same DAL class that the
		/// web service's Controle_Lote reaches through BLL.Product.
		/// </summary>
		public string Controle_Lote(decimal CodItem)
		{
			DAL.Product Product = new DAL.Product();
			return Product.Controle_Lote(CodItem);
		}

		public DataSet ConsultaLotes(decimal Store,decimal CodItem,string Endereco)
		{
			DAL.Product Product = new DAL.Product();
			return Product.ConsultaLotes(Store,CodItem,Endereco);
		}

		public DataSet Select_DetProd(decimal Store,decimal CodProd,string Endereco)
		{
			DAL.Consultas Consultas = new DAL.Consultas();
			return Consultas.Select_DetProd(Store,CodProd,Endereco);
		}

		public DataSet Movimentacoes(decimal Store,string Endereco)
		{
			DAL.Consultas Consultas = new DAL.Consultas();
			return Consultas.Movimentacoes(Store, Endereco);
		}
	}
}
