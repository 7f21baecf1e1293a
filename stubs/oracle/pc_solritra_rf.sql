-- PC_SOLRITRA_RF: DC receiving by truck and dock (DAL/Recebimento.cs, wsRecebimento). A receipt is an AG5RECCP header
-- (store RCP_LOJA without digit, activity RCP_COD_ATIV, plate, dock, operator) with its lines AG5RECDT (item without
-- digit RIT_COD_PROD, ordered RIT_QTD_PED units in packs of RIT_EMB_PED, counted RIT_QTD_REC1, recounted RIT_QTD_REC2);
-- pallets received AG5RECLT/AG5RECPL, damages AG2VEIAV (keyed by plate), component returns AG5RECDV.
-- Receipt status: 'AA' expected, 'EC' being counted, 'DV' finished with divergent lines, 'FR' finished, 'FC' put away.
-- Line status: 'AA' not counted, 'CO' counted, 'DV' divergent, 'FD' sent to recount, 'OK' checked, 'LB' released.
-- Errors go back in the OUT error text where the DAL reads one, else as a server error.
DELIMITER //
CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF AS
  FUNCTION VERSAO RETURN VARCHAR2;
  PROCEDURE PROC_INICIA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_atividade NUMBER, p_tarefa OUT NUMBER, p_operador OUT VARCHAR2, p_status OUT VARCHAR2, v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_qtdepallet NUMBER, p_basepallet NUMBER, p_altupallet NUMBER, p_qtdecaixas NUMBER, p_codlote VARCHAR2,
    p_validade NUMBER, p_etiqpallet NUMBER, p_unitizador NUMBER, p_atividade NUMBER, p_descricao VARCHAR2,
    p_eanprod NUMBER, p_erro OUT VARCHAR2);
  PROCEDURE PROC_FINALIZA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_CANCELA_FINALIZACAO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE PROC_CRITICA_ITEM(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_CODATIV NUMBER, P_CODITEM NUMBER, P_PLACA VARCHAR2,
    P_DOCA NUMBER, V_ERRO OUT VARCHAR2);
  PROCEDURE PROC_LIBERA_ITEM(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_CODATIV NUMBER, P_CODPROD NUMBER, P_PLACA VARCHAR2,
    P_DOCA NUMBER);
  PROCEDURE PROC_GRAVA_ERRO(P_FILIAL NUMBER, P_PLACA VARCHAR2, P_CODATIV NUMBER, P_ITEM NUMBER, v_Erro OUT VARCHAR2);
  PROCEDURE PROC_ENDERECA_NOTAS(p_filial NUMBER, p_usuario VARCHAR2, p_atividade NUMBER, p_placa VARCHAR2,
    out_data OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_AG5RECDV(P_PRODUTO NUMBER, P_COMPONENTE NUMBER, P_ATIV NUMBER, P_FILIAL NUMBER, P_QTDDEV NUMBER,
    v_erro OUT VARCHAR2);
  PROCEDURE PROC_GRAVA_AVARIA(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_quantidade NUMBER, p_motivo NUMBER, p_validade NUMBER, p_lote VARCHAR2, p_atividade NUMBER, p_erro OUT VARCHAR2);
  PROCEDURE PROC_IDENTIFICA_PEDIDO(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_PLACA VARCHAR2, P_DOCA NUMBER, P_ITEM NUMBER,
    P_TIPO_PEDIDO OUT VARCHAR2, P_ERRO OUT VARCHAR2);
  PROCEDURE PROC_VALIDA_PRODUTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2);
  PROCEDURE VALIDA_PROD_NAO_CAD(ean NUMBER, atividade NUMBER, perecivel OUT VARCHAR2, cod_produto OUT NUMBER,
    tip_produto OUT NUMBER, v_erro OUT VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF AS
  FUNCTION VERSAO RETURN VARCHAR2 AS BEGIN RETURN '1.0'; END;

  -- Status of the receipt of an activity at a store (NULL: none).
  FUNCTION STATUS_REC(p_filial NUMBER, p_ativ NUMBER) RETURN VARCHAR2 AS
    v_sta VARCHAR2(2);
  BEGIN
    SELECT MAX(RCP_STA_RECEPCAO) INTO v_sta FROM AG5RECCP WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_ativ;
    RETURN v_sta;
  END;

  -- The receipt line of an item (code without digit), or of the item's main component, in an activity (NULL: none).
  FUNCTION ITEM_REC(p_filial NUMBER, p_ativ NUMBER, p_item NUMBER) RETURN NUMBER AS
    v_item NUMBER(15);
  BEGIN
    SELECT MAX(RIT_COD_PROD) INTO v_item FROM AG5RECDT
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_ativ
       AND RIT_COD_PROD IN (p_item, PC_CAD_PRODUTO.F_ME_PRINCIPAL(p_item));
    RETURN v_item;
  END;

  -- The receipt is finished (no divergent line left) or still has divergent lines.
  PROCEDURE FECHA_DIVERGENCIAS(p_filial NUMBER, p_ativ NUMBER) AS
    v_n NUMBER(5);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG5RECDT
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_ativ AND RIT_STA_RECEPCAO IN ('DV', 'FD');
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = CASE WHEN v_n = 0 THEN 'FR' ELSE 'DV' END
     WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_ativ AND RCP_STA_RECEPCAO IN ('DV', 'FR');
  END;

  -- Address text g.rrr.nnn.ll-a of an address (apt = level * 10 + apartment).
  FUNCTION ENDERECO(p_galpao NUMBER, p_rua NUMBER, p_nro NUMBER, p_apt NUMBER) RETURN VARCHAR2 AS
  BEGIN
    RETURN p_galpao || '.' || LPAD(p_rua, 3, '0') || '.' || LPAD(p_nro, 3, '0') || '.' || LPAD(FLOOR(p_apt / 10), 2, '0')
      || '-' || MOD(p_apt, 10);
  END;

  -- The truck's receipt at the store (activity p_atividade, or its open one when 0) is started by the user at the dock.
  PROCEDURE PROC_INICIA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_atividade NUMBER, p_tarefa OUT NUMBER, p_operador OUT VARCHAR2, p_status OUT VARCHAR2, v_erro OUT VARCHAR2) AS
  BEGIN
    SELECT MAX(RCP_COD_ATIV) INTO p_tarefa FROM AG5RECCP
     WHERE RCP_LOJA = p_filial AND TRIM(RCP_PLA_VEIC) = TRIM(p_placa) AND RCP_STA_RECEPCAO <> 'FC'
       AND (NVL(p_atividade, 0) = 0 OR RCP_COD_ATIV = p_atividade);
    IF p_tarefa IS NULL THEN
      v_erro := 'Veiculo sem recebimento pendente';
      RETURN;
    END IF;
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = 'EC', RCP_COD_OPER = p_usuario, RCP_NUM_DOCA = p_doca
     WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_tarefa AND RCP_STA_RECEPCAO = 'AA';
    SELECT RCP_STA_RECEPCAO, TRIM(RCP_COD_OPER) INTO p_status, p_operador
      FROM AG5RECCP WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_tarefa;
  END;

  -- Counted: (pallets * base * height + boxes) packs of the line's pack, added to the count (to the recount when the
  -- line was sent to recount); the pallet (label p_etiqpallet, 0 = none) is recorded. The count may not pass the order.
  PROCEDURE PROC_GRAVA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_qtdepallet NUMBER, p_basepallet NUMBER, p_altupallet NUMBER, p_qtdecaixas NUMBER, p_codlote VARCHAR2,
    p_validade NUMBER, p_etiqpallet NUMBER, p_unitizador NUMBER, p_atividade NUMBER, p_descricao VARCHAR2,
    p_eanprod NUMBER, p_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2); v_item NUMBER(15); v_lsta VARCHAR2(2); v_emb NUMBER(15); v_ped NUMBER(15,3);
    v_rec NUMBER(15,3); v_qtd NUMBER(15,3);
  BEGIN
    v_sta := STATUS_REC(p_filial, p_atividade);
    IF v_sta IS NULL THEN p_erro := 'Recebimento nao encontrado'; RETURN; END IF;
    IF v_sta NOT IN ('AA', 'EC', 'DV') THEN p_erro := 'Recebimento ja finalizado'; RETURN; END IF;
    v_item := ITEM_REC(p_filial, p_atividade, p_item);
    IF v_item IS NULL THEN p_erro := 'Item nao pertence a carga'; RETURN; END IF;
    SELECT RIT_STA_RECEPCAO, NVL(NULLIF(RIT_EMB_PED, 0), 1), NVL(RIT_QTD_PED, 0),
           CASE WHEN RIT_STA_RECEPCAO = 'FD' THEN NVL(RIT_QTD_REC2, 0) ELSE NVL(RIT_QTD_REC1, 0) END
      INTO v_lsta, v_emb, v_ped, v_rec
      FROM AG5RECDT WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_atividade AND RIT_COD_PROD = v_item;
    IF v_sta = 'DV' AND v_lsta <> 'FD' THEN p_erro := 'Item nao liberado para recontagem'; RETURN; END IF;
    v_qtd := (NVL(p_qtdepallet, 0) * NVL(p_basepallet, 0) * NVL(p_altupallet, 0) + NVL(p_qtdecaixas, 0)) * v_emb;
    IF v_rec + v_qtd > v_ped THEN p_erro := 'Quantidade maior que a pedida'; RETURN; END IF;
    UPDATE AG5RECDT SET
      RIT_QTD_REC1 = CASE WHEN v_lsta = 'FD' THEN RIT_QTD_REC1 ELSE v_rec + v_qtd END,
      RIT_QTD_REC2 = CASE WHEN v_lsta = 'FD' THEN v_rec + v_qtd ELSE RIT_QTD_REC2 END,
      RIT_EMB_REC1 = v_emb, RIT_STA_RECEPCAO = CASE WHEN v_lsta = 'FD' THEN 'FD' ELSE 'CO' END,
      RIT_COD_OPER = p_usuario, RIT_DT_VALID = p_validade, RIT_BASE_PALETE = p_basepallet,
      RIT_ALTURA_PALETE = p_altupallet, RIT_UNITIZADOR = p_unitizador, RIT_CODEAN = NVL(p_eanprod, 0),
      RIT_REFERENCIA = NVL(p_descricao, ' ')
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_atividade AND RIT_COD_PROD = v_item;
    INSERT INTO AG5RECLT (LTV_LOJA, LTV_COD_ATIV, LTV_COD_PROD, LTV_PALETE, LTV_QTD_REC)
    VALUES (p_filial, p_atividade, v_item, NVL(p_etiqpallet, 0), v_qtd);
    INSERT INTO AG5RECPL (PLT_LOJA, PLT_COD_ATIV, PLT_COD_PROD, PLT_PALETE, PLT_QTD)
    VALUES (p_filial, p_atividade, v_item, NVL(p_etiqpallet, 0), v_qtd);
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = 'EC', RCP_COD_OPER = NVL(RCP_COD_OPER, p_usuario)
     WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_atividade AND RCP_STA_RECEPCAO = 'AA';
  END;

  -- Finishes the count: lines whose count differs from the order are divergent ('DV'), the others checked ('OK').
  PROCEDURE PROC_FINALIZA_RECEBIMENTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2);
  BEGIN
    v_sta := STATUS_REC(p_filial, p_codativ);
    IF v_sta IS NULL THEN v_erro := 'Recebimento nao encontrado'; RETURN; END IF;
    IF v_sta <> 'EC' THEN v_erro := 'Recebimento nao esta em conferencia'; RETURN; END IF;
    UPDATE AG5RECDT SET RIT_STA_RECEPCAO = CASE WHEN NVL(RIT_QTD_REC1, 0) = NVL(RIT_QTD_PED, 0) THEN 'OK' ELSE 'DV' END
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_codativ;
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = 'DV', RCP_DT_FIM = DATETO_SOLRITRA7(SYSDATE)
     WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_codativ;
    FECHA_DIVERGENCIAS(p_filial, p_codativ);
  END;

  -- Back to counting: the lines as counted ('AA' when nothing was counted).
  PROCEDURE PROC_CANCELA_FINALIZACAO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2) AS
    v_sta VARCHAR2(2);
  BEGIN
    v_sta := STATUS_REC(p_filial, p_codativ);
    IF v_sta IS NULL OR v_sta NOT IN ('DV', 'FR') THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Recebimento nao esta finalizado';
    END IF;
    UPDATE AG5RECDT SET RIT_STA_RECEPCAO = CASE WHEN NVL(RIT_QTD_REC1, 0) = 0 THEN 'AA' ELSE 'CO' END, RIT_QTD_REC2 = NULL
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_codativ;
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = 'EC', RCP_DT_FIM = NULL WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_codativ;
  END;

  -- A divergent line goes to recount by the user; a recounted line is checked when the recount equals the order,
  -- else it stays divergent with the recount as its count.
  PROCEDURE PROC_CRITICA_ITEM(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_CODATIV NUMBER, P_CODITEM NUMBER, P_PLACA VARCHAR2,
    P_DOCA NUMBER, V_ERRO OUT VARCHAR2) AS
    v_lsta VARCHAR2(2); v_ped NUMBER(15,3); v_rec2 NUMBER(15,3);
  BEGIN
    SELECT MAX(RIT_STA_RECEPCAO), MAX(RIT_QTD_PED), MAX(RIT_QTD_REC2) INTO v_lsta, v_ped, v_rec2 FROM AG5RECDT
     WHERE RIT_LOJA = P_FILIAL AND RIT_COD_ATIV = P_CODATIV AND RIT_COD_PROD = P_CODITEM;
    IF v_lsta IS NULL THEN V_ERRO := 'Item nao pertence a carga'; RETURN; END IF;
    IF v_lsta = 'AA' OR (v_lsta = 'FD' AND v_rec2 IS NULL) THEN
      V_ERRO := 'Produto não coletado ou não recontado.'; RETURN;
    END IF;
    IF v_lsta = 'DV' THEN
      UPDATE AG5RECDT SET RIT_STA_RECEPCAO = 'FD', RIT_COD_OPER = P_USUARIO, RIT_QTD_REC2 = NULL
       WHERE RIT_LOJA = P_FILIAL AND RIT_COD_ATIV = P_CODATIV AND RIT_COD_PROD = P_CODITEM;
    ELSIF v_lsta = 'FD' THEN
      UPDATE AG5RECDT SET RIT_STA_RECEPCAO = CASE WHEN v_rec2 = v_ped THEN 'OK' ELSE 'DV' END, RIT_QTD_REC1 = v_rec2
       WHERE RIT_LOJA = P_FILIAL AND RIT_COD_ATIV = P_CODATIV AND RIT_COD_PROD = P_CODITEM;
      IF v_rec2 <> v_ped THEN V_ERRO := 'Recontagem diverge do pedido'; END IF;
    END IF;
    FECHA_DIVERGENCIAS(P_FILIAL, P_CODATIV);
  END;

  -- A divergent line is accepted as counted.
  PROCEDURE PROC_LIBERA_ITEM(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_CODATIV NUMBER, P_CODPROD NUMBER, P_PLACA VARCHAR2,
    P_DOCA NUMBER) AS
  BEGIN
    UPDATE AG5RECDT SET RIT_STA_RECEPCAO = 'LB', RIT_QTD_REC1 = NVL(RIT_QTD_REC2, RIT_QTD_REC1)
     WHERE RIT_LOJA = P_FILIAL AND RIT_COD_ATIV = P_CODATIV AND RIT_COD_PROD = P_CODPROD
       AND RIT_STA_RECEPCAO IN ('DV', 'FD');
    IF SQL%ROWCOUNT = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Item sem divergencia na carga'; END IF;
    FECHA_DIVERGENCIAS(P_FILIAL, P_CODATIV);
  END;

  -- The line of the item (code with or without digit) is marked in error (RIT_TIPO 9).
  PROCEDURE PROC_GRAVA_ERRO(P_FILIAL NUMBER, P_PLACA VARCHAR2, P_CODATIV NUMBER, P_ITEM NUMBER, v_Erro OUT VARCHAR2) AS
  BEGIN
    UPDATE AG5RECDT SET RIT_TIPO = 9
     WHERE RIT_LOJA = P_FILIAL AND RIT_COD_ATIV = P_CODATIV
       AND (RIT_COD_PROD = P_ITEM OR RIT_COD_PROD * 10 + DAC(RIT_COD_PROD) = P_ITEM);
    IF SQL%ROWCOUNT = 0 THEN v_Erro := 'Item nao pertence a carga'; END IF;
  END;

  -- Put-away of a finished receipt: every note of the truck at the store on its latest date is addressed
  -- (PC_DST_ENDERECAMENTO); out_data is that date (NULL when the receipt isn't finished or has no note).
  PROCEDURE PROC_ENDERECA_NOTAS(p_filial NUMBER, p_usuario VARCHAR2, p_atividade NUMBER, p_placa VARCHAR2,
    out_data OUT VARCHAR2) AS
    v_data NUMBER(15);
  BEGIN
    IF NVL(STATUS_REC(p_filial, p_atividade), ' ') <> 'FR' THEN RETURN; END IF;
    SELECT MAX(SAIN_DATA) INTO v_data FROM AG1CSAIN WHERE SAIN_FILIAL = p_filial AND TRIM(SAIN_VEICULO) = TRIM(p_placa);
    IF v_data IS NULL THEN RETURN; END IF;
    FOR n IN (SELECT SAIN_FILIAL, SAIN_DATA, SAIN_EMITENTE, SAIN_AGENDA, SAIN_NRO_NOTA, SAIN_SERIE FROM AG1CSAIN
               WHERE SAIN_FILIAL = p_filial AND TRIM(SAIN_VEICULO) = TRIM(p_placa) AND SAIN_DATA = v_data) LOOP
      PC_DST_ENDERECAMENTO.PROC_ENDERECAR_NOTA(n.SAIN_FILIAL, n.SAIN_DATA, n.SAIN_EMITENTE, n.SAIN_AGENDA,
        n.SAIN_NRO_NOTA, n.SAIN_SERIE, NULL);
    END LOOP;
    UPDATE AG5RECCP SET RCP_STA_RECEPCAO = 'FC' WHERE RCP_LOJA = p_filial AND RCP_COD_ATIV = p_atividade;
    out_data := v_data;
  END;

  -- Quantity of a component (code with digit) of a product (code with digit) to be returned from the receipt.
  PROCEDURE PROC_GRAVA_AG5RECDV(P_PRODUTO NUMBER, P_COMPONENTE NUMBER, P_ATIV NUMBER, P_FILIAL NUMBER, P_QTDDEV NUMBER,
    v_erro OUT VARCHAR2) AS
    v_n NUMBER(5);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AA1CRECE WHERE RECE_PRODUTO = P_PRODUTO AND RECE_COMPONENTE = P_COMPONENTE;
    IF v_n = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Componente nao pertence ao produto'; END IF;
    DELETE FROM AG5RECDV WHERE RDV_COD_ATIV = P_ATIV AND RDV_FILIAL = P_FILIAL AND RDV_COD_COMPONENTE = P_COMPONENTE;
    INSERT INTO AG5RECDV (RDV_COD_ATIV, RDV_COD_COMPONENTE, RDV_FILIAL, RDV_QTD_DEV)
    VALUES (P_ATIV, P_COMPONENTE, P_FILIAL, P_QTDDEV);
  END;

  -- Damage of an item of the receipt, kept by plate; the damaged total may not pass the quantity counted.
  PROCEDURE PROC_GRAVA_AVARIA(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_quantidade NUMBER, p_motivo NUMBER, p_validade NUMBER, p_lote VARCHAR2, p_atividade NUMBER, p_erro OUT VARCHAR2) AS
    v_item NUMBER(15); v_rec NUMBER(15,3); v_ava NUMBER(15,3); v_ean NUMBER(15);
  BEGIN
    v_item := ITEM_REC(p_filial, p_atividade, p_item);
    IF v_item IS NULL THEN p_erro := 'Item nao pertence a carga'; RETURN; END IF;
    SELECT NVL(MAX(RIT_QTD_REC1), 0) INTO v_rec FROM AG5RECDT
     WHERE RIT_LOJA = p_filial AND RIT_COD_ATIV = p_atividade AND RIT_COD_PROD = v_item;
    SELECT NVL(SUM(VAV_QTD_AVA), 0) INTO v_ava FROM AG2VEIAV
     WHERE VAV_VEICULO = p_placa AND VAV_COD_ATIV = p_atividade AND VAV_ITEM = p_item;
    IF v_ava + p_quantidade > v_rec THEN p_erro := 'Quantidade avariada maior que a recebida'; RETURN; END IF;
    SELECT MAX(GIT_CODIGO_EAN13) INTO v_ean FROM AA3CITEM WHERE GIT_COD_ITEM = p_item;
    INSERT INTO AG2VEIAV (VAV_VEICULO, VAV_ITEM, VAV_COD_EAN, VAV_QTD_AVA, VAV_COD_ATIV, VAV_MOTIVO, VAV_DATA, VAV_USUARIO)
    VALUES (p_placa, p_item, v_ean, p_quantidade, p_atividade, p_motivo, DATETO_SOLRITRA7(SYSDATE), p_usuario);
  END;

  -- Where the item goes: the address reserved for it (PC_DST_ENDERECAMENTO's rule), or 'ESTOQUE' for any free one.
  PROCEDURE PROC_IDENTIFICA_PEDIDO(P_FILIAL NUMBER, P_USUARIO VARCHAR2, P_PLACA VARCHAR2, P_DOCA NUMBER, P_ITEM NUMBER,
    P_TIPO_PEDIDO OUT VARCHAR2, P_ERRO OUT VARCHAR2) AS
    v_n NUMBER(5);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG5RECCP
     WHERE RCP_LOJA = P_FILIAL AND TRIM(RCP_PLA_VEIC) = TRIM(P_PLACA) AND RCP_STA_RECEPCAO <> 'FC';
    IF v_n = 0 THEN P_ERRO := 'Veiculo sem recebimento pendente'; RETURN; END IF;
    SELECT MIN(ENDERECO(EES_GALPAO, EES_RUA, EES_NRO, EES_APT)) INTO P_TIPO_PEDIDO FROM AG3CEEST
     WHERE EES_DEPOSITO = P_FILIAL * 10 + DAC(P_FILIAL) AND EES_PROD_RESE = P_ITEM * 10 + DAC(P_ITEM)
       AND NVL(EES_BLOQUEIO, 'N') = 'N';
    P_TIPO_PEDIDO := NVL(P_TIPO_PEDIDO, 'ESTOQUE');
  END;

  -- The item (code without digit) may be declared damaged in the receipt being counted.
  PROCEDURE PROC_VALIDA_PRODUTO(p_filial NUMBER, p_usuario VARCHAR2, p_placa VARCHAR2, p_doca NUMBER, p_item NUMBER,
    p_codativ NUMBER, v_erro OUT VARCHAR2) AS
  BEGIN
    IF NVL(STATUS_REC(p_filial, p_codativ), 'FC') = 'FC' THEN v_erro := 'Recebimento nao encontrado'; RETURN; END IF;
    IF ITEM_REC(p_filial, p_codativ, p_item) IS NULL THEN v_erro := 'Item nao pertence a carga'; END IF;
  END;

  -- An EAN that the EAN table lacks, found as the item EAN, supplier pack EAN or captured EAN of a line of the activity.
  PROCEDURE VALIDA_PROD_NAO_CAD(ean NUMBER, atividade NUMBER, perecivel OUT VARCHAR2, cod_produto OUT NUMBER,
    tip_produto OUT NUMBER, v_erro OUT VARCHAR2) AS
    v_item NUMBER(15);
  BEGIN
    SELECT MAX(GIT_COD_ITEM) INTO v_item FROM AG5RECDT, AA3CITEM
     WHERE RIT_COD_ATIV = atividade AND GIT_COD_ITEM = RIT_COD_PROD
       AND (GIT_CODIGO_EAN13 = ean OR GIT_EAN_EMB_FOR = ean OR RIT_CODEAN = ean);
    IF v_item IS NULL THEN v_erro := 'Produto nao encontrado na carga'; RETURN; END IF;
    SELECT GIT_PERECIVEL, GIT_COD_ITEM * 10 + GIT_DIGITO, GIT_TIPO_PRO INTO perecivel, cod_produto, tip_produto
      FROM AA3CITEM WHERE GIT_COD_ITEM = v_item;
  END;
END;
//
DELIMITER ;
