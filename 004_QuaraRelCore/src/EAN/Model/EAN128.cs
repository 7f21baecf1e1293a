/*
 * Parses GS1-128 barcode text into public fields: EAN, lot, manufacture and expiry dates, quantity
 * and unit count. Load parses strings that start with the "]C1" identifier directly. Other strings
 * longer than 14 characters are first filtered through RemoveChars. Parsing starts in the
 * constructor or ProccessCode, which turn "<GS>" and "^]" into ";" and strip "]C1". Read then
 * repeatedly matches an AI prefix against AITable, LoadAIValue cuts off that AI's value and
 * returns the rest, and SetValue converts the value into a field.
 */
using System;
using System.Text;

using QuaraRel.Core.EAN.Exception;

namespace QuaraRel.Core.EAN.Model
{
    public class EAN128
    {
        /// <summary>
        /// Holds the normalised barcode after separator replacement and prefix removal.
        /// </summary>
        private string code;
        /// <summary>
        /// Set by AI 01 or 02; as a decimal, leading zeros of the code are not kept.
        /// </summary>
        public decimal EAN;
        public string Lote = string.Empty;
        /// <summary>
        /// Stored as DDMMYY, reordered from the YYMMDD value in the barcode.
        /// </summary>
        public string Fabricacao = string.Empty;
        public string Validade = string.Empty;
        /// <summary>
        /// Set by AI 30 or 3101–3109, the latter scaled to decimal places.
        /// </summary>
        public decimal quantidade = 0;
        public int unidades = 0;
        #region AI Table
        /// <summary>
        /// Only the pCode constructor and ProccessCode create this; the parameterless constructor
        /// leaves it null.
        /// </summary>
        AITable AITab;
        #endregion

        /// <summary>
        /// Leaves every field at its default; call ProccessCode to fill them.
        /// </summary>
        public EAN128()
        {
        }

        /// <summary>
        /// Checks only the prefix; a null pCode throws instead of returning false.
        /// </summary>
        public static bool IsValid(string pCode)
        {
            if (pCode.StartsWith("]C1")) return true;
            else return false;
        }

        /// <summary>
        /// Example: "(01)123" loses both parentheses, because Convert.ToDecimal rejects them alone,
        /// and yields "01123".
        /// </summary>
        private static string RemoveChars(string pCode)
        {
            StringBuilder buffer = new StringBuilder();
            int y = 0;
            // Separators are replaced before filtering; otherwise '<' and '>' would be dropped but
            // the letters G and S kept inside the data.
            pCode = pCode.Replace("<GS>", ";").Replace("^]", ";");

            while (y < pCode.Length)
            {
                try
                {
                    // Keeps letters, ";" separators (GS markers are mapped to ";") and characters
                    // that Convert.ToDecimal accepts alone; anything else is dropped.
                    if (!char.IsLetter(pCode[y]) && pCode[y] != ';')
                        Convert.ToDecimal(pCode[y].ToString());
                    buffer.Append(pCode[y].ToString());
                }
                catch { }
                y++;
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Returns null when pCode lacks "]C1" and has 14 or fewer characters, or when filtering
        /// and parsing fail with an error other than a format error.
        /// </summary>
        public static EAN128 Load(string pCode)
        {
            bool valid = IsValid(pCode);
            EAN128 cd = null;
            if (valid)
            {
                // Not wrapped in try, so any exception from a "]C1" string reaches the caller.
                cd = new EAN128(pCode);
            }
            else if (!valid && pCode.Length > 14)
            {
                try
                {
                    cd = new EAN128(EAN128.RemoveChars(pCode));
                }
                catch (InvalidEAN128FormatException valFrm)
                {
                    throw valFrm;
                }
                catch (System.Exception)
                {
                    // Reached, for example, when Read calls Substring(0, 3) on a remainder shorter
                    // than three characters whose first two are not a known AI.
                    cd = null;
                }
            }

            return cd;
        }

        public EAN128(string pBarcode)
        {
            AITab = new AITable();

            this.code = pBarcode.Replace("<GS>", ";");
            this.code = this.code.Replace("^]", ";");

            // Read expects an AI at index 0, so the symbology prefix must be gone first.
            if (code.StartsWith("]C1"))
                code = this.RemoveInfo(code, "]C1");
            this.Read(code);
        }

        /// <summary>
        /// Fields are not reset, so a field whose AI is absent from the new code keeps its earlier
        /// value.
        /// </summary>
        public void ProccessCode(string pBarCode)
        {
            AITab = new AITable();
            this.code = pBarCode.Replace("<GS>", ";");
            this.code = this.code.Replace("^]", ";");
            if (code.StartsWith("]C1"))
                code = this.RemoveInfo(code, "]C1");
            this.Read(code);
        }

        /// <summary>
        /// Each call consumes one AI and its value, then recurses on the remainder until it is
        /// empty. Prefixes are tried shortest first, so a four-character AI is reached only if
        /// neither its first two nor its first three characters are in the table.
        /// </summary>
        private void Read(string code)
        {
            if (code.Length == 0) return;
            string ai = "";

            if (AITab.Contains(code.Substring(0, 2)))
            {
                ai = code.Substring(0, 2);
            }
            else if (AITab.Contains(code.Substring(0, 3)))
            {
                ai = code.Substring(0, 3);
            }
            else if (AITab.Contains(code.Substring(0, 4)))
            {
                ai = code.Substring(0, 4);
            }
            else
            {
                throw new InvalidEAN128FormatException();
            }

            code = this.LoadAIValue(code, ai);
            this.Read(code);
        }

        /// <summary>
        /// Drops info.Length characters without checking that they equal info; LoadAIValue relies
        /// on this to cut off a value.
        /// </summary>
        private string RemoveInfo(string code, string info)
        {
            return code.Substring(info.Length);
        }

        /// <summary>
        /// Returns the code left after this AI's value. Any failure, including a conversion in
        /// SetValue, is rethrown as InvalidEAN128FormatException carrying the AI and the remaining
        /// code.
        /// </summary>
        private string LoadAIValue(string code, string aiCode)
        {
            string value = "";
            AI ai = AITab.GetAI(aiCode);
            code = this.RemoveInfo(code, aiCode);

            try
            {
                #region Verify value
                // For variable fields, lenght is a maximum, not an exact size.
                if (ai.variableLength)
                {
                    bool achou = false;
                    while (!achou)
                    {
                        // Variable fields end at ";", end of input, or once ai.lenght characters
                        // have been taken.
                        if (code.Length == 0 || code.Substring(0, 1).Equals(";") || value.Length >= ai.lenght)
                        {
                            achou = true;
                            if (code.Length > 0 && code.Substring(0, 1).Equals(";"))
                                code = this.RemoveInfo(code, ";");
                        }
                        else
                        {
                            value = value + code.Substring(0, 1);
                            code = code.Substring(1);
                        }
                    }
                }
                else
                {
                    // A fixed field cut short by the end of input takes what remains. For a date
                    // AI, the Substring calls in SetValue then fail.
                    if (code.Length < ai.lenght)
                    {
                        value = code;
                    }
                    else
                    {
                        value = code.Substring(0, ai.lenght);
                    }

                    code = this.RemoveInfo(code, value);
                    // An optional ";" after a fixed field is skipped so the next AI starts at
                    // index 0.
                    if (code.StartsWith(";")) code = code.Substring(1);
                }
                #endregion

                this.SetValue(ai, value);
                return code;
            }
            catch (System.Exception e)
            {
                InvalidEAN128FormatException valEx = new InvalidEAN128FormatException(e.Message, e);
                valEx.AI = ai.code;
                valEx.Code = code;
                throw valEx;

            }
        }

        /// <summary>
        /// Seta os valores
        /// </summary>
        private void SetValue(AI pAI, string pValue)
        {
            // AIs without a case here are still consumed by LoadAIValue, but their values are
            // discarded.
            switch (pAI.code)
            {
                #region Códigos de Barras EAN
                case "01":
                    this.EAN = Convert.ToDecimal(pValue);
                    break;
                case "02":
                    this.EAN = Convert.ToDecimal(pValue);
                    break;

                #endregion
                #region Controle INMETRO
                case "10":
                    this.Lote = pValue;
                    break;
                case "15":
                    // Reorders YYMMDD to DDMMYY: "250131" becomes "31" + "01" + "25" = "310125".
                    this.Validade = pValue.Substring(4, 2) + pValue.Substring(2, 2) + pValue.Substring(0, 2);
                    break;
                case "17":
                    this.Validade = pValue.Substring(4, 2) + pValue.Substring(2, 2) + pValue.Substring(0, 2);
                    break;
                case "11":
                    this.Fabricacao = pValue.Substring(4, 2) + pValue.Substring(2, 2) + pValue.Substring(0, 2);
                    break;
                case "37":
                    // More than ten digits, or a value beyond Int32 range, overflows; LoadAIValue
                    // reports this as a format error.
                    this.unidades = Convert.ToInt32(pValue);
                    break;
                case "30":
                    this.quantidade = Convert.ToDecimal(pValue);
                    break;
                case "3101":
                    // string is not IFormattable, so "{0:N1}" leaves pValue unchanged. The last AI
                    // digit sets the decimal places, for example 3102 with "001250" gives 1250 /
                    // 100 = 12.50.
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N1}", pValue)) / 10;
                    break;
                case "3102":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N2}", pValue)) / 100;
                    break;
                case "3103":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N3}", pValue)) / 1000;
                    break;
                case "3104":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N4}", pValue)) / 10000;
                    break;
                case "3105":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N5}", pValue)) / 100000;
                    break;
                case "3106":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N6}", pValue)) / 1000000;
                    break;
                case "3107":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N7}", pValue)) / 10000000;
                    break;
                case "3108":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N8}", pValue)) / 100000000;
                    break;
                case "3109":
                    this.quantidade = Convert.ToDecimal(
                                      string.Format("{0:N9}", pValue)) / 1000000000;
                    break;
                    #endregion
            }
        }
    }

    #region GS1 Classes
    /// <summary>
    /// AI code in
    /// <see cref="http://www.gs1.org/how/system/FAQs/ai_table.asp">Table</see>
    /// </summary>
    internal class AI
    {
        public string code { get; set; }
        /// <summary>
        /// An exact size for fixed fields and an upper bound for variable ones.
        /// </summary>
        public int lenght { get; set; }
        public bool variableLength { get; set; }
        public AI(string code, int lenght, bool variableLength)
        {
            this.code = code;
            this.lenght = lenght;
            this.variableLength = variableLength;
        }
    }
    #endregion
}
