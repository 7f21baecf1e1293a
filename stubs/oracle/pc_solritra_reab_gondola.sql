-- PC_SOLRITRA_REAB_GONDOLA: store shelf replenishment and the store's gondola slots (wsReabastecimento ->
-- DAL/Reabastecimento.cs). pFilial is the store without digit (the DAL passes common.GetCode(Store)).
-- Tables: AG1REABR what the sales floor needs per store and item (REAR_FILIAL store without digit, REAR_PRODUTO item
-- without digit, REAR_QTD_VENDIDA units sold and not yet replenished; stand-in columns: REAR_TIPO the type of the last
-- replenishment order, REAR_QTD_RETORNO / REAR_OPER_RETORNO units brought back from the sales floor and not yet
-- stored, and by whom); AG1REABP a restocker's picking list (REAP_OPERADOR the user padded to 10, REAP_SEQ the order;
-- stand-in column REAP_QTD_COLETADA the units picked); AA1DESTQ the store's warehouse stock (DGET_TIPO 1, blank
-- DGET_CONTROLE), the sales floor holding the rest of AA2CESTQ.GET_ESTOQUE (store and product with digit);
-- AA2CLOFI / AA3CLOFI the gondola slots (LOF_LOJA store with digit, LOF_L_D the area, LOF_COD_ITEM_ALT_1 item without
-- digit). A scanned code (pEAN, pCOD_ITEM) is an EAN or an item code with digit (AA3CCEAN).
-- Status codes as the DAL reads them: 1 done, 0 internal error, 2 unknown code, 3 not in the restocker's list,
-- 4 more than the total stock. pSituacao (VARCHAR2) is NULL when done, else why nothing was closed.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_REAB_GONDOLA AS
  PROCEDURE PROC_SEPARA_PRODUTOS_REPOSITOR(pFilial IN NUMBER, pRepositor IN VARCHAR2, pMensagem OUT NUMBER);
  PROCEDURE PROC_REPOSITOR_ATU_COLETA(pFilial IN NUMBER, pRepositor IN VARCHAR2, pOperacao IN VARCHAR2,
    pEAN IN NUMBER(15), pQTD_COLETADA IN NUMBER(15,3), pSituacao OUT NUMBER);
  PROCEDURE PROC_REPOSITOR_FINAL_COLETA(pRepositor IN VARCHAR2, pSituacao OUT VARCHAR2);
  PROCEDURE PROC_REPOSITOR_FINAL_RETORNO(pFilial IN NUMBER, pRepositor IN VARCHAR2, pSituacao OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_RETORNO_PRODUTO(pData IN NUMBER, pFilial IN NUMBER, pRepositor IN VARCHAR2,
    pCOD_ITEM IN NUMBER(15), pQTD_RETORNADA IN NUMBER(15,3), pMensagem OUT NUMBER);
  PROCEDURE PROC_GRAVA_REAB_PRODUTO(pData IN NUMBER, pFilial IN NUMBER, pRepositor IN VARCHAR2,
    pCOD_ITEM IN NUMBER(15), pQTD_REABASTECIDA IN NUMBER(15,3), pMANUAL IN VARCHAR2, pMensagem OUT NUMBER);
  PROCEDURE PROC_ORDEM_REABAST(pFILIAL IN NUMBER, pEAN IN NUMBER(15), pTIPO IN NUMBER, pQUANTIDADE IN NUMBER(15,3),
    pMensagem OUT NUMBER);
  PROCEDURE PROC_AA3CLOFI_GRAVAR(pFILIAL IN NUMBER, pLOJ_DEP IN NUMBER, pGONDOLA IN NUMBER, pLADO IN NUMBER,
    pSEQUENCIA IN NUMBER, pEAN IN NUMBER(15), pCOD_ITEM IN NUMBER, pCAP_MIN IN NUMBER(15,3), pCAP_MAX IN NUMBER(15,3));
  PROCEDURE PROC_AA3CLOFI_EXCLUIR(pFILIAL IN NUMBER, pLOJ_DEP IN NUMBER, pGONDOLA IN NUMBER, pLADO IN NUMBER,
    pSEQUENCIA IN NUMBER);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_REAB_GONDOLA AS

  -- item without digit of an EAN or an item code with digit; NULL when unknown
  FUNCTION ITEM_DO_CODIGO(p_codigo IN NUMBER) RETURN NUMBER AS
    v_item NUMBER(15);
  BEGIN
    SELECT MAX(TRUNCATE(EAN_COD_PRO_ALT / 10, 0)) INTO v_item FROM AA3CCEAN
     WHERE EAN_COD_EAN = p_codigo OR EAN_COD_PRO_ALT = p_codigo;
    RETURN v_item;
  END;

  -- adds p_qtd (negative: takes) to the store's warehouse stock of the item
  PROCEDURE AJUSTA_DEPOSITO(p_filial IN NUMBER, p_item IN NUMBER, p_qtd IN NUMBER) AS
  BEGIN
    UPDATE AA1DESTQ SET DGET_ESTOQUE = NVL(DGET_ESTOQUE, 0) + p_qtd
     WHERE DGET_FILIAL = p_filial AND DGET_PRODUTO = p_item AND DGET_TIPO = 1 AND DGET_CONTROLE = RPAD(' ', 15);
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AA1DESTQ (DGET_FILIAL, DGET_PRODUTO, DGET_TIPO, DGET_CONTROLE, DGET_ESTOQUE)
      VALUES (p_filial, p_item, 1, RPAD(' ', 15), p_qtd);
    END IF;
  END;

  -- units that reached the sales floor no longer wait to be replenished
  PROCEDURE ABATE_VENDIDO(p_filial IN NUMBER, p_item IN NUMBER, p_qtd IN NUMBER) AS
  BEGIN
    UPDATE AG1REABR SET REAR_QTD_VENDIDA = GREATEST(NVL(REAR_QTD_VENDIDA, 0) - p_qtd, 0)
     WHERE REAR_FILIAL = p_filial AND REAR_PRODUTO = p_item;
  END;

  -- Puts on the restocker's list, after its last one, every item of the store still to replenish (sold, with
  -- warehouse stock) that is on nobody's list. pMensagem: how many items the restocker's list holds.
  PROCEDURE PROC_SEPARA_PRODUTOS_REPOSITOR(pFilial IN NUMBER, pRepositor IN VARCHAR2, pMensagem OUT NUMBER) AS
    v_oper VARCHAR2(10) := RPAD(pRepositor, 10);
    v_seq NUMBER(15);
  BEGIN
    SELECT NVL(MAX(REAP_SEQ), 0) INTO v_seq FROM AG1REABP WHERE REAP_FILIAL = pFilial AND REAP_OPERADOR = v_oper;
    INSERT INTO AG1REABP (REAP_FILIAL, REAP_OPERADOR, REAP_PRODUTO, REAP_SEQ, REAP_QTD_COLETADA)
    SELECT REAR_FILIAL, v_oper, REAR_PRODUTO, v_seq + ROW_NUMBER() OVER (ORDER BY REAR_PRODUTO), 0
      FROM AG1REABR
     WHERE REAR_FILIAL = pFilial AND NVL(REAR_QTD_VENDIDA, 0) > 0
       AND EXISTS (SELECT 1 FROM AA1DESTQ WHERE DGET_FILIAL = REAR_FILIAL AND DGET_PRODUTO = REAR_PRODUTO
                      AND DGET_TIPO = 1 AND DGET_CONTROLE = RPAD(' ', 15) AND DGET_ESTOQUE > 0)
       AND NOT EXISTS (SELECT 1 FROM AG1REABP WHERE REAP_FILIAL = REAR_FILIAL AND REAP_PRODUTO = REAR_PRODUTO);
    SELECT COUNT(*) INTO pMensagem FROM AG1REABP WHERE REAP_FILIAL = pFilial AND REAP_OPERADOR = v_oper;
  END;

  -- Units picked of an item of the restocker's list: pOperacao 'I' adds them, 'A' replaces the count.
  PROCEDURE PROC_REPOSITOR_ATU_COLETA(pFilial IN NUMBER, pRepositor IN VARCHAR2, pOperacao IN VARCHAR2,
    pEAN IN NUMBER(15), pQTD_COLETADA IN NUMBER(15,3), pSituacao OUT NUMBER) AS
    v_oper VARCHAR2(10) := RPAD(pRepositor, 10);
    v_op VARCHAR2(1) := UPPER(TRIM(pOperacao));
    v_item NUMBER(15);
    v_n NUMBER(15);
    v_qtd NUMBER(15,3);
    v_total NUMBER(15,3);
  BEGIN
    v_item := ITEM_DO_CODIGO(pEAN);
    IF v_item IS NULL THEN
      pSituacao := 2;
      RETURN;
    END IF;
    SELECT COUNT(*), MAX(NVL(REAP_QTD_COLETADA, 0)) INTO v_n, v_qtd FROM AG1REABP
     WHERE REAP_FILIAL = pFilial AND REAP_OPERADOR = v_oper AND REAP_PRODUTO = v_item;
    IF v_n = 0 THEN
      pSituacao := 3;
      RETURN;
    END IF;
    IF NVL(v_op, ' ') NOT IN ('I', 'A') THEN
      pSituacao := 0;
      RETURN;
    END IF;
    v_qtd := CASE WHEN v_op = 'I' THEN v_qtd + pQTD_COLETADA ELSE pQTD_COLETADA END;
    SELECT NVL(MAX(GET_ESTOQUE), 0) INTO v_total FROM AA2CESTQ
     WHERE GET_COD_LOCAL = pFilial * 10 + DAC(pFilial) AND GET_COD_PRODUTO = v_item * 10 + DAC(v_item);
    IF v_qtd > v_total THEN
      pSituacao := 4;
      RETURN;
    END IF;
    UPDATE AG1REABP SET REAP_QTD_COLETADA = v_qtd
     WHERE REAP_FILIAL = pFilial AND REAP_OPERADOR = v_oper AND REAP_PRODUTO = v_item;
    pSituacao := 1;
  EXCEPTION
    WHEN OTHERS THEN pSituacao := 0;
  END;

  -- Closes the restocker's list: what was picked leaves the warehouse for the sales floor and no longer waits to be
  -- replenished; the list is emptied (what was not picked goes back to be distributed).
  PROCEDURE PROC_REPOSITOR_FINAL_COLETA(pRepositor IN VARCHAR2, pSituacao OUT VARCHAR2) AS
    v_oper VARCHAR2(10) := RPAD(pRepositor, 10);
    v_n NUMBER(15) := 0;
  BEGIN
    pSituacao := NULL;
    FOR r IN (SELECT REAP_FILIAL, REAP_PRODUTO, NVL(REAP_QTD_COLETADA, 0) QTD FROM AG1REABP WHERE REAP_OPERADOR = v_oper)
    LOOP
      v_n := v_n + 1;
      IF r.QTD > 0 THEN
        AJUSTA_DEPOSITO(r.REAP_FILIAL, r.REAP_PRODUTO, -r.QTD);
        ABATE_VENDIDO(r.REAP_FILIAL, r.REAP_PRODUTO, r.QTD);
      END IF;
    END LOOP;
    DELETE FROM AG1REABP WHERE REAP_OPERADOR = v_oper;
    IF v_n = 0 THEN
      pSituacao := 'Nenhuma coleta em aberto';
    END IF;
  END;

  -- Units brought back from the sales floor by the restocker, kept until the return is closed.
  PROCEDURE PROC_GRAVA_RETORNO_PRODUTO(pData IN NUMBER, pFilial IN NUMBER, pRepositor IN VARCHAR2,
    pCOD_ITEM IN NUMBER(15), pQTD_RETORNADA IN NUMBER(15,3), pMensagem OUT NUMBER) AS
    v_item NUMBER(15);
  BEGIN
    v_item := ITEM_DO_CODIGO(pCOD_ITEM);
    IF v_item IS NULL THEN
      pMensagem := 2;
      RETURN;
    END IF;
    UPDATE AG1REABR SET REAR_QTD_RETORNO = NVL(REAR_QTD_RETORNO, 0) + pQTD_RETORNADA, REAR_OPER_RETORNO = RPAD(pRepositor, 10)
     WHERE REAR_FILIAL = pFilial AND REAR_PRODUTO = v_item;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG1REABR (REAR_FILIAL, REAR_PRODUTO, REAR_QTD_VENDIDA, REAR_QTD_RETORNO, REAR_OPER_RETORNO)
      VALUES (pFilial, v_item, 0, pQTD_RETORNADA, RPAD(pRepositor, 10));
    END IF;
    pMensagem := 1;
  EXCEPTION
    WHEN OTHERS THEN pMensagem := 0;
  END;

  -- Closes the restocker's return at the store: the units brought back enter the warehouse stock.
  PROCEDURE PROC_REPOSITOR_FINAL_RETORNO(pFilial IN NUMBER, pRepositor IN VARCHAR2, pSituacao OUT VARCHAR2) AS
    v_oper VARCHAR2(10) := RPAD(pRepositor, 10);
    v_n NUMBER(15) := 0;
  BEGIN
    pSituacao := NULL;
    FOR r IN (SELECT REAR_PRODUTO, REAR_QTD_RETORNO FROM AG1REABR
               WHERE REAR_FILIAL = pFilial AND REAR_OPER_RETORNO = v_oper AND REAR_QTD_RETORNO > 0)
    LOOP
      v_n := v_n + 1;
      AJUSTA_DEPOSITO(pFilial, r.REAR_PRODUTO, r.REAR_QTD_RETORNO);
    END LOOP;
    UPDATE AG1REABR SET REAR_QTD_RETORNO = 0, REAR_OPER_RETORNO = NULL
     WHERE REAR_FILIAL = pFilial AND REAR_OPER_RETORNO = v_oper;
    IF v_n = 0 THEN
      pSituacao := 'Nenhum retorno em aberto';
    END IF;
  END;

  -- Units taken from the warehouse to the sales floor outside a list (pMANUAL 'S'): they leave the warehouse stock
  -- and no longer wait to be replenished.
  PROCEDURE PROC_GRAVA_REAB_PRODUTO(pData IN NUMBER, pFilial IN NUMBER, pRepositor IN VARCHAR2,
    pCOD_ITEM IN NUMBER(15), pQTD_REABASTECIDA IN NUMBER(15,3), pMANUAL IN VARCHAR2, pMensagem OUT NUMBER) AS
    v_item NUMBER(15);
  BEGIN
    v_item := ITEM_DO_CODIGO(pCOD_ITEM);
    IF v_item IS NULL THEN
      pMensagem := 2;
      RETURN;
    END IF;
    AJUSTA_DEPOSITO(pFilial, v_item, -pQTD_REABASTECIDA);
    ABATE_VENDIDO(pFilial, v_item, pQTD_REABASTECIDA);
    pMensagem := 1;
  EXCEPTION
    WHEN OTHERS THEN pMensagem := 0;
  END;

  -- A replenishment order of type pTIPO: the units join what the store's sales floor waits for.
  PROCEDURE PROC_ORDEM_REABAST(pFILIAL IN NUMBER, pEAN IN NUMBER(15), pTIPO IN NUMBER, pQUANTIDADE IN NUMBER(15,3),
    pMensagem OUT NUMBER) AS
    v_item NUMBER(15);
  BEGIN
    v_item := ITEM_DO_CODIGO(pEAN);
    IF v_item IS NULL THEN
      pMensagem := 0;
      RETURN;
    END IF;
    UPDATE AG1REABR SET REAR_QTD_VENDIDA = NVL(REAR_QTD_VENDIDA, 0) + pQUANTIDADE, REAR_TIPO = pTIPO
     WHERE REAR_FILIAL = pFILIAL AND REAR_PRODUTO = v_item;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG1REABR (REAR_FILIAL, REAR_PRODUTO, REAR_QTD_VENDIDA, REAR_TIPO)
      VALUES (pFILIAL, v_item, pQUANTIDADE, pTIPO);
    END IF;
    pMensagem := 1;
  EXCEPTION
    WHEN OTHERS THEN pMensagem := 0;
  END;

  -- Writes a gondola slot (new or changed) with its item, EAN and capacities.
  PROCEDURE PROC_AA3CLOFI_GRAVAR(pFILIAL IN NUMBER, pLOJ_DEP IN NUMBER, pGONDOLA IN NUMBER, pLADO IN NUMBER,
    pSEQUENCIA IN NUMBER, pEAN IN NUMBER(15), pCOD_ITEM IN NUMBER, pCAP_MIN IN NUMBER(15,3), pCAP_MAX IN NUMBER(15,3)) AS
    v_loja NUMBER(15) := pFILIAL * 10 + DAC(pFILIAL);
    v_n NUMBER(15);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = pCOD_ITEM;
    IF v_n = 0 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto não cadastrado';
    END IF;
    UPDATE AA2CLOFI SET LOF_COD_ITEM_ALT_1 = pCOD_ITEM, LOF_COD_EAN = pEAN, LOF_CAP_MIN = pCAP_MIN, LOF_CAP_MAX = pCAP_MAX
     WHERE LOF_LOJA = v_loja AND LOF_L_D = pLOJ_DEP AND LOF_GONDOLA = pGONDOLA AND LOF_LADO = pLADO
       AND LOF_SEQUENCIA = pSEQUENCIA;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AA2CLOFI (LOF_LOJA, LOF_L_D, LOF_GONDOLA, LOF_LADO, LOF_SEQUENCIA, LOF_COD_ITEM_ALT_1, LOF_COD_EAN,
        LOF_CAP_MIN, LOF_CAP_MAX)
      VALUES (v_loja, pLOJ_DEP, pGONDOLA, pLADO, pSEQUENCIA, pCOD_ITEM, pEAN, pCAP_MIN, pCAP_MAX);
    END IF;
    INSERT INTO AA3CLOFI (LOF_LOJA, LOF_L_D, LOF_GONDOLA, LOF_LADO, LOF_SEQUENCIA)
    SELECT v_loja, pLOJ_DEP, pGONDOLA, pLADO, pSEQUENCIA FROM DUAL
     WHERE NOT EXISTS (SELECT 1 FROM AA3CLOFI WHERE LOF_LOJA = v_loja AND LOF_L_D = pLOJ_DEP AND LOF_GONDOLA = pGONDOLA
                          AND LOF_LADO = pLADO AND LOF_SEQUENCIA = pSEQUENCIA);
  END;

  -- Removes a gondola slot.
  PROCEDURE PROC_AA3CLOFI_EXCLUIR(pFILIAL IN NUMBER, pLOJ_DEP IN NUMBER, pGONDOLA IN NUMBER, pLADO IN NUMBER,
    pSEQUENCIA IN NUMBER) AS
    v_loja NUMBER(15) := pFILIAL * 10 + DAC(pFILIAL);
  BEGIN
    DELETE FROM AA2CLOFI
     WHERE LOF_LOJA = v_loja AND LOF_L_D = pLOJ_DEP AND LOF_GONDOLA = pGONDOLA AND LOF_LADO = pLADO
       AND LOF_SEQUENCIA = pSEQUENCIA;
    IF ROW_COUNT() = 0 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Endereço de gôndola não cadastrado';
    END IF;
    DELETE FROM AA3CLOFI
     WHERE LOF_LOJA = v_loja AND LOF_L_D = pLOJ_DEP AND LOF_GONDOLA = pGONDOLA AND LOF_LADO = pLADO
       AND LOF_SEQUENCIA = pSEQUENCIA;
  END;
END;
//

DELIMITER ;
