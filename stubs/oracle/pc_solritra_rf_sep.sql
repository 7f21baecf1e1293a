-- PC_SOLRITRA_RF_SEP: joining picked pallets (wsMovimentacao.JuntaPallet -> DAL/Movimentacao.cs).
-- Picked pallets as in pc_solritra_rf_mov.sql: the load's pallet list AG1CPALL (deposit and customer with digit),
-- AG5CPALL / AG5CPALI (deposit and customer with digit, product without digit, PALI_QTD_SEP units picked).
-- The DAL reads no output: a refusal is raised.
DELIMITER //

CREATE OR REPLACE PACKAGE PC_SOLRITRA_RF_SEP AS
  PROCEDURE PROC_JUNTA_PELETE(p_filial IN NUMBER, p_cliente IN NUMBER, p_carga IN NUMBER, p_paleteOrg IN NUMBER,
    p_paleteDst IN NUMBER, p_produto IN NUMBER, p_quantidade IN NUMBER(15,3), p_usuario IN VARCHAR2);
END;
//

CREATE OR REPLACE PACKAGE BODY PC_SOLRITRA_RF_SEP AS

  -- p_quantidade units of the product go from the origin pallet to the destination pallet, both of the load and
  -- customer (store and customer without digit); a destination pallet new to the load is registered for it.
  PROCEDURE PROC_JUNTA_PELETE(p_filial IN NUMBER, p_cliente IN NUMBER, p_carga IN NUMBER, p_paleteOrg IN NUMBER,
    p_paleteDst IN NUMBER, p_produto IN NUMBER, p_quantidade IN NUMBER(15,3), p_usuario IN VARCHAR2) AS
    v_dep NUMBER(15) := p_filial * 10 + DAC(p_filial);
    v_cli NUMBER(15) := p_cliente * 10 + DAC(p_cliente);
    v_n NUMBER(15);
    v_saldo NUMBER(15,3);
    v_pedido NUMBER(15);
    v_msg VARCHAR2(260);
  BEGIN
    IF NVL(p_quantidade, 0) <= 0 OR p_paleteOrg = p_paleteDst THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Quantidade ou palete de destino inválido';
    END IF;
    SELECT COUNT(*), MAX(PALL_PEDIDO) INTO v_n, v_pedido FROM AG1CPALL
     WHERE PALL_PALLET = p_paleteOrg AND PALL_ROMANEIO = p_carga AND PALL_CLIENTE = v_cli;
    IF v_n = 0 THEN
      v_msg := 'Palete ' || p_paleteOrg || ' não pertence à carga ' || p_carga || ' e ao cliente ' || v_cli;
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG1CPALL
     WHERE PALL_PALLET = p_paleteDst AND (PALL_ROMANEIO <> p_carga OR PALL_CLIENTE <> v_cli);
    IF v_n > 0 THEN
      v_msg := 'Palete ' || p_paleteDst || ' pertence a outra carga ou cliente';
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
    SELECT NVL(SUM(PALI_QTD_SEP), 0) INTO v_saldo FROM AG5CPALI
     WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = p_paleteOrg AND PALI_PRODUTO = p_produto;
    IF v_saldo < p_quantidade THEN
      v_msg := 'Quantidade maior que a do palete de origem (' || v_saldo || ')';
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = v_msg;
    END IF;
    SELECT COUNT(*) INTO v_n FROM AG1CPALL WHERE PALL_PALLET = p_paleteDst;
    IF v_n = 0 THEN
      INSERT INTO AG1CPALL (PALL_PALLET, PALL_ROMANEIO, PALL_DEPOSITO, PALL_CLIENTE, PALL_PEDIDO)
      VALUES (p_paleteDst, p_carga, v_dep, v_cli, v_pedido);
      DELETE FROM AG5CPALL WHERE PALE_PALETE = p_paleteDst AND NVL(PALE_STATUS, 0) = 0;
      INSERT INTO AG5CPALL (PALE_DEPOSITO, PALE_PALETE, PALE_CARGA, PALE_DESTINO, PALE_STATUS, PALE_QTD_ITENS)
      VALUES (v_dep, p_paleteDst, p_carga, v_cli, 1, 0);
    END IF;
    UPDATE AG5CPALI SET PALI_QTD_SEP = PALI_QTD_SEP + p_quantidade
     WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = p_paleteDst AND PALI_PRODUTO = p_produto
     LIMIT 1;
    IF ROW_COUNT() = 0 THEN
      INSERT INTO AG5CPALI (PALI_DEPOSITO, PALI_PALETE, PALI_PRODUTO, PALI_CARGA, PALI_DESTINO, PALI_QTD_SEP,
        PALI_QTD_EMB, PALI_TPO_EMB, PALI_QTD_CNF, PALI_STATUS, PALI_ETIQUETA)
      SELECT PALI_DEPOSITO, p_paleteDst, PALI_PRODUTO, PALI_CARGA, PALI_DESTINO, p_quantidade, PALI_QTD_EMB,
             PALI_TPO_EMB, 0, PALI_STATUS, p_paleteDst
        FROM AG5CPALI
       WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = p_paleteOrg AND PALI_PRODUTO = p_produto
       LIMIT 1;
    END IF;
    UPDATE AG5CPALI SET PALI_QTD_SEP = PALI_QTD_SEP - p_quantidade
     WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = p_paleteOrg AND PALI_PRODUTO = p_produto
       AND PALI_QTD_SEP >= p_quantidade
     LIMIT 1;
    DELETE FROM AG5CPALI
     WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = p_paleteOrg AND PALI_PRODUTO = p_produto AND PALI_QTD_SEP <= 0;
    UPDATE AG5CPALL SET PALE_QTD_ITENS = (SELECT COUNT(*) FROM AG5CPALI
                                           WHERE PALI_DEPOSITO = v_dep AND PALI_PALETE = PALE_PALETE)
     WHERE PALE_PALETE IN (p_paleteOrg, p_paleteDst);
  END;
END;
//

DELIMITER ;
