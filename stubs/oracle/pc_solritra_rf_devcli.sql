-- PC_SOLRITRA_RF_DEVCLI: customer returns at the store (wsDevolucao -> DAL/Devolucao.cs).
-- A return is a header DEV_CLI_CP (CD_LOJ_EMTT = store without digit, NR_SEQ_DEV its number at that store, DT_DEV the
-- day it was opened and then released (CyyMMdd), the receipt CUPOM / DT_VDA / CAIXA, the customer CGC_CPF_CLIVAR,
-- QTDE_DEV / VLR_TTL_DEV the totals of its items, NRO_VALECOMPRA the store-credit voucher: 0 while open) and its items
-- DEV_CLI_PROD (one row per product CD_PROD, code without digit, with the header's CUPOM). Reasons are the rows
-- 'MOTIVOnnnn' of AA2CTABE 76. Every procedure reports a refusal in its OUT v_erro text (the DAL throws it when it is
-- not empty).
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_DEVCLI AS
  PROCEDURE PROC_GRAVA_CLIENTE(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cpfcnpj IN VARCHAR2, p_nome IN VARCHAR2,
    p_cep IN NUMBER, p_ddd IN NUMBER, p_telefone IN NUMBER, p_data_cad IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_operacao IN VARCHAR2, p_cod_dev IN NUMBER,
    p_cliente IN NUMBER, p_caixa IN NUMBER, p_cupom IN NUMBER, p_dtvenda IN NUMBER, p_prod IN NUMBER, p_qtde IN NUMBER,
    p_preco IN NUMBER, p_preco_conc IN NUMBER, p_natfiscal IN NUMBER, p_motivo IN NUMBER, p_obs IN VARCHAR2,
    p_cod_dev_ret OUT NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_MOD_DEVCLI(v_erro OUT VARCHAR2);
  PROCEDURE PROC_LIBERA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_CANCELA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_EXCLUI_ITEM(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, p_Produto IN NUMBER,
    v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_DEVCLI AS

  -- Why an open return can't be changed: not found, or already released; NULL when it can.
  FUNCTION ERRO_DEVOLUCAO(p_filial IN NUMBER, p_cod_dev IN NUMBER) RETURN VARCHAR2 AS
    v_n NUMBER(15); v_vale NUMBER(15);
  BEGIN
    SELECT COUNT(*), MAX(NRO_VALECOMPRA) INTO v_n, v_vale FROM DEV_CLI_CP
     WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev;
    IF v_n = 0 THEN RETURN 'Devolução ' || p_cod_dev || ' não encontrada'; END IF;
    IF NVL(v_vale, 0) > 0 THEN RETURN 'Devolução ' || p_cod_dev || ' já liberada (vale ' || v_vale || ')'; END IF;
    RETURN NULL;
  END;

  -- The header's totals: quantity and value (quantity * unit price) of its items.
  PROCEDURE TOTALIZA(p_filial IN NUMBER, p_cod_dev IN NUMBER) AS
  BEGIN
    UPDATE DEV_CLI_CP C
       SET QTDE_DEV = (SELECT NVL(SUM(P.QTDE_DEV), 0) FROM DEV_CLI_PROD P
                        WHERE P.CD_LOJ_EMTT = C.CD_LOJ_EMTT AND P.NR_SEQ_DEV = C.NR_SEQ_DEV),
           VLR_TTL_DEV = (SELECT NVL(SUM(ROUND(P.QTDE_DEV * P.VLR_PRC_UNIT, 2)), 0) FROM DEV_CLI_PROD P
                           WHERE P.CD_LOJ_EMTT = C.CD_LOJ_EMTT AND P.NR_SEQ_DEV = C.NR_SEQ_DEV)
     WHERE C.CD_LOJ_EMTT = p_filial AND C.NR_SEQ_DEV = p_cod_dev;
  END;

  -- A retail customer (AA1CCVAR) by CPF/CNPJ: registered, or its name and contact updated when it already is.
  PROCEDURE PROC_GRAVA_CLIENTE(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cpfcnpj IN VARCHAR2, p_nome IN VARCHAR2,
    p_cep IN NUMBER, p_ddd IN NUMBER, p_telefone IN NUMBER, p_data_cad IN NUMBER, v_erro OUT VARCHAR2) AS
    v_cpf NUMBER(15); v_n NUMBER(15);
  BEGIN
    v_erro := NULL;
    IF p_cpfcnpj IS NULL OR NOT (p_cpfcnpj REGEXP '^[0-9]+$') OR CAST(p_cpfcnpj AS DECIMAL(20)) = 0 THEN
      v_erro := 'CPF/CNPJ inválido';
      RETURN;
    END IF;
    IF NVL(TRIM(p_nome), '') = '' THEN
      v_erro := 'Nome do cliente não informado';
      RETURN;
    END IF;
    v_cpf := CAST(p_cpfcnpj AS DECIMAL(15));
    SELECT COUNT(*) INTO v_n FROM AA1CCVAR WHERE CLV_CGC_CPF = v_cpf;
    IF v_n = 0 THEN
      INSERT INTO AA1CCVAR (CLV_CGC_CPF, CLV_RAZAO_SOCIAL, CLV_CEP, CLV_DDD, CLV_TELEFONE, CLV_DATA_CAD)
      VALUES (v_cpf, UPPER(TRIM(p_nome)), p_cep, p_ddd, p_telefone, p_data_cad);
    ELSE
      UPDATE AA1CCVAR SET CLV_RAZAO_SOCIAL = UPPER(TRIM(p_nome)), CLV_CEP = p_cep, CLV_DDD = p_ddd,
             CLV_TELEFONE = p_telefone
       WHERE CLV_CGC_CPF = v_cpf;
    END IF;
  END;

  -- An item of a return. p_cod_dev 0 or less opens a new return (next number at the store) with the receipt and the
  -- customer given; its number comes back in p_cod_dev_ret. p_operacao 'I' adds the product, 'A' changes the
  -- product's quantity, prices, reason and fiscal figure; a non-blank p_obs becomes the return's observation.
  PROCEDURE PROC_GRAVA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_operacao IN VARCHAR2, p_cod_dev IN NUMBER,
    p_cliente IN NUMBER, p_caixa IN NUMBER, p_cupom IN NUMBER, p_dtvenda IN NUMBER, p_prod IN NUMBER, p_qtde IN NUMBER,
    p_preco IN NUMBER, p_preco_conc IN NUMBER, p_natfiscal IN NUMBER, p_motivo IN NUMBER, p_obs IN VARCHAR2,
    p_cod_dev_ret OUT NUMBER, v_erro OUT VARCHAR2) AS
    v_dev NUMBER(15); v_n NUMBER(15); v_op VARCHAR2(1) := UPPER(TRIM(p_operacao));
  BEGIN
    v_erro := NULL;
    p_cod_dev_ret := NULL;
    IF NVL(v_op, ' ') NOT IN ('I', 'A') THEN
      v_erro := 'Operação inválida: ' || p_operacao;
      RETURN;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = p_prod;
    IF v_n = 0 THEN
      v_erro := 'Produto ' || p_prod || ' não cadastrado';
      RETURN;
    END IF;
    IF NVL(p_qtde, 0) <= 0 THEN
      v_erro := 'Quantidade inválida';
      RETURN;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AA2CTABE
     WHERE TAB_CODIGO = 76 AND SUBSTR(TAB_ACESSO, 1, 6) = 'MOTIVO'
       AND TRIM(SUBSTR(TAB_ACESSO, 7, 4)) REGEXP '^[0-9]+$' AND CAST(TRIM(SUBSTR(TAB_ACESSO, 7, 4)) AS DECIMAL(4)) = p_motivo;
    IF v_n = 0 THEN
      v_erro := 'Motivo de devolução ' || p_motivo || ' inválido';
      RETURN;
    END IF;

    IF NVL(p_cod_dev, 0) <= 0 THEN
      IF v_op = 'A' THEN
        v_erro := 'Produto ' || p_prod || ' não está na devolução';
        RETURN;
      END IF;
      SELECT NVL(MAX(NR_SEQ_DEV), 0) + 1 INTO v_dev FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = p_filial;
      INSERT INTO DEV_CLI_CP (CD_LOJ_EMTT, NR_SEQ_DEV, DT_DEV, CUPOM, DT_VDA, CAIXA, CD_CLIVAR, CGC_CPF_CLIVAR, OBSERV,
        QTDE_DEV, VLR_TTL_DEV, NRO_VALECOMPRA)
      VALUES (p_filial, v_dev, DATETO_SOLRITRA7(SYSDATE), NVL(p_cupom, 0), NVL(p_dtvenda, 0), NVL(p_caixa, 0), 0,
        NVL(p_cliente, 0), p_obs, 0, 0, 0);
    ELSE
      v_dev := p_cod_dev;
      v_erro := ERRO_DEVOLUCAO(p_filial, v_dev);
      IF v_erro IS NOT NULL THEN RETURN; END IF;
      IF NVL(TRIM(p_obs), '') <> '' THEN
        UPDATE DEV_CLI_CP SET OBSERV = p_obs WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = v_dev;
      END IF;
    END IF;

    SELECT COUNT(*) INTO v_n FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = v_dev AND CD_PROD = p_prod;
    IF v_op = 'I' AND v_n > 0 THEN
      v_erro := 'Produto ' || p_prod || ' já está na devolução';
      RETURN;
    END IF;
    IF v_op = 'A' AND v_n = 0 THEN
      v_erro := 'Produto ' || p_prod || ' não está na devolução';
      RETURN;
    END IF;
    IF v_op = 'I' THEN
      INSERT INTO DEV_CLI_PROD (CD_LOJ_EMTT, NR_SEQ_DEV, CD_PROD, CUPOM, CD_MTVO_DEV, QTDE_DEV, VLR_PRC_UNIT,
        VLR_PRC_UNIT_CONC, FIGURA_FISCAL)
      SELECT p_filial, v_dev, p_prod, CUPOM, p_motivo, p_qtde, NVL(p_preco, 0), NVL(p_preco_conc, 0), NVL(p_natfiscal, 0)
        FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = v_dev;
    ELSE
      UPDATE DEV_CLI_PROD SET CD_MTVO_DEV = p_motivo, QTDE_DEV = p_qtde, VLR_PRC_UNIT = NVL(p_preco, 0),
             VLR_PRC_UNIT_CONC = NVL(p_preco_conc, 0), FIGURA_FISCAL = NVL(p_natfiscal, 0)
       WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = v_dev AND CD_PROD = p_prod;
    END IF;
    TOTALIZA(p_filial, v_dev);
    p_cod_dev_ret := v_dev;
  END;

  -- The module's parameters (AA2CPARA 160: DEVCLINFIS and DEVCLIFIS, read by Obriga_Cpm_Caixa) must be registered.
  PROCEDURE PROC_VALIDA_MOD_DEVCLI(v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*) INTO v_n FROM AA2CPARA WHERE PAR_CODIGO = 160 AND RTRIM(PAR_ACESSO) = 'DEVCLINFIS';
    IF v_n = 0 THEN v_erro := 'Parâmetro 160 DEVCLINFIS não cadastrado'; RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM AA2CPARA WHERE PAR_CODIGO = 160 AND RTRIM(PAR_ACESSO) = 'DEVCLIFIS';
    IF v_n = 0 THEN v_erro := 'Parâmetro 160 DEVCLIFIS não cadastrado'; RETURN; END IF;
  END;

  -- Releases a return: it gets the store's next store-credit voucher number and today as its date, and the lines of
  -- its receipt (DETCUPOM) for the returned products are marked as returned.
  PROCEDURE PROC_LIBERA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, v_erro OUT VARCHAR2) AS
    v_n NUMBER(15); v_vale NUMBER(15);
  BEGIN
    v_erro := ERRO_DEVOLUCAO(p_filial, p_cod_dev);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev;
    IF v_n = 0 THEN
      v_erro := 'Devolução ' || p_cod_dev || ' sem itens';
      RETURN;
    END IF;
    SELECT NVL(MAX(NRO_VALECOMPRA), 0) + 1 INTO v_vale FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = p_filial;
    UPDATE DEV_CLI_CP SET NRO_VALECOMPRA = v_vale, DT_DEV = DATETO_SOLRITRA7(SYSDATE)
     WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev;
    UPDATE DETCUPOM D SET DET_DEVOLUCAO = 'S'
     WHERE D.DET_CANCELADO = 'N'
       AND EXISTS (SELECT 1 FROM DEV_CLI_CP C, DEV_CLI_PROD P
                    WHERE C.CD_LOJ_EMTT = p_filial AND C.NR_SEQ_DEV = p_cod_dev AND C.CUPOM > 0
                      AND P.CD_LOJ_EMTT = C.CD_LOJ_EMTT AND P.NR_SEQ_DEV = C.NR_SEQ_DEV
                      AND D.DET_FILIAL = C.CD_LOJ_EMTT AND D.DET_DATA = C.DT_VDA AND D.DET_NR_CUPOM = C.CUPOM
                      AND (NVL(C.CAIXA, 0) <= 0 OR D.DET_NR_PDV = C.CAIXA) AND D.DET_COD_ITEM = P.CD_PROD);
  END;

  -- Cancels an open return: its items and header are removed.
  PROCEDURE PROC_CANCELA_DEVOLUCAO(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, v_erro OUT VARCHAR2) AS
  BEGIN
    v_erro := ERRO_DEVOLUCAO(p_filial, p_cod_dev);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    DELETE FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev;
    DELETE FROM DEV_CLI_CP WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev;
  END;

  -- Removes one product (code without digit) from an open return.
  PROCEDURE PROC_EXCLUI_ITEM(p_filial IN NUMBER, p_usuario IN VARCHAR2, p_cod_dev IN NUMBER, p_Produto IN NUMBER,
    v_erro OUT VARCHAR2) AS
    v_n NUMBER(15);
  BEGIN
    v_erro := ERRO_DEVOLUCAO(p_filial, p_cod_dev);
    IF v_erro IS NOT NULL THEN RETURN; END IF;
    SELECT COUNT(*) INTO v_n FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev AND CD_PROD = p_Produto;
    IF v_n = 0 THEN
      v_erro := 'Produto ' || p_Produto || ' não está na devolução';
      RETURN;
    END IF;
    DELETE FROM DEV_CLI_PROD WHERE CD_LOJ_EMTT = p_filial AND NR_SEQ_DEV = p_cod_dev AND CD_PROD = p_Produto;
    TOTALIZA(p_filial, p_cod_dev);
  END;
END;
//

DELIMITER ;
