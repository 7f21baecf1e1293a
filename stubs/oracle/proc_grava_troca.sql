-- PROC_GRAVA_TROCA (standalone): records a damaged-goods exchange with a supplier (wsTroca.registraTroca ->
-- DAL/troca.cs), as a pending row of AG3TTRDV (STS_ATU -1) of the user at the store, which ListaItens lists.
-- cod_prod item and store without digit; p_fornec supplier without digit, 0 = the item's own supplier (GIT_COD_FOR);
-- motivo an exchange reason 'MOTIVOnnnn' of AA2CTABE 76; p_operacao 0 = a new exchange, any other value changes the
-- user's pending exchange of the item. The caller has no OUT parameter, so a refusal is a server error.
DELIMITER //

CREATE OR REPLACE PROCEDURE PROC_GRAVA_TROCA(cod_prod IN NUMBER, qtde IN NUMBER, p_lote IN VARCHAR2, motivo IN NUMBER,
  store IN NUMBER, SystemUser IN VARCHAR2, p_observacao IN VARCHAR2, p_operacao IN NUMBER, p_fornec IN NUMBER) AS
  v_n NUMBER(15); v_forn NUMBER(15); v_msg VARCHAR2(200);
BEGIN
  SELECT COUNT(*), MAX(GIT_COD_FOR) INTO v_n, v_forn FROM AA3CITEM WHERE GIT_COD_ITEM = cod_prod;
  IF v_n = 0 THEN
    v_msg := 'Produto ' || cod_prod || ' não cadastrado';
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
  END IF;
  IF NVL(qtde, 0) <= 0 THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Quantidade inválida';
  END IF;
  IF NVL(p_fornec, 0) > 0 THEN v_forn := p_fornec; END IF;
  SELECT COUNT(*) INTO v_n FROM AA2CTIPO WHERE TIP_CODIGO = v_forn;
  IF v_n = 0 THEN
    v_msg := 'Fornecedor ' || v_forn || ' não cadastrado';
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
  END IF;
  SELECT COUNT(*) INTO v_n FROM AA2CTABE WHERE TAB_CODIGO = 76 AND RTRIM(TAB_ACESSO) = 'MOTIVO' || motivo;
  IF v_n = 0 THEN
    v_msg := 'Motivo de troca ' || motivo || ' inválido';
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
  END IF;

  IF NVL(p_operacao, 0) = 0 THEN
    INSERT INTO AG3TTRDV (CD_ENT_ESTQ, CD_PROD, CD_FORNEC_FAT, CD_MOTIVO, CD_USR_NTF, OBSERVACAO, QTDE_MVTO, NR_LOTE, STS_ATU)
    VALUES (store, cod_prod, v_forn, motivo, SystemUser, p_observacao, qtde, p_lote, -1);
  ELSE
    UPDATE AG3TTRDV SET CD_FORNEC_FAT = v_forn, CD_MOTIVO = motivo, OBSERVACAO = p_observacao, QTDE_MVTO = qtde,
           NR_LOTE = p_lote
     WHERE CD_ENT_ESTQ = store AND CD_PROD = cod_prod AND CD_USR_NTF = SystemUser AND STS_ATU IN (-1, 400, -3);
    IF ROW_COUNT() = 0 THEN
      v_msg := 'Troca pendente do produto ' || cod_prod || ' não encontrada';
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
  END IF;
END;
//

DELIMITER ;
