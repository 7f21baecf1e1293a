/*
 * Business-layer facade for inventory counting. Each method creates a new DAL object, passes its
 * arguments through unchanged and returns the DAL result as it is. Most calls go to
 * DAL.inventario_invc. Valida_Prod uses DAL.Product, and valida_lote and Digitar_Lote use
 * DAL.Funcoes. The class has no fields and checks no call order, so any rules about sequence must
 * be kept by the caller or the DAL.
 */
using System;
using System.Data;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class inventario_invc
    {
        public DataSet validaPicking (string endereco, decimal Store, decimal produto)
        {
            DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
            return SqlServerDAL.validaPicking (endereco, Store, produto);
        }
        /// <summary>
        /// The result is a plain string, so its meaning depends on the DAL's convention.
        /// </summary>
        public String validaInventario (decimal NumInv)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.validaInventario (NumInv);
		}									 

        /// <summary>
        /// The returned object[] is untyped. Callers must know the position and type of each
        /// element from the DAL.
        /// </summary>
        public object[] ProxEndereco (decimal NumInv, decimal Store, string SystemUser )
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.ProxEndereco (NumInv, Store, SystemUser );
		}									 

        /// <summary>
        /// Lote and Lote_Anterior are adjacent strings, so swapping them would compile silently.
        /// validade is passed as a decimal, not a date.
        /// </summary>
        public void Grava_invent (decimal NumInv, decimal Store, string SystemUser, decimal Prod, string endereco, decimal Pallet, decimal qtdemb, decimal qtduni, decimal validade, string Lote, string Lote_Anterior, decimal NLote, decimal Secao )
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			SqlServerDAL.Grava_invent (NumInv, Store, SystemUser, Prod, endereco, Pallet, qtdemb, qtduni, validade, Lote, Lote_Anterior, NLote, Secao);
		}

        /// <summary>
        /// Unlike the other calls, this one also narrows by Rua and lado.
        /// </summary>
        public void Finaliza_invent (decimal NumInv, decimal Store, decimal Rua, decimal lado, string SystemUser  )
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			SqlServerDAL.Finaliza_invent (NumInv, Store, Rua, lado, SystemUser  );
		}									 

        /// <summary>
        /// This takes the product code before Store, unlike most methods here, and forwards both in
        /// that order to detProdutos.
        /// </summary>
        public DataSet Valida_Prod (decimal CodItem , decimal Store)
        {
            DAL.Product SqlServerDAL = new DAL.Product();
            return SqlServerDAL.detProdutos(CodItem, Store);
        }

        /// <summary>
        /// Returns nothing, so an invalid lot can only be reported through an exception from the
        /// DAL.
        /// </summary>
        public void valida_lote (decimal Store, decimal fabricante, decimal produto, string lote)
        {
            DAL.Funcoes SqlServerDAL = new DAL.Funcoes();
            SqlServerDAL.valida_lote(Store, fabricante, produto, lote);
        }

		public DataSet ConsultaLotes (decimal CodInv, decimal Store, decimal CodProd, string Endereco)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.ConsultaLotes (CodInv, Store, CodProd, Endereco);
		}

		public DataSet ConsultaItens (decimal CodInv, decimal Store, string SystemUser)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.ConsultaItens (CodInv, Store, SystemUser);
		}

		/// <summary>
		/// Per-store flag taken from DAL.Funcoes.
		/// </summary>
		public bool Digitar_Lote(decimal Store)
		{
			DAL.Funcoes SqlServerDAL = new DAL.Funcoes();
			return SqlServerDAL.Digitar_Lote (Store);
		}

		/// <summary>
		/// Untyped array again: element positions are defined by the DAL.
		/// </summary>
		public object[] valida_CodLote (decimal Store, decimal CodLote)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.valida_CodLote (Store, CodLote);
		}

		public decimal valida_Endereco (decimal Store, string Endereco)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.valida_Endereco (Store, Endereco);
		}

		public decimal valida_ProdInvent (decimal Store, decimal CodInv, decimal CodProd)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.valida_ProdInvent (Store, CodInv, CodProd);
		}

		public DataSet getProduto (decimal Store, string Endereco)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.getProduto (Store, Endereco);
		}

		/// <summary>
		/// SystemUser comes before Store here, the reverse of most methods in this class.
		/// </summary>
		public object[] Parametros(string SystemUser, decimal Store)
		{
			DAL.inventario_invc SqlServerDAL = new DAL.inventario_invc();
			return SqlServerDAL.Parametros(SystemUser, Store);
		}

	}
}
