using BLLPROD = SOLRITRA.QuaraRel.wsQuaraRel.BLL;
using DAL = SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// Summary description for Reabastecimento.
	/// </summary>
	public class Reabastecimento
	{
		public Reabastecimento()
		{
      
		}

		public System.Data.DataSet Select_Separacao ( decimal Store, string SystemUser) 
		{
			DAL.Reabastecimento objreab =  new  DAL.Reabastecimento();            
			return(objreab.Select_Separacao ( Store, SystemUser ));
		}

		public decimal Separa_Produtos ( decimal Store, string SystemUser )
		{
			DAL.Reabastecimento objreab =  new DAL.Reabastecimento();
			return objreab.Separa_Produtos( Store, SystemUser );
		}

		public void Grava_Separacao ( decimal Store, string SystemUser, string Operacao, decimal EAN, decimal qtde)
		{
			DAL.Reabastecimento objreab =  new DAL.Reabastecimento();
			objreab.Grava_Separacao ( Store, SystemUser, Operacao, EAN, qtde);
		}

		public void Finaliza_Coleta( decimal Store, string SystemUser )
		{
			DAL.Reabastecimento objreab =  new DAL.Reabastecimento();
			objreab.Finaliza_Coleta( Store, SystemUser );
		}

		public void Finaliza_Coleta_Retorno(decimal Store, string SystemUser )
		{
			DAL.Reabastecimento objReab =  new DAL.Reabastecimento();
			objReab.Finaliza_Coleta_Retorno ( Store, SystemUser );
		}

		public System.Data.DataSet Select_RetornoAreaVenda ( decimal Store, decimal EAN ) 
		{
			DAL.Reabastecimento objReab =  new DAL.Reabastecimento();
			return (objReab.Select_RetornoAreaVenda( Store, EAN ));
		}

        public void Grava_Coleta_Retorno(decimal Store, string SystemUser, decimal EAN, decimal Qtde)
		{
			DAL.Reabastecimento objReab =  new DAL.Reabastecimento();
			objReab.Grava_Coleta_Retorno ( Store, SystemUser, EAN, Qtde );
		  }

        public void Grava_Ordem_Reabastecimento(decimal Store, string SystemUser, decimal TipoReab, decimal EAN, decimal Qtde)
        {
            DAL.Reabastecimento objReab = new DAL.Reabastecimento();
            objReab.Grava_Ordem_Reabastecimento(Store, SystemUser, TipoReab, EAN, Qtde);
        }

        public void Grava_Coleta_Envio(decimal Store, string SystemUser, decimal EAN, decimal Qtde)
        {
            DAL.Reabastecimento objReab = new DAL.Reabastecimento();
            objReab.Grava_Coleta_Envio(Store, SystemUser, EAN, Qtde);
        }
        public void Grava_Cad_Gondola ( decimal Store, string SystemUser, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia, decimal EAN, decimal CodItem, decimal Cap_Min, decimal Cap_Max)
        {
            DAL.Reabastecimento objReab = new DAL.Reabastecimento();
            objReab.Grava_Cad_Gondola ( Store, SystemUser, Area, Gondola, Lado, Sequencia, EAN, CodItem, Cap_Min, Cap_Max); 
        }

        public void Exclui_Gondola ( decimal Store, string SystemUser, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia)
        {
            DAL.Reabastecimento objReab = new DAL.Reabastecimento();
            objReab.Exclui_Gondola( Store, SystemUser, Area, Gondola, Lado, Sequencia ); 
        }

        public System.Data.DataSet Select_Gondola ( decimal Store, decimal Area, decimal Gondola, decimal Lado, decimal Sequencia)
        {
            DAL.Reabastecimento objReab = new DAL.Reabastecimento();
            return ( objReab.Select_Gondola( Store, Area, Gondola, Lado, Sequencia ));
        }

    }
}
