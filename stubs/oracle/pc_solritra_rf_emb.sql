-- PC_SOLRITRA_RF_EMB: the load check (wsConfEmbarque -> DAL/ConfEmbarque.cs) and the final dispatch
-- (wsConfEmbarque_Final -> DAL/ConfEmbarque_Final.cs) of the loads' pallets.
-- Pallets AG5CPALL and their lines AG5CPALI, by deposit with digit (the procedures get the store without digit),
-- load (CARGA) and pallet; a line holds a product without digit, PALI_QTD_SEP units picked, PALI_QTD_EMB units per
-- pack, PALI_QTD_CNF / PALI_QTD_EMBARQUE units checked / loaded. Status of pallets and lines: 2 label to check,
-- 5 ready for the load check, 6 checked (loaded), 7 dispatched; a line cancelled from the load is 9.
-- A line is divergent while not cancelled and its loaded quantity differs from the picked one.
-- Every procedure reports a refusal in its OUT v_erro text (the DAL throws it when not empty).
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_EMB AS
  PROCEDURE PROC_VALIDA_PALETE(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_palete IN NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_PRODUTO(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_PRODUTO IN NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_CONFIRMA_PRODUTO(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_PRODUTO IN NUMBER,
    P_EMBALAGEM IN NUMBER, P_QTDEMB IN NUMBER(15,3), P_QTDUNI IN NUMBER(15,3), P_TIPO IN VARCHAR2,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_ITEM_DIVERGENTE(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, P_PRODUTO OUT NUMBER,
    P_QTDEMBARQUE OUT NUMBER(15,3), P_QTDSEPARADA OUT NUMBER(15,3), v_erro OUT VARCHAR2);
  PROCEDURE PROC_CANCELA_PRODUTO(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, P_PRODUTO IN NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_FINALIZA_EMBARQUE(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_DOCA IN NUMBER,
    P_MOTORISTA IN NUMBER, P_VEICULO IN VARCHAR2, v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_EMB AS

  -- Number of pallets of the load in the load check (status 5 or 6) at the store's deposit.
  FUNCTION PALETES_CARGA(p_dep IN NUMBER, p_carga IN NUMBER) RETURN NUMBER AS
    v_n NUMBER(15);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG5CPALL WHERE PALE_DEPOSITO = p_dep AND PALE_CARGA = p_carga AND PALE_STATUS IN (5, 6);
    RETURN v_n;
  END;

  -- Number of live lines of product p_produto on the load's pallets in the load check.
  FUNCTION LINHAS_PRODUTO(p_dep IN NUMBER, p_carga IN NUMBER, p_produto IN NUMBER) RETURN NUMBER AS
    v_n NUMBER(15);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG5CPALI, AG5CPALL
     WHERE PALI_DEPOSITO = p_dep AND PALI_CARGA = p_carga AND PALI_PRODUTO = p_produto AND NVL(PALI_STATUS, 0) <> 9
       AND PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA AND PALE_PALETE = PALI_PALETE
       AND PALE_STATUS IN (5, 6);
    RETURN v_n;
  END;

  -- Pallets of the load whose lines are all checked or cancelled go to status 6.
  PROCEDURE PALETES_CONFERIDOS(p_dep IN NUMBER, p_carga IN NUMBER) AS
  BEGIN
    UPDATE AG5CPALL SET PALE_STATUS = 6
     WHERE PALE_DEPOSITO = p_dep AND PALE_CARGA = p_carga AND PALE_STATUS = 5
       AND NOT EXISTS (SELECT 1 FROM AG5CPALI WHERE PALI_DEPOSITO = PALE_DEPOSITO AND PALI_CARGA = PALE_CARGA
                          AND PALI_PALETE = PALE_PALETE AND NVL(PALI_STATUS, 0) NOT IN (6, 9));
  END;

  -- Checks pallet p_palete for load p_carga and, when it is of that load and in the load check, records it whole as
  -- checked and loaded (lines and pallet in status 6). ValidaPallet and ConfirmaPallet both call it.
  PROCEDURE PROC_VALIDA_PALETE(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, p_palete IN NUMBER,
    v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := p_loja * 10 + DAC(p_loja);
    v_n NUMBER(15);
    v_carga NUMBER(15);
    v_sta NUMBER(15);
  BEGIN
    v_erro := NULL;
    SELECT COUNT(*), MAX(PALE_CARGA), MAX(PALE_STATUS) INTO v_n, v_carga, v_sta FROM AG5CPALL
     WHERE PALE_DEPOSITO = v_dep AND PALE_PALETE = p_palete;
    IF v_n = 0 THEN
      v_erro := 'Palete ' || p_palete || ' inexistente';
    ELSIF v_carga <> p_carga THEN
      v_erro := 'Palete ' || p_palete || ' pertence à carga ' || v_carga;
    ELSIF v_sta NOT IN (5, 6) THEN
      v_erro := 'Palete ' || p_palete || ' não liberado para embarque';
    ELSE
      UPDATE AG5CPALI SET PALI_QTD_CNF = PALI_QTD_SEP, PALI_QTD_EMBARQUE = PALI_QTD_SEP, PALI_STATUS = 6
       WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND PALI_PALETE = p_palete AND NVL(PALI_STATUS, 0) <> 9;
      UPDATE AG5CPALL SET PALE_STATUS = 6 WHERE PALE_DEPOSITO = v_dep AND PALE_CARGA = p_carga AND PALE_PALETE = p_palete;
    END IF;
  END;

  PROCEDURE PROC_VALIDA_PRODUTO(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_PRODUTO IN NUMBER,
    v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := P_LOJA * 10 + DAC(P_LOJA);
  BEGIN
    v_erro := NULL;
    IF PALETES_CARGA(v_dep, P_CARGA) = 0 THEN
      v_erro := 'Carga ' || P_CARGA || ' inexistente ou fora da conferência de embarque';
    ELSIF LINHAS_PRODUTO(v_dep, P_CARGA, P_PRODUTO) = 0 THEN
      v_erro := 'Produto não pertence à carga ' || P_CARGA;
    END IF;
  END;

  -- Records the quantity of the product loaded on the load (P_QTDEMB packs of P_EMBALAGEM units plus P_QTDUNI
  -- units; P_TIPO is the pack type), spread over its lines pallet by pallet up to each line's picked quantity.
  -- More than was picked is refused.
  PROCEDURE PROC_CONFIRMA_PRODUTO(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_PRODUTO IN NUMBER,
    P_EMBALAGEM IN NUMBER, P_QTDEMB IN NUMBER(15,3), P_QTDUNI IN NUMBER(15,3), P_TIPO IN VARCHAR2,
    v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := P_LOJA * 10 + DAC(P_LOJA);
    v_qtd NUMBER(15,3) := NVL(P_QTDEMB, 0) * NVL(P_EMBALAGEM, 1) + NVL(P_QTDUNI, 0);
    v_sep NUMBER(15,3);
    v_linha NUMBER(15,3);
  BEGIN
    v_erro := NULL;
    PROC_VALIDA_PRODUTO(P_LOJA, P_USUARIO, P_CARGA, P_PRODUTO, v_erro);
    IF v_erro IS NOT NULL THEN
      RETURN;
    END IF;
    SELECT NVL(SUM(PALI_QTD_SEP), 0) INTO v_sep FROM AG5CPALI, AG5CPALL
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = P_CARGA AND PALI_PRODUTO = P_PRODUTO AND NVL(PALI_STATUS, 0) <> 9
       AND PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA AND PALE_PALETE = PALI_PALETE
       AND PALE_STATUS IN (5, 6);
    IF v_qtd > v_sep THEN
      v_erro := 'Quantidade ' || v_qtd || ' maior que a separada (' || v_sep || ')';
      RETURN;
    END IF;
    FOR r IN (SELECT PALI_PALETE, PALI_QTD_SEP FROM AG5CPALI, AG5CPALL
               WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = P_CARGA AND PALI_PRODUTO = P_PRODUTO
                 AND NVL(PALI_STATUS, 0) <> 9
                 AND PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA AND PALE_PALETE = PALI_PALETE
                 AND PALE_STATUS IN (5, 6)
               ORDER BY PALI_PALETE)
    LOOP
      v_linha := LEAST(v_qtd, r.PALI_QTD_SEP);
      v_qtd := v_qtd - v_linha;
      UPDATE AG5CPALI SET PALI_QTD_CNF = v_linha, PALI_QTD_EMBARQUE = v_linha, PALI_STATUS = 6
       WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = P_CARGA AND PALI_PALETE = r.PALI_PALETE
         AND PALI_PRODUTO = P_PRODUTO AND NVL(PALI_STATUS, 0) <> 9;
    END LOOP;
    PALETES_CONFERIDOS(v_dep, P_CARGA);
  END;

  -- The first divergent product of the load (with digit) with its loaded and picked units; 0 when none is.
  PROCEDURE PROC_ITEM_DIVERGENTE(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, P_PRODUTO OUT NUMBER,
    P_QTDEMBARQUE OUT NUMBER(15,3), P_QTDSEPARADA OUT NUMBER(15,3), v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := p_loja * 10 + DAC(p_loja);
    v_prod NUMBER(15);
  BEGIN
    v_erro := NULL;
    P_PRODUTO := 0;
    P_QTDEMBARQUE := 0;
    P_QTDSEPARADA := 0;
    IF PALETES_CARGA(v_dep, p_carga) = 0 THEN
      v_erro := 'Carga ' || p_carga || ' inexistente ou fora da conferência de embarque';
      RETURN;
    END IF;
    SELECT MIN(PALI_PRODUTO) INTO v_prod FROM AG5CPALI, AG5CPALL
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND NVL(PALI_STATUS, 0) <> 9
       AND NVL(PALI_QTD_EMBARQUE, 0) <> NVL(PALI_QTD_SEP, 0)
       AND PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA AND PALE_PALETE = PALI_PALETE
       AND PALE_STATUS IN (5, 6);
    IF v_prod IS NOT NULL THEN
      SELECT NVL(SUM(PALI_QTD_EMBARQUE), 0), NVL(SUM(PALI_QTD_SEP), 0) INTO P_QTDEMBARQUE, P_QTDSEPARADA
        FROM AG5CPALI, AG5CPALL
       WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND PALI_PRODUTO = v_prod AND NVL(PALI_STATUS, 0) <> 9
         AND PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA AND PALE_PALETE = PALI_PALETE
         AND PALE_STATUS IN (5, 6);
      P_PRODUTO := v_prod * 10 + DAC(v_prod);
    END IF;
  END;

  -- Takes the product off the load: its lines are cancelled (status 9).
  PROCEDURE PROC_CANCELA_PRODUTO(p_loja IN NUMBER, p_usuario IN VARCHAR2, p_carga IN NUMBER, P_PRODUTO IN NUMBER,
    v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := p_loja * 10 + DAC(p_loja);
  BEGIN
    PROC_VALIDA_PRODUTO(p_loja, p_usuario, p_carga, P_PRODUTO, v_erro);
    IF v_erro IS NOT NULL THEN
      RETURN;
    END IF;
    UPDATE AG5CPALI SET PALI_STATUS = 9
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = p_carga AND PALI_PRODUTO = P_PRODUTO AND NVL(PALI_STATUS, 0) <> 9
       AND EXISTS (SELECT 1 FROM AG5CPALL WHERE PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA
                      AND PALE_PALETE = PALI_PALETE AND PALE_STATUS IN (5, 6));
    PALETES_CONFERIDOS(v_dep, p_carga);
  END;

  -- Dispatches the load with no divergent product left: its pallets and lines go to status 7, the pallets with the
  -- dock, the driver (code with digit, active in AA3CMTTA) and the vehicle (plate in AA3CFROT).
  PROCEDURE PROC_FINALIZA_EMBARQUE(P_LOJA IN NUMBER, P_USUARIO IN VARCHAR2, P_CARGA IN NUMBER, P_DOCA IN NUMBER,
    P_MOTORISTA IN NUMBER, P_VEICULO IN VARCHAR2, v_erro OUT VARCHAR2) AS
    v_dep NUMBER(15) := P_LOJA * 10 + DAC(P_LOJA);
    v_n NUMBER(15);
    v_prod NUMBER(15,3);
    v_emb NUMBER(15,3);
    v_sep NUMBER(15,3);
  BEGIN
    PROC_ITEM_DIVERGENTE(P_LOJA, P_USUARIO, P_CARGA, v_prod, v_emb, v_sep, v_erro);
    IF v_erro IS NOT NULL THEN
      RETURN;
    ELSIF v_prod <> 0 THEN
      v_erro := 'Carga com item divergente: produto ' || v_prod || ' embarcado ' || v_emb || ' de ' || v_sep;
      RETURN;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AA3CMTTA
     WHERE MTA_CODIGO * 10 + MTA_DIGITO = P_MOTORISTA AND MTA_SITUACAO NOT IN (3, 4);
    IF v_n = 0 THEN
      v_erro := 'Motorista ' || P_MOTORISTA || ' inválido';
      RETURN;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AA3CFROT WHERE FROT_PLACA = P_VEICULO;
    IF v_n = 0 THEN
      v_erro := 'Veículo ' || P_VEICULO || ' inválido';
      RETURN;
    END IF;
    UPDATE AG5CPALI SET PALI_STATUS = 7
     WHERE PALI_DEPOSITO = v_dep AND PALI_CARGA = P_CARGA AND NVL(PALI_STATUS, 0) <> 9
       AND EXISTS (SELECT 1 FROM AG5CPALL WHERE PALE_DEPOSITO = PALI_DEPOSITO AND PALE_CARGA = PALI_CARGA
                      AND PALE_PALETE = PALI_PALETE AND PALE_STATUS IN (5, 6));
    UPDATE AG5CPALL SET PALE_STATUS = 7, PALE_DOCA = P_DOCA, PALE_MOTORISTA = P_MOTORISTA, PALE_VEICULO = P_VEICULO
     WHERE PALE_DEPOSITO = v_dep AND PALE_CARGA = P_CARGA AND PALE_STATUS IN (5, 6);
  END;
END;
//

DELIMITER ;
