-- proc_grava_sug_manual: manual purchase suggestion of one item (DAL/Suggest.CallProcGravaSugManual, wsCompras and
-- BLL/Product.GetSavedProduct). Writes the item's line in the user's open order of today (AG4SPEDL) for the store,
-- supplier and buyer: MOV_FILIAL_P/_2 and MOV_COD_FOR without digit (as DAL/Product.GetSavedProduct and
-- DAL/Suggest read them), MOV_ALTFOR_LOTE -1 (open), MOV_DATA today (CyyMMdd). The line of an item already in that
-- order is updated, else added; the order is p_lote when given, else the lot of that open order, else a new lot.
-- Store, supplier and item come with digit. p_versao receives the currency code "A01" and p_seq_sug 0 (the names
-- BLL/Suggest gives them differ): neither changes the line. p_custo 0 takes the item's supplier
-- cost. An error text in v_erro (the DAL throws it); none on success.
DELIMITER //
CREATE OR REPLACE PROCEDURE proc_grava_sug_manual(p_usuario IN VARCHAR2, p_comprador IN NUMBER, p_filial IN NUMBER,
  p_fornec IN NUMBER, p_item IN NUMBER, p_qtde IN NUMBER(15,3), p_versao IN VARCHAR2, p_pais IN VARCHAR2,
  p_seq_sug IN NUMBER, p_desconto IN NUMBER(15,3), p_custo IN NUMBER(15,4), p_bonificacao IN NUMBER(15,3),
  p_cond_pgto IN NUMBER, p_alteracao IN NUMBER, p_lote IN NUMBER, v_erro OUT VARCHAR2) AS
  v_filial NUMBER(15) := FLOOR(p_filial / 10);
  v_fornec NUMBER(15) := FLOOR(p_fornec / 10);
  v_item NUMBER(15);
  v_hoje NUMBER(7) := DATETO_SOLRITRA7(SYSDATE);
  v_lote NUMBER(15);
  v_n NUMBER(15);
BEGIN
  v_erro := NULL;
  SELECT MAX(GIT_COD_ITEM) INTO v_item FROM AA3CITEM WHERE GIT_COD_ITEM * 10 + GIT_DIGITO = p_item;
  IF v_item IS NULL THEN
    v_erro := 'Produto nao cadastrado: ' || p_item;
    RETURN;
  END IF;
  SELECT COUNT(*) INTO v_n FROM AA2CFORN WHERE FOR_CODIGO = v_fornec AND FOR_DIG_FOR = MOD(p_fornec, 10);
  IF v_n = 0 THEN
    v_erro := 'Fornecedor nao cadastrado: ' || p_fornec;
    RETURN;
  END IF;
  SELECT COUNT(*) INTO v_n FROM AA2CTABE WHERE TAB_CODIGO = 1 AND TRIM(TAB_ACESSO) = LPAD(p_comprador, 3, '0');
  IF v_n = 0 THEN
    v_erro := 'Comprador nao cadastrado: ' || p_comprador;
    RETURN;
  END IF;

  v_lote := NULLIF(p_lote, 0);
  IF v_lote IS NULL THEN
    SELECT MAX(MOV_LOTE) INTO v_lote FROM AG4SPEDL
     WHERE MOV_USUARIO_P = p_usuario AND MOV_FILIAL_P = v_filial AND MOV_COD_FOR = v_fornec
       AND MOV_COMPRADOR = p_comprador AND MOV_DATA = v_hoje AND MOV_ALTFOR_LOTE < 0;
  END IF;
  IF v_lote IS NULL THEN
    SELECT NVL(MAX(MOV_LOTE), 0) + 1 INTO v_lote FROM AG4SPEDL;
  END IF;

  SELECT COUNT(*) INTO v_n FROM AG4SPEDL
   WHERE MOV_LOTE = v_lote AND MOV_FILIAL_P = v_filial AND MOV_COD_FOR = v_fornec AND MOV_COMPRADOR = p_comprador
     AND MOV_COD_ITEM = v_item AND MOV_ALTFOR_LOTE < 0;
  IF v_n > 0 THEN
    UPDATE AG4SPEDL SET MOV_QUANTIDADE = p_qtde, MOV_BONIF = p_desconto, MOV_BONIFIC = p_bonificacao,
           MOV_CUSFOR = NVL(NULLIF(p_custo, 0), MOV_CUSFOR), MOV_CND_PGT = p_cond_pgto
     WHERE MOV_LOTE = v_lote AND MOV_FILIAL_P = v_filial AND MOV_COD_FOR = v_fornec AND MOV_COMPRADOR = p_comprador
       AND MOV_COD_ITEM = v_item AND MOV_ALTFOR_LOTE < 0;
  ELSE
    INSERT INTO AG4SPEDL (MOV_USUARIO_P, MOV_FILIAL_P, MOV_FILIAL_2, MOV_COD_FOR, MOV_DIST, MOV_COMPRADOR, MOV_DATA,
      MOV_LOTE, MOV_CNT, MOV_ALTFOR_LOTE, MOV_COD_ITEM, MOV_DIGITO, MOV_EAN, MOV_DESCRICAO, MOV_BASE_FOR, MOV_QUANTIDADE,
      MOV_CUSFOR, MOV_BONIF, MOV_BONIFIC, MOV_PERC_IPI, MOV_VALOR_IPI, MOV_CND_PGT, MOV_SIS_ABAST, MOV_CRED_PRES,
      MOV_EST_ATUAL, MOV_VENDA)
    SELECT p_usuario, v_filial, v_filial, v_fornec, 0, p_comprador, v_hoje,
      v_lote, NVL(p_seq_sug, 0), -1, GIT_COD_ITEM, GIT_DIGITO, GIT_CODIGO_EAN13, GIT_DESCRICAO, GIT_EMB_FOR, p_qtde,
      NVL(NULLIF(p_custo, 0), GIT_CUS_FOR), p_desconto, p_bonificacao, GIT_PERC_IPI, GIT_VALOR_IPI, p_cond_pgto,
      GIT_SIS_ABAST, 0,
      (SELECT NVL(MAX(GET_ESTOQUE), 0) FROM AA2CESTQ WHERE GET_COD_LOCAL = p_filial
          AND GET_COD_PRODUTO = GIT_COD_ITEM * 10 + GIT_DIGITO),
      F_CALCSTPR(1, GIT_COD_ITEM, v_hoje, v_filial)
      FROM AA3CITEM WHERE GIT_COD_ITEM = v_item;
  END IF;
END;
//
DELIMITER ;
