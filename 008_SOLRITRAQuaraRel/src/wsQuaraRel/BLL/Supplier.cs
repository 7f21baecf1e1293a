/*
 * Checks supplier codes and forwards supplier and shipment-confirmation requests to the data
 * layer. GetSupplier is the only method with logic of its own. It passes the code through common,
 * looks the result up in two places, and either throws a Portuguese message or returns the first
 * cell of the first lookup. Every other method creates a new DAL object per call and passes its
 * arguments through unchanged. DAL exceptions are not caught here. The static _code field is
 * shared by all callers.
 */
using System;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	public class Supplier
	{
		/// <summary>
		/// Static, so one value is shared by every request and thread. GetSupplier writes it before
		/// any check, so Code returns the last code passed in, even one that was rejected.
		/// </summary>
		private static decimal _code = 0;

		public static decimal Code
		{
			get { return _code; }
		}

		public Supplier()
		{

		}

		public static string GetSupplier(decimal supplier)
		{
			_code = supplier;
			// The length is taken from the decimal's text form. For example, 7 gives "7" (length
			// 1) and is rejected, while 12 gives "12" and goes on.
			if(supplier.ToString().Length < 2)
			{
				throw(new Exception("Código de fornecedor inválido (mínimo 2 dígitos)"));
			}

			// Both the value from GetCode and the value from GetDigit are passed to each of the
			// two lookups below.
			decimal cd_fornecedor = common.GetCode(supplier);
			int dv_fornecedor = common.GetDigit(supplier);
			
			DataSet ds = common.GetAA2CTIPO(cd_fornecedor, dv_fornecedor);
			
			// An empty first table means the code is unknown, and nothing is read from
			// DAL.Supplier.
			if(ds.Tables[0].Rows.Count > 0)
			{
				// GetAA2CFORN fills the static fields of DAL.Supplier that are read just below. A
				// FOR_CODIGO of 0 is treated as no record.
				DAL.Supplier.GetAA2CFORN(cd_fornecedor, dv_fornecedor);
				if(DAL.Supplier.FOR_CODIGO != 0)
				{
					// FOR_DTA_FLNHA is held as a number in ddMMyy order. Formatting with "000000"
					// restores a leading zero lost from a one-digit day, so 50324 becomes "050324"
					// before parsing. A date on or before today rejects the supplier. The
					// visit-day check runs only when this one passes.
					if(DAL.Supplier.FOR_DTA_FLNHA > 0 && 
					   System.DateTime.ParseExact(DAL.Supplier.FOR_DTA_FLNHA.ToString("000000"), "ddMMyy", null) <= System.DateTime.Today)
					{
						throw(new Exception("Fornecedor fora de linha. Solicite novo fornecedor."));
					}
					else if(DAL.Supplier.FOR_DIA_VISITA == 0)
					{
						throw(new Exception("Fornecedor suspenso."));
					}
				}
				else
				{
					throw(new Exception("Fornecedor não encontrado."));
				}
				// The return value is the first column of the first row from GetAA2CTIPO, not a
				// field of the supplier record.
				return ds.Tables[0].Rows[0][0].ToString();
			}
			else
			{
				throw(new Exception("Fornecedor não encontrado."));
			}
		}

		public DataSet ListaForn_DistTroca(bool tipo, string nome, string cnpj, decimal CodProd)
		{
			DAL.Supplier dalSupplier = new DAL.Supplier();
			return dalSupplier.ListaForn_DistTroca(tipo, nome, cnpj, CodProd);
		}
		public DataSet ListaForn_DistCompras(bool tipo, string nome, string cnpj, decimal CodProd)
		{
			DAL.Supplier dalSupplier = new DAL.Supplier();
			return dalSupplier.ListaForn_DistCompras(tipo, nome, cnpj, CodProd);
		}

		public DataSet detForn(decimal CodForn, decimal Store)
		{
			DAL.Supplier dalSupplier = new DAL.Supplier();
			return dalSupplier.detForn(CodForn, Store);
		}
	}

	/// <summary>
	/// A pass-through over DAL.ConfEmbarque. No arguments are checked here, and void methods report
	/// failure only through exceptions from the DAL.
	/// </summary>
	public class ConfEmbarque
	{
		public ConfEmbarque() { }

		public DataSet Embarque(decimal carga, decimal Pallet)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			return dalEmbarque.Embarque(carga, Pallet);
		}

		public DataSet SelCarga()
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			return dalEmbarque.SelCarga();
		}

		public void ValidaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			dalEmbarque.ValidaPallet(Store, carga, Pallet, SystemUser);
		}

		public void ConfirmaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			dalEmbarque.ConfirmaPallet(Store, carga, Pallet, SystemUser);
		}
		public DataSet DetalhePallet(decimal Store, decimal Pallet, decimal Carga)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			return dalEmbarque.DetalhePallet(Store, Pallet, Carga);
		}

		public Object[] ValidaProd(decimal Store, string SystemUser, decimal EAN, decimal Carga)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			return dalEmbarque.ValidaProd(Store, SystemUser, EAN, Carga);
		}

		public void ConfirmaProduto(decimal Store, decimal carga, decimal produto, string SystemUser,
			decimal qtde_cx, decimal qtde_unid, string tipo, string embalagem)
		{
			DAL.ConfEmbarque dalEmbarque = new DAL.ConfEmbarque();
			dalEmbarque.ConfirmaProduto(Store, carga, produto, SystemUser, qtde_cx, qtde_unid, tipo, embalagem);
		}

	}
}
