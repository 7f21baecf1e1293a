/*
 * Exception for an EAN-128 code whose format is invalid; each constructor writes one line to the
 * debug trace, and the AI and Code values can be set from outside but not read back.
 */
namespace QuaraRel.Core.EAN.Exception
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Exceção caso o formato identificação do código EAN128 seja inválida
    /// </summary>
    internal class InvalidEAN128FormatException : System.Exception
    {
        #region Atributos

        private string ai;
        private string code;
        #endregion

        #region Construtores

        public InvalidEAN128FormatException()
        {
            Debug.WriteLine("ERRO NO FORMATO EAN128: " + this.Message);
        }

        public InvalidEAN128FormatException(string message)
            : base(message)
        {
            Debug.WriteLine(this.Message);
        }

        public InvalidEAN128FormatException(string message, System.Exception innerException)
            : base(message, innerException)
        {
            // The AI and Code setters can only run after construction, so ai and code are still
            // unset here; a null innerException makes GetType throw.
            Debug.WriteLine("ERRO AO EXTRAIR INFORMAÇÃO: (" + this.ai + ") " + this.code + " - " + innerException.GetType().Name);
        }
        #endregion

        #region Propriedades

        public string AI
        {
            set { this.ai = value; }
        }

        public string Code
        {
            set { this.code = value; }
        }
        #endregion
    }
}
