-- Stand-alone SQL functions that the code calls inside its SQL, for MariaDB
-- in Oracle mode. Dates: a "SOLRITRA7" date is the number CyyMMdd, C = century digit (0 = 19xx, 1 = 20xx), as
-- common.GetSOLRITRADate builds it ("1" + yyMMdd); a 6-digit one is yyMMdd; 0 or NULL means no date.
-- Package functions (PC_*.F_...) and the PKG.VERSAO constants are not here.
DELIMITER //

-- DAC(code): check digit of a code (items, stores, suppliers, customers): modulo 11. Weights 2,3,...,9 from the
-- rightmost digit (again 2 after 9), sum the products, digit = 11 - (sum mod 11); 10 and 11 give 0.
-- E.g. DAC(101) = 5 (store/deposit 1015), DAC(1) = 9. A code "with digit" is code * 10 + DAC(code).
CREATE OR REPLACE FUNCTION DAC(p_code NUMBER) RETURN NUMBER(1) DETERMINISTIC AS
  v_n NUMBER(20); v_sum NUMBER(20) := 0; v_w NUMBER(2) := 2; v_d NUMBER(2);
BEGIN
  IF p_code IS NULL THEN RETURN NULL; END IF;
  v_n := FLOOR(ABS(p_code));
  WHILE v_n > 0 LOOP
    v_sum := v_sum + MOD(v_n, 10) * v_w;
    v_n := FLOOR(v_n / 10);
    v_w := CASE WHEN v_w = 9 THEN 2 ELSE v_w + 1 END;
  END LOOP;
  v_d := 11 - MOD(v_sum, 11);
  RETURN CASE WHEN v_d >= 10 THEN 0 ELSE v_d END;
END;
//

-- DATE -> CyyMMdd, e.g. 2025-03-07 -> 1250307.
CREATE OR REPLACE FUNCTION DATETO_SOLRITRA7(p_date DATE) RETURN NUMBER(7) DETERMINISTIC AS
BEGIN
  IF p_date IS NULL THEN RETURN NULL; END IF;
  RETURN (YEAR(p_date) - 1900) * 10000 + MONTH(p_date) * 100 + DAYOFMONTH(p_date);
END;
//

-- DATE -> yyMMdd (6 digits), e.g. 2025-03-07 -> 250307.
CREATE OR REPLACE FUNCTION DATETO_SOLRITRA(p_date DATE) RETURN NUMBER(6) DETERMINISTIC AS
BEGIN
  IF p_date IS NULL THEN RETURN NULL; END IF;
  RETURN MOD(YEAR(p_date), 100) * 10000 + MONTH(p_date) * 100 + DAYOFMONTH(p_date);
END;
//

-- CyyMMdd -> DATE; 0, NULL or an impossible date -> NULL.
CREATE OR REPLACE FUNCTION SOLRITRA7TO_DATE(p_num NUMBER) RETURN DATE DETERMINISTIC AS
  v_n NUMBER(10);
BEGIN
  IF p_num IS NULL OR p_num <= 0 THEN RETURN NULL; END IF;
  v_n := FLOOR(p_num);
  RETURN STR_TO_DATE(CONCAT(1900 + FLOOR(v_n / 10000), LPAD(MOD(v_n, 10000), 4, '0')), '%Y%m%d');
END;
//

-- Same conversion under the name that DAL/Product.cs and DAL/Devolucao.cs use.
CREATE OR REPLACE FUNCTION RMSTO_DATE(p_num NUMBER) RETURN DATE DETERMINISTIC AS
BEGIN
  RETURN SOLRITRA7TO_DATE(p_num);
END;
//

-- yyMMdd -> CyyMMdd: years 00-69 are 20xx (century digit 1), 70-99 are 19xx (0). 0 or NULL -> unchanged.
CREATE OR REPLACE FUNCTION ADICIONA_SECULO(p_num NUMBER) RETURN NUMBER(15) DETERMINISTIC AS
BEGIN
  IF p_num IS NULL OR p_num <= 0 THEN RETURN p_num; END IF;
  IF p_num >= 1000000 THEN RETURN p_num; END IF;
  RETURN CASE WHEN FLOOR(p_num / 10000) < 70 THEN 1000000 + p_num ELSE p_num END;
END;
//

-- 6-digit SOLRITRA date (yyMMdd) -> 7-digit (CyyMMdd).
CREATE OR REPLACE FUNCTION SOLRITRA6TO_SOLRITRA7(p_num NUMBER) RETURN NUMBER(15) DETERMINISTIC AS
BEGIN
  RETURN ADICIONA_SECULO(p_num);
END;
//

-- ddMMyy <-> yyMMdd: swaps the first and last pair of the 6 digits (GIT_DAT_SAI_LIN is kept as ddMMyy).
CREATE OR REPLACE FUNCTION INVERTE_DATA(p_num NUMBER) RETURN NUMBER(15) DETERMINISTIC AS
  v_s VARCHAR2(6);
BEGIN
  IF p_num IS NULL OR p_num <= 0 THEN RETURN p_num; END IF;
  v_s := LPAD(FLOOR(p_num), 6, '0');
  RETURN CAST(CONCAT(SUBSTR(v_s, 5, 2), SUBSTR(v_s, 3, 2), SUBSTR(v_s, 1, 2)) AS DECIMAL(6));
END;
//

-- A SOLRITRA date of either length -> DATE: 7 digits as CyyMMdd, 6 digits (or fewer) as yyMMdd.
CREATE OR REPLACE FUNCTION SOLRITRATO_DATE(p_num NUMBER) RETURN DATE DETERMINISTIC AS
BEGIN
  RETURN SOLRITRA7TO_DATE(ADICIONA_SECULO(p_num));
END;
//

-- F_CALCSTPR(type, item, date CyyMMdd, store): sale price data of an item (code without digit) at a store (code
-- without digit) on a date, read from the item's stock row at that store: AA2CESTQ with GET_COD_PRODUTO = item
-- with digit and GET_COD_LOCAL = store with digit (as the callers join AA2CESTQ), columns GET_PRC_VENDA (normal
-- price), GET_PRC_OFERTA with GET_DTA_INI_OFERTA..GET_DTA_FIM_OFERTA (offer, CyyMMdd, bounds included).
--   2 normal price; 3 offer price on that date (0 if none); 6 / 7 start / end of that offer (0 if none);
--   1 and any other type (DAL/Devolucao passes a reason code): the price in force, offer if any, else normal.
-- No stock row for item and store -> NULL.
CREATE OR REPLACE FUNCTION F_CALCSTPR(p_type NUMBER, p_item NUMBER, p_date NUMBER, p_store NUMBER)
RETURN NUMBER READS SQL DATA AS
  v_venda NUMBER(15,2); v_oferta NUMBER(15,2); v_ini NUMBER(7); v_fim NUMBER(7); v_on NUMBER(1) := 0;
BEGIN
  SELECT MAX(GET_PRC_VENDA), MAX(GET_PRC_OFERTA), MAX(GET_DTA_INI_OFERTA), MAX(GET_DTA_FIM_OFERTA)
    INTO v_venda, v_oferta, v_ini, v_fim
    FROM AA2CESTQ
   WHERE GET_COD_PRODUTO = p_item * 10 + DAC(p_item)
     AND GET_COD_LOCAL = p_store * 10 + DAC(p_store);
  IF v_venda IS NULL AND v_oferta IS NULL THEN RETURN NULL; END IF;
  IF NVL(v_oferta, 0) > 0 AND p_date BETWEEN NVL(v_ini, 0) AND NVL(NULLIF(v_fim, 0), 9999999) THEN
    v_on := 1;
  END IF;
  IF p_type = 2 THEN RETURN NVL(v_venda, 0); END IF;
  IF p_type = 3 THEN RETURN CASE WHEN v_on = 1 THEN v_oferta ELSE 0 END; END IF;
  IF p_type = 6 THEN RETURN CASE WHEN v_on = 1 THEN NVL(v_ini, 0) ELSE 0 END; END IF;
  IF p_type = 7 THEN RETURN CASE WHEN v_on = 1 THEN NVL(v_fim, 0) ELSE 0 END; END IF;
  RETURN CASE WHEN v_on = 1 THEN v_oferta ELSE NVL(v_venda, 0) END;
END;
//

-- F_SOLRITRA_NR_ZONA(section, group, subgroup, item): storage zone of an item: the zone (EES_ZONA) of the item's
-- picking address (AG3CEEST type 1 reserved for item with digit); if it has none, the lowest zone of the picking
-- addresses of items of the same section/group/subgroup; else 0.
CREATE OR REPLACE FUNCTION F_SOLRITRA_NR_ZONA(p_secao NUMBER, p_grupo NUMBER, p_subgrupo NUMBER, p_item NUMBER)
RETURN NUMBER(15) READS SQL DATA AS
  v_zona NUMBER(15);
BEGIN
  SELECT MIN(EES_ZONA) INTO v_zona FROM AG3CEEST
   WHERE EES_TIPO_ENDERECO_1 = 1 AND EES_PROD_RESE = p_item * 10 + DAC(p_item);
  IF v_zona IS NULL THEN
    SELECT MIN(E.EES_ZONA) INTO v_zona FROM AG3CEEST E, AA3CITEM I
     WHERE E.EES_TIPO_ENDERECO_1 = 1 AND E.EES_PROD_RESE = I.GIT_COD_ITEM * 10 + I.GIT_DIGITO
       AND I.GIT_SECAO = p_secao AND I.GIT_GRUPO = p_grupo AND I.GIT_SUBGRUPO = p_subgrupo;
  END IF;
  RETURN NVL(v_zona, 0);
END;
//

DELIMITER ;
