/*
 * Forwards each etiquetagem call to the DAL class of the same name. It creates a new DAL object
 * per call and passes arguments and results through unchanged, adding no checks or state of its
 * own.
 */
using System;
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class etiquetagem
    {
        public etiquetagem(){}

        public DataSet SelCarga()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem obj = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem();
            return obj.SelCarga();

        }

        public DataSet Valida_Etiqueta(decimal Store, decimal carga, decimal etiqueta, String SystemUser)
        {
            // The DataSet is returned exactly as the DAL builds it, so callers depend on the DAL's
            // column layout.
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem obj = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem();
            return obj.Valida_Etiqueta(Store, carga, etiqueta, SystemUser);
        }

        /// <summary>
        /// The method returns nothing, so the caller sees a failed confirmation only if the DAL
        /// call throws.
        /// </summary>
        public void ConfirmaEtiq(decimal Store, decimal carga, decimal etiqueta, String SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem obj = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.etiquetagem();
            obj.ConfirmaEtiq(Store, carga, etiqueta, SystemUser);
        }
    }
}
