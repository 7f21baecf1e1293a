-- PC_APR_FIS: F_APR_TRC, read inside SQL by DAL/troca.cs ListaItens as the column ACORDO of an exchange item.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_APR_FIS AS
  FUNCTION F_APR_TRC(p_fornec NUMBER, p_item NUMBER, p_data NUMBER, p_loja NUMBER) RETURN VARCHAR2;
END;
//

CREATE OR REPLACE PACKAGE BODY PC_APR_FIS AS
  -- Exchange agreement of a supplier for an item (codes without digit) at a store on a date (CyyMMdd): 'S' when the
  -- supplier supplies the item (AA1FORIT, or the item's own supplier GIT_COD_FOR), else 'N'. The stand-in keeps no
  -- agreement by store or date, so p_data and p_loja don't change the answer.
  FUNCTION F_APR_TRC(p_fornec NUMBER, p_item NUMBER, p_data NUMBER, p_loja NUMBER) RETURN VARCHAR2 AS
    v_n NUMBER(15);
  BEGIN
    SELECT COUNT(*) INTO v_n FROM AA1FORIT WHERE FORITE_COD_FORN = p_fornec AND FORITE_COD_ITEM = p_item;
    IF v_n = 0 THEN
      SELECT COUNT(*) INTO v_n FROM AA3CITEM WHERE GIT_COD_ITEM = p_item AND GIT_COD_FOR = p_fornec;
    END IF;
    RETURN CASE WHEN v_n > 0 AND NVL(p_fornec, 0) > 0 THEN 'S' ELSE 'N' END;
  END;
END;
//

DELIMITER ;
