namespace QuaraRel.Core.EAN.Model
{
    /// <summary>
    /// Leitura de código de barras de produtos pesados
    /// </summary>
    public class EANProdPesado
    {
        #region Atributos

        /// <summary>
        /// Atributo privado contendo o código de barras sem o peso
        /// </summary>
        private decimal code;

        /// <summary>
        /// Atributo privado contendo o peso em gramas extraído do código de barras
        /// </summary>
        private decimal weight;

        /// <summary>
        /// Atributo privado contendo o tipo da etiqueta do código de barras
        /// </summary>
        private int tipoEtq; 
        #endregion

        #region Métodos Estáticos

        /// <summary>
        /// Identifica se o formato do código de barras é válido
        /// </summary>
        /// <param name="code">Código de barras a ser analizado</param>
        /// <returns>True caso o código de barras seja do formato de pesados.<br/>
        /// False caso contrário.</returns>
        public static bool IsValid(string code)
        {
            // Only 13-character codes that start with "2" count as weighed-product labels; a null
            // code throws here instead of returning false.
            if (code.Length != 13)
                return false;

            if (!code.StartsWith("2"))
                return false;

            // This rejects codes with characters that do not parse as a number; no other check is
            // made on the digits.
            try
            {
                System.Convert.ToDecimal(code);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Construtores

        /// <summary>
        /// Construtor utilizado para separar o código e o peso do produto
        /// a partir de um codigo de barras, conforme o layout do cliente
        /// </summary>
        /// <param name="pCodigoItem">Código de barras de pesados</param>
        /// <param name="pSiglaCliente">Sigla do cliente</param>
        public EANProdPesado(string pCodigoItem, string pSiglaCliente)
        {
            // Each client layout slices the label at fixed positions. For "2012340123456" under
            // SUL, code "0123" gives 123 and weight "012345" gives 12345 grams.
            if (pSiglaCliente.ToUpper().Equals("SUL"))
            {
                // A code shorter than the layout's last offset throws ArgumentOutOfRangeException;
                // a non-numeric slice throws FormatException.
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 4));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(6, 6));
                this.tipoEtq = 0;
            }
            else if (pSiglaCliente.ToUpper().Equals("BIS"))
            {
                // BIS reads the weight up to the 13th character and is the only layout that sets
                // TipoEtq to 1.
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 5));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(7, 6));
                this.tipoEtq = 1;
            }
            else if (pSiglaCliente.ToUpper().Equals("CAR") || pSiglaCliente.ToUpper().Equals("SAL"))
            {
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 4));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(6, 6));
                this.tipoEtq = 0;
            }
            else if (pSiglaCliente.ToUpper().Equals("GAL"))
            {
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 4));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(6, 6));
                this.tipoEtq = 0;
            }
            else if (pSiglaCliente.ToUpper().Equals("PRM"))
            {
                // PRM takes a six-digit code and a five-digit weight.
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 6));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(7, 5));
                this.tipoEtq = 0;
            }
            else
            {
                // Any client code not listed above falls back to this layout.
                this.code = System.Convert.ToDecimal(pCodigoItem.Substring(1, 5));
                this.weight = System.Convert.ToDecimal(pCodigoItem.Substring(8, 5));
                this.tipoEtq = 0;
            }
       }

        /// <summary>
        /// This uses the same slices as the fallback client layout and leaves tipoEtq at its
        /// default of 0.
        /// </summary>
        public EANProdPesado(string code)
        {
            this.code = System.Convert.ToDecimal(code.Substring(1, 5));
            this.weight = System.Convert.ToDecimal(code.Substring(8, 5));
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Obtem o código do produto
        /// </summary>
        public decimal Code
        {
            get
            {
                return System.Convert.ToDecimal(code);
            }
        }

        /// <summary>
        /// Obtem o peso do produto em kilogramas
        /// </summary>
        public decimal Weight
        {
            get
            {
                // The stored value is in grams, so 12345 becomes 12.345 kg.
                return this.weight / 1000;
            }
        }

        /// <summary>
        /// Obtem o TipoEtq do produto
        /// </summary>
        public decimal TipoEtq
        {
            get
            {
                return this.tipoEtq;
            }
        }
        #endregion
    }
}
