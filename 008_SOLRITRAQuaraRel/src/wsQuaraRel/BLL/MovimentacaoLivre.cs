/*
 * Business-layer wrapper for free stock movement: each method builds a new DAL object and returns
 * the DAL result unchanged, so no state is kept between calls. Movement and address queries go to
 * DAL.MovimentacaoLivre, while lot questions go to DAL.Product.
 */
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    using wsQuaraRel = SOLRITRA.QuaraRel.wsQuaraRel;
	public class MovimentacaoLivre
	{
		public MovimentacaoLivre()
		{
		}

		/// <summary>
		/// Pallet is an int here and in SelectInfo, but a decimal in GravaMov and Continua_mov, so
		/// callers convert between the two.
		/// </summary>
		public object[] Valida_Movimentacao(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet, string Tipo)
		{
            wsQuaraRel.DAL.MovimentacaoLivre objMovimentacao = new wsQuaraRel.DAL.MovimentacaoLivre();
            return objMovimentacao.Valida_Movimentacao(SystemUser, Store, Prod, endereco, Pallet, Tipo);
		}

		/// <summary>
		/// Validade travels as a decimal rather than a DateTime, and the decimal returned by the
		/// DAL is handed back as is.
		/// </summary>
		public decimal GravaMov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string EndDestino, string Lote, decimal Validade, decimal QtdeMov)
        {
            wsQuaraRel.DAL.MovimentacaoLivre objMovimentacao = new wsQuaraRel.DAL.MovimentacaoLivre();
            return objMovimentacao.GravaMov(Store, SystemUser, Prod, Pallet, EndOrigem, EndDestino,  Lote,  Validade, QtdeMov);
		}

		public DataSet SelectInfo(string SystemUser, decimal Store, decimal Prod, string endereco, int Pallet)
        {
            wsQuaraRel.DAL.MovimentacaoLivre objMovimentacao = new wsQuaraRel.DAL.MovimentacaoLivre();
            return objMovimentacao.SelectInfo(SystemUser, Store, Prod, endereco, Pallet);
		}

		/// <summary>
		/// Nothing is returned, so a DAL failure can reach the caller only as an exception.
		/// </summary>
		public void Continua_mov(decimal Store, string SystemUser, decimal Prod, decimal Pallet, string EndOrigem, string Tipo)
		{
            wsQuaraRel.DAL.MovimentacaoLivre objMovimentacao = new wsQuaraRel.DAL.MovimentacaoLivre();
            objMovimentacao.Continua_mov(Store, SystemUser, Prod, Pallet, EndOrigem, Tipo);
		}

		public string Controle_Lote(decimal CodItem)
		{
            wsQuaraRel.DAL.Product objProd = new wsQuaraRel.DAL.Product();
            return objProd.Controle_Lote(CodItem);
		}

		public DataSet ConsultaLotes(decimal Store, decimal CodItem, string Endereco)
		{
            wsQuaraRel.DAL.Product objProd = new wsQuaraRel.DAL.Product();
            return objProd.ConsultaLotes(Store, CodItem, Endereco);
		}

        /// <summary>
        /// Unlike SelectInfo, it takes no address or pallet, only the user, store and product.
        /// </summary>
        public DataSet SelectNEnderecos(string SystemUser, decimal Store, decimal Prod)
        {
            wsQuaraRel.DAL.MovimentacaoLivre objMovimentacao = new wsQuaraRel.DAL.MovimentacaoLivre();
            return objMovimentacao.SelectNEnderecos(SystemUser, Store, Prod);
        }
    }
}
