-- PROC_GERA_ETIQUETA_RF(store, item): a shelf label asked for from the RF terminal (DAL/Product.cs Impressao), both
-- codes without digit (the item as text). The label is queued in AG5ETQRF with the item's EAN, description and price
-- in force at the store (F_CALCSTPR), pending ('P') for the store's label program; an unknown item is refused.
DELIMITER //
CREATE OR REPLACE PROCEDURE PROC_GERA_ETIQUETA_RF(pFilial IN NUMBER, pItem IN VARCHAR2) AS
  v_item NUMBER(15); v_ean NUMBER(15); v_descricao VARCHAR2(50);
BEGIN
  SELECT MAX(GIT_COD_ITEM * 10 + GIT_DIGITO), MAX(GIT_CODIGO_EAN13), MAX(GIT_DESCRICAO)
    INTO v_item, v_ean, v_descricao
    FROM AA3CITEM WHERE GIT_COD_ITEM = pItem;
  IF v_item IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Produto nao cadastrado';
  END IF;
  INSERT INTO AG5ETQRF (ETQ_FILIAL, ETQ_COD_ITEM, ETQ_EAN, ETQ_DESCRICAO, ETQ_PRECO, ETQ_DATA, ETQ_STATUS)
  VALUES (pFilial * 10 + DAC(pFilial), v_item, v_ean, v_descricao,
          NVL(F_CALCSTPR(1, pItem, DATETO_SOLRITRA7(SYSDATE), pFilial), 0), SYSDATE, 'P');
END;
//
DELIMITER ;
