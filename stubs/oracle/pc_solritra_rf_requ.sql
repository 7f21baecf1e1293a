-- PC_SOLRITRA_RF_REQU: requisition numbers and lines (DAL/CAD_REQU.DAL.cs, reached by wsOrdemProducao.Rec_Requisicao).
-- The DAL passes the store and product without digit. A requisition is a picking document of the store's deposit
-- (AG1COLEX, as in pc_solritra_rf_orde.sql: deposit and client with digit, product with digit, 'AA' open, 'FC' closed).
-- Every procedure answers a refusal in v_erro, which the DAL throws when not empty.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_REQU AS
  PROCEDURE PROC_RECUPERA_NUMREQU(p_filial IN NUMBER, v_nrequ OUT NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_REQUISICAO(p_acao IN VARCHAR2, p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER,
    p_secao IN NUMBER, p_cod_prod IN NUMBER, p_qtde IN NUMBER(15,3), p_valor IN NUMBER(15,2), v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_REQU AS

  -- The next requisition number of a store: one above the highest document of its deposit.
  PROCEDURE PROC_RECUPERA_NUMREQU(p_filial IN NUMBER, v_nrequ OUT NUMBER, v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    v_erro := NULL;
    v_nrequ := NULL;
    SELECT COUNT(*) INTO v_n FROM AA2CTIPO WHERE TIP_CODIGO = p_filial AND TIP_LOJ_CLI IN ('D', 'L');
    IF v_n = 0 THEN
      v_erro := 'Filial ' || p_filial || ' inválida';
    ELSE
      SELECT NVL(MAX(COLE_DOCUMENTO), 0) + 1 INTO v_nrequ FROM AG1COLEX
       WHERE COLE_DEPOSITO = p_filial * 10 + DAC(p_filial);
    END IF;
  END;

  -- One line of requisition p_numreq: p_acao 'I' (include) or 'A' (alter) writes the quantity asked of a product of
  -- section p_secao, 'E' (exclude) removes the line; a closed requisition takes no change. p_valor has no column here.
  PROCEDURE PROC_GRAVA_REQUISICAO(p_acao IN VARCHAR2, p_filial IN NUMBER, p_usuario IN VARCHAR2, p_numreq IN NUMBER,
    p_secao IN NUMBER, p_cod_prod IN NUMBER, p_qtde IN NUMBER(15,3), p_valor IN NUMBER(15,2), v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := p_filial * 10 + DAC(p_filial);
    v_prod NUMBER(15) := p_cod_prod * 10 + DAC(p_cod_prod);
    v_n NUMBER(15);
    v_fechado NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = p_cod_prod AND GIT_SECAO = p_secao;
    SELECT COUNT(*) INTO v_fechado FROM AG1COLEX
     WHERE COLE_DEPOSITO = v_dep AND COLE_DOCUMENTO = p_numreq AND COLE_STA_SEP = 'FC';
    IF NVL(p_acao, ' ') NOT IN ('I', 'A', 'E') THEN
      v_erro := 'Ação inválida';
    ELSIF v_n = 0 THEN
      v_erro := 'Produto ' || p_cod_prod || ' não pertence à seção ' || p_secao;
    ELSIF v_fechado > 0 THEN
      v_erro := 'Requisição ' || p_numreq || ' já fechada';
    ELSIF p_acao = 'E' THEN
      DELETE FROM AG1COLEX WHERE COLE_DEPOSITO = v_dep AND COLE_DOCUMENTO = p_numreq AND COLE_PRODUTO = v_prod;
      IF ROW_COUNT() = 0 THEN
        v_erro := 'Produto ' || p_cod_prod || ' não encontrado na requisição ' || p_numreq;
      END IF;
    ELSIF p_qtde IS NULL OR p_qtde <= 0 THEN
      v_erro := 'Quantidade inválida';
    ELSE
      UPDATE AG1COLEX SET COLE_QTD_UN = p_qtde
       WHERE COLE_DEPOSITO = v_dep AND COLE_DOCUMENTO = p_numreq AND COLE_PRODUTO = v_prod;
      IF ROW_COUNT() = 0 THEN
        INSERT INTO AG1COLEX (COLE_DEPOSITO, COLE_CLIENTE, COLE_DOCUMENTO, COLE_PRODUTO, COLE_DATA, COLE_QTD_UN,
          COLE_QTD_UN_SEP, COLE_STA_SEP)
        VALUES (v_dep, v_dep, p_numreq, v_prod, DATETO_SOLRITRA7(SYSDATE), p_qtde, 0, 'AA');
      END IF;
    END IF;
  END;
END;
//

DELIMITER ;
