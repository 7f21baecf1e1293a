/*
 * Forwards product lookups to DAL regprod, creating a new DAL object for each call and returning
 * its result unchanged.
 */
using System;
using System.Security.Cryptography;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Descrição resumida de regprod.
	/// </summary>
	public class regprod
	{
		public regprod()
		{
			
		}

		public decimal ValidaProduto(decimal pEAN, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.regprod objregprod = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.regprod();
			// The catch rethrows the same exception object, so callers see the DAL's exception
			// type and message. The try adds no handling of its own.
			try
			{
                return objregprod.ValidaProduto(pEAN, Store);
			}
			catch (Exception erro)
			{
				throw (erro);
			}
		}

		public string ValidaReferencia(decimal pProduto, decimal Store)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.regprod objregprod = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.regprod();
            return objregprod.ValidaReferencia(pProduto, Store);
        }
	}
}
