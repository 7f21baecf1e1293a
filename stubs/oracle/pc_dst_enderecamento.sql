-- PC_DST_ENDERECAMENTO: put-away addressing of received notes (PC_SOLRITRA_RF.PROC_ENDERECA_NOTAS, DAL/Recebimento.cs
-- Enderecar_Notas). The items of a note are its AG2WCEST rows; each is given an address in AG3CESLO, which
-- DAL/Recebimento.cs EnderecarCarga lists.
DELIMITER //
CREATE OR REPLACE PACKAGE PC_DST_ENDERECAMENTO AS
  FUNCTION VERSAO RETURN VARCHAR2;
  PROCEDURE PROC_ENDERECAR_NOTA(p_deposito NUMBER, p_dta_agenda NUMBER, p_distrib NUMBER, p_agenda NUMBER,
    p_nro_nota NUMBER, p_serie VARCHAR2, p_tipo_Aloc VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_DST_ENDERECAMENTO AS
  FUNCTION VERSAO RETURN VARCHAR2 AS BEGIN RETURN '1.0'; END;

  -- Note p_nro_nota/p_serie of supplier p_distrib (code without digit), schedule p_agenda on or before p_dta_agenda, at
  -- deposit p_deposito (code without digit). Each of its items takes the quantity, pack and expiry received for it in
  -- the supplier's finished receipt at the deposit of the note's own truck (AG5RECCP 'FR' with the plate of the note's
  -- AG1CSAIN row; none received: not addressed) and goes to the address reserved for it (AG3CEEST.EES_PROD_RESE), else
  -- to the first free storage address (type 2, no stock, no allocation); none free: error.
  PROCEDURE PROC_ENDERECAR_NOTA(p_deposito NUMBER, p_dta_agenda NUMBER, p_distrib NUMBER, p_agenda NUMBER,
    p_nro_nota NUMBER, p_serie VARCHAR2, p_tipo_Aloc VARCHAR2) AS
    v_dep NUMBER(15) := p_deposito * 10 + DAC(p_deposito);
    v_qtd NUMBER(15,3); v_emb NUMBER(15); v_val NUMBER(15);
    v_gal NUMBER(15); v_rua NUMBER(15); v_nro NUMBER(15); v_apt NUMBER(15);
  BEGIN
    FOR c IN (SELECT * FROM AG2WCEST
               WHERE CES_DEPOSITO = v_dep AND CES_TPO_AGENDA = p_agenda AND CES_DATA_AGENDA <= p_dta_agenda
                 AND CES_NRO_NOTA = p_nro_nota AND CES_SERIE = p_serie
                 AND CES_FORNECEDOR = p_distrib * 10 + DAC(p_distrib)) LOOP
      SELECT SUM(RIT_QTD_REC1), MAX(RIT_EMB_REC1), MAX(RIT_DT_VALID) INTO v_qtd, v_emb, v_val
        FROM AG5RECCP, AG5RECDT
       WHERE RCP_LOJA = p_deposito AND RCP_COD_FORN = p_distrib AND RCP_STA_RECEPCAO = 'FR'
         AND TRIM(RCP_PLA_VEIC) IN (SELECT TRIM(SAIN_VEICULO) FROM AG1CSAIN WHERE SAIN_FILIAL = p_deposito
                                      AND SAIN_DATA = p_dta_agenda AND SAIN_EMITENTE = p_distrib AND SAIN_AGENDA = p_agenda
                                      AND SAIN_NRO_NOTA = p_nro_nota AND SAIN_SERIE = p_serie)
         AND RIT_LOJA = RCP_LOJA AND RIT_COD_ATIV = RCP_COD_ATIV AND RIT_COD_PROD = c.CES_COD_ITEM;
      IF NVL(v_qtd, 0) > 0 THEN
        DELETE FROM AG3CESLO
         WHERE CLO_DEPOSITO = c.CES_DEPOSITO AND CLO_ENTIDADE = c.CES_ENTIDADE AND CLO_TPO_AGENDA = c.CES_TPO_AGENDA
           AND CLO_DATA_AGENDA = c.CES_DATA_AGENDA AND CLO_NRO_NOTA = c.CES_NRO_NOTA AND CLO_SERIE = c.CES_SERIE
           AND CLO_COD_ITEM = c.CES_COD_ITEM;
        v_gal := NULL;
        FOR e IN (SELECT EES_GALPAO, EES_RUA, EES_NRO, EES_APT FROM AG3CEEST E
                   WHERE EES_DEPOSITO = v_dep AND NVL(EES_BLOQUEIO, 'N') = 'N'
                     AND (EES_PROD_RESE = c.CES_COD_ITEM * 10 + DAC(c.CES_COD_ITEM)
                          OR (EES_TIPO_ENDERECO_1 = 2 AND NVL(EES_PROD_RESE, 0) = 0
                              AND NOT EXISTS (SELECT 1 FROM AG3CLEST WHERE LES_DEPOSITO = E.EES_DEPOSITO
                                                AND LES_GALPAO = E.EES_GALPAO AND LES_RUA = E.EES_RUA
                                                AND LES_NRO = E.EES_NRO AND LES_APT = E.EES_APT AND LES_QTD_ESTQ_UN > 0)
                              AND NOT EXISTS (SELECT 1 FROM AG3CESLO WHERE CLO_DEPOSITO = E.EES_DEPOSITO
                                                AND CLO_GALPAO = E.EES_GALPAO AND CLO_RUA = E.EES_RUA
                                                AND CLO_NRO = E.EES_NRO AND CLO_APT = E.EES_APT)))
                   ORDER BY CASE WHEN EES_PROD_RESE = c.CES_COD_ITEM * 10 + DAC(c.CES_COD_ITEM) THEN 0 ELSE 1 END,
                            EES_GALPAO, EES_RUA, EES_NRO, EES_APT) LOOP
          v_gal := e.EES_GALPAO; v_rua := e.EES_RUA; v_nro := e.EES_NRO; v_apt := e.EES_APT;
          EXIT;
        END LOOP;
        IF v_gal IS NULL THEN SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Sem endereco livre para o item'; END IF;
        INSERT INTO AG3CESLO (CLO_DEPOSITO, CLO_ENTIDADE, CLO_TPO_AGENDA, CLO_DATA_AGENDA, CLO_NRO_NOTA, CLO_SERIE,
          CLO_COD_ITEM, CLO_DIG_ITEM, CLO_GALPAO, CLO_RUA, CLO_NRO, CLO_APT, CLO_EMB, CLO_QTD_UND, CLO_VALIDADE)
        VALUES (c.CES_DEPOSITO, c.CES_ENTIDADE, c.CES_TPO_AGENDA, c.CES_DATA_AGENDA, c.CES_NRO_NOTA, c.CES_SERIE,
          c.CES_COD_ITEM, DAC(c.CES_COD_ITEM), v_gal, v_rua, v_nro, v_apt, NVL(NULLIF(v_emb, 0), 1), v_qtd, v_val);
      END IF;
    END LOOP;
  END;
END;
//
DELIMITER ;
