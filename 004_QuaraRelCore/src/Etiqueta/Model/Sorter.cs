/*
 * Splits a 24-character code into four-digit Filial, seven-digit Pedido and thirteen-digit
 * CodigoEAN.
 */
using System;

namespace QuaraRel.Core.Etiqueta.Model
{
    /// <summary>
    /// Código Sorter
    /// </summary>
    public class Sorter
    {
        #region Getters/Setters
        public int Filial { get; set; }
        public int Pedido { get; set; }
        public long CodigoEAN { get; set; }
        #endregion
        public Sorter(string Codigo)
        {
            // An all-zero field trims to "", which Convert rejects; shorter codes throw.
            Filial = Convert.ToInt32(Codigo.Substring(0, 4).TrimStart('0'));
            Pedido = Convert.ToInt32(Codigo.Substring(4, 7).TrimStart('0'));
            CodigoEAN = Convert.ToInt64(Codigo.Substring(11, 13).TrimStart('0'));
        }
    }
}
