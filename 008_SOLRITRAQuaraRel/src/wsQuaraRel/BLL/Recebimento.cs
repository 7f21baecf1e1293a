/*
 * Exposes the receiving operations as thin wrappers, each creating a new DAL.Recebimento object
 * and passing arguments and results through unchanged. Two methods do more: CriticaItens loops
 * over a DataSet of items and tolerates one specific error per row, and ListaImpressoras reads
 * equipment through DAL.Funcoes and turns failures into a logged, rethrown exception. No fields
 * are kept, so each call stands alone and the order of steps such as recording, finalising and
 * cancelling is enforced only by the data layer. The dock is typed differently across methods
 * (string, int or decimal), so callers must convert it to match each signature.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL 
{
	using System;
	using System.Data;
	using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

	/// <summary>
	/// Business Login do Modulo de Recebimento
	/// </summary>
	public class Recebimento
	{
		#region Construtor
		public Recebimento() 
		{
			
		}
		#endregion

		#region Métodos
		public object[] ValidaVeiculo(string SystemUser, decimal Store, string Doca,
			string Placa, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ValidaVeiculo(SystemUser, Store, Doca, Placa, CodAtiv);
		}

		public DataSet ValidaEAN(decimal EAN, decimal CodRec, decimal Store, 
			string SystemUser, string Doca, string Placa)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ValidaEAN(EAN, CodRec ,Store, SystemUser, Doca, Placa);
		}

		public DataSet DsUnitizacao()
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.DsUnitizacao();
		}

		public object[] Parametros(string SystemUser, decimal Store)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.Parametros(SystemUser, Store);
		}

		/// <summary>
		/// Sixteen arguments are passed positionally, with several decimal parameters next to each
		/// other, so a swapped pair would still compile and store wrong values silently.
		/// </summary>
		public void Grava_Recebimento (string SystemUser, decimal Store, int Doca,
			string Placa, decimal CodItem, int QtdePallet, decimal BasePallet,
			decimal AlturaPallet, decimal QtdeCaixas, string Lote, decimal Validade,
			decimal Ean_Pallet, decimal Cod_Unit, decimal Atividade, string Referencia,
			decimal EAN_Prod)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.Grava_Recebimento(SystemUser, Store, Doca, Placa, CodItem, QtdePallet,
				BasePallet, AlturaPallet, QtdeCaixas, Lote, Validade, Ean_Pallet, 
				Cod_Unit, Atividade, Referencia, EAN_Prod);
		}

		public DataSet Fin_Recebimento(string SystemUser, decimal Store, string Doca,
			string Placa, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.Fin_Recebimento(SystemUser, Store, Doca, Placa, CodAtiv);
		}
		
		public DataSet ListaConf(decimal Store, string SystemUser, bool finalizacao)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ListaConf(Store, SystemUser, finalizacao);
		}

		/// <summary>
		/// Returns nothing, so the DAL's verdict on Validade and Prazo reaches the caller only as
		/// an exception.
		/// </summary>
		public void valida_vida_util(decimal Validade, int Prazo, decimal codProd)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.valida_vida_util(Validade, Prazo, codProd);
		}

		public DataSet MotivosAvarias()
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.MotivosAvarias();
		}

		public void Grava_Avaria(string SystemUser, decimal Store, int Doca,
			string Placa, decimal CodItem, decimal Qtde, decimal Motivo, decimal Validade,
			string Lote, decimal Atividade)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.Grava_Avaria(SystemUser, Store, Doca, Placa, CodItem, Qtde, Motivo,
				Validade, Lote, Atividade);
		}

		public void ValidaItemAvaria(string SystemUser, decimal Store, string Doca,
			string Placa, decimal CodItem, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.ValidaItemAvaria(SystemUser, Store, Doca, Placa, CodItem, CodAtiv);
		}

		public object[] ValidaProdNCad(decimal EAN, decimal Atividade)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ValidaProdNCad(EAN, Atividade);
		}

		public string Identifica_Pedido(string SystemUser, decimal Store, string Doca,
			string Placa, decimal Prod)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.Identifica_Pedido(SystemUser,Store,Doca,Placa,Prod);
		}

		public void Cancela_Finalizacao(string SystemUser, decimal Store, string Doca,
			string Placa, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.Cancela_Finalizacao(SystemUser, Store, Doca, Placa, CodAtiv);
		}

		public DataSet Busca_Item_Divergente(string SystemUser, decimal Store, decimal Atividade,
			decimal CodItem, string Placa, decimal Doca)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.Busca_Item_Divergente(SystemUser, Store, Atividade, CodItem,
				Placa, Doca);
		}

		public DataSet VerificaContagens(string SystemUser, decimal Store, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.VerificaContagens(SystemUser, Store, CodAtiv);
		}

		public DataSet EnderecarCarga(decimal Store, string SystemUser, string Placa,
			decimal Doca, decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.EnderecarCarga(Store, SystemUser, Placa, Doca, CodAtiv);
		}

		public DataSet ListaItensNaoColetados(decimal CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ListaItensNaoColetados(CodAtiv);
		}

		/// <summary>
		/// Checks every row of the first table, reading RIT_COD_ATIV and RIT_COD_PROD from each; an
		/// empty table makes no DAL calls. Store arrives as a string and is converted per row
		/// inside the try, so an unparsable value raises on the first row and is rethrown.
		/// </summary>
		public void CriticaItens(DataSet itens, string SystemUser, string Store, 
			string Placa, decimal Doca)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			foreach (System.Data.DataRow dr in itens.Tables[0].Rows)
			{
				try
				{
					obj.CriticaItem(SystemUser, Convert.ToDecimal(Store),
						Convert.ToDecimal(dr["RIT_COD_ATIV"]), 
						Convert.ToDecimal(dr["RIT_COD_PROD"]), Placa, Doca);
				}
				catch (Exception e)
				{
					// Only an exception whose message contains this exact text is ignored, letting
					// the loop move to the next row; any other stops the loop with earlier rows
					// already checked and later ones untouched. Example: with three rows, if row
					// two fails with this text all three are checked; if it fails with another
					// message, row three is never reached.
					if (!e.Message.Contains("Produto não coletado ou não recontado."))
						throw e;
				}
			}
		}

		/// <summary>
		/// Lists equipment of type IMPRESSORA through DAL.Funcoes rather than DAL.Recebimento, so
		/// it depends on that class's equipment query.
		/// </summary>
		public DataSet ListaImpressoras(decimal loja, string usuario)
		{
			try
			{
				DAL.Funcoes obj = new DAL.Funcoes();
				return obj.ListaEquipamentos(loja, usuario, "IMPRESSORA");
			}
			catch (Exception e)
			{
				// Logs only the current time of day, then throws the exception that
				// common.RaiseException builds from the original message; the original exception
				// object and its stack are not passed on.
				common.Log(DateTime.Now.TimeOfDay.ToString(), true);
				throw common.RaiseException("http://localhost/wsRecebimento", "Recebimento", e.Message);
			}
		}

		public void ImprimirEtiqueta(decimal Store, string User, decimal CodRec,
			string CfgFile, string Impressora)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.ImprimirEtiqueta(Store, User, CodRec, CfgFile, Impressora);
		}

		public void LiberarItem(string SystemUser, decimal Store, string Placa,
			decimal Doca, decimal CodAtiv, decimal CodItem)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.LiberarItem(SystemUser, Store, Placa, Doca, CodAtiv, CodItem);
		}

		public DataSet ListarPallets(string SystemUser, decimal Store, decimal CodAtiv,
			decimal CodItem)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ListarPallets(SystemUser, Store, CodAtiv, CodItem);
		}

		/// <summary>
		/// Takes CodAtiv as an int, unlike the decimal activity codes elsewhere, so a caller
		/// holding a decimal must convert it and a value beyond int range cannot be passed.
		/// </summary>
		public DataSet ListarComponentes(decimal CodProd, int CodAtiv)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ListarComponentes(CodProd, CodAtiv);
		}

		public void GravaProdutosDevolucao(DataSet ds)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.GravaProdutosDevolucao(ds);
		}

		public DataSet RetornaProdutosDevolucao(decimal atividade, decimal filial)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.RetornaProdutosDevolucao(atividade, filial);
		}

		/// <summary>
		/// Returns the DAL's int result unchanged, with its meaning defined there; RetornaEAN below
		/// takes the same dun14 value.
		/// </summary>
		public int ValidaDUN14(decimal dun14)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.ValidaDUN14(dun14);
		}

		public DataSet RetornaEAN(decimal dun14)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			return obj.RetornaEAN(dun14);
		}

		public void GravaErro(decimal pFilial, string pPlaca, decimal pAtividade, decimal pItem)
		{
			DAL.Recebimento obj = new DAL.Recebimento();
			obj.GravaErro(pFilial, pPlaca, pAtividade, pItem);
		}
		#endregion
	}
}
