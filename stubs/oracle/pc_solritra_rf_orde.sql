-- PC_SOLRITRA_RF_ORDE: production-order requisitions, their delivery and production posting (wsOrdemProducao ->
-- DAL/OrdemProducao.cs). The DAL passes the store with its digit (1015) as p_filial.
-- Requisition (picking document) lines AG1COLEX: deposit and client = store with digit, product with digit, COLE_QTD_UN
-- asked, COLE_QTD_UN_SEP picked, COLE_STA_SEP NULL/'AA' open, 'AO' picked (a quantity recorded), 'FC' picking closed.
-- Components AA2ASPRO of a document: romaneio, date and recipe of its production order (AA2ORPRO), component and associated
-- item (0 = none; when set, the associated item is picked in the component's place), both without digit; ASPRO_COLETA 'S'
-- once picked and closed, ASPRO_ENTREGUE 'S' once delivered to the production section.
-- Production orders AA2ORPRO: romaneio, date (CyyMMdd), recipe without digit, section, store in the first 8 of the 9 digits
-- of RMSRSV_001 (as the DAL compares them); ORPRO_QTDE_RFCOLPROD the quantity counted on the RF, ORPRO_RFCOLPROD 'S' once
-- counted, ORPRO_ATU 'S' once posted (no longer counted).
-- Every procedure answers a refusal in v_erro, which the DAL throws when not empty.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_ORDE AS
  PROCEDURE PROC_GRAVA_ORD_PRODUC(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, p_cod_prod IN NUMBER,
    p_qtde IN NUMBER(15,3), v_erro OUT VARCHAR2);
  PROCEDURE PROC_FECHAR_COLETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_ENTREGA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, p_secao IN NUMBER,
    p_cod_prod IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_ZERA_CONTAGEM(p_filial IN NUMBER, p_numrom IN NUMBER, p_cod_prod IN NUMBER, p_secao IN NUMBER,
    p_data IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_LANCAR_PRODUCAO(p_filial IN NUMBER, p_numrom IN NUMBER, p_cod_prod IN NUMBER, p_secao IN NUMBER,
    p_data IN NUMBER, p_qtde IN NUMBER(15,3), v_total OUT NUMBER(15,3), v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_ORDE AS

  -- An error text when the store's production order (romaneio, recipe without digit, section, date) does not exist or
  -- is already posted, else NULL.
  FUNCTION ORDEM_FECHADA(p_filial IN NUMBER, p_numrom IN NUMBER, p_cod_prod IN NUMBER, p_secao IN NUMBER,
    p_data IN NUMBER) RETURN VARCHAR2 AS
    v_n NUMBER(15);
    v_atu NUMBER(15);
  BEGIN
    SELECT COUNT(*), NVL(SUM(CASE WHEN ORPRO_ATU = 'S' THEN 1 ELSE 0 END), 0) INTO v_n, v_atu FROM AA2ORPRO
     WHERE ORPRO_NUM_ROMANEIO = p_numrom AND ORPRO_COD_RECEITA = p_cod_prod AND ORPRO_SECAO = p_secao
       AND ORPRO_DATA_PROD = p_data AND SUBSTR(LPAD(RMSRSV_001, 9, '0'), 1, 8) = LPAD(p_filial, 8, '0');
    IF v_n = 0 THEN
      RETURN 'Ordem de produção não encontrada';
    ELSIF v_atu > 0 THEN
      RETURN 'Ordem de produção já atualizada';
    END IF;
    RETURN NULL;
  END;

  -- Records the quantity picked of a product (with digit) of the store's requisition p_numreq: the line becomes 'AO'.
  PROCEDURE PROC_GRAVA_ORD_PRODUC(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, p_cod_prod IN NUMBER,
    p_qtde IN NUMBER(15,3), v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
    v_fechado NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*), NVL(SUM(CASE WHEN COLE_STA_SEP = 'FC' THEN 1 ELSE 0 END), 0) INTO v_n, v_fechado FROM AG1COLEX
     WHERE COLE_DEPOSITO = p_filial AND COLE_DOCUMENTO = p_numreq AND COLE_PRODUTO = p_cod_prod;
    IF v_n = 0 THEN
      v_erro := 'Produto ' || p_cod_prod || ' não pertence à requisição ' || p_numreq;
    ELSIF v_fechado > 0 THEN
      v_erro := 'Requisição ' || p_numreq || ' já fechada';
    ELSIF p_qtde IS NULL OR p_qtde < 0 THEN
      v_erro := 'Quantidade inválida';
    ELSE
      UPDATE AG1COLEX SET COLE_QTD_UN_SEP = p_qtde, COLE_STA_SEP = 'AO'
       WHERE COLE_DEPOSITO = p_filial AND COLE_DOCUMENTO = p_numreq AND COLE_PRODUTO = p_cod_prod;
    END IF;
  END;

  -- Closes the picking of the store's requisition p_numreq: its open lines become 'FC', and the components (or their
  -- associated items) picked with a quantity are marked collected, to be delivered.
  PROCEDURE PROC_FECHAR_COLETA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*) INTO v_n FROM AG1COLEX
     WHERE COLE_DEPOSITO = p_filial AND COLE_DOCUMENTO = p_numreq AND NVL(COLE_STA_SEP, 'AA') IN ('AA', 'AO');
    IF v_n = 0 THEN
      v_erro := 'Requisição ' || p_numreq || ' não encontrada ou já fechada';
    ELSE
      UPDATE AA2ASPRO SET ASPRO_COLETA = 'S', ASPRO_ENTREGUE = 'N'
       WHERE ASPRO_DOCUMENTO = p_numreq
         AND CASE WHEN NVL(ASPRO_COD_ASSOCIADO, 0) = 0 THEN ASPRO_COD_COMPONENTE ELSE ASPRO_COD_ASSOCIADO END IN
             (SELECT FLOOR(COLE_PRODUTO / 10) FROM AG1COLEX
               WHERE COLE_DEPOSITO = p_filial AND COLE_DOCUMENTO = p_numreq AND COLE_STA_SEP = 'AO'
                 AND COLE_QTD_UN_SEP > 0);
      UPDATE AG1COLEX SET COLE_STA_SEP = 'FC'
       WHERE COLE_DEPOSITO = p_filial AND COLE_DOCUMENTO = p_numreq AND NVL(COLE_STA_SEP, 'AA') IN ('AA', 'AO');
    END IF;
  END;

  -- Delivers to section p_secao a product (with digit) collected on the store's requisition p_numreq.
  PROCEDURE PROC_GRAVA_ENTREGA(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER, p_secao IN NUMBER,
    p_cod_prod IN NUMBER, v_erro OUT VARCHAR2) AS
    v_item NUMBER(15) := FLOOR(p_cod_prod / 10);
    v_n NUMBER(15);
    v_pend NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*), NVL(SUM(CASE WHEN ASPRO_ENTREGUE = 'S' THEN 0 ELSE 1 END), 0) INTO v_n, v_pend FROM AA2ASPRO
     WHERE ASPRO_DOCUMENTO = p_numreq AND ASPRO_COLETA = 'S'
       AND CASE WHEN NVL(ASPRO_COD_ASSOCIADO, 0) = 0 THEN ASPRO_COD_COMPONENTE ELSE ASPRO_COD_ASSOCIADO END = v_item
       AND EXISTS (SELECT 1 FROM AA2ORPRO WHERE ORPRO_NUM_ROMANEIO = ASPRO_NUM_ROM AND ORPRO_DATA_PROD = ASPRO_DATA_PROD
                      AND ORPRO_COD_RECEITA = ASPRO_COD_RECEITA AND ORPRO_SECAO = p_secao)
       AND EXISTS (SELECT 1 FROM AG1COLEX WHERE COLE_DOCUMENTO = p_numreq AND COLE_CLIENTE = p_filial
                      AND COLE_STA_SEP = 'FC');
    IF v_n = 0 THEN
      v_erro := 'Produto ' || p_cod_prod || ' não encontrado para entrega na requisição ' || p_numreq || ', seção ' || p_secao;
    ELSIF v_pend = 0 THEN
      v_erro := 'Produto ' || p_cod_prod || ' já entregue';
    ELSE
      UPDATE AA2ASPRO SET ASPRO_ENTREGUE = 'S'
       WHERE ASPRO_DOCUMENTO = p_numreq AND ASPRO_COLETA = 'S'
         AND CASE WHEN NVL(ASPRO_COD_ASSOCIADO, 0) = 0 THEN ASPRO_COD_COMPONENTE ELSE ASPRO_COD_ASSOCIADO END = v_item
         AND EXISTS (SELECT 1 FROM AA2ORPRO WHERE ORPRO_NUM_ROMANEIO = ASPRO_NUM_ROM AND ORPRO_DATA_PROD = ASPRO_DATA_PROD
                        AND ORPRO_COD_RECEITA = ASPRO_COD_RECEITA AND ORPRO_SECAO = p_secao);
    END IF;
  END;

  -- Resets the count of the store's open production order (romaneio, recipe without digit, section, date).
  PROCEDURE PROC_ZERA_CONTAGEM(p_filial IN NUMBER, p_numrom IN NUMBER, p_cod_prod IN NUMBER, p_secao IN NUMBER,
    p_data IN NUMBER, v_erro OUT VARCHAR2) AS
  BEGIN
    v_erro := ORDEM_FECHADA(p_filial, p_numrom, p_cod_prod, p_secao, p_data);
    IF v_erro IS NULL THEN
      UPDATE AA2ORPRO SET ORPRO_QTDE_RFCOLPROD = 0, ORPRO_RFCOLPROD = 'N'
       WHERE ORPRO_NUM_ROMANEIO = p_numrom AND ORPRO_COD_RECEITA = p_cod_prod AND ORPRO_SECAO = p_secao
         AND ORPRO_DATA_PROD = p_data AND SUBSTR(LPAD(RMSRSV_001, 9, '0'), 1, 8) = LPAD(p_filial, 8, '0');
    END IF;
  END;

  -- Adds a counted quantity to the store's open production order and answers the order's counted total.
  PROCEDURE PROC_LANCAR_PRODUCAO(p_filial IN NUMBER, p_numrom IN NUMBER, p_cod_prod IN NUMBER, p_secao IN NUMBER,
    p_data IN NUMBER, p_qtde IN NUMBER(15,3), v_total OUT NUMBER(15,3), v_erro OUT VARCHAR2) AS
  BEGIN
    v_total := NULL;
    v_erro := ORDEM_FECHADA(p_filial, p_numrom, p_cod_prod, p_secao, p_data);
    IF v_erro IS NULL AND (p_qtde IS NULL OR p_qtde <= 0) THEN
      v_erro := 'Quantidade inválida';
    END IF;
    IF v_erro IS NULL THEN
      UPDATE AA2ORPRO SET ORPRO_QTDE_RFCOLPROD = NVL(ORPRO_QTDE_RFCOLPROD, 0) + p_qtde, ORPRO_RFCOLPROD = 'S'
       WHERE ORPRO_NUM_ROMANEIO = p_numrom AND ORPRO_COD_RECEITA = p_cod_prod AND ORPRO_SECAO = p_secao
         AND ORPRO_DATA_PROD = p_data AND SUBSTR(LPAD(RMSRSV_001, 9, '0'), 1, 8) = LPAD(p_filial, 8, '0');
      SELECT SUM(ORPRO_QTDE_RFCOLPROD) INTO v_total FROM AA2ORPRO
       WHERE ORPRO_NUM_ROMANEIO = p_numrom AND ORPRO_COD_RECEITA = p_cod_prod AND ORPRO_SECAO = p_secao
         AND ORPRO_DATA_PROD = p_data AND SUBSTR(LPAD(RMSRSV_001, 9, '0'), 1, 8) = LPAD(p_filial, 8, '0');
    END IF;
  END;
END;
//

DELIMITER ;
