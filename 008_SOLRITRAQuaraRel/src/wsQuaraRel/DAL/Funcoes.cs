using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	/// <summary>
	/// Funções gerais do coletor: usuário, filial, equipamentos, convocação ativa e lote.
	/// As lojas chegam com o dígito (common.GetCode retira); todo valor vai ao SQL como parâmetro "?".
	/// Tabelas próprias: AG5CEQPT (cadastro de equipamentos), AG5EQUSO (equipamentos em uso pelo
	/// usuário), AG5MONRF (mapa de controle dos coletores) e AG5TARRF (tarefas da convocação ativa).
	/// </summary>
	public class Funcoes
	{
		public Funcoes()
		{
		}

		#region Auxiliares

		internal static OleDbParameter Parametro(string pNome, OleDbType pTipo, object pValor)
		{
			OleDbParameter lParametro = new OleDbParameter(pNome, pTipo);
			lParametro.Value = pValor;
			return lParametro;
		}

		// Executa um insert/update com os valores passados como parâmetros posicionais; devolve as linhas atingidas.
		private static int ExecutaComando(string pSql, params OleDbParameter[] pParametros)
		{
			common.WriteSystemLog("Funcoes", "ExecutaComando", "WARNING ***", "INICIO: " + pSql + ";");
			int lLinhas = 0;
			OleDbConnection lConexao = new OleDbConnection(common.ConnectionString());
			try
			{
				lConexao.Open();
				OleDbCommand lComando = new OleDbCommand(pSql, lConexao);
				lComando.Parameters.AddRange(pParametros);
				lLinhas = lComando.ExecuteNonQuery();
				lComando.Dispose();
			}
			finally
			{
				lConexao.Close();
			}
			common.WriteSystemLog("Funcoes", "ExecutaComando", "WARNING ***", "FIM: " + lLinhas + ";");
			return lLinhas;
		}

		// Primeira coluna da primeira linha da consulta; null se ela não trouxer linhas.
		internal static object PrimeiroValor(string pSql, params OleDbParameter[] pParametros)
		{
			DataSet lDataSet = common.ExecuteDataSet(pSql, pParametros);
			return lDataSet.Tables[0].Rows.Count > 0 ? lDataSet.Tables[0].Rows[0][0] : null;
		}

		// Encerra os equipamentos que o usuário tem em uso na filial (sem dígito); devolve as linhas atingidas.
		private static int EncerraEquipamentos(decimal pFilial, string pSystemUser)
		{
			return ExecutaComando("UPDATE AG5EQUSO SET EQU_DT_FIM = SYSDATE WHERE EQU_FILIAL = ? AND EQU_USUARIO = ? AND EQU_DT_FIM IS NULL",
				Parametro("equ_filial", OleDbType.Numeric, pFilial),
				Parametro("equ_usuario", OleDbType.VarChar, pSystemUser));
		}

		#endregion

		#region Banco de dados

		/// <summary>
		/// Verifica se os objetos (tabelas, views, procedures, funções, packages) existem no banco.
		/// Os nomes vêm separados por ';', ',', '|' ou espaço. Lança a lista dos que faltam.
		/// </summary>
		public void VerificarObjetos(string pObjetos)
		{
			common.WriteSystemLog("Funcoes", "VerificarObjetos", "VerificarObjetos", "INICIO: " + pObjetos + ";");
			try
			{
				string lSql = "SELECT OBJECT_NAME AS OBJETO FROM USER_OBJECTS WHERE UPPER(OBJECT_NAME) = ?";
				ArrayList lFaltantes = new ArrayList();

				foreach (string lObjeto in pObjetos.Split(new char[] { ';', ',', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string lNome = lObjeto.Trim().ToUpper();
					DataSet lDataSet = common.ExecuteDataSet(lSql, Parametro("OBJECT_NAME", OleDbType.VarChar, lNome));
					if (lDataSet.Tables[0].Rows.Count == 0)
						lFaltantes.Add(lNome);
				}

				if (lFaltantes.Count > 0)
					throw new Exception("Objetos não encontrados no banco de dados: " + string.Join(", ", (string[])lFaltantes.ToArray(typeof(string))));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "VerificarObjetos", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "VerificarObjetos", "VerificarObjetos", "FIM");
		}

		#endregion

		#region Usuario e Filial

		/// <summary>
		/// Permissões do usuário na filial (AA1ADUSR): programa, campo e permissão.
		/// </summary>
		public DataSet Dados_Usuario(string pSystemUser, decimal pStore)
		{
			common.WriteSystemLog("Funcoes", "Dados_Usuario", "Dados_Usuario", "INICIO: " + pSystemUser + "; " + pStore + ";");
			try
			{
				string lSql = "SELECT USR_PROGRAMA, USR_CAMPO, USR_PERMISSAO FROM AA1ADUSR"
					+ " WHERE USR_USUARIO = ? AND USR_LOJA = ?"
					+ " ORDER BY USR_PROGRAMA, USR_CAMPO";
				return common.ExecuteDataSet(lSql,
					Parametro("usr_usuario", OleDbType.VarChar, pSystemUser),
					Parametro("usr_loja", OleDbType.Numeric, common.GetCode(pStore)));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Dados_Usuario", "ERRO ***", ex.Message + ";");
				throw;
			}
		}

		/// <summary>
		/// Opções de menu liberadas ao usuário: campos do programa VGRFMENU com permissão 'S' (AA1ADUSR).
		/// </summary>
		public DataSet Menu_Usuario(string pSystemUser)
		{
			common.WriteSystemLog("Funcoes", "Menu_Usuario", "Menu_Usuario", "INICIO: " + pSystemUser + ";");
			try
			{
				string lSql = "SELECT DISTINCT TRIM(USR_CAMPO) AS OPCAO FROM AA1ADUSR"
					+ " WHERE USR_USUARIO = ? AND UPPER(USR_PROGRAMA) = 'VGRFMENU' AND USR_PERMISSAO = 'S'"
					+ " ORDER BY 1";
				return common.ExecuteDataSet(lSql, Parametro("usr_usuario", OleDbType.VarChar, pSystemUser));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Menu_Usuario", "ERRO ***", ex.Message + ";");
				throw;
			}
		}

		/// <summary>
		/// Tipo da filial (TIP_LOJ_CLI: 'D' = centro de distribuição, 'L' = loja); "" se não for filial.
		/// </summary>
		public string Tipo_Loja(decimal pStore)
		{
			common.WriteSystemLog("Funcoes", "Tipo_Loja", "Tipo_Loja", "INICIO: " + pStore + ";");
			string lTipo = string.Empty;
			try
			{
				string lSql = "SELECT TIP_LOJ_CLI FROM AA2CLOJA, AA2CTIPO"
					+ " WHERE LOJ_CODIGO = ? AND TIP_CODIGO = LOJ_CODIGO AND TIP_DIGITO = LOJ_DIGITO";
				object lValor = PrimeiroValor(lSql, Parametro("loj_codigo", OleDbType.Numeric, common.GetCode(pStore)));
				if (lValor != null)
					lTipo = lValor.ToString().Trim();
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Tipo_Loja", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Tipo_Loja", "Tipo_Loja", "FIM: " + lTipo + ";");
			return lTipo;
		}

		/// <summary>
		/// País da filial (BRA, MEX, POR...): parâmetro PAISnnnn da filial, senão o padrão PAISPADR (AA2CPARA 3).
		/// </summary>
		public string Pais(decimal pStore)
		{
			common.WriteSystemLog("Funcoes", "Pais", "Pais", "INICIO: " + pStore + ";");
			string lPais;
			try
			{
				lPais = common.GetParameter(3, "PAIS" + common.GetCode(pStore).ToString().PadLeft(4, '0'));
			}
			catch
			{
				lPais = common.GetParameter(3, "PAISPADR");
			}
			common.WriteSystemLog("Funcoes", "Pais", "Pais", "FIM: " + lPais.Trim() + ";");
			return lPais.Trim();
		}

		#endregion

		#region Equipamentos

		/// <summary>
		/// Dados do equipamento cadastrado na filial; lança erro se não estiver cadastrado.
		/// </summary>
		public DataSet Valida_Equipamento(decimal pEquipamento, decimal pStore)
		{
			common.WriteSystemLog("Funcoes", "Valida_Equipamento", "Valida_Equipamento", "INICIO: " + pEquipamento + "; " + pStore + ";");
			try
			{
				string lSql = "SELECT EQP_CODIGO, EQP_NOME, EQP_TIPO, EQP_DESCRICAO FROM AG5CEQPT"
					+ " WHERE EQP_FILIAL = ? AND EQP_CODIGO = ?";
				DataSet lDataSet = common.ExecuteDataSet(lSql,
					Parametro("eqp_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("eqp_codigo", OleDbType.Numeric, pEquipamento));
				if (lDataSet.Tables[0].Rows.Count == 0)
					throw new Exception("Equipamento não cadastrado.");
				return lDataSet;
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Valida_Equipamento", "ERRO ***", ex.Message + ";");
				throw;
			}
		}

		/// <summary>
		/// Registra os equipamentos que o usuário passa a usar: encerra os que estavam em uso e grava
		/// os informados (códigos zero são ignorados) com o motivo. Motivo 2 sem equipamentos = saída.
		/// </summary>
		public void Grava_Equipamentos(decimal pStore, string pSystemUser, decimal pMotivo,
			decimal pEquip1, decimal pEquip2, decimal pEquip3, decimal pEquip4, decimal pEquip5,
			decimal pEquip6, decimal pEquip7, decimal pEquip8, decimal pEquip9, decimal pEquip10)
		{
			common.WriteSystemLog("Funcoes", "Grava_Equipamentos", "Grava_Equipamentos", "INICIO: " + pStore + "; " + pSystemUser + "; " + pMotivo + "; "
				+ pEquip1 + "; " + pEquip2 + "; " + pEquip3 + "; " + pEquip4 + "; " + pEquip5 + "; "
				+ pEquip6 + "; " + pEquip7 + "; " + pEquip8 + "; " + pEquip9 + "; " + pEquip10 + ";");
			try
			{
				decimal lFilial = common.GetCode(pStore);
				EncerraEquipamentos(lFilial, pSystemUser);

				decimal[] lEquipamentos = new decimal[] { pEquip1, pEquip2, pEquip3, pEquip4, pEquip5, pEquip6, pEquip7, pEquip8, pEquip9, pEquip10 };
				foreach (decimal lEquipamento in lEquipamentos)
				{
					if (lEquipamento == 0)
						continue;
					ExecutaComando("INSERT INTO AG5EQUSO (EQU_FILIAL, EQU_USUARIO, EQU_EQUIPAMENTO, EQU_MOTIVO, EQU_DT_INICIO) VALUES (?, ?, ?, ?, SYSDATE)",
						Parametro("equ_filial", OleDbType.Numeric, lFilial),
						Parametro("equ_usuario", OleDbType.VarChar, pSystemUser),
						Parametro("equ_equipamento", OleDbType.Numeric, lEquipamento),
						Parametro("equ_motivo", OleDbType.Numeric, pMotivo));
				}
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Grava_Equipamentos", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Grava_Equipamentos", "Grava_Equipamentos", "FIM");
		}

		/// <summary>
		/// Encerra a sessão que o usuário deixou aberta na filial (equipamentos em uso e mapa de
		/// controle ativo). Devolve true se havia sessão aberta.
		/// </summary>
		public bool Logoff_Inesperado(decimal pStore, string pSystemUser)
		{
			common.WriteSystemLog("Funcoes", "Logoff_Inesperado", "Logoff_Inesperado", "INICIO: " + pStore + "; " + pSystemUser + ";");
			int lLinhas;
			try
			{
				decimal lFilial = common.GetCode(pStore);
				lLinhas = EncerraEquipamentos(lFilial, pSystemUser);
				lLinhas += ExecutaComando("UPDATE AG5MONRF SET MON_STATUS = 'F', MON_DT_LOGOFF = SYSDATE WHERE MON_FILIAL = ? AND MON_USUARIO = ? AND MON_STATUS = 'A'",
					Parametro("mon_filial", OleDbType.Numeric, lFilial),
					Parametro("mon_usuario", OleDbType.VarChar, pSystemUser));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Logoff_Inesperado", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Logoff_Inesperado", "Logoff_Inesperado", "FIM: " + (lLinhas > 0) + ";");
			return lLinhas > 0;
		}

		/// <summary>
		/// Código do equipamento de nome/identificação pEquipamento na filial; 0 se não cadastrado.
		/// </summary>
		public decimal Rec_CodEquipamento(decimal pStore, string pEquipamento)
		{
			common.WriteSystemLog("Funcoes", "Rec_CodEquipamento", "Rec_CodEquipamento", "INICIO: " + pStore + "; " + pEquipamento + ";");
			decimal lCodigo = 0;
			try
			{
				object lValor = PrimeiroValor("SELECT EQP_CODIGO FROM AG5CEQPT WHERE EQP_FILIAL = ? AND EQP_NOME = ?",
					Parametro("eqp_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("eqp_nome", OleDbType.VarChar, pEquipamento));
				if (lValor != null)
					lCodigo = Convert.ToDecimal(lValor);
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Rec_CodEquipamento", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Rec_CodEquipamento", "Rec_CodEquipamento", "FIM: " + lCodigo + ";");
			return lCodigo;
		}

		/// <summary>
		/// Lança erro se o equipamento (nome/identificação) não estiver cadastrado na filial.
		/// </summary>
		public void ValidaEqpto(decimal pStore, string pEquipamento)
		{
			if (Rec_CodEquipamento(pStore, pEquipamento) == 0)
			{
				common.WriteSystemLog("Funcoes", "ValidaEqpto", "ERRO ***", "Equipamento " + pEquipamento + " não cadastrado na filial " + pStore + ";");
				throw new Exception("Equipamento " + pEquipamento + " não cadastrado para esta filial.");
			}
		}

		/// <summary>
		/// Equipamentos da filial de um tipo (ex.: "IMPRESSORA"); EQP_NOME é o nome da impressora.
		/// </summary>
		public DataSet ListaEquipamentos(decimal pStore, string pSystemUser, string pTipo)
		{
			common.WriteSystemLog("Funcoes", "ListaEquipamentos", "ListaEquipamentos", "INICIO: " + pStore + "; " + pSystemUser + "; " + pTipo + ";");
			try
			{
				string lSql = "SELECT EQP_CODIGO, EQP_NOME, EQP_DESCRICAO FROM AG5CEQPT"
					+ " WHERE EQP_FILIAL = ? AND EQP_TIPO = ? ORDER BY EQP_CODIGO";
				return common.ExecuteDataSet(lSql,
					Parametro("eqp_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("eqp_tipo", OleDbType.VarChar, pTipo));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "ListaEquipamentos", "ERRO ***", ex.Message + ";");
				throw;
			}
		}

		#endregion

		#region Convocacao Ativa

		/// <summary>
		/// Registra o sinal (ping) do coletor no mapa de controle: usuário, equipamento e módulo em uso.
		/// </summary>
		public void Registra_Ping(decimal pStore, string pSystemUser, string pEquipamento, decimal pModulo)
		{
			common.WriteSystemLog("Funcoes", "Registra_Ping", "Registra_Ping", "INICIO: " + pStore + "; " + pSystemUser + "; " + pEquipamento + "; " + pModulo + ";");
			try
			{
				decimal lFilial = common.GetCode(pStore);
				int lLinhas = ExecutaComando("UPDATE AG5MONRF SET MON_MODULO = ?, MON_STATUS = 'A', MON_DT_PING = SYSDATE, MON_DT_LOGOFF = NULL"
					+ " WHERE MON_FILIAL = ? AND MON_USUARIO = ? AND MON_EQUIPAMENTO = ?",
					Parametro("mon_modulo", OleDbType.Numeric, pModulo),
					Parametro("mon_filial", OleDbType.Numeric, lFilial),
					Parametro("mon_usuario", OleDbType.VarChar, pSystemUser),
					Parametro("mon_equipamento", OleDbType.VarChar, pEquipamento));
				if (lLinhas == 0)
					ExecutaComando("INSERT INTO AG5MONRF (MON_FILIAL, MON_USUARIO, MON_EQUIPAMENTO, MON_MODULO, MON_STATUS, MON_DT_PING)"
						+ " VALUES (?, ?, ?, ?, 'A', SYSDATE)",
						Parametro("mon_filial", OleDbType.Numeric, lFilial),
						Parametro("mon_usuario", OleDbType.VarChar, pSystemUser),
						Parametro("mon_equipamento", OleDbType.VarChar, pEquipamento),
						Parametro("mon_modulo", OleDbType.Numeric, pModulo));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Registra_Ping", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Registra_Ping", "Registra_Ping", "FIM");
		}

		/// <summary>
		/// Próxima tarefa convocada para o usuário/equipamento: [0] código da tarefa (0 = nenhuma),
		/// [1] módulo, [2] descrição. Tarefas sem usuário/equipamento servem a qualquer um; a tarefa
		/// recusada não volta para quem a recusou.
		/// </summary>
		public object[] Busca_Tarefa(decimal pStore, string pSystemUser, string pEquipamento)
		{
			common.WriteSystemLog("Funcoes", "Busca_Tarefa", "Busca_Tarefa", "INICIO: " + pStore + "; " + pSystemUser + "; " + pEquipamento + ";");
			object[] lTarefa = new object[] { 0m, 0m, "" };
			try
			{
				string lSql = "SELECT TAR_CODIGO, TAR_MODULO, TAR_DESCRICAO FROM AG5TARRF"
					+ " WHERE TAR_FILIAL = ?"
					+ " AND (TAR_ACEITE IS NULL OR (TAR_ACEITE = 'N' AND TAR_USU_ACEITE <> ?))"
					+ " AND NVL(TAR_USUARIO, ?) = ? AND NVL(TAR_EQUIPAMENTO, ?) = ?"
					+ " ORDER BY TAR_PRIORIDADE, TAR_CODIGO";
				DataSet lDataSet = common.ExecuteDataSet(lSql,
					Parametro("tar_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("tar_usu_aceite", OleDbType.VarChar, pSystemUser),
					Parametro("tar_usuario", OleDbType.VarChar, pSystemUser),
					Parametro("tar_usuario", OleDbType.VarChar, pSystemUser),
					Parametro("tar_equipamento", OleDbType.VarChar, pEquipamento),
					Parametro("tar_equipamento", OleDbType.VarChar, pEquipamento));
				if (lDataSet.Tables[0].Rows.Count > 0)
				{
					DataRow lLinha = lDataSet.Tables[0].Rows[0];
					lTarefa[0] = Convert.ToDecimal(lLinha["TAR_CODIGO"]);
					lTarefa[1] = lLinha["TAR_MODULO"] == DBNull.Value ? 0m : Convert.ToDecimal(lLinha["TAR_MODULO"]);
					lTarefa[2] = lLinha["TAR_DESCRICAO"].ToString().Trim();
				}
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Busca_Tarefa", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Busca_Tarefa", "Busca_Tarefa", "FIM: " + lTarefa[0] + "; " + lTarefa[1] + "; " + lTarefa[2] + ";");
			return lTarefa;
		}

		/// <summary>
		/// Registra a resposta (S/N) do usuário à tarefa convocada.
		/// </summary>
		public void Aceita_Tarefa_Convocada(string pTarefaAceita, decimal pStore, string pSystemUser, string pEquipamento, decimal pTarefa)
		{
			common.WriteSystemLog("Funcoes", "Aceita_Tarefa_Convocada", "Aceita_Tarefa_Convocada", "INICIO: " + pTarefaAceita + "; " + pStore + "; " + pSystemUser + "; " + pEquipamento + "; " + pTarefa + ";");
			try
			{
				ExecutaComando("UPDATE AG5TARRF SET TAR_ACEITE = ?, TAR_USU_ACEITE = ?, TAR_EQP_ACEITE = ?, TAR_DT_ACEITE = SYSDATE"
					+ " WHERE TAR_FILIAL = ? AND TAR_CODIGO = ?",
					Parametro("tar_aceite", OleDbType.VarChar, pTarefaAceita),
					Parametro("tar_usu_aceite", OleDbType.VarChar, pSystemUser),
					Parametro("tar_eqp_aceite", OleDbType.VarChar, pEquipamento),
					Parametro("tar_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("tar_codigo", OleDbType.Numeric, pTarefa));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Aceita_Tarefa_Convocada", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "Aceita_Tarefa_Convocada", "Aceita_Tarefa_Convocada", "FIM");
		}

		/// <summary>
		/// Registra a saída do usuário no mapa de controle (do equipamento informado, ou de todos se vazio).
		/// </summary>
		public void logoff_MonRF(decimal pStore, string pSystemUser, string pEquipamento)
		{
			common.WriteSystemLog("Funcoes", "logoff_MonRF", "logoff_MonRF", "INICIO: " + pStore + "; " + pSystemUser + "; " + pEquipamento + ";");
			try
			{
				ExecutaComando("UPDATE AG5MONRF SET MON_STATUS = 'F', MON_DT_LOGOFF = SYSDATE"
					+ " WHERE MON_FILIAL = ? AND MON_USUARIO = ? AND (? IS NULL OR MON_EQUIPAMENTO = ?) AND MON_STATUS = 'A'",
					Parametro("mon_filial", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("mon_usuario", OleDbType.VarChar, pSystemUser),
					Parametro("mon_equipamento", OleDbType.VarChar, pEquipamento),
					Parametro("mon_equipamento", OleDbType.VarChar, pEquipamento));
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "logoff_MonRF", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "logoff_MonRF", "logoff_MonRF", "FIM");
		}

		#endregion

		#region Lote e Etiqueta

		/// <summary>
		/// Lança erro se o lote não estiver cadastrado para o produto no depósito (AG5CLOTE).
		/// O cadastro de lotes não guarda o fabricante: ele só vai para o log.
		/// </summary>
		public void valida_lote(decimal pStore, decimal pFabricante, decimal pProduto, string pLote)
		{
			common.WriteSystemLog("Funcoes", "valida_lote", "valida_lote", "INICIO: " + pStore + "; " + pFabricante + "; " + pProduto + "; " + pLote + ";");
			try
			{
				string lSql = "SELECT LOTE_NUM_LOTE FROM AG5CLOTE"
					+ " WHERE LOTE_DEPOSITO = ? AND LOTE_PROD_PRINC = ? AND LOTE_NUM_LOTE = ?";
				DataSet lDataSet = common.ExecuteDataSet(lSql,
					Parametro("lote_deposito", OleDbType.Numeric, common.GetCode(pStore)),
					Parametro("lote_prod_princ", OleDbType.Numeric, common.GetCode(pProduto)),
					Parametro("lote_num_lote", OleDbType.VarChar, pLote));
				if (lDataSet.Tables[0].Rows.Count == 0)
					throw new Exception("Lote " + pLote + " inválido para o produto.");
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "valida_lote", "ERRO ***", ex.Message + ";");
				throw;
			}
			common.WriteSystemLog("Funcoes", "valida_lote", "valida_lote", "FIM");
		}

		/// <summary>
		/// Se a filial obriga a leitura da etiqueta de identificação do lote: parâmetro DIGLOTnnnn = "S"
		/// (AA2CPARA 3); sem o parâmetro, false.
		/// </summary>
		public bool Digitar_Lote(decimal pStore)
		{
			common.WriteSystemLog("Funcoes", "Digitar_Lote", "Digitar_Lote", "INICIO: " + pStore + ";");
			bool lDigita;
			try
			{
				lDigita = common.GetParameter(3, "DIGLOT" + common.GetCode(pStore).ToString().PadLeft(4, '0')).Trim().Equals("S");
			}
			catch
			{
				lDigita = false;
			}
			common.WriteSystemLog("Funcoes", "Digitar_Lote", "Digitar_Lote", "FIM: " + lDigita + ";");
			return lDigita;
		}

		/// <summary>
		/// Formatos de etiqueta (AA2CTABE código 110): FORMATO é o tipo de etiqueta usado na impressão
		/// (seção "Configuracoes FORMATO" do arquivo de etiquetas), DESCRICAO o texto.
		/// </summary>
		public DataSet Formatos_Etiqueta()
		{
			common.WriteSystemLog("Funcoes", "Formatos_Etiqueta", "Formatos_Etiqueta", "INICIO");
			try
			{
				return common.ExecuteDataSet("SELECT TRIM(TAB_ACESSO) AS FORMATO, TRIM(TAB_CONTEUDO) AS DESCRICAO FROM AA2CTABE"
					+ " WHERE TAB_CODIGO = 110 ORDER BY TAB_ACESSO");
			}
			catch (Exception ex)
			{
				common.WriteSystemLog("Funcoes", "Formatos_Etiqueta", "ERRO ***", ex.Message + ";");
				throw;
			}
		}

		#endregion
	}
}
