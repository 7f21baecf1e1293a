-- PC_DST_CONTROLE_LOTE: lot and shelf-life control. F_VALIDADE_VIDAUTIL is called inside SQL (DAL/Recebimento.cs
-- valida_vida_util) with 3 arguments, or 4 when a product is given. MariaDB has neither overloading nor parameter
-- defaults, so the function takes the 4-parameter list and the provider (stubs/OleDb) passes NULL for the missing
-- 4th argument of a 3-argument call, as it pads the short calls of PROC_CONFIRMA_MOVIMENTACAO.
DELIMITER //
CREATE OR REPLACE PACKAGE PC_DST_CONTROLE_LOTE AS
  FUNCTION F_VALIDADE_VIDAUTIL(p_validade NUMBER, p_data NUMBER, p_prazo NUMBER, p_produto NUMBER) RETURN NUMBER;
END;
//

CREATE OR REPLACE PACKAGE BODY PC_DST_CONTROLE_LOTE AS
  -- Expiry p_validade (CyyMMdd) against the date p_data (CyyMMdd) plus the minimum days for receiving: the product's
  -- (code without digit, AA1DITEM.DET_DIAS_RECEBIMENTO) when it has them, else p_prazo.
  -- 1 = accepted, 0 = expiry before that limit, -1 = expiry or date not a date.
  FUNCTION F_VALIDADE_VIDAUTIL(p_validade NUMBER, p_data NUMBER, p_prazo NUMBER, p_produto NUMBER) RETURN NUMBER AS
    v_dias NUMBER(15);
  BEGIN
    IF SOLRITRA7TO_DATE(p_validade) IS NULL OR SOLRITRA7TO_DATE(p_data) IS NULL THEN RETURN -1; END IF;
    SELECT MAX(NULLIF(DET_DIAS_RECEBIMENTO, 0)) INTO v_dias FROM AA1DITEM WHERE DET_COD_ITEM = p_produto;
    v_dias := NVL(v_dias, NVL(p_prazo, 0));
    RETURN CASE WHEN SOLRITRA7TO_DATE(p_validade) < SOLRITRA7TO_DATE(p_data) + INTERVAL v_dias DAY THEN 0 ELSE 1 END;
  END;
END;
//
DELIMITER ;
