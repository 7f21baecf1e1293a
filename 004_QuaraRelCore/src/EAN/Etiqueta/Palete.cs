/*
 * Parses the ten characters starting at index 10 of a code as a decimal.
 */
using System;

namespace QuaraRel.Core.EAN.Etiqueta
{
    public class Palete
    {
        public decimal lPalete = 0;

        public decimal GetPalete(string Codigo)
        {
            return Convert.ToDecimal(Codigo.Substring(10, 10));
        }
    }
}
