-- PC_SOLRITRA_RF_MOV: picking (wsSeparacao -> DAL/Separacao.cs), directed moves and put-away (wsMovimentacao ->
-- DAL/Movimentacao.cs), free moves (wsMovimentacaoLivre -> DAL/MovimentacaoLivre.cs) and picking-slot registration
-- (wsCadPicking -> DAL/CadPicking.cs).
-- Tasks: a header AG5MOVCP (MOV_FILIAL = store without digit, MOV_COD_ATIV the activity, MOV_COD_OPER the user padded to
-- 10, 10 spaces = unassigned, MOV_MAPA the load of a picking activity, MOV_STA_MOVIM AA open / FC finished) and its lines
-- AG5MOVDT (MIT_TIP_MOVIM: DR/DK put-away to storage/picking, RP/RR/RD replenishment and moves, RE collect an empty
-- pallet, CF picking of a load onto a pallet; MIT_COD_PROD item without digit, MIT_CLIENTE customer without digit,
-- MIT_QUANT_SOL packs and MIT_UNID_SOL units asked, MIT_STA_MOVIM AA to do / FC done; origin and destination as galpao,
-- rua, predio, nivel, apto, or a dock (galpao 0)). A pack is GIT_EMB_TRANSF (GIT_EMB_FOR when 0), GIT_EMB_FOR for RP,
-- and for CF the box of the load's invoice (DIX_QTD_EMB) that the line was made with.
-- Stock: AG3CLEST (deposit = store with digit, apt = nivel * 10 + apto, product with digit, LES_NRO_PALLET_3 the pallet,
-- 0 in a picking address (AG3CEEST type 1); LES_STATUS 1 stocked, 2 red zone, 3 being moved by a free move) and its
-- lots AG5ENDLT (store and item without digit). Picked pallets: AG5CPALL / AG5CPALI (deposit with digit, product without
-- digit, destination customer with digit; status 0 number reserved, 1 being picked, 2 closed, label to check) and the
-- load's pallet list AG1CPALL.
-- p_filial is the store without digit, except where the DAL passes the store as the terminal sends it (with digit):
-- PROC_VALIDA_MOV_LIVRE, PROC_MOVIMENTA_LIVRE, PROC_FINALIZA_MOV_LIVRE, PROC_CALCULA_OCUPACAO, PROC_CONFIRMA_MOVIMENTACAO_PIC.
-- A refusal comes back in the OUT error text (the DAL throws it when not empty); the procedures without one
-- (PROC_DESALOCA_TAREFA, PROC_GERA_RECOLHE_PALLET) raise it.
-- PROC_CONFIRMA_MOVIMENTACAO takes the longest of the code's three lists (24, see stubs/OleDb/OleDb.cs); the 21- and
-- 22-parameter calls arrive with NULLs for the missing p_validade, p_COD_AGR, p_DT_FAB. Neither the aggregation code nor
-- the manufacturing date has a column: they are taken and not kept.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_MOV AS
  FUNCTION VERSAO RETURN VARCHAR2;
  FUNCTION F_VERIFICA_PENDENTES(p_filial IN NUMBER, p_produto IN NUMBER) RETURN NUMBER;
  PROCEDURE PROC_INICIA_MOVIMENTACAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_paleteProd IN NUMBER,
    p_atividadeIn IN NUMBER, p_Modulo IN VARCHAR2, p_tipoMovim IN VARCHAR2, p_atividadeOut OUT NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_CONFIRMA_MOVIMENTACAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_atividade IN NUMBER,
    p_paleteProd IN NUMBER, p_galpao_org IN NUMBER, p_rua_org IN NUMBER, p_predio_org IN NUMBER, p_nivel_org IN NUMBER,
    p_apto_org IN NUMBER, p_doca_org IN NUMBER, p_galpao_dst IN NUMBER, p_rua_dst IN NUMBER, p_predio_dst IN NUMBER,
    p_nivel_dst IN NUMBER, p_apto_dst IN NUMBER, p_doca_dst IN NUMBER, p_codlote IN VARCHAR2,
    p_quantidade IN NUMBER(15,3), p_quantidadeun IN NUMBER(15,3), p_produto IN NUMBER, p_validade IN NUMBER,
    p_COD_AGR IN VARCHAR2, p_DT_FAB IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_CORRIGE_ENDERECO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_produto IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_apto IN NUMBER, p_qtdeUN IN NUMBER(15,3), p_valid IN NUMBER,
    p_palete IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_DESALOCA_TAREFA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_atividade IN NUMBER);
  PROCEDURE PROC_GERA_RECOLHE_PALLET(p_filial IN NUMBER, p_atividade IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER,
    p_predio IN NUMBER);
  PROCEDURE PROC_GERA_PALLET(nropalete OUT NUMBER);
  PROCEDURE PROC_GERA_COLETA_MANUAL(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_pedido IN NUMBER,
    p_destino IN NUMBER, p_palete IN NUMBER, p_galpao IN NUMBER, p_ruai IN NUMBER, p_ruaf IN NUMBER, p_tipo IN VARCHAR2,
    p_atividade OUT NUMBER, p_erro OUT VARCHAR2);
  PROCEDURE PROC_FINALIZA_COLETA(p_filial IN NUMBER, p_atividade IN NUMBER, p_erro OUT VARCHAR2);
  PROCEDURE PROC_ABRE_NOVO_PALETE(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_destino IN NUMBER, p_palete IN NUMBER,
    p_atividade IN NUMBER, v_Erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_ENDLOJA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_nivel IN NUMBER, p_apt IN NUMBER, v_Erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_PRODCROSS(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_nivel IN NUMBER, p_apt IN NUMBER, p_produto IN NUMBER,
    p_quantidade OUT NUMBER, v_Erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_MOV_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO IN NUMBER, P_RUA IN NUMBER, P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_TIPO IN VARCHAR2,
    P_PALETE_RETORNO OUT NUMBER, P_CONSIST OUT NUMBER, V_ERRO OUT VARCHAR2);
  PROCEDURE PROC_MOVIMENTA_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO IN NUMBER, P_RUA IN NUMBER, P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_TIPO IN VARCHAR2,
    V_ERRO OUT VARCHAR2);
  PROCEDURE PROC_FINALIZA_MOV_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO_ORG IN NUMBER, P_RUA_ORG IN NUMBER, P_PREDIO_ORG IN NUMBER, P_NIVEL_ORG IN NUMBER, P_APTO_ORG IN NUMBER,
    p_codlote IN VARCHAR2, p_validade IN NUMBER, P_GALPAO_DES IN NUMBER, P_RUA_DES IN NUMBER, P_PREDIO_DES IN NUMBER,
    P_NIVEL_DES IN NUMBER, P_APTO_DES IN NUMBER, P_QTDEMOV IN NUMBER(15,3), V_PALETE OUT NUMBER, V_ERRO OUT VARCHAR2);
  PROCEDURE PROC_CALCULA_OCUPACAO(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_GALPAO IN NUMBER, P_RUA IN NUMBER,
    P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_PRODUTO IN NUMBER, P_CALCULADO OUT NUMBER,
    V_ERRO OUT VARCHAR2);
  PROCEDURE PROC_CONFIRMA_MOVIMENTACAO_PIC(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_produto IN NUMBER,
    p_galpao_org IN NUMBER, p_rua_org IN NUMBER, p_predio_org IN NUMBER, p_nivel_org IN NUMBER, p_apto_org IN NUMBER,
    p_galpao_dst IN NUMBER, p_rua_dst IN NUMBER, p_predio_dst IN NUMBER, p_nivel_dst IN NUMBER, p_apto_dst IN NUMBER,
    p_reposicao IN NUMBER(15,3), p_capac_max IN NUMBER(15,3), p_capac_pdr IN NUMBER(15,3), p_aleatorio IN VARCHAR2,
    v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_MOV AS

  FUNCTION VERSAO RETURN VARCHAR2 AS
  BEGIN
    RETURN '1.0';
  END;

  -- code with its check digit
  FUNCTION COM_DIGITO(p_codigo IN NUMBER) RETURN NUMBER AS
  BEGIN
    RETURN p_codigo * 10 + DAC(p_codigo);
  END;

  -- units of one pack of the item for a task of that type; for CF the box of the invoice of the load (p_mapa) at the
  -- deposit to the customer (without digit), the item's when it gives none
  FUNCTION EMBALAGEM(p_item IN NUMBER, p_tipo IN VARCHAR2, p_deposito IN NUMBER, p_mapa IN NUMBER, p_cliente IN NUMBER)
  RETURN NUMBER AS
    v_emb NUMBER(15);
  BEGIN
    SELECT MAX(CASE WHEN p_tipo = 'RP' OR NVL(GIT_EMB_TRANSF, 0) = 0 THEN GIT_EMB_FOR ELSE GIT_EMB_TRANSF END)
      INTO v_emb FROM AA3CITEM WHERE GIT_COD_ITEM = p_item;
    IF p_tipo = 'CF' THEN
      SELECT NVL(MAX(DIX_QTD_EMB), v_emb) INTO v_emb FROM AG4CDFAT
       WHERE DIX_LOJA = p_deposito AND DIX_ROMANEIO = p_mapa AND DIX_COD_ITEM = p_item
         AND DIX_CLIENTE = COM_DIGITO(p_cliente);
    END IF;
    RETURN NVL(NULLIF(v_emb, 0), 1);
  END;

  -- why an address of the deposit cannot be used (NULL when it can)
  FUNCTION ERRO_ENDERECO(p_deposito IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER, p_predio IN NUMBER, p_apt IN NUMBER,
    p_qual IN VARCHAR2) RETURN VARCHAR2 AS
    v_n NUMBER(15);
    v_bloqueio VARCHAR2(1);
  BEGIN
    SELECT COUNT(*), MAX(EES_BLOQUEIO) INTO v_n, v_bloqueio FROM AG3CEEST
     WHERE EES_DEPOSITO = p_deposito AND EES_GALPAO = p_galpao AND EES_RUA = p_rua AND EES_NRO = p_predio
       AND EES_APT = p_apt;
    IF v_n = 0 THEN
      RETURN TRIM('Endereço ' || p_qual) || ' inválido';
    END IF;
    IF v_bloqueio = 'S' THEN
      RETURN TRIM('Endereço ' || p_qual) || ' bloqueado';
    END IF;
    RETURN NULL;
  END;

  FUNCTION TIPO_ENDERECO(p_deposito IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER, p_predio IN NUMBER, p_apt IN NUMBER)
  RETURN NUMBER AS
    v_tipo NUMBER(15);
  BEGIN
    SELECT MAX(EES_TIPO_ENDERECO_1) INTO v_tipo FROM AG3CEEST
     WHERE EES_DEPOSITO = p_deposito AND EES_GALPAO = p_galpao AND EES_RUA = p_rua AND EES_NRO = p_predio
       AND EES_APT = p_apt;
    RETURN v_tipo;
  END;

  FUNCTION PROXIMA_ATIVIDADE RETURN NUMBER AS
    v_ativ NUMBER(15);
  BEGIN
    SELECT NVL(MAX(MOV_COD_ATIV), 0) + 1 INTO v_ativ FROM AG5MOVCP;
    RETURN v_ativ;
  END;

  FUNCTION PROXIMO_PALETE RETURN NUMBER AS
    v_a NUMBER(15); v_b NUMBER(15); v_c NUMBER(15); v_d NUMBER(15);
  BEGIN
    SELECT NVL(MAX(PALE_PALETE), 0) INTO v_a FROM AG5CPALL;
    SELECT NVL(MAX(PALL_PALLET), 0) INTO v_b FROM AG1CPALL;
    SELECT NVL(MAX(LES_NRO_PALLET_3), 0) INTO v_c FROM AG3CLEST;
    SELECT NVL(MAX(MIT_PALLET_EAN), 0) INTO v_d FROM AG5MOVDT;
    RETURN GREATEST(v_a, v_b, v_c, v_d) + 1;
  END;

  -- takes units of the product (with digit) out of an address (pallet NULL = any); rows that reach 0 go
  PROCEDURE TIRA_ESTOQUE(p_deposito IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER, p_predio IN NUMBER,
    p_apt IN NUMBER, p_produto IN NUMBER, p_palete IN NUMBER, p_qtde IN NUMBER(15,3), v_erro OUT VARCHAR2) AS
    v_saldo NUMBER(15,3);
  BEGIN
    v_erro := NULL;
    SELECT NVL(SUM(LES_QTD_ESTQ_UN), 0) INTO v_saldo FROM AG3CLEST
     WHERE LES_DEPOSITO = p_deposito AND LES_GALPAO = p_galpao AND LES_RUA = p_rua AND LES_NRO = p_predio
       AND LES_APT = p_apt AND LES_PRODUTO = p_produto AND (p_palete IS NULL OR LES_NRO_PALLET_3 = p_palete);
    IF v_saldo < p_qtde THEN
      v_erro := 'Saldo insuficiente no endereço de origem (' || v_saldo || ')';
      RETURN;
    END IF;
    UPDATE AG3CLEST SET LES_QTD_ESTQ_UN = LES_QTD_ESTQ_UN - p_qtde
     WHERE LES_DEPOSITO = p_deposito AND LES_GALPAO = p_galpao AND LES_RUA = p_rua AND LES_NRO = p_predio
       AND LES_APT = p_apt AND LES_PRODUTO = p_produto AND (p_palete IS NULL OR LES_NRO_PALLET_3 = p_palete)
       AND LES_QTD_ESTQ_UN >= p_qtde
     LIMIT 1;
    DELETE FROM AG3CLEST
     WHERE LES_DEPOSITO = p_deposito AND LES_GALPAO = p_galpao AND LES_RUA = p_rua AND LES_NRO = p_predio
       AND LES_APT = p_apt AND LES_PRODUTO = p_produto AND LES_QTD_ESTQ_UN <= 0;
  END;

  -- puts units of the product (with digit) on a pallet (0 = loose) at an address
  PROCEDURE POE_ESTOQUE(p_deposito IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER, p_predio IN NUMBER, p_apt IN NUMBER,
    p_produto IN NUMBER, p_palete IN NUMBER, p_qtde IN NUMBER(15,3), p_validade IN NUMBER) AS
  BEGIN
    UPDATE AG3CLEST SET LES_QTD_ESTQ_UN = LES_QTD_ESTQ_UN + p_qtde, LES_STATUS = 1,
           LES_VALIDADE = NVL(NULLIF(p_validade, 0), LES_VALIDADE)
     WHERE LES_DEPOSITO = p_deposito AND LES_GALPAO = p_galpao AND LES_RUA = p_rua AND LES_NRO = p_predio
       AND LES_APT = p_apt AND LES_PRODUTO = p_produto AND LES_NRO_PALLET_3 = p_palete
     LIMIT 1;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG3CLEST (LES_DEPOSITO, LES_COD_ENTIDADE, LES_GALPAO, LES_RUA, LES_NRO, LES_APT, LES_PRODUTO,
        LES_QTD_ESTQ_UN, LES_NRO_PALLET_3, LES_STATUS, LES_DTA_AGENDA, LES_VALIDADE)
      VALUES (p_deposito, p_deposito, p_galpao, p_rua, p_predio, p_apt, p_produto, p_qtde, p_palete, 1,
        DATETO_SOLRITRA7(SYSDATE), NULLIF(p_validade, 0));
    END IF;
  END;

  -- moves units of a lot from one address to another (origin galpao 0: none, destination galpao 0: none)
  PROCEDURE MOVE_LOTE(p_filial IN NUMBER, p_item IN NUMBER, p_lote IN VARCHAR2, p_qtde IN NUMBER(15,3),
    p_validade IN NUMBER, p_go IN NUMBER, p_ro IN NUMBER, p_po IN NUMBER, p_no IN NUMBER, p_ao IN NUMBER,
    p_gd IN NUMBER, p_rd IN NUMBER, p_pd IN NUMBER, p_nd IN NUMBER, p_ad IN NUMBER, v_erro OUT VARCHAR2) AS
    v_saldo NUMBER(15,3);
    v_validade NUMBER(15) := NULLIF(p_validade, 0);
  BEGIN
    v_erro := NULL;
    IF NVL(p_go, 0) > 0 THEN
      SELECT NVL(SUM(ELT_QUANTIDADE), 0), MAX(ELT_VALIDADE) INTO v_saldo, v_validade FROM AG5ENDLT
       WHERE ELT_FILIAL = p_filial AND ELT_GALPAO = p_go AND ELT_RUA = p_ro AND ELT_PREDIO = p_po AND ELT_NIVEL = p_no
         AND ELT_APTO = p_ao AND ELT_COD_ITEM = p_item AND ELT_LOTE = p_lote;
      IF v_saldo < p_qtde THEN
        v_erro := 'Lote ' || p_lote || ' sem saldo no endereço de origem (' || v_saldo || ')';
        RETURN;
      END IF;
      v_validade := NVL(NULLIF(p_validade, 0), v_validade);
      UPDATE AG5ENDLT SET ELT_QUANTIDADE = ELT_QUANTIDADE - p_qtde
       WHERE ELT_FILIAL = p_filial AND ELT_GALPAO = p_go AND ELT_RUA = p_ro AND ELT_PREDIO = p_po AND ELT_NIVEL = p_no
         AND ELT_APTO = p_ao AND ELT_COD_ITEM = p_item AND ELT_LOTE = p_lote AND ELT_QUANTIDADE >= p_qtde
       LIMIT 1;
      DELETE FROM AG5ENDLT
       WHERE ELT_FILIAL = p_filial AND ELT_GALPAO = p_go AND ELT_RUA = p_ro AND ELT_PREDIO = p_po AND ELT_NIVEL = p_no
         AND ELT_APTO = p_ao AND ELT_COD_ITEM = p_item AND ELT_QUANTIDADE <= 0;
    END IF;
    IF NVL(p_gd, 0) > 0 THEN
      UPDATE AG5ENDLT SET ELT_QUANTIDADE = ELT_QUANTIDADE + p_qtde
       WHERE ELT_FILIAL = p_filial AND ELT_GALPAO = p_gd AND ELT_RUA = p_rd AND ELT_PREDIO = p_pd AND ELT_NIVEL = p_nd
         AND ELT_APTO = p_ad AND ELT_COD_ITEM = p_item AND ELT_LOTE = p_lote
       LIMIT 1;
      IF ROW_COUNT() = 0 THEN
        INSERT INTO AG5ENDLT (ELT_FILIAL, ELT_GALPAO, ELT_RUA, ELT_PREDIO, ELT_NIVEL, ELT_APTO, ELT_COD_ITEM, ELT_LOTE,
          ELT_QUANTIDADE, ELT_VALIDADE)
        VALUES (p_filial, p_gd, p_rd, p_pd, p_nd, p_ad, p_item, p_lote, p_qtde, v_validade);
      END IF;
    END IF;
  END;

  -- registers a pallet for a load and customer (with digit) at the deposit: AG5CPALL being picked, AG1CPALL
  PROCEDURE REGISTRA_PALETE(p_deposito IN NUMBER, p_palete IN NUMBER, p_carga IN NUMBER, p_cliente IN NUMBER,
    p_pedido IN NUMBER) AS
  BEGIN
    UPDATE AG5CPALL SET PALE_DEPOSITO = p_deposito, PALE_CARGA = p_carga, PALE_DESTINO = p_cliente, PALE_STATUS = 1
     WHERE PALE_PALETE = p_palete;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG5CPALL (PALE_DEPOSITO, PALE_PALETE, PALE_CARGA, PALE_DESTINO, PALE_STATUS, PALE_QTD_ITENS)
      VALUES (p_deposito, p_palete, p_carga, p_cliente, 1, 0);
    END IF;
    UPDATE AG1CPALL SET PALL_ROMANEIO = p_carga, PALL_DEPOSITO = p_deposito, PALL_CLIENTE = p_cliente,
           PALL_PEDIDO = p_pedido
     WHERE PALL_PALLET = p_palete;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG1CPALL (PALL_PALLET, PALL_ROMANEIO, PALL_DEPOSITO, PALL_CLIENTE, PALL_PEDIDO)
      VALUES (p_palete, p_carga, p_deposito, p_cliente, p_pedido);
    END IF;
  END;

  -- why a pallet cannot take goods of a load (NULL when it can: new, reserved or of that load)
  FUNCTION ERRO_PALETE(p_palete IN NUMBER, p_carga IN NUMBER) RETURN VARCHAR2 AS
    v_n NUMBER(15);
  BEGIN
    IF NVL(p_palete, 0) <= 0 THEN
      RETURN 'Palete não informado';
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG5CPALL
     WHERE PALE_PALETE = p_palete AND (NVL(PALE_CARGA, p_carga) <> p_carga OR NVL(PALE_STATUS, 0) > 1);
    IF v_n > 0 THEN
      RETURN 'Palete ' || p_palete || ' pertence a outra carga ou já foi fechado';
    END IF;
    RETURN NULL;
  END;

  -- the load (MOV_MAPA) of an open activity of the store; p_erro says when there is no such activity (else NULL)
  PROCEDURE ATIVIDADE_ABERTA(p_filial IN NUMBER, p_atividade IN NUMBER, p_mapa OUT NUMBER, p_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    p_erro := NULL;
    SELECT COUNT(*), MAX(MOV_MAPA) INTO v_n, p_mapa FROM AG5MOVCP
     WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividade AND MOV_STA_MOVIM <> 'FC';
    IF v_n = 0 THEN
      p_erro := 'Atividade não encontrada ' || p_atividade;
    END IF;
  END;

  -- pending lines of the product in open tasks of the store (0 = none)
  FUNCTION F_VERIFICA_PENDENTES(p_filial IN NUMBER, p_produto IN NUMBER) RETURN NUMBER AS
    v_n NUMBER(15);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG5MOVDT, AG5MOVCP
     WHERE MIT_FILIAL = p_filial AND MIT_COD_PROD = p_produto AND MIT_STA_MOVIM = 'AA'
       AND MOV_FILIAL = MIT_FILIAL AND MOV_COD_ATIV = MIT_COD_ATIV AND MOV_STA_MOVIM <> 'FC';
    RETURN v_n;
  END;

  -- Starts or resumes a task for the user: the given activity, else the first open one with a pending line of the
  -- pallet or product (p_paleteProd, 0 = any) and of the type (p_tipoMovim; none: by module, E = DR/DK, S = CF,
  -- M = the others), the user's own before unassigned ones. The activity is then the user's.
  PROCEDURE PROC_INICIA_MOVIMENTACAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_paleteProd IN NUMBER,
    p_atividadeIn IN NUMBER, p_Modulo IN VARCHAR2, p_tipoMovim IN VARCHAR2, p_atividadeOut OUT NUMBER,
    v_erro OUT VARCHAR2) AS
    v_ativ NUMBER(15);
    v_oper VARCHAR2(10);
    v_tipo VARCHAR2(2) := TRIM(p_tipoMovim);
  BEGIN
    v_erro := NULL;
    p_atividadeOut := NULL;
    IF NVL(p_atividadeIn, 0) > 0 THEN
      SELECT MAX(MOV_COD_ATIV), MAX(TRIM(MOV_COD_OPER)) INTO v_ativ, v_oper FROM AG5MOVCP
       WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividadeIn AND MOV_STA_MOVIM <> 'FC';
      IF v_ativ IS NOT NULL AND v_oper IS NOT NULL AND v_oper <> p_usuario THEN
        v_erro := 'Atividade ' || p_atividadeIn || ' alocada para o usuário ' || v_oper;
        RETURN;
      END IF;
    END IF;
    IF v_ativ IS NULL AND NVL(p_atividadeIn, 0) = 0 THEN
      SELECT MIN(CASE WHEN TRIM(MOV_COD_OPER) IS NOT NULL THEN MOV_COD_ATIV END), MIN(MOV_COD_ATIV)
        INTO v_ativ, p_atividadeOut
        FROM AG5MOVCP
       WHERE MOV_FILIAL = p_filial AND MOV_STA_MOVIM <> 'FC'
         AND (TRIM(MOV_COD_OPER) IS NULL OR TRIM(MOV_COD_OPER) = p_usuario)
         AND EXISTS (SELECT 1 FROM AG5MOVDT
                      WHERE MIT_FILIAL = MOV_FILIAL AND MIT_COD_ATIV = MOV_COD_ATIV AND MIT_STA_MOVIM = 'AA'
                        AND (NVL(p_paleteProd, 0) = 0 OR MIT_PALLET_EAN = p_paleteProd OR MIT_COD_PROD = p_paleteProd)
                        AND (MIT_TIP_MOVIM = v_tipo
                             OR (v_tipo IS NULL AND p_Modulo = 'E' AND MIT_TIP_MOVIM IN ('DR', 'DK'))
                             OR (v_tipo IS NULL AND p_Modulo = 'S' AND MIT_TIP_MOVIM = 'CF')
                             OR (v_tipo IS NULL AND NVL(p_Modulo, 'M') NOT IN ('E', 'S')
                                 AND MIT_TIP_MOVIM NOT IN ('DR', 'DK', 'CF'))));
      v_ativ := NVL(v_ativ, p_atividadeOut);
    END IF;
    IF v_ativ IS NULL THEN
      p_atividadeOut := NULL;
      v_erro := 'Atividade não encontrada ' || NVL(p_atividadeIn, 0);
      RETURN;
    END IF;
    UPDATE AG5MOVCP SET MOV_COD_OPER = RPAD(p_usuario, 10, ' ')
     WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = v_ativ;
    p_atividadeOut := v_ativ;
  END;

  -- Confirms the pending line of the activity picked at the origin: the product's units (packs * pack + units) leave
  -- the origin address (a dock origin has no stock) and go to the destination address, or, for a picking line (CF),
  -- onto the line's pallet; the lot (p_codlote, else the line's) moves with them. The line is then done (FC), and so is
  -- the activity when it was its last line (a picking activity is finished by PROC_FINALIZA_COLETA).
  PROCEDURE PROC_CONFIRMA_MOVIMENTACAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_atividade IN NUMBER,
    p_paleteProd IN NUMBER, p_galpao_org IN NUMBER, p_rua_org IN NUMBER, p_predio_org IN NUMBER, p_nivel_org IN NUMBER,
    p_apto_org IN NUMBER, p_doca_org IN NUMBER, p_galpao_dst IN NUMBER, p_rua_dst IN NUMBER, p_predio_dst IN NUMBER,
    p_nivel_dst IN NUMBER, p_apto_dst IN NUMBER, p_doca_dst IN NUMBER, p_codlote IN VARCHAR2,
    p_quantidade IN NUMBER(15,3), p_quantidadeun IN NUMBER(15,3), p_produto IN NUMBER, p_validade IN NUMBER,
    p_COD_AGR IN VARCHAR2, p_DT_FAB IN NUMBER, v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
    v_go NUMBER(15) := NVL(p_galpao_org, 0);
    v_gd NUMBER(15) := NVL(p_galpao_dst, 0);
    v_n NUMBER(15);
    v_mapa NUMBER(15);
    v_tipo VARCHAR2(2);
    v_prod NUMBER(15);
    v_pal NUMBER(15);
    v_cli NUMBER(15);
    v_pedir NUMBER(15,3);
    v_lg NUMBER(15); v_lr NUMBER(15); v_lp NUMBER(15); v_ln NUMBER(15); v_la NUMBER(15);
    v_lote VARCHAR2(20);
    v_valid NUMBER(15);
    v_emb NUMBER(15);
    v_un NUMBER(15,3);
    v_pal_dst NUMBER(15);
    v_pal_org NUMBER(15);
    v_saldo NUMBER(15,3);
  BEGIN
    ATIVIDADE_ABERTA(p_filial, p_atividade, v_mapa, v_erro);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM AG5MOVDT
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
       AND (NVL(p_produto, 0) = 0 OR MIT_COD_PROD = p_produto)
       AND (NVL(p_paleteProd, 0) = 0 OR MIT_PALLET_EAN = p_paleteProd);
    IF v_n = 0 THEN
      v_erro := CASE WHEN NVL(p_produto, 0) > 0 THEN 'Produto não pertence à atividade ' || p_atividade
                     ELSE 'Palete não pertence à atividade ' || p_atividade END;
      RETURN;
    END IF;
    SELECT COUNT(*), MIN(MIT_TIP_MOVIM), MIN(MIT_COD_PROD), MIN(MIT_PALLET_EAN), MIN(MIT_CLIENTE),
           MIN(NVL(MIT_QUANT_SOL, 0) * 1000000 + NVL(MIT_UNID_SOL, 0)),
           MIN(MIT_GALPAO_DEST), MIN(MIT_RUA_DEST), MIN(MIT_PREDIO_DEST), MIN(MIT_NIVEL_DEST), MIN(MIT_APTO_DEST),
           MIN(MIT_LOTE), MIN(MIT_DT_VALID)
      INTO v_n, v_tipo, v_prod, v_pal, v_cli, v_pedir, v_lg, v_lr, v_lp, v_ln, v_la, v_lote, v_valid
      FROM AG5MOVDT
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
       AND (NVL(p_produto, 0) = 0 OR MIT_COD_PROD = p_produto)
       AND (NVL(p_paleteProd, 0) = 0 OR MIT_PALLET_EAN = p_paleteProd)
       AND NVL(MIT_GALPAO_ORIG, 0) = v_go AND NVL(MIT_RUA_ORIG, 0) = NVL(p_rua_org, 0)
       AND NVL(MIT_PREDIO_ORIG, 0) = NVL(p_predio_org, 0) AND NVL(MIT_NIVEL_ORIG, 0) = NVL(p_nivel_org, 0)
       AND NVL(MIT_APTO_ORIG, 0) = NVL(p_apto_org, 0)
       AND (v_go > 0 OR NVL(MIT_DOCA_ORIG, 0) = NVL(p_doca_org, 0));
    IF v_n = 0 THEN
      v_erro := 'Endereço de origem incorreto';
      RETURN;
    END IF;
    IF v_gd > 0 THEN
      v_erro := ERRO_ENDERECO(v_dep, v_gd, p_rua_dst, p_predio_dst, p_nivel_dst * 10 + p_apto_dst, 'de destino');
      IF v_erro IS NOT NULL THEN RETURN; END IF;
    END IF;
    IF NVL(v_lg, 0) <> v_gd OR (v_gd > 0 AND (v_lr <> p_rua_dst OR v_lp <> p_predio_dst OR v_ln <> p_nivel_dst
                                               OR v_la <> p_apto_dst)) THEN
      v_erro := 'Endereço de destino incorreto';
      RETURN;
    END IF;
    v_emb := EMBALAGEM(v_prod, v_tipo, v_dep, v_mapa, v_cli);
    v_un := NVL(p_quantidade, 0) * v_emb + NVL(p_quantidadeun, 0);
    IF v_un < 0 OR v_un > FLOOR(v_pedir / 1000000) * v_emb + MOD(v_pedir, 1000000) THEN
      v_erro := 'Quantidade maior que a solicitada';
      RETURN;
    END IF;
    v_lote := NVL(TRIM(p_codlote), v_lote);
    v_valid := NVL(NULLIF(p_validade, 0), v_valid);
    IF v_go > 0 AND v_un > 0 THEN
      v_pal_org := CASE WHEN TIPO_ENDERECO(v_dep, v_go, p_rua_org, p_predio_org, p_nivel_org * 10 + p_apto_org) = 1
                        THEN 0 ELSE v_pal END;
      SELECT NVL(SUM(LES_QTD_ESTQ_UN), 0) INTO v_saldo FROM AG3CLEST
       WHERE LES_DEPOSITO = v_dep AND LES_GALPAO = v_go AND LES_RUA = p_rua_org AND LES_NRO = p_predio_org
         AND LES_APT = p_nivel_org * 10 + p_apto_org AND LES_PRODUTO = COM_DIGITO(v_prod)
         AND LES_NRO_PALLET_3 = v_pal_org;
      IF v_saldo < v_un THEN
        v_erro := 'Saldo insuficiente no endereço de origem (' || v_saldo || ')';
        RETURN;
      END IF;
    END IF;
    IF v_un > 0 AND v_lote IS NOT NULL AND (v_go > 0 OR (v_gd > 0 AND v_tipo <> 'CF')) THEN
      MOVE_LOTE(p_filial, v_prod, v_lote, v_un, v_valid, v_go, p_rua_org, p_predio_org, p_nivel_org, p_apto_org,
        CASE WHEN v_tipo = 'CF' THEN 0 ELSE v_gd END, p_rua_dst, p_predio_dst, p_nivel_dst, p_apto_dst, v_erro);
      IF v_erro IS NOT NULL THEN RETURN; END IF;
    END IF;
    IF v_go > 0 AND v_un > 0 THEN
      TIRA_ESTOQUE(v_dep, v_go, p_rua_org, p_predio_org, p_nivel_org * 10 + p_apto_org, COM_DIGITO(v_prod), v_pal_org,
        v_un, v_erro);
    END IF;
    IF v_un > 0 AND v_tipo = 'CF' THEN
      UPDATE AG5CPALI SET PALI_QTD_SEP = PALI_QTD_SEP + v_un
       WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = v_pal AND PALI_PRODUTO = v_prod
       LIMIT 1;
      IF ROW_COUNT() = 0 THEN
        INSERT INTO AG5CPALI (PALI_DEPOSITO, PALI_PALETE, PALI_PRODUTO, PALI_CARGA, PALI_DESTINO, PALI_QTD_SEP,
          PALI_QTD_EMB, PALI_TPO_EMB, PALI_QTD_CNF, PALI_STATUS, PALI_ETIQUETA)
        SELECT v_dep, v_pal, v_prod, v_mapa, COM_DIGITO(v_cli), v_un, v_emb, NVL(GIT_TPO_EMB_TRANSF, GIT_TPO_EMB_FOR),
               0, 1, v_pal
          FROM AA3CITEM WHERE GIT_COD_ITEM = v_prod;
      END IF;
      UPDATE AG5CPALL SET PALE_QTD_ITENS = (SELECT COUNT(*) FROM AG5CPALI
                                             WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = v_pal)
       WHERE PALE_PALETE = v_pal;
    ELSIF v_un > 0 AND v_gd > 0 THEN
      v_pal_dst := CASE WHEN TIPO_ENDERECO(v_dep, v_gd, p_rua_dst, p_predio_dst, p_nivel_dst * 10 + p_apto_dst) = 1
                        THEN 0 ELSE v_pal END;
      POE_ESTOQUE(v_dep, v_gd, p_rua_dst, p_predio_dst, p_nivel_dst * 10 + p_apto_dst, COM_DIGITO(v_prod), v_pal_dst,
        v_un, v_valid);
    END IF;
    UPDATE AG5MOVDT SET MIT_STA_MOVIM = 'FC', MIT_LOTE = v_lote, MIT_DT_VALID = v_valid,
           MIT_DOCA_DEST = NVL(NULLIF(p_doca_dst, 0), MIT_DOCA_DEST)
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
       AND MIT_COD_PROD = v_prod AND MIT_PALLET_EAN = v_pal
       AND NVL(MIT_GALPAO_ORIG, 0) = v_go AND NVL(MIT_RUA_ORIG, 0) = NVL(p_rua_org, 0)
       AND NVL(MIT_PREDIO_ORIG, 0) = NVL(p_predio_org, 0) AND NVL(MIT_NIVEL_ORIG, 0) = NVL(p_nivel_org, 0)
       AND NVL(MIT_APTO_ORIG, 0) = NVL(p_apto_org, 0)
     LIMIT 1;
    IF v_tipo <> 'CF' THEN
      UPDATE AG5MOVCP SET MOV_STA_MOVIM = 'FC'
       WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividade
         AND NOT EXISTS (SELECT 1 FROM AG5MOVDT WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade
                                                  AND MIT_STA_MOVIM = 'AA');
    END IF;
  END;

  -- Sets the stock of the product at the address (p_apto = nivel * 10 + apto) to what the user counted there, on
  -- the pallet given (0 = loose): p_qtdeUN units, valid until p_valid; 0 units empties it.
  PROCEDURE PROC_CORRIGE_ENDERECO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_produto IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_apto IN NUMBER, p_qtdeUN IN NUMBER(15,3), p_valid IN NUMBER,
    p_palete IN NUMBER, v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
    v_n NUMBER(15);
  BEGIN
    v_erro := ERRO_ENDERECO(v_dep, p_galpao, p_rua, p_predio, p_apto, NULL);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = p_produto;
    IF v_n = 0 THEN
      v_erro := 'Produto não cadastrado';
      RETURN;
    END IF;
    IF NVL(p_qtdeUN, 0) < 0 THEN
      v_erro := 'Quantidade inválida';
      RETURN;
    END IF;
    DELETE FROM AG3CLEST
     WHERE LES_DEPOSITO = v_dep AND LES_GALPAO = p_galpao AND LES_RUA = p_rua AND LES_NRO = p_predio
       AND LES_APT = p_apto AND LES_PRODUTO = COM_DIGITO(p_produto);
    IF NVL(p_qtdeUN, 0) > 0 THEN
      POE_ESTOQUE(v_dep, p_galpao, p_rua, p_predio, p_apto, COM_DIGITO(p_produto), NVL(p_palete, 0), p_qtdeUN, p_valid);
    END IF;
  END;

  -- Gives the user's activity back: unassigned again.
  PROCEDURE PROC_DESALOCA_TAREFA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_atividade IN NUMBER) AS
    v_msg VARCHAR2(260);
  BEGIN
    UPDATE AG5MOVCP SET MOV_COD_OPER = RPAD(' ', 10, ' ')
     WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividade AND TRIM(MOV_COD_OPER) = p_usuario
       AND MOV_STA_MOVIM <> 'FC';
    IF ROW_COUNT() = 0 THEN
      v_msg := 'Atividade ' || p_atividade || ' não está alocada para o usuário ' || p_usuario;
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
  END;

  -- A new unassigned task (RE) to collect the pallet of the activity at galpao.rua.predio.
  PROCEDURE PROC_GERA_RECOLHE_PALLET(p_filial IN NUMBER, p_atividade IN NUMBER, p_galpao IN NUMBER, p_rua IN NUMBER,
    p_predio IN NUMBER) AS
    v_pal NUMBER(15);
    v_prod NUMBER(15);
    v_ativ NUMBER(15);
    v_msg VARCHAR2(260);
  BEGIN
    SELECT MAX(MIT_PALLET_EAN), MAX(MIT_COD_PROD) INTO v_pal, v_prod FROM AG5MOVDT
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade;
    IF v_pal IS NULL THEN
      v_msg := 'Atividade não encontrada ' || p_atividade;
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
    v_ativ := PROXIMA_ATIVIDADE();
    INSERT INTO AG5MOVCP (MOV_FILIAL, MOV_COD_ATIV, MOV_COD_OPER, MOV_MAPA, MOV_STA_MOVIM)
    VALUES (p_filial, v_ativ, RPAD(' ', 10, ' '), 0, 'AA');
    INSERT INTO AG5MOVDT (MIT_FILIAL, MIT_COD_ATIV, MIT_TIP_MOVIM, MIT_PALLET_EAN, MIT_COD_PROD, MIT_CLIENTE,
      MIT_QUANT_SOL, MIT_UNID_SOL, MIT_STA_MOVIM, MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG,
      MIT_APTO_ORIG, MIT_DOCA_ORIG, MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST,
      MIT_DOCA_DEST)
    VALUES (p_filial, v_ativ, 'RE', v_pal, v_prod, 0, 0, 0, 'AA', p_galpao, p_rua, p_predio, 0, 0, 0, 0, 0, 0, 0, 0, 0);
  END;

  -- A new pallet number, reserved (AG5CPALL status 0).
  PROCEDURE PROC_GERA_PALLET(nropalete OUT NUMBER) AS
  BEGIN
    nropalete := PROXIMO_PALETE();
    INSERT INTO AG5CPALL (PALE_PALETE, PALE_STATUS, PALE_QTD_ITENS) VALUES (nropalete, 0, 0);
  END;

  -- A picking activity of the user for the load onto the pallet: one CF line per item of the load's invoices
  -- (AG4CDFAT) of the order and customer (0 = all) picked in the galpao (0 = any) between rua p_ruai and p_ruaf
  -- (0 = any) that no other picking of the load has yet, from its picking address to the load's dock. p_tipo
  -- (cross-docking S/N) does not change the lines.
  PROCEDURE PROC_GERA_COLETA_MANUAL(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_pedido IN NUMBER,
    p_destino IN NUMBER, p_palete IN NUMBER, p_galpao IN NUMBER, p_ruai IN NUMBER, p_ruaf IN NUMBER, p_tipo IN VARCHAR2,
    p_atividade OUT NUMBER, p_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
    v_n NUMBER(15);
    v_doca NUMBER(15);
    v_ativ NUMBER(15);
  BEGIN
    p_erro := NULL;
    p_atividade := NULL;
    SELECT COUNT(*), MAX(PLN_DOCA) INTO v_n, v_doca FROM AG1PICKL
     WHERE PLN_LOJA = v_dep AND PLN_NUMERO_1 = p_carga AND PLN_FLAGS_5 <> 2;
    IF v_n = 0 THEN
      p_erro := 'Carga ' || p_carga || ' não encontrada';
      RETURN;
    END IF;
    p_erro := ERRO_PALETE(p_palete, p_carga);
    IF p_erro IS NOT NULL THEN RETURN; END IF;
    v_ativ := PROXIMA_ATIVIDADE();
    INSERT INTO AG5MOVDT (MIT_FILIAL, MIT_COD_ATIV, MIT_TIP_MOVIM, MIT_PALLET_EAN, MIT_COD_PROD, MIT_CLIENTE,
      MIT_QUANT_SOL, MIT_UNID_SOL, MIT_STA_MOVIM, MIT_GALPAO_ORIG, MIT_RUA_ORIG, MIT_PREDIO_ORIG, MIT_NIVEL_ORIG,
      MIT_APTO_ORIG, MIT_DOCA_ORIG, MIT_GALPAO_DEST, MIT_RUA_DEST, MIT_PREDIO_DEST, MIT_NIVEL_DEST, MIT_APTO_DEST,
      MIT_DOCA_DEST)
    SELECT p_filial, v_ativ, 'CF', p_palete, DIX_COD_ITEM, FLOOR(DIX_CLIENTE / 10),
           FLOOR(SUM(DIX_QTD_FAT) / NVL(NULLIF(MAX(DIX_QTD_EMB), 0), 1)),
           MOD(SUM(DIX_QTD_FAT), NVL(NULLIF(MAX(DIX_QTD_EMB), 0), 1)), 'AA',
           DIX_GALPAO, DIX_RUA, DIX_NRO, FLOOR(DIX_APT / 10), MOD(DIX_APT, 10), 0, 0, 0, 0, 0, 0, NVL(v_doca, 0)
      FROM AG4CDFAT
     WHERE DIX_LOJA = v_dep AND DIX_ROMANEIO = p_carga
       AND (NVL(p_pedido, 0) = 0 OR DIX_PEDIDO = p_pedido)
       AND (NVL(p_destino, 0) = 0 OR DIX_CLIENTE = p_destino)
       AND (NVL(p_galpao, 0) = 0 OR DIX_GALPAO = p_galpao)
       AND (NVL(p_ruaf, 0) = 0 OR DIX_RUA BETWEEN NVL(p_ruai, 0) AND p_ruaf)
       AND NOT EXISTS (SELECT 1 FROM AG5MOVDT D, AG5MOVCP C
                        WHERE C.MOV_FILIAL = p_filial AND C.MOV_MAPA = p_carga AND D.MIT_FILIAL = C.MOV_FILIAL
                          AND D.MIT_COD_ATIV = C.MOV_COD_ATIV AND D.MIT_TIP_MOVIM = 'CF'
                          AND D.MIT_COD_PROD = DIX_COD_ITEM AND D.MIT_CLIENTE = FLOOR(DIX_CLIENTE / 10))
     GROUP BY DIX_COD_ITEM, DIX_CLIENTE, DIX_GALPAO, DIX_RUA, DIX_NRO, DIX_APT;
    IF ROW_COUNT() = 0 THEN
      p_erro := 'Não há itens a separar para a carga ' || p_carga;
      RETURN;
    END IF;
    INSERT INTO AG5MOVCP (MOV_FILIAL, MOV_COD_ATIV, MOV_COD_OPER, MOV_MAPA, MOV_STA_MOVIM)
    VALUES (p_filial, v_ativ, RPAD(p_usuario, 10, ' '), p_carga, 'AA');
    REGISTRA_PALETE(v_dep, p_palete, p_carga, NULLIF(p_destino, 0), NVL(p_pedido, 0));
    p_atividade := v_ativ;
  END;

  -- Finishes a picking activity whose lines are all done; its pallets are closed (label to check).
  PROCEDURE PROC_FINALIZA_COLETA(p_filial IN NUMBER, p_atividade IN NUMBER, p_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
    v_sta VARCHAR2(2);
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
  BEGIN
    p_erro := NULL;
    SELECT COUNT(*), MAX(MOV_STA_MOVIM) INTO v_n, v_sta FROM AG5MOVCP
     WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividade;
    IF v_n = 0 THEN
      p_erro := 'Atividade não encontrada ' || p_atividade;
      RETURN;
    END IF;
    IF v_sta = 'FC' THEN
      p_erro := 'Atividade ' || p_atividade || ' já finalizada';
      RETURN;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG5MOVDT
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA';
    IF v_n > 0 THEN
      p_erro := 'Existem ' || v_n || ' itens pendentes na atividade ' || p_atividade;
      RETURN;
    END IF;
    UPDATE AG5MOVCP SET MOV_STA_MOVIM = 'FC' WHERE MOV_FILIAL = p_filial AND MOV_COD_ATIV = p_atividade;
    UPDATE AG5CPALI SET PALI_STATUS = 2
     WHERE PALI_DEPOSITO = v_dep AND NVL(PALI_STATUS, 0) <= 1
       AND PALI_PALETE IN (SELECT MIT_PALLET_EAN FROM AG5MOVDT WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade);
    UPDATE AG5CPALL SET PALE_STATUS = 2
     WHERE NVL(PALE_STATUS, 0) <= 1
       AND PALE_PALETE IN (SELECT MIT_PALLET_EAN FROM AG5MOVDT WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade);
  END;

  -- The activity's pending lines of the customer (without digit, 0 = all) go onto a new pallet; the one they were on
  -- is closed.
  PROCEDURE PROC_ABRE_NOVO_PALETE(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_destino IN NUMBER, p_palete IN NUMBER,
    p_atividade IN NUMBER, v_Erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
    v_n NUMBER(15);
    v_mapa NUMBER(15);
    v_cli NUMBER(15);
    v_pedido NUMBER(15);
  BEGIN
    ATIVIDADE_ABERTA(p_filial, p_atividade, v_mapa, v_Erro);
    IF v_Erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*), MAX(MIT_CLIENTE) INTO v_n, v_cli FROM AG5MOVDT
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
       AND (NVL(p_destino, 0) = 0 OR MIT_CLIENTE = p_destino);
    IF v_n = 0 THEN
      v_Erro := 'Não há itens pendentes para o destino ' || p_destino;
      RETURN;
    END IF;
    v_Erro := ERRO_PALETE(p_palete, v_mapa);
    IF v_Erro IS NOT NULL THEN RETURN; END IF;
    UPDATE AG5CPALL SET PALE_STATUS = 2
     WHERE PALE_PALETE <> p_palete AND NVL(PALE_STATUS, 0) <= 1
       AND PALE_PALETE IN (SELECT MIT_PALLET_EAN FROM AG5MOVDT
                            WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
                              AND (NVL(p_destino, 0) = 0 OR MIT_CLIENTE = p_destino));
    UPDATE AG5MOVDT SET MIT_PALLET_EAN = p_palete
     WHERE MIT_FILIAL = p_filial AND MIT_COD_ATIV = p_atividade AND MIT_STA_MOVIM = 'AA'
       AND (NVL(p_destino, 0) = 0 OR MIT_CLIENTE = p_destino);
    SELECT MAX(GFX_PEDIDO) INTO v_pedido FROM AG4CGFAT
     WHERE GFX_ROMANEIO = v_mapa AND GFX_CLIENTE = COM_DIGITO(v_cli);
    REGISTRA_PALETE(v_dep, p_palete, v_mapa, COM_DIGITO(NVL(NULLIF(p_destino, 0), v_cli)), NVL(v_pedido, 0));
  END;

  -- A store address (picking to a customer) can be used: it exists, is not blocked and, for a load (p_carga > 0),
  -- belongs to one of its customers.
  PROCEDURE PROC_VALIDA_ENDLOJA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_nivel IN NUMBER, p_apt IN NUMBER, v_Erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := COM_DIGITO(p_filial);
    v_n NUMBER(15);
  BEGIN
    v_Erro := ERRO_ENDERECO(v_dep, p_galpao, p_rua, p_predio, p_nivel * 10 + p_apt, NULL);
    IF v_Erro IS NOT NULL OR NVL(p_carga, 0) = 0 THEN RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM AG3CEEST, AG4CGFAT
     WHERE EES_DEPOSITO = v_dep AND EES_GALPAO = p_galpao AND EES_RUA = p_rua AND EES_NRO = p_predio
       AND EES_APT = p_nivel * 10 + p_apt AND GFX_ROMANEIO = p_carga AND GFX_CLIENTE = EES_COD_ENTIDADE;
    IF v_n = 0 THEN
      v_Erro := 'Loja do endereço não pertence à carga ' || p_carga;
    END IF;
  END;

  -- Units of the product asked by picking lines (CF, done or not) from the address (galpao 0 = any) in loads of the
  -- store (p_carga 0 = any): 0 when the product is not in a load.
  PROCEDURE PROC_VALIDA_PRODCROSS(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_galpao IN NUMBER,
    p_rua IN NUMBER, p_predio IN NUMBER, p_nivel IN NUMBER, p_apt IN NUMBER, p_produto IN NUMBER,
    p_quantidade OUT NUMBER, v_Erro OUT VARCHAR2) AS
  BEGIN
    v_Erro := NULL;
    p_quantidade := 0;
    IF NVL(p_galpao, 0) > 0 THEN
      v_Erro := ERRO_ENDERECO(COM_DIGITO(p_filial), p_galpao, p_rua, p_predio, p_nivel * 10 + p_apt, NULL);
      IF v_Erro IS NOT NULL THEN RETURN; END IF;
    END IF;
    SELECT NVL(SUM(NVL(MIT_QUANT_SOL, 0) * EMBALAGEM(MIT_COD_PROD, MIT_TIP_MOVIM, COM_DIGITO(p_filial), MOV_MAPA,
                                                   MIT_CLIENTE) + NVL(MIT_UNID_SOL, 0)), 0)
      INTO p_quantidade
      FROM AG5MOVDT, AG5MOVCP
     WHERE MIT_FILIAL = p_filial AND MIT_COD_PROD = p_produto AND MIT_TIP_MOVIM = 'CF'
       AND MOV_FILIAL = MIT_FILIAL AND MOV_COD_ATIV = MIT_COD_ATIV
       AND (NVL(p_carga, 0) = 0 OR MOV_MAPA = p_carga)
       AND (NVL(p_galpao, 0) = 0 OR (MIT_GALPAO_ORIG = p_galpao AND MIT_RUA_ORIG = p_rua AND MIT_PREDIO_ORIG = p_predio
                                     AND MIT_NIVEL_ORIG = p_nivel AND MIT_APTO_ORIG = p_apt));
  END;

  -- Free move, one address (P_FILIAL = deposit with digit). P_TIPO 'O': the origin, where the product (and the
  -- pallet, 0 = any) must be stocked: P_PALETE_RETORNO = its pallet. Any other P_TIPO: the destination:
  -- P_PALETE_RETORNO = P_PALETE. P_CONSIST 1 when the address holds nothing but the product, else 0. A blocked address
  -- is refused; one that is not registered is left to the caller.
  PROCEDURE PROC_VALIDA_MOV_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO IN NUMBER, P_RUA IN NUMBER, P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_TIPO IN VARCHAR2,
    P_PALETE_RETORNO OUT NUMBER, P_CONSIST OUT NUMBER, V_ERRO OUT VARCHAR2) AS
    v_apt NUMBER(15) := P_NIVEL * 10 + P_APTO;
    v_n NUMBER(15);
    v_pal NUMBER(15);
    v_bloqueio VARCHAR2(1);
  BEGIN
    V_ERRO := NULL;
    P_CONSIST := 0;
    P_PALETE_RETORNO := P_PALETE;
    SELECT MAX(EES_BLOQUEIO) INTO v_bloqueio FROM AG3CEEST
     WHERE EES_DEPOSITO = P_FILIAL AND EES_GALPAO = P_GALPAO AND EES_RUA = P_RUA AND EES_NRO = P_PREDIO
       AND EES_APT = v_apt;
    IF v_bloqueio = 'S' THEN
      V_ERRO := 'Endereço bloqueado';
      RETURN;
    END IF;
    IF P_TIPO = 'O' THEN
      SELECT COUNT(*), MAX(LES_NRO_PALLET_3) INTO v_n, v_pal FROM AG3CLEST
       WHERE LES_DEPOSITO = P_FILIAL AND LES_GALPAO = P_GALPAO AND LES_RUA = P_RUA AND LES_NRO = P_PREDIO
         AND LES_APT = v_apt AND LES_PRODUTO = COM_DIGITO(P_PRODUTO)
         AND (NVL(P_PALETE, 0) = 0 OR LES_NRO_PALLET_3 = P_PALETE);
      IF v_n = 0 THEN
        V_ERRO := 'Produto não encontrado no endereço';
        RETURN;
      END IF;
      P_PALETE_RETORNO := v_pal;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG3CLEST
     WHERE LES_DEPOSITO = P_FILIAL AND LES_GALPAO = P_GALPAO AND LES_RUA = P_RUA AND LES_NRO = P_PREDIO
       AND LES_APT = v_apt AND LES_PRODUTO <> COM_DIGITO(P_PRODUTO);
    P_CONSIST := CASE WHEN v_n = 0 THEN 1 ELSE 0 END;
  END;

  -- Free move, the origin is taken: the product's stock there (on the pallet, 0 = any) is being moved (status 3).
  PROCEDURE PROC_MOVIMENTA_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO IN NUMBER, P_RUA IN NUMBER, P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_TIPO IN VARCHAR2,
    V_ERRO OUT VARCHAR2) AS
  BEGIN
    V_ERRO := NULL;
    UPDATE AG3CLEST SET LES_STATUS = 3
     WHERE LES_DEPOSITO = P_FILIAL AND LES_GALPAO = P_GALPAO AND LES_RUA = P_RUA AND LES_NRO = P_PREDIO
       AND LES_APT = P_NIVEL * 10 + P_APTO AND LES_PRODUTO = COM_DIGITO(P_PRODUTO)
       AND (NVL(P_PALETE, 0) = 0 OR LES_NRO_PALLET_3 = P_PALETE);
    IF ROW_COUNT() = 0 THEN
      V_ERRO := 'Produto não encontrado no endereço';
    END IF;
  END;

  -- Free move, done: P_QTDEMOV units of the product (on the pallet, 0 = any) go from the origin to the destination,
  -- with the lot (p_codlote, blank = none). V_PALETE: the pallet at the destination (0 in a picking address; the same
  -- pallet when all of it moves, else a new one).
  PROCEDURE PROC_FINALIZA_MOV_LIVRE(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_PRODUTO IN NUMBER, P_PALETE IN NUMBER,
    P_GALPAO_ORG IN NUMBER, P_RUA_ORG IN NUMBER, P_PREDIO_ORG IN NUMBER, P_NIVEL_ORG IN NUMBER, P_APTO_ORG IN NUMBER,
    p_codlote IN VARCHAR2, p_validade IN NUMBER, P_GALPAO_DES IN NUMBER, P_RUA_DES IN NUMBER, P_PREDIO_DES IN NUMBER,
    P_NIVEL_DES IN NUMBER, P_APTO_DES IN NUMBER, P_QTDEMOV IN NUMBER(15,3), V_PALETE OUT NUMBER, V_ERRO OUT VARCHAR2) AS
    v_org NUMBER(15) := P_NIVEL_ORG * 10 + P_APTO_ORG;
    v_des NUMBER(15) := P_NIVEL_DES * 10 + P_APTO_DES;
    v_prod NUMBER(15) := COM_DIGITO(P_PRODUTO);
    v_pal NUMBER(15) := NULLIF(P_PALETE, 0);
    v_saldo NUMBER(15,3);
    v_valid NUMBER(15);
  BEGIN
    V_ERRO := NULL;
    V_PALETE := NULL;
    SELECT NVL(SUM(LES_QTD_ESTQ_UN), 0), MAX(LES_VALIDADE), MAX(LES_NRO_PALLET_3) INTO v_saldo, v_valid, V_PALETE
      FROM AG3CLEST
     WHERE LES_DEPOSITO = P_FILIAL AND LES_GALPAO = P_GALPAO_ORG AND LES_RUA = P_RUA_ORG AND LES_NRO = P_PREDIO_ORG
       AND LES_APT = v_org AND LES_PRODUTO = v_prod AND (v_pal IS NULL OR LES_NRO_PALLET_3 = v_pal);
    IF v_saldo = 0 THEN
      V_ERRO := 'Produto não encontrado no endereço de origem';
      RETURN;
    END IF;
    V_ERRO := ERRO_ENDERECO(P_FILIAL, P_GALPAO_DES, P_RUA_DES, P_PREDIO_DES, v_des, 'de destino');
    IF V_ERRO IS NOT NULL THEN RETURN; END IF;
    IF P_GALPAO_DES = P_GALPAO_ORG AND P_RUA_DES = P_RUA_ORG AND P_PREDIO_DES = P_PREDIO_ORG AND v_des = v_org THEN
      V_ERRO := 'Endereço de destino igual ao de origem';
      RETURN;
    END IF;
    IF NVL(P_QTDEMOV, 0) <= 0 OR P_QTDEMOV > v_saldo THEN
      V_ERRO := 'Quantidade inválida: o saldo do endereço é ' || v_saldo;
      RETURN;
    END IF;
    IF TIPO_ENDERECO(P_FILIAL, P_GALPAO_DES, P_RUA_DES, P_PREDIO_DES, v_des) = 1 THEN
      V_PALETE := 0;
    ELSIF P_QTDEMOV < v_saldo OR NVL(V_PALETE, 0) = 0 THEN
      V_PALETE := PROXIMO_PALETE();
    END IF;
    IF TRIM(p_codlote) IS NOT NULL THEN
      MOVE_LOTE(FLOOR(P_FILIAL / 10), P_PRODUTO, TRIM(p_codlote), P_QTDEMOV, p_validade, P_GALPAO_ORG, P_RUA_ORG,
        P_PREDIO_ORG, P_NIVEL_ORG, P_APTO_ORG, P_GALPAO_DES, P_RUA_DES, P_PREDIO_DES, P_NIVEL_DES, P_APTO_DES, V_ERRO);
      IF V_ERRO IS NOT NULL THEN RETURN; END IF;
    END IF;
    TIRA_ESTOQUE(P_FILIAL, P_GALPAO_ORG, P_RUA_ORG, P_PREDIO_ORG, v_org, v_prod, v_pal, P_QTDEMOV, V_ERRO);
    IF V_ERRO IS NOT NULL THEN RETURN; END IF;
    UPDATE AG3CLEST SET LES_STATUS = 1
     WHERE LES_DEPOSITO = P_FILIAL AND LES_GALPAO = P_GALPAO_ORG AND LES_RUA = P_RUA_ORG AND LES_NRO = P_PREDIO_ORG
       AND LES_APT = v_org AND LES_PRODUTO = v_prod AND LES_STATUS = 3;
    POE_ESTOQUE(P_FILIAL, P_GALPAO_DES, P_RUA_DES, P_PREDIO_DES, v_des, v_prod, V_PALETE, P_QTDEMOV,
      NVL(NULLIF(p_validade, 0), v_valid));
  END;

  -- Units of the product that fit in the address (P_FILIAL = deposit with digit): as many of its supplier boxes
  -- (GIT_ALTURA/LARGURA/COMPRIMENTO_EMB, cm) as the address volume (EES_VOLUME, m3) holds, times units per box;
  -- NULL when the product has no box size.
  PROCEDURE PROC_CALCULA_OCUPACAO(P_FILIAL IN NUMBER, P_USUARIO IN VARCHAR2, P_GALPAO IN NUMBER, P_RUA IN NUMBER,
    P_PREDIO IN NUMBER, P_NIVEL IN NUMBER, P_APTO IN NUMBER, P_PRODUTO IN NUMBER, P_CALCULADO OUT NUMBER,
    V_ERRO OUT VARCHAR2) AS
    v_vol NUMBER(15,3);
    v_n NUMBER(15);
    v_caixa NUMBER(15,6);
    v_emb NUMBER(15);
  BEGIN
    P_CALCULADO := NULL;
    V_ERRO := ERRO_ENDERECO(P_FILIAL, P_GALPAO, P_RUA, P_PREDIO, P_NIVEL * 10 + P_APTO, NULL);
    IF V_ERRO IS NOT NULL THEN RETURN; END IF;
    SELECT MAX(EES_VOLUME) INTO v_vol FROM AG3CEEST
     WHERE EES_DEPOSITO = P_FILIAL AND EES_GALPAO = P_GALPAO AND EES_RUA = P_RUA AND EES_NRO = P_PREDIO
       AND EES_APT = P_NIVEL * 10 + P_APTO;
    SELECT COUNT(*), MAX(GIT_ALTURA_EMB * GIT_LARGURA_EMB * GIT_COMPRIMENTO_EMB / 1000000), MAX(GIT_EMB_FOR)
      INTO v_n, v_caixa, v_emb
      FROM AA3CITEM WHERE GIT_COD_ITEM = P_PRODUTO;
    IF v_n = 0 THEN
      V_ERRO := 'Produto não cadastrado';
      RETURN;
    END IF;
    IF NVL(v_caixa, 0) > 0 THEN
      P_CALCULADO := FLOOR(NVL(v_vol, 0) / v_caixa) * NVL(NULLIF(v_emb, 0), 1);
    END IF;
  END;

  -- The address becomes the product's picking address (P_FILIAL = deposit with digit) with its replenishment point,
  -- capacities and random flag; the previous one (origin, galpao 0 = none) is released and its stock of the product
  -- moves along.
  PROCEDURE PROC_CONFIRMA_MOVIMENTACAO_PIC(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_produto IN NUMBER,
    p_galpao_org IN NUMBER, p_rua_org IN NUMBER, p_predio_org IN NUMBER, p_nivel_org IN NUMBER, p_apto_org IN NUMBER,
    p_galpao_dst IN NUMBER, p_rua_dst IN NUMBER, p_predio_dst IN NUMBER, p_nivel_dst IN NUMBER, p_apto_dst IN NUMBER,
    p_reposicao IN NUMBER(15,3), p_capac_max IN NUMBER(15,3), p_capac_pdr IN NUMBER(15,3), p_aleatorio IN VARCHAR2,
    v_erro OUT VARCHAR2) AS
    v_prod NUMBER(15) := COM_DIGITO(p_produto);
    v_org NUMBER(15) := p_nivel_org * 10 + p_apto_org;
    v_dst NUMBER(15) := p_nivel_dst * 10 + p_apto_dst;
    v_rese NUMBER(15);
  BEGIN
    v_erro := ERRO_ENDERECO(p_filial, p_galpao_dst, p_rua_dst, p_predio_dst, v_dst, NULL);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT MAX(EES_PROD_RESE) INTO v_rese FROM AG3CEEST
     WHERE EES_DEPOSITO = p_filial AND EES_GALPAO = p_galpao_dst AND EES_RUA = p_rua_dst AND EES_NRO = p_predio_dst
       AND EES_APT = v_dst;
    IF NVL(v_rese, 0) > 0 AND v_rese <> v_prod THEN
      v_erro := 'Endereço reservado para o produto ' || v_rese;
      RETURN;
    END IF;
    IF NVL(p_galpao_org, 0) > 0 THEN
      UPDATE AG3CEEST SET EES_PROD_RESE = 0
       WHERE EES_DEPOSITO = p_filial AND EES_GALPAO = p_galpao_org AND EES_RUA = p_rua_org AND EES_NRO = p_predio_org
         AND EES_APT = v_org AND EES_PROD_RESE = v_prod;
      UPDATE AG3CLEST SET LES_GALPAO = p_galpao_dst, LES_RUA = p_rua_dst, LES_NRO = p_predio_dst, LES_APT = v_dst
       WHERE LES_DEPOSITO = p_filial AND LES_GALPAO = p_galpao_org AND LES_RUA = p_rua_org AND LES_NRO = p_predio_org
         AND LES_APT = v_org AND LES_PRODUTO = v_prod;
    END IF;
    UPDATE AG3CEEST SET EES_TIPO_ENDERECO_1 = 1, EES_PROD_RESE = v_prod, EES_QTD_ESTQ_REP = p_reposicao,
           EES_CAPACI_VOL = p_capac_max, EES_CAPACI_UND = p_capac_pdr, EES_ALEATORIO = p_aleatorio
     WHERE EES_DEPOSITO = p_filial AND EES_GALPAO = p_galpao_dst AND EES_RUA = p_rua_dst AND EES_NRO = p_predio_dst
       AND EES_APT = v_dst;
  END;
END;
//

DELIMITER ;
