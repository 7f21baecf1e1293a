/*
 * Plain holder with public fields for positioned, styled text plus a set of description and code
 * values. The constructor resets position, font, size, limit, text, style flags, colour,
 * CodBarras, Venda and Cod13.
 */
using System;

namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
    public class Valores
    {
        public Valores()
        {
          // Descricao1 to Descricao9 and Codigo are not set here, so they keep the field defaults:
          // null for the strings and 0 for Codigo.
          Linha  = 0;
          Coluna = 0;
          // Fonte and Valor start as empty strings rather than null, so callers can use them
          // without a null check.
          Fonte ="";
          Tamanho = 0; 
          Limite = 0;
          Valor = "";
          Negrito = false;
          Italico = false;
          Cor = 0;
          CodBarras = 0;
          Venda  = 0;
          Cod13 = 0;
     
        }

        public float Linha;
        public float Coluna;
        public string Fonte;
        public float Tamanho;
        public string Valor;
        public bool Negrito;
        public bool Italico;
        public decimal Cor;
        public decimal CodBarras;
        public int Limite;
        public string Descricao1;
        public string Descricao2;
        public string Descricao3;
        public string Descricao4;
        public string Descricao5;
        public string Descricao6;
        public string Descricao7;
        public string Descricao8;
        public string Descricao9;
        public decimal Codigo;
        public decimal Cod13;
        public Decimal Venda;
    }
}
