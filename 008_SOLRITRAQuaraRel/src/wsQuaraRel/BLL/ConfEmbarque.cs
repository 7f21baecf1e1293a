/*
 * Business-layer class between the wsConfEmbarque web methods and the DAL. Each method makes a new
 * DAL ConfEmbarque, passes its arguments through in the same order and returns the DAL result
 * unchanged. It holds no fields and adds no checks, so validation and persistence are done
 * entirely in the DAL.
 */
using System.Data;
using System.Security.Cryptography;
//Classe de Dados SOLRITRA - Início
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
//Classe de Dados SOLRITRA - Final

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Summary description for ConfEmbarque.
    /// </summary>
    public class ConfEmbarque
    {
        public ConfEmbarque()
        {
        }

        /// <summary>
        /// A new DAL object for each call means nothing is shared between methods or requests.
        /// </summary>
        public DataSet Embarque(decimal carga, decimal Pallet)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
            return objEmbarque.Embarque(carga, Pallet);
        }

        public DataSet SelCarga()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
            return objEmbarque.SelCarga();
        }

        /// <summary>
        /// Void, so the outcome of the validation reaches the caller only as an exception from the
        /// DAL.
        /// </summary>
        public void ValidaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
			objEmbarque.ValidaPallet(Store, carga, Pallet, SystemUser);
		}
		
		public void ConfirmaPallet(decimal Store, decimal carga, decimal Pallet, string SystemUser)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
			objEmbarque.ConfirmaPallet(Store, carga, Pallet, SystemUser);
		}

		/// <summary>
		/// Forwards Store, Pallet, Carga in that order, which differs from the Store, carga, Pallet
		/// order used by ValidaPallet and ConfirmaPallet.
		/// </summary>
		public DataSet DetalhePallet(decimal Store, decimal Pallet, decimal Carga)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
			return objEmbarque.DetalhePallet(Store, Pallet, Carga);
		}

		public object[] ValidaProd(decimal Store, string SystemUser, decimal EAN, decimal Carga)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
			return objEmbarque.ValidaProd(Store, SystemUser, EAN, Carga);
		}

		/// <summary>
		/// All eight arguments are forwarded by position. qtde_cx and qtde_unid are both decimals,
		/// so exchanging them would compile and silently swap the two quantities.
		/// </summary>
		public void ConfirmaProduto(decimal Store, decimal carga, decimal produto, string SystemUser, decimal qtde_cx, decimal qtde_unid, string tipo, string embalagem)
		{
			SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque objEmbarque = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.ConfEmbarque();
			objEmbarque.ConfirmaProduto(Store, carga, produto, SystemUser, qtde_cx, qtde_unid, tipo, embalagem);
        }
    }
}
