-- GRAVA_PALAVRA_TRAD: records a word to be translated (DAL/Traducao.Grava_palavra, wsTraducao, connection connTeste)
-- in AG5TRADU, once: a word already recorded is left as it is. No word is an error.
DELIMITER //
CREATE OR REPLACE PROCEDURE GRAVA_PALAVRA_TRAD(pPalavra IN VARCHAR2) AS
  v_palavra VARCHAR2(100) := TRIM(pPalavra);
  v_n NUMBER(15);
BEGIN
  IF v_palavra IS NULL OR v_palavra = '' THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Palavra nao informada';
  END IF;
  SELECT COUNT(*) INTO v_n FROM AG5TRADU WHERE TRA_PALAVRA = v_palavra;
  IF v_n = 0 THEN
    INSERT INTO AG5TRADU (TRA_PALAVRA, TRA_DATA) VALUES (v_palavra, SYSDATE);
  END IF;
END;
//
DELIMITER ;
