-- PC_COLETA_INVENT: store inventory counts collected by the handhelds.
-- Tables: AG2ICNTR inventory header (CNI_ATUALIZACAO 'A' = already updated), AG5ITINV the items of an inventory per
-- store (ITV_LOJA with digit) with their current count number ITV_CONTAGEM and the flag ITV_DIGITADO (counted),
-- AG2WCINV the counted quantities (INV_LOJA with digit, INV_USUARIO padded to 20, INV_DATACARGA 0 until the
-- user's count is closed, then the date of the close), AG1GELOT the inventory lots of a store (LOT_FILIAL without
-- digit): one row per product and location allocated to a user, LOT_CONFERIDO 1 once counted.
-- Lots: AG2WCINV also holds one row per product and location of each lot (INV_NLOTE, INV_SEQUENCIA, INV_CONFERIDO
-- 0 = still to count), which a count of that product at that location fills in.
-- The callers pass the store as a code without digit (pFilial), except proc_gera_CapDet_Lote_* (v_filial as the
-- terminal sends it, with digit). Items are codes without digit. pOper: '-' subtracts the quantity, any other
-- value adds it; in proc_grava_rf_coleta_Loja 'T' closes the user's count instead (inventario_lojb.FechaInventario).
-- pEmb: units per package (a number; anything else counts as 1): INV_QTDEMB += quantity, INV_QTDEUN += quantity *
-- package. Errors are raised: the callers turn them into "Erro ao atualizar o Inventário".
DELIMITER //

CREATE OR REPLACE PACKAGE PC_COLETA_INVENT AS
  PROCEDURE proc_grava_rf_coleta_Brasil(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
    pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2, pLoteFabricacao VARCHAR2, pDataValidade VARCHAR2);
  PROCEDURE proc_grava_rf_coleta_europa(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
    pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2);
  PROCEDURE proc_grava_rf_coleta_Loja(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
    pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2, pContagem NUMBER, pLocFisica VARCHAR2, pLote NUMBER);
  PROCEDURE proc_gera_CapDet_Lote_Brasil(v_filial NUMBER, v_invent NUMBER, v_data NUMBER, strUsuario VARCHAR2);
  PROCEDURE proc_gera_CapDet_Lote_europa(v_filial NUMBER, v_invent NUMBER, v_data NUMBER, strUsuario VARCHAR2);
  PROCEDURE proc_zera_lancamento_anterior(pNroInvent NUMBER, pFilial NUMBER, pProduto NUMBER, pUsuario VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_COLETA_INVENT AS

  -- The inventory must exist and not be updated yet.
  PROCEDURE valida_inventario(pNroInvent NUMBER) AS
    v_status VARCHAR2(1);
    v_n NUMBER;
  BEGIN
    SELECT COUNT(*), MAX(CNI_ATUALIZACAO) INTO v_n, v_status FROM AG2ICNTR WHERE CNI_SEQUEN = pNroInvent;
    IF v_n = 0 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Inventario nao cadastrado';
    END IF;
    IF v_status = 'A' THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Inventario ja atualizado';
    END IF;
  END;

  -- Units per package given as text; 1 when it isn't a positive number.
  FUNCTION fator(pEmb VARCHAR2) RETURN NUMBER AS
  BEGIN
    IF TRIM(pEmb) REGEXP '^[0-9]+([.,][0-9]+)?$' AND CAST(REPLACE(TRIM(pEmb), ',', '.') AS DECIMAL(15,3)) > 0 THEN
      RETURN CAST(REPLACE(TRIM(pEmb), ',', '.') AS DECIMAL(15,3));
    END IF;
    RETURN 1;
  END;

  -- Expiry date as typed (dd/MM/yy or dd/MM/yyyy, separators optional) -> CyyMMdd; anything else -> NULL.
  FUNCTION validade(pData VARCHAR2) RETURN NUMBER AS
    v_d VARCHAR2(20) := REGEXP_REPLACE(pData, '[^0-9]', '');
  BEGIN
    IF LENGTH(v_d) = 6 THEN
      RETURN CAST(CONCAT('1', SUBSTR(v_d, 5, 2), SUBSTR(v_d, 3, 2), SUBSTR(v_d, 1, 2)) AS DECIMAL(7));
    ELSIF LENGTH(v_d) = 8 THEN
      RETURN (CAST(SUBSTR(v_d, 5, 4) AS DECIMAL(4)) - 1900) * 10000 + CAST(SUBSTR(v_d, 3, 2) AS DECIMAL(2)) * 100
             + CAST(SUBSTR(v_d, 1, 2) AS DECIMAL(2));
    END IF;
    RETURN NULL;
  END;

  -- A count of an item of the inventory's list (AG5ITINV), outside lots: adds to the user's open row of that
  -- item, EAN and manufacturing lot at the item's current count number, or makes one.
  PROCEDURE grava_coleta(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER, pEmb VARCHAR2,
      pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2, pLoteFabricacao VARCHAR2, pValidade NUMBER) AS
    v_loja NUMBER := pFilial * 10 + DAC(pFilial);
    v_qtde NUMBER := CASE WHEN pOper = '-' THEN -NVL(pQtde, 0) ELSE NVL(pQtde, 0) END;
    v_fator NUMBER := fator(pEmb);
    v_contagem NUMBER;
    v_n NUMBER;
  BEGIN
    valida_inventario(pNroInvent);
    SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = pProduto;
    IF v_n = 0 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao cadastrado';
    END IF;
    SELECT MAX(NVL(ITV_CONTAGEM, 1)) INTO v_contagem FROM AG5ITINV
     WHERE ITV_NUM_INVENT = pNroInvent AND ITV_LOJA = v_loja AND ITV_ITEM = pProduto;
    IF v_contagem IS NULL THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao pertence ao inventario';
    END IF;

    UPDATE AG2WCINV
       SET INV_QTDEUN = NVL(INV_QTDEUN, 0) + v_qtde * v_fator, INV_QTDEMB = NVL(INV_QTDEMB, 0) + v_qtde,
           INV_CONTAGEM = v_contagem, INV_CONFERIDO = 1, INV_VALIDADE = NVL(pValidade, INV_VALIDADE)
     WHERE INV_NUMERO = pNroInvent AND INV_LOJA = v_loja AND INV_CODPROD = pProduto
       AND TRIM(INV_USUARIO) = TRIM(pUsuario) AND NVL(INV_EAN, 0) = NVL(pEAN, 0)
       AND NVL(INV_LOTEORIG, ' ') = NVL(pLoteFabricacao, ' ') AND NVL(INV_NLOTE, 0) = 0 AND NVL(INV_DATACARGA, 0) = 0;
    IF SQL%ROWCOUNT = 0 THEN
      INSERT INTO AG2WCINV (INV_NUMERO, INV_LOJA, INV_CODPROD, INV_DIGPROD, INV_EAN, INV_SECAO, INV_USUARIO,
          INV_QTDEUN, INV_QTDEMB, INV_CONTAGEM, INV_CONFERIDO, INV_DATACARGA, INV_NLOTE, INV_LOTEORIG, INV_VALIDADE,
          INV_SEQUENCIA)
      SELECT pNroInvent, v_loja, pProduto, DAC(pProduto), pEAN, GIT_SECAO, RPAD(pUsuario, 20, ' '),
             v_qtde * v_fator, v_qtde, v_contagem, 1, 0, 0, pLoteFabricacao, pValidade,
             (SELECT NVL(MAX(INV_SEQUENCIA), 0) + 1 FROM AG2WCINV WHERE INV_NUMERO = pNroInvent AND INV_LOJA = v_loja)
        FROM AA3CITEM WHERE GIT_COD_ITEM = pProduto;
    END IF;

    UPDATE AG5ITINV SET ITV_DIGITADO = 1
     WHERE ITV_NUM_INVENT = pNroInvent AND ITV_LOJA = v_loja AND ITV_ITEM = pProduto;
  END;

  -- Closes the user's count: the open counted rows get the date of the close.
  PROCEDURE fecha_coleta(pNroInvent NUMBER, pLoja NUMBER, pData NUMBER, pUsuario VARCHAR2) AS
  BEGIN
    valida_inventario(pNroInvent);
    UPDATE AG2WCINV SET INV_DATACARGA = pData
     WHERE INV_NUMERO = pNroInvent AND INV_LOJA = pLoja AND TRIM(INV_USUARIO) = TRIM(pUsuario)
       AND INV_CONFERIDO = 1 AND NVL(INV_DATACARGA, 0) = 0;
  END;

  PROCEDURE proc_grava_rf_coleta_Brasil(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
      pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2, pLoteFabricacao VARCHAR2, pDataValidade VARCHAR2) AS
  BEGIN
    grava_coleta(pNroInvent, pFilial, pOper, pProduto, pEmb, pQtde, pUsuario, pEAN, pLoteFabricacao,
                 validade(pDataValidade));
  END;

  PROCEDURE proc_grava_rf_coleta_europa(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
      pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2) AS
  BEGIN
    grava_coleta(pNroInvent, pFilial, pOper, pProduto, pEmb, pQtde, pUsuario, pEAN, NULL, NULL);
  END;

  -- A count in an inventory lot: the product must be allocated in that lot (AG1GELOT). Fills in the lot's row of
  -- that product and location in AG2WCINV (or makes one), marks the location counted in AG1GELOT (or adds the
  -- location, when the product was found elsewhere) and the item, at count pContagem, in AG5ITINV. pOper 'T': closes
  -- the user's count of the inventory.
  PROCEDURE proc_grava_rf_coleta_Loja(pNroInvent NUMBER, pFilial NUMBER, pOper VARCHAR2, pProduto NUMBER,
      pEmb VARCHAR2, pQtde NUMBER, pUsuario VARCHAR2, pEAN VARCHAR2, pContagem NUMBER, pLocFisica VARCHAR2, pLote NUMBER) AS
    v_loja NUMBER := pFilial * 10 + DAC(pFilial);
    v_qtde NUMBER := CASE WHEN pOper = '-' THEN -NVL(pQtde, 0) ELSE NVL(pQtde, 0) END;
    v_fator NUMBER := fator(pEmb);
    v_n NUMBER;
  BEGIN
    IF pOper = 'T' THEN
      fecha_coleta(pNroInvent, v_loja, CAST(DATE_FORMAT(SYSDATE, '%d%m%y') AS DECIMAL(6)), pUsuario);
      RETURN;
    END IF;

    valida_inventario(pNroInvent);
    SELECT COUNT(*) INTO v_n FROM AG1GELOT
     WHERE LOT_INV = pNroInvent AND LOT_FILIAL = pFilial AND LOT_PRODUTO = pProduto AND LOT_LOTE = pLote;
    IF v_n = 0 THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao pertence ao lote do inventario';
    END IF;

    UPDATE AG2WCINV
       SET INV_QTDEUN = NVL(INV_QTDEUN, 0) + v_qtde * v_fator, INV_QTDEMB = NVL(INV_QTDEMB, 0) + v_qtde,
           INV_EAN = pEAN, INV_DIGPROD = DAC(pProduto), INV_CONTAGEM = pContagem, INV_CONFERIDO = 1,
           INV_USUARIO = RPAD(pUsuario, 20, ' ')
     WHERE INV_NUMERO = pNroInvent AND INV_LOJA = v_loja AND INV_CODPROD = pProduto AND INV_NLOTE = pLote
       AND INV_LOCFISICA = pLocFisica AND NVL(INV_DATACARGA, 0) = 0;
    IF SQL%ROWCOUNT = 0 THEN
      INSERT INTO AG2WCINV (INV_NUMERO, INV_LOJA, INV_CODPROD, INV_DIGPROD, INV_EAN, INV_SECAO, INV_USUARIO,
          INV_QTDEUN, INV_QTDEMB, INV_CONTAGEM, INV_CONFERIDO, INV_DATACARGA, INV_NLOTE, INV_LOCFISICA, INV_SEQUENCIA)
      SELECT pNroInvent, v_loja, pProduto, DAC(pProduto), pEAN, GIT_SECAO, RPAD(pUsuario, 20, ' '),
             v_qtde * v_fator, v_qtde, pContagem, 1, 0, pLote, pLocFisica,
             (SELECT NVL(MAX(INV_SEQUENCIA), 0) + 1 FROM AG2WCINV
               WHERE INV_NUMERO = pNroInvent AND INV_LOJA = v_loja AND INV_NLOTE = pLote)
        FROM AA3CITEM WHERE GIT_COD_ITEM = pProduto;
    END IF;

    UPDATE AG1GELOT SET LOT_CONFERIDO = 1, LOT_CONTAGEM = pContagem
     WHERE LOT_INV = pNroInvent AND LOT_FILIAL = pFilial AND LOT_PRODUTO = pProduto AND LOT_LOTE = pLote
       AND LOT_LOCALIZACAO = pLocFisica;
    IF SQL%ROWCOUNT = 0 THEN
      INSERT INTO AG1GELOT (LOT_INV, LOT_FILIAL, LOT_PRODUTO, LOT_LOTE, LOT_LOCALIZACAO, LOT_USUARIO, LOT_CONFERIDO,
          LOT_CONTAGEM, LOT_ACEITE)
      VALUES (pNroInvent, pFilial, pProduto, pLote, pLocFisica, pUsuario, 1, pContagem, 0);
    END IF;

    UPDATE AG5ITINV SET ITV_DIGITADO = 1, ITV_CONTAGEM = pContagem
     WHERE ITV_NUM_INVENT = pNroInvent AND ITV_LOJA = v_loja AND ITV_ITEM = pProduto;
  END;

  PROCEDURE proc_gera_CapDet_Lote_Brasil(v_filial NUMBER, v_invent NUMBER, v_data NUMBER, strUsuario VARCHAR2) AS
  BEGIN
    fecha_coleta(v_invent, v_filial, v_data, strUsuario);
  END;

  PROCEDURE proc_gera_CapDet_Lote_europa(v_filial NUMBER, v_invent NUMBER, v_data NUMBER, strUsuario VARCHAR2) AS
  BEGIN
    fecha_coleta(v_invent, v_filial, v_data, strUsuario);
  END;

  -- Clears the user's earlier count of a product (to count it again): quantities to zero, open, not counted.
  PROCEDURE proc_zera_lancamento_anterior(pNroInvent NUMBER, pFilial NUMBER, pProduto NUMBER, pUsuario VARCHAR2) AS
    v_loja NUMBER := pFilial * 10 + DAC(pFilial);
  BEGIN
    UPDATE AG2WCINV SET INV_QTDEUN = 0, INV_QTDEMB = 0, INV_DATACARGA = 0, INV_CONFERIDO = 0, INV_CONTAGEM = 0
     WHERE INV_NUMERO = pNroInvent AND INV_LOJA = v_loja AND INV_CODPROD = pProduto
       AND TRIM(INV_USUARIO) = TRIM(pUsuario);
    UPDATE AG5ITINV SET ITV_DIGITADO = 0
     WHERE ITV_NUM_INVENT = pNroInvent AND ITV_LOJA = v_loja AND ITV_ITEM = pProduto;
    UPDATE AG1GELOT SET LOT_CONFERIDO = 0
     WHERE LOT_INV = pNroInvent AND LOT_FILIAL = pFilial AND LOT_PRODUTO = pProduto
       AND TRIM(LOT_USUARIO) = TRIM(pUsuario);
  END;
END;
//

DELIMITER ;
