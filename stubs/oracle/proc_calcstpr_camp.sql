-- PROC_CALCSTPR_CAMP(item, date, store, segmentation, OUT campaign, OUT start, OUT price, OUT end, OUT percent): the
-- price campaign in force for an item (code without digit) at a store (code without digit), read by DAL/Product.cs
-- Custo_Campanha for detProdutos and the gondola file, on a date ddMMyy. The stand-in has no campaign tables: the
-- campaign is the offer of the item's stock row at the store on that date (F_CALCSTPR 3, 6, 7), with its discount on
-- the normal price in percent and campaign number 0; no offer gives zeros (the caller then keeps its own prices). The
-- segmentation is not used.
DELIMITER //
CREATE OR REPLACE PROCEDURE PROC_CALCSTPR_CAMP(CDITEM IN NUMBER, DATESIS IN NUMBER, pFilial IN NUMBER,
  pSEGMENTACAO IN VARCHAR2, P_CAMP_NUMERO OUT NUMBER, P_DAT_INI_OFT OUT NUMBER, P_VAL_PRC_OFT OUT NUMBER,
  P_DAT_FIM_OFT OUT NUMBER, P_PERC_CAMP OUT NUMBER) AS
  v_data NUMBER(7) := ADICIONA_SECULO(INVERTE_DATA(DATESIS)); v_normal NUMBER(15,2);
BEGIN
  P_CAMP_NUMERO := 0;
  P_VAL_PRC_OFT := NVL(F_CALCSTPR(3, CDITEM, v_data, pFilial), 0);
  P_DAT_INI_OFT := NVL(F_CALCSTPR(6, CDITEM, v_data, pFilial), 0);
  P_DAT_FIM_OFT := NVL(F_CALCSTPR(7, CDITEM, v_data, pFilial), 0);
  v_normal := NVL(F_CALCSTPR(2, CDITEM, v_data, pFilial), 0);
  P_PERC_CAMP := CASE WHEN P_VAL_PRC_OFT > 0 AND v_normal > 0 THEN ROUND((1 - P_VAL_PRC_OFT / v_normal) * 100) ELSE 0 END;
END;
//
DELIMITER ;
