/*
 * Business-layer entry points that mostly forward their arguments to a new DAL object per call and
 * return its result unchanged, so no state is kept between calls. The active-convocation methods
 * combine steps: Convocacao_Ativa records a ping before fetching a task, and ValidaEqpto first
 * asks Utiliza_Convocacao_Ativa whether the feature is on. Three methods read settings through
 * common.GetParameter. Two of them turn any exception into a fixed default, while
 * Parametro_Tempo_Pooling lets failures reach the caller.
 */
using System;
using System.Data;


namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    using wsQuaraRel = SOLRITRA.QuaraRel.wsQuaraRel;
    public class Funcoes
    {
        public Funcoes()
        {
        }

		#region Metodos Functions

		public void VerificarObjetos(string strObjetos)
		{
            wsQuaraRel.DAL.Funcoes objFuncoes = new wsQuaraRel.DAL.Funcoes();
            objFuncoes.VerificarObjetos(strObjetos);
		}

		public DataSet Menu_Usuario(string SystemUser)
		{
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Menu_Usuario(SystemUser);
		}

		public DataSet Dados_Usuario(string SystemUser, decimal Store)
		{
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Dados_Usuario(SystemUser, Store);
		}

		public DataSet Valida_Equipamento(decimal Equipamento, decimal Store)
		{
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Valida_Equipamento(Equipamento, Store);
		}

		public void Grava_Equipamentos(decimal Store, string SystemUser, decimal Motivo, decimal Equip1, decimal Equip2, decimal Equip3, decimal Equip4, decimal Equip5, decimal Equip6, decimal Equip7, decimal Equip8, decimal Equip9, decimal Equip10)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            objFuncao.Grava_Equipamentos(Store, SystemUser, Motivo,  Equip1, Equip2,  Equip3,  Equip4,  Equip5, Equip6,  Equip7, Equip8,  Equip9,  Equip10);
		}

		public bool Logoff_Inesperado(decimal Store, string SystemUser)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Logoff_Inesperado( Store,  SystemUser);
		}

		public string Tipo_Loja(decimal Store)
		{
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Tipo_Loja(Store);

		}

		/// <summary>
		/// The ping is recorded before the task lookup, so it is logged on each call even when no
		/// task comes back; if Registra_Ping throws, Busca_Tarefa is never reached.
		/// </summary>
		public object[] Convocacao_Ativa(decimal Store, string SystemUser, string Equipamento, decimal Modulo)
		{
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            // Registrar o Ping
            objFuncao.Registra_Ping(Store, SystemUser, Equipamento, Modulo);
			
            return objFuncao.Busca_Tarefa(Store, SystemUser, Equipamento);
		}

		public void Aceita_Tarefa_Convocada(string TarefaAceita, decimal Store, string SystemUser, string Equip, decimal Tarefa)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            objFuncao.Aceita_Tarefa_Convocada(TarefaAceita, Store, SystemUser, Equip, Tarefa);
		}

        public string Utiliza_Convocacao_Ativa(decimal pStore)
        {

            common.WriteSystemLog("Funcoes", "Utiliza_Convocacao_Ativa", "Utiliza_Convocacao_Ativa", "INICIO: pStore:" + pStore + ";");

			// Default returned when the lookup fails; ValidaEqpto compares the trimmed result with
			// "S", so "N" leaves the feature off.
			string retorno = "N";


			try
			{
				decimal store = common.GetCode(pStore);
				// The store code is left-padded to four digits: a code of 12 gives "CONATV0012",
				// while a code of 12345 is not cut and gives "CONATV12345".
				string parameter_id = "CONATV" + store.ToString().PadLeft(4,'0');
				retorno = common.GetParameter(3, parameter_id);
			}
			catch
			{
				// Any exception from GetCode or GetParameter is swallowed here and reported as
				// "N", and the FIM log line records that value.
				retorno = "N";
			}

            common.WriteSystemLog("Funcoes", "Utiliza_Convocacao_Ativa", "Utiliza_Convocacao_Ativa", "FIM: " + retorno + ";");

			return retorno;
		}

        public string Cliente()
        {
            try
            {
                string parameter_id = "CLIENTE";
                // GetParameter yields a string and Trim removes its padding; a null result throws
                // inside the try, so it returns "NNN" like any other failure.
                return common.GetParameter(30, parameter_id).ToString().Trim();
            }
            catch
            {
                return "NNN";
            }
        }

		public string Parametro_Tempo_Pooling()
		{
			string par = common.GetParameter(110, "CONATVTIME");
			// Only the first ten characters are kept; a value shorter than ten makes Substring
			// throw, and with no try block here that exception reaches the caller.
			return par.Substring(0, 10);
        }

        public void valida_lote(decimal Store, decimal fabricante, decimal produto, string lote)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            objFuncao.valida_lote(Store, fabricante, produto, lote);
        }

        public void ValidaEqpto(decimal Store, string Eqto)
        {
            string Utiliza = Utiliza_Convocacao_Ativa(Store);
            // Equipment validation is skipped unless the store's setting is "S"; because lookup
            // failures become "N", they also skip it.
            if (Utiliza.Trim().Equals("S"))
            {
                wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
                objFuncao.ValidaEqpto(Store, Eqto);
            }
        }

        public decimal Rec_CodEquipamento(decimal Store, string Equip)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Rec_CodEquipamento(Store, Equip);
        }

        public string Pais(decimal Store)
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Pais(Store);
        }



        public DataSet Clientes_Varejo(decimal Store, string CpfCnpj)
        {
            wsQuaraRel.DAL.Purchaser objPurchaser = new wsQuaraRel.DAL.Purchaser();
            return objPurchaser.SelecionarCLIENTE_VAREJO(Store, CpfCnpj);
        }

        public string Impressoras()
        {
            wsQuaraRel.DAL.Impressao objImpressao = new wsQuaraRel.DAL.Impressao();
            return objImpressao.Impressoras();
        }

        public DataSet Formatos_Etiqueta()
        {
            wsQuaraRel.DAL.Funcoes objFuncao = new wsQuaraRel.DAL.Funcoes();
            return objFuncao.Formatos_Etiqueta();
        }
        #endregion
	}
}
