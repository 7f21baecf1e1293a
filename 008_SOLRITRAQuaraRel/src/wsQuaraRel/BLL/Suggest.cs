/*
 * Business-layer front for purchase suggestions. Each method creates its own DAL Suggest and
 * delegates to it, so no connection or state is kept between calls. Only CallProcGravaSugManual
 * adds anything: it fills in fixed currency, discount-value and picking arguments plus the country
 * from Language.Country before calling the DAL. The void validation methods return nothing, so
 * they can report a rejection to the caller only by throwing.
 */
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Summary description for Suggest.
	/// </summary>
	public class Suggest
	{
        public Suggest()
		{
		}

        /// <summary>
        /// Returns the DAL DataSet as is; no filtering or shaping happens here.
        /// </summary>
        public DataSet GetSuggest(string SystemUser, decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest objSuggest =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest();
            return objSuggest.GetSuggest(SystemUser,Store);
        }
        /// <summary>
        /// Callers supply no currency, country, discount value or picking; those are filled in
        /// below, so changing them here changes every manual suggestion saved.
        /// </summary>
        public  void CallProcGravaSugManual(string user,
                        decimal purchaser,
                        decimal store,
                        decimal supplier,
                        decimal product,
                        decimal quantity,
                        decimal discount,
                        decimal coust,
                        decimal bonus,
                        int condicao_pgto,
                        int CommandFlag,
                        int lote)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest objSuggest =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest();
            // Every manual suggestion is saved with this currency code and a zero discount value;
            // the caller's discount goes in the later discount argument.
            string currency="A01";
            decimal discount_val = 0;
            string picking="";
            // Argument order must match the DAL signature exactly, because several neighbouring
            // parameters share the decimal type and a swap would still compile.
            objSuggest.CallProcGravaSugManual(
                        user,
                        purchaser,
                        store,
                        supplier,
                        product,
                        quantity,
                        currency,
                        Language.Country,
                        discount_val,
                        discount,
                        coust,
                        bonus,
                        condicao_pgto,
                        CommandFlag,
                        lote,
                        picking);
        }
        /// <summary>
        /// The meaning and length of each flag are set by the DAL; they line up with the flag
        /// parameters taken by ValidaPrazoPagamento.
        /// </summary>
        public bool[] ParametrosCompras(string SystemUser)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest objSuggest =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest();
            return objSuggest.ParametrosCompras(SystemUser);
        }
        public void  ValidaPrazoPagamento(
                        int condicao_original,
                        int nova_condicao,
                        bool PMEDIO_PGTO,
                        bool DESC_PGTO,
                        bool ACRES_PGTO,
                        bool DESC_PGTO_COM,
                        bool ACRES_PGTO_COM)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest objSuggest =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest();
            // Returns nothing, so an invalid change of payment condition can surface only as an
            // exception from the DAL.
            objSuggest.ValidaPrazoPagamento(
                        condicao_original,
                        nova_condicao,
                        PMEDIO_PGTO,
                        DESC_PGTO,
                        ACRES_PGTO,
                        DESC_PGTO_COM,
                        ACRES_PGTO_COM);
        }
        public void validaExistePedidoAberto
                        (string SystemUser,
                        decimal Store,
                        decimal Purchaser,
                        decimal Supplier)
		{
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest objSuggest =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.Suggest();
            // Same pattern: the check yields no value and any open order blocks the caller only
            // through an exception.
            objSuggest.validaExistePedidoAberto(SystemUser,Store,Purchaser,Supplier);
        }
		
	}
}
