-- PC_RCP_RF_LOTE: store receiving batch (DAL/lote.cs, wsLote). A batch is an AG2RECCP header keyed by RCP_COD_ATIV
-- (RCP_STA_RECEPCAO 'AA' open, 'FF' closed), its items AG2RECDT (RIT_QTD_REC packages of RIT_EMB_REC units), its
-- damages AG2VEIAV keyed by the batch as text padded to 7 digits (VAV_VEICULO), as DAL/lote.cs and DAL/Product.cs
-- read them. Supplier and product codes: code and digit apart (RCP_COD_FORN/RCP_DIG_FORN, RIT_COD_PROD/RIT_DIG_PROD).
CREATE SEQUENCE IF NOT EXISTS SQ_RCP_LOTE START WITH 1 NOCACHE;

DELIMITER //
CREATE OR REPLACE PACKAGE PC_RCP_RF_LOTE AS
  PROCEDURE GERA_LOTE(novo_lote OUT VARCHAR2);
  PROCEDURE GRAVA_CAPA_LOTE(pUsuario VARCHAR2, pAtividade NUMBER, pVeic VARCHAR2, pRecepcao VARCHAR2, pFornec NUMBER,
    pDigito NUMBER, pPortaria VARCHAR2, pFatura NUMBER);
  PROCEDURE VALIDA_PROD(produto NUMBER, lote NUMBER, forn NUMBER, status OUT VARCHAR2, descricao OUT VARCHAR2,
    qtd_prod OUT NUMBER, cus_prod OUT NUMBER, desconto_prod OUT NUMBER, perecivel OUT VARCHAR2, validade OUT VARCHAR2,
    cod_produto OUT NUMBER, tip_produto OUT NUMBER, tip_embalagem OUT VARCHAR2, qtd_embalagem OUT NUMBER);
  PROCEDURE GRAVA_ITEM_LOTE(pUsuario VARCHAR2, pAtividade NUMBER, pCodForn NUMBER, pDigForn NUMBER, pCodProd NUMBER,
    pDigProd NUMBER, pEan NUMBER, pDescricao VARCHAR2, pCusto NUMBER, pDesconto NUMBER, pTipProduto NUMBER,
    pQuantidade NUMBER, pValidade NUMBER, pQtdEmbalagem NUMBER);
  PROCEDURE FECHA_LOTE(pLote NUMBER);
  PROCEDURE REGISTRA_AVARIA(pData NUMBER, pLote NUMBER, pForn NUMBER, pProd NUMBER, pEan NUMBER, pQtd NUMBER,
    pFlag NUMBER, pDescr VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_RCP_RF_LOTE AS
  -- The batch must exist and be open; its status otherwise.
  PROCEDURE CHECA_ABERTO(p_lote NUMBER) AS
    v_sta VARCHAR2(2);
  BEGIN
    SELECT MAX(RCP_STA_RECEPCAO) INTO v_sta FROM AG2RECCP WHERE RCP_COD_ATIV = p_lote;
    IF v_sta IS NULL THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Lote invalido'; END IF;
    IF v_sta IN ('FF', 'FC') THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Lote ja fechado'; END IF;
  END;

  -- A new batch number: one past the highest batch and past the last one given.
  PROCEDURE GERA_LOTE(novo_lote OUT VARCHAR2) AS
    v_max NUMBER(15);
  BEGIN
    SELECT NVL(MAX(RCP_COD_ATIV), 0) INTO v_max FROM AG2RECCP;
    novo_lote := GREATEST(v_max + 1, NEXTVAL(SQ_RCP_LOTE));
  END;

  -- Writes the batch header (again, if it exists and is still open).
  PROCEDURE GRAVA_CAPA_LOTE(pUsuario VARCHAR2, pAtividade NUMBER, pVeic VARCHAR2, pRecepcao VARCHAR2, pFornec NUMBER,
    pDigito NUMBER, pPortaria VARCHAR2, pFatura NUMBER) AS
    v_n NUMBER(5);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG2RECCP WHERE RCP_COD_ATIV = pAtividade;
    IF v_n > 0 THEN
      CHECA_ABERTO(pAtividade);
      DELETE FROM AG2RECCP WHERE RCP_COD_ATIV = pAtividade;
    END IF;
    INSERT INTO AG2RECCP (RCP_COD_ATIV, RCP_COD_FORN, RCP_DIG_FORN, RCP_DT_ATIV, RCP_STA_RECEPCAO, RCP_USUARIO,
      RCP_VEICULO, RCP_PORTARIA, RCP_FATURA)
    VALUES (pAtividade, pFornec, pDigito, DATETO_SOLRITRA7(SYSDATE), pRecepcao, pUsuario, pVeic, pPortaria, pFatura);
  END;

  -- Product (EAN, or code with digit) for the open batch of supplier forn (code with digit). status 'I' when the
  -- product is not in the batch yet, 'A' when it is (its quantity, cost, discount and expiry come from the batch).
  PROCEDURE VALIDA_PROD(produto NUMBER, lote NUMBER, forn NUMBER, status OUT VARCHAR2, descricao OUT VARCHAR2,
    qtd_prod OUT NUMBER, cus_prod OUT NUMBER, desconto_prod OUT NUMBER, perecivel OUT VARCHAR2, validade OUT VARCHAR2,
    cod_produto OUT NUMBER, tip_produto OUT NUMBER, tip_embalagem OUT VARCHAR2, qtd_embalagem OUT NUMBER) AS
    v_item NUMBER(15); v_forn NUMBER(15); v_lforn NUMBER(15); v_n NUMBER(5);
  BEGIN
    CHECA_ABERTO(lote);
    SELECT MAX(FLOOR(EAN_COD_PRO_ALT / 10)) INTO v_item FROM AA3CCEAN WHERE EAN_COD_EAN = produto OR EAN_COD_PRO_ALT = produto;
    IF v_item IS NULL THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao cadastrado'; END IF;
    SELECT GIT_DESCRICAO, GIT_CUS_FOR, GIT_PERECIVEL, GIT_COD_ITEM * 10 + GIT_DIGITO, GIT_TIPO_PRO, GIT_TPO_EMB_FOR,
           GIT_EMB_FOR, GIT_COD_FOR
      INTO descricao, cus_prod, perecivel, cod_produto, tip_produto, tip_embalagem, qtd_embalagem, v_forn
      FROM AA3CITEM WHERE GIT_COD_ITEM = v_item;
    SELECT MAX(RCP_COD_FORN * 10 + RCP_DIG_FORN) INTO v_lforn FROM AG2RECCP WHERE RCP_COD_ATIV = lote;
    IF v_forn * 10 + DAC(v_forn) <> NVL(forn, v_lforn) THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao pertence ao fornecedor';
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG2RECDT WHERE RIT_COD_ATIV = lote AND RIT_COD_PROD = v_item;
    IF v_n = 0 THEN
      status := 'I'; qtd_prod := 0; desconto_prod := 0; validade := NULL;
    ELSE
      status := 'A';
      SELECT RIT_QTD_REC, RIT_CUS_REC, RIT_PRC_DSC_1, TO_CHAR(SOLRITRA7TO_DATE(RIT_DT_VALID), 'DD/MM/YYYY'), RIT_EMB_REC
        INTO qtd_prod, cus_prod, desconto_prod, validade, qtd_embalagem
        FROM AG2RECDT WHERE RIT_COD_ATIV = lote AND RIT_COD_PROD = v_item LIMIT 1;
    END IF;
  END;

  -- Writes the product's line of the open batch: pQuantidade packages of pQtdEmbalagem units (replaces the line).
  PROCEDURE GRAVA_ITEM_LOTE(pUsuario VARCHAR2, pAtividade NUMBER, pCodForn NUMBER, pDigForn NUMBER, pCodProd NUMBER,
    pDigProd NUMBER, pEan NUMBER, pDescricao VARCHAR2, pCusto NUMBER, pDesconto NUMBER, pTipProduto NUMBER,
    pQuantidade NUMBER, pValidade NUMBER, pQtdEmbalagem NUMBER) AS
  BEGIN
    CHECA_ABERTO(pAtividade);
    DELETE FROM AG2RECDT WHERE RIT_COD_ATIV = pAtividade AND RIT_COD_PROD = pCodProd;
    INSERT INTO AG2RECDT (RIT_COD_ATIV, RIT_COD_EAN, RIT_COD_PROD, RIT_DIG_PROD, RIT_CUS_REC, RIT_DESCRICAO, RIT_DT_VALID,
      RIT_EMB_REC, RIT_PRC_DSC_1, RIT_QTD_REC, RIT_TIP_PRO)
    VALUES (pAtividade, pEan, pCodProd, pDigProd, pCusto, pDescricao, pValidade, pQtdEmbalagem, pDesconto, pQuantidade,
      pTipProduto);
  END;

  PROCEDURE FECHA_LOTE(pLote NUMBER) AS
  BEGIN
    CHECA_ABERTO(pLote);
    UPDATE AG2RECCP SET RCP_STA_RECEPCAO = 'FF' WHERE RCP_COD_ATIV = pLote;
  END;

  -- Records pQtd units of damage (kind pFlag) of a product (code without digit) received in the batch.
  PROCEDURE REGISTRA_AVARIA(pData NUMBER, pLote NUMBER, pForn NUMBER, pProd NUMBER, pEan NUMBER, pQtd NUMBER,
    pFlag NUMBER, pDescr VARCHAR2) AS
    v_n NUMBER(5);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AG2RECDT WHERE RIT_COD_ATIV = pLote AND RIT_COD_PROD = pProd;
    IF v_n = 0 THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao encontrado no lote'; END IF;
    INSERT INTO AG2VEIAV (VAV_VEICULO, VAV_ITEM, VAV_COD_EAN, VAV_QTD_AVA, VAV_COD_ATIV, VAV_FORNECEDOR, VAV_MOTIVO,
      VAV_DESCRICAO, VAV_DATA)
    VALUES (LPAD(pLote, 7, '0'), pProd, pEan, pQtd, pLote, pForn, pFlag, pDescr, pData);
  END;
END;
//
DELIMITER ;
