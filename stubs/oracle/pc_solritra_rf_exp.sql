-- PC_SOLRITRA_RF_EXP: checking of picked orders (wsConferencia -> DAL/Conferencia.cs), the pallet label check
-- (wsEtiquetagem -> DAL/etiquetagem.cs) and the adjustment log (DAL/Movimentacao.cs GravaLog_Ajuste).
-- Checking: a header AG5CEXCP (CEX_LOJA = store without digit, CEX_COD_ATIV = the activity ("ordem"), CEX_CLIENTE =
-- customer without digit, CEX_STA_CONFER: AB open, EC being checked, DV divergent, FC finished) and its items
-- AG5CEXDT (CIT_COD_PROD = item without digit, CIT_QTD_FAT units to check, CIT_EMB_FAT units per pack, CIT_QTD_CNF1 /
-- CIT_QTD_CNF2 first and second count, CIT_CONFIRMA 1 once counted, CIT_STA_CONFER: AB to count, RC to recount,
-- OK, DV divergent, LB divergence released).
-- Labels: the lines AG5CPALI of the pallets AG5CPALL (deposit with digit; product without digit; status 2 = label
-- to check, 5 = label checked, ready for the load check, see pc_solritra_rf_emb.sql); PALI_ETIQUETA is the label.
-- Every procedure but PROC_GRAVA_LOG reports a refusal in its OUT v_erro text (the DAL throws it when not empty).
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_EXP AS
  FUNCTION VERSAO RETURN VARCHAR2;
  PROCEDURE PROC_GERA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_pedido IN NUMBER,
    p_destino IN NUMBER, p_palete IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_INICIA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_status OUT VARCHAR2, v_erro OUT VARCHAR2);
  PROCEDURE PROC_CONFIRMA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_produto IN NUMBER, p_codlote IN VARCHAR2, p_codloteant IN VARCHAR2, p_validade IN NUMBER,
    p_qtdecx IN NUMBER(15,3), p_qtdeun IN NUMBER(15,3), v_erro OUT VARCHAR2);
  PROCEDURE PROC_LIBERA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_produto IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_FINALIZA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_ETIQUETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_etiqueta IN NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_CONFIRMA_ETIQUETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER,
    p_etiqueta IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_LOG(p_loja IN NUMBER, p_transacao IN VARCHAR2, p_mapa IN NUMBER, p_produto IN NUMBER,
    p_qtdeIni IN NUMBER(15,3), p_qtdeAj IN NUMBER(15,3), p_usuario IN VARCHAR2, p_motivo IN NUMBER,
    p_observacao IN VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_EXP AS

  FUNCTION VERSAO RETURN VARCHAR2 AS
  BEGIN
    RETURN '1.0';
  END;

  -- The status of checking activity p_ordem at store p_filial; NULL when it does not exist.
  FUNCTION STATUS_CONFERENCIA(p_filial IN NUMBER, p_ordem IN NUMBER) RETURN VARCHAR2 AS
    v_sta VARCHAR2(2);
  BEGIN
    SELECT MAX(CEX_STA_CONFER) INTO v_sta FROM AG5CEXCP WHERE CEX_LOJA = p_filial AND CEX_COD_ATIV = p_ordem;
    RETURN v_sta;
  END;

  -- An error text when the checking p_ordem of status p_sta does not exist or is finished, else NULL.
  FUNCTION CONFERENCIA_FECHADA(p_ordem IN NUMBER, p_sta IN VARCHAR2) RETURN VARCHAR2 AS
  BEGIN
    IF p_sta IS NULL THEN
      RETURN 'Conferência ' || p_ordem || ' inexistente';
    ELSIF p_sta = 'FC' THEN
      RETURN 'Conferência ' || p_ordem || ' já finalizada';
    END IF;
    RETURN NULL;
  END;

  -- A new checking activity with the picked lines (AG5CPALI, quantity picked > 0) of load p_carga at the store's
  -- deposit: of destination p_destino (customer without digit) and pallet p_palete, each when not 0; one item per
  -- product. The dock is the load's (its picking list AG1PICKL). (The order p_pedido has no column on the pallet lines.)
  PROCEDURE PROC_GERA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_pedido IN NUMBER,
    p_destino IN NUMBER, p_palete IN NUMBER, v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := p_filial * 10 + DAC(p_filial);
    v_n NUMBER(15);
    v_ativ NUMBER(15);
    v_cliente NUMBER(15);
    v_doca NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*), FLOOR(MIN(PALI_DESTINO) / 10) INTO v_n, v_cliente FROM AG5CPALI
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND NVL(PALI_QTD_SEP, 0) > 0 AND NVL(PALI_STATUS, 0) <> 9
       AND (NVL(p_destino, 0) = 0 OR FLOOR(PALI_DESTINO / 10) = p_destino)
       AND (NVL(p_palete, 0) = 0 OR PALI_PALETE = p_palete);
    IF v_n = 0 THEN
      v_erro := 'Nenhum item separado para a carga ' || p_carga;
      RETURN;
    END IF;
    SELECT NVL(MAX(PLN_DOCA), 0) INTO v_doca FROM AG1PICKL WHERE PLN_LOJA = v_dep AND PLN_NUMERO_1 = p_carga;
    SELECT NVL(MAX(CEX_COD_ATIV), 0) + 1 INTO v_ativ FROM AG5CEXCP;
    INSERT INTO AG5CEXDT (CIT_LOJA, CIT_COD_ATIV, CIT_COD_PROD, CIT_QTD_FAT, CIT_EMB_FAT, CIT_QTD_CNF1, CIT_QTD_CNF2,
      CIT_CONFIRMA, CIT_STA_CONFER, CIT_LOTE, CIT_VALIDADE)
    SELECT p_filial, v_ativ, PALI_PRODUTO, SUM(PALI_QTD_SEP), MAX(PALI_QTD_EMB), 0, 0, 0, 'AB', NULL, 0
      FROM AG5CPALI
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND NVL(PALI_QTD_SEP, 0) > 0 AND NVL(PALI_STATUS, 0) <> 9
       AND (NVL(p_destino, 0) = 0 OR FLOOR(PALI_DESTINO / 10) = p_destino)
       AND (NVL(p_palete, 0) = 0 OR PALI_PALETE = p_palete)
     GROUP BY PALI_PRODUTO;
    v_n := ROW_COUNT();
    INSERT INTO AG5CEXCP (CEX_LOJA, CEX_COD_ATIV, CEX_CARGA, CEX_CLIENTE, CEX_NUM_DOCA, CEX_QTD_ITENS, CEX_COD_OPER,
      CEX_STA_CONFER)
    VALUES (p_filial, v_ativ, p_carga, NVL(NULLIF(p_destino, 0), v_cliente), v_doca, v_n, p_usuario, 'AB');
  END;

  -- Starts (or resumes) the checking: status EC with the user as operator; p_status gives the new status.
  PROCEDURE PROC_INICIA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_status OUT VARCHAR2, v_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2) := STATUS_CONFERENCIA(p_filial, p_ordem);
    v_oper VARCHAR2(20);
  BEGIN
    p_status := v_sta;
    v_erro := CONFERENCIA_FECHADA(p_ordem, v_sta);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT MAX(CEX_COD_OPER) INTO v_oper FROM AG5CEXCP WHERE CEX_LOJA = p_filial AND CEX_COD_ATIV = p_ordem;
    IF v_sta = 'EC' AND v_oper IS NOT NULL AND v_oper <> p_usuario THEN
      v_erro := 'Conferência em andamento pelo usuário ' || v_oper;
      RETURN;
    END IF;
    UPDATE AG5CEXCP SET CEX_STA_CONFER = 'EC', CEX_COD_OPER = p_usuario
     WHERE CEX_LOJA = p_filial AND CEX_COD_ATIV = p_ordem;
    p_status := 'EC';
  END;

  -- One count of product p_produto (without digit): p_qtdecx packs of CIT_EMB_FAT units plus p_qtdeun units, with
  -- its lot and expiry. The first count that differs from the quantity to check asks for a recount (v_erro); the
  -- recount is kept as it is, the item then being OK or DV (divergent).
  PROCEDURE PROC_CONFIRMA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_produto IN NUMBER, p_codlote IN VARCHAR2, p_codloteant IN VARCHAR2, p_validade IN NUMBER,
    p_qtdecx IN NUMBER(15,3), p_qtdeun IN NUMBER(15,3), v_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2) := STATUS_CONFERENCIA(p_filial, p_ordem);
    v_n NUMBER(15);
    v_fat NUMBER(15,3);
    v_emb NUMBER(15);
    v_item VARCHAR2(2);
    v_qtd NUMBER(15,3);
  BEGIN
    v_erro := CONFERENCIA_FECHADA(p_ordem, v_sta);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*), MAX(CIT_QTD_FAT), MAX(CIT_EMB_FAT), MAX(CIT_STA_CONFER) INTO v_n, v_fat, v_emb, v_item
      FROM AG5CEXDT WHERE CIT_LOJA = p_filial AND CIT_COD_ATIV = p_ordem AND CIT_COD_PROD = p_produto;
    IF v_n = 0 THEN
      v_erro := 'Produto não pertence à conferência';
      RETURN;
    END IF;
    v_qtd := NVL(p_qtdecx, 0) * NVL(v_emb, 1) + NVL(p_qtdeun, 0);
    IF v_item = 'RC' THEN
      UPDATE AG5CEXDT SET CIT_QTD_CNF2 = v_qtd, CIT_CONFIRMA = 1,
             CIT_STA_CONFER = CASE WHEN v_qtd = v_fat THEN 'OK' ELSE 'DV' END,
             CIT_LOTE = TRIM(p_codlote), CIT_VALIDADE = NVL(p_validade, 0)
       WHERE CIT_LOJA = p_filial AND CIT_COD_ATIV = p_ordem AND CIT_COD_PROD = p_produto;
    ELSE
      UPDATE AG5CEXDT SET CIT_QTD_CNF1 = v_qtd, CIT_QTD_CNF2 = 0,
             CIT_CONFIRMA = CASE WHEN v_qtd = v_fat THEN 1 ELSE 0 END,
             CIT_STA_CONFER = CASE WHEN v_qtd = v_fat THEN 'OK' ELSE 'RC' END,
             CIT_LOTE = TRIM(p_codlote), CIT_VALIDADE = NVL(p_validade, 0)
       WHERE CIT_LOJA = p_filial AND CIT_COD_ATIV = p_ordem AND CIT_COD_PROD = p_produto;
      IF v_qtd <> v_fat THEN
        v_erro := 'Quantidade divergente: reconte o produto';
      END IF;
    END IF;
  END;

  -- Accepts the divergence of a DV item (status LB).
  PROCEDURE PROC_LIBERA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    p_produto IN NUMBER, v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    v_erro := NULL;
    IF STATUS_CONFERENCIA(p_filial, p_ordem) IS NULL THEN
      v_erro := 'Conferência ' || p_ordem || ' inexistente';
      RETURN;
    END IF;
    UPDATE AG5CEXDT SET CIT_STA_CONFER = 'LB'
     WHERE CIT_LOJA = p_filial AND CIT_COD_ATIV = p_ordem AND CIT_COD_PROD = p_produto AND CIT_STA_CONFER = 'DV';
    v_n := ROW_COUNT();
    IF v_n = 0 THEN
      v_erro := 'Produto não está divergente na conferência';
    END IF;
  END;

  -- Closes the checking when every item is counted: DV while an item is divergent (the DAL then lists them), else FC.
  PROCEDURE PROC_FINALIZA_CONFERENCIA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_ordem IN NUMBER,
    v_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2) := STATUS_CONFERENCIA(p_filial, p_ordem);
    v_pend NUMBER(15);
    v_div NUMBER(15);
  BEGIN
    v_erro := CONFERENCIA_FECHADA(p_ordem, v_sta);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT NVL(SUM(CASE WHEN CIT_STA_CONFER IN ('AB', 'RC') THEN 1 ELSE 0 END), 0),
           NVL(SUM(CASE WHEN CIT_STA_CONFER = 'DV' THEN 1 ELSE 0 END), 0)
      INTO v_pend, v_div
      FROM AG5CEXDT WHERE CIT_LOJA = p_filial AND CIT_COD_ATIV = p_ordem;
    IF v_pend > 0 THEN
      v_erro := 'Existem ' || v_pend || ' itens não conferidos';
      RETURN;
    END IF;
    UPDATE AG5CEXCP SET CEX_STA_CONFER = CASE WHEN v_div > 0 THEN 'DV' ELSE 'FC' END
     WHERE CEX_LOJA = p_filial AND CEX_COD_ATIV = p_ordem;
  END;

  -- Checks label p_etiqueta at deposit p_filial (with digit): it exists, is of load p_carga and is still to check.
  FUNCTION ERRO_ETIQUETA(p_filial IN NUMBER, p_carga IN NUMBER, p_etiqueta IN NUMBER) RETURN VARCHAR2 AS
    v_n NUMBER(15);
    v_carga NUMBER(15);
    v_sta NUMBER(15);
  BEGIN
    SELECT COUNT(*), MAX(PALI_CARGA), MIN(PALI_STATUS) INTO v_n, v_carga, v_sta FROM AG5CPALI
     WHERE PALI_DEPOSITO = p_filial AND PALI_ETIQUETA = p_etiqueta;
    IF v_n = 0 THEN
      RETURN 'Etiqueta ' || p_etiqueta || ' inválida';
    ELSIF v_carga <> p_carga THEN
      RETURN 'Etiqueta pertence à carga ' || v_carga;
    ELSIF v_sta <> 2 THEN
      RETURN 'Etiqueta ' || p_etiqueta || ' já conferida';
    END IF;
    RETURN NULL;
  END;

  PROCEDURE PROC_VALIDA_ETIQUETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_etiqueta IN NUMBER,
    v_erro OUT VARCHAR2) AS
  BEGIN
    v_erro := ERRO_ETIQUETA(p_filial, p_carga, p_etiqueta);
  END;

  -- Marks the label checked (line status 5); a pallet whose labels are all checked goes to status 5 as well.
  PROCEDURE PROC_CONFIRMA_ETIQUETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER,
    p_etiqueta IN NUMBER, v_erro OUT VARCHAR2) AS
  BEGIN
    v_erro := ERRO_ETIQUETA(p_filial, p_carga, p_etiqueta);
    IF v_erro IS NOT NULL THEN
      RETURN;
    END IF;
    UPDATE AG5CPALI SET PALI_STATUS = 5 WHERE PALI_DEPOSITO = p_filial AND PALI_ETIQUETA = p_etiqueta;
    UPDATE AG5CPALL SET PALE_STATUS = 5
     WHERE PALE_DEPOSITO = p_filial AND PALE_CARGA = p_carga AND PALE_STATUS = 2
       AND NOT EXISTS (SELECT 1 FROM AG5CPALI WHERE PALI_DEPOSITO = PALE_DEPOSITO AND PALI_CARGA = PALE_CARGA
                          AND PALI_PALETE = PALE_PALETE AND PALI_STATUS = 2);
  END;

  -- One row of the adjustment log AG5LOGAJ.
  PROCEDURE PROC_GRAVA_LOG(p_loja IN NUMBER, p_transacao IN VARCHAR2, p_mapa IN NUMBER, p_produto IN NUMBER,
    p_qtdeIni IN NUMBER(15,3), p_qtdeAj IN NUMBER(15,3), p_usuario IN VARCHAR2, p_motivo IN NUMBER,
    p_observacao IN VARCHAR2) AS
  BEGIN
    INSERT INTO AG5LOGAJ (LOG_LOJA, LOG_TRANSACAO, LOG_MAPA, LOG_PRODUTO, LOG_QTDE_INI, LOG_QTDE_AJ, LOG_USUARIO,
      LOG_MOTIVO, LOG_OBSERVACAO, LOG_DATA)
    VALUES (p_loja, p_transacao, p_mapa, p_produto, p_qtdeIni, p_qtdeAj, p_usuario, p_motivo, p_observacao, SYSDATE);
  END;
END;
//

DELIMITER ;
