/*
 * Prints store labels in three ways: a fixed-field label and a dynamic label with header rows,
 * repeating item rows and footer rows, both drawn through System.Drawing.Printing, and a raw
 * printer-command label built from text. For the drawn labels a public method stores its inputs in
 * instance fields, configures a PrintDocument and calls Print, which runs the matching PrintPage
 * handler. The handler reads each field's layout line from the section "Configuracoes <label
 * type>" of the file named by the ArquivoEtiqueta app setting, parses it with Carrega_Fonte into
 * lFonte and lPrintFont, and draws text or an EAN-13 bar code at that position. The command path
 * reads the same file, keeps its lines starting with '^', and fills placeholders with store and
 * product data queried over OLE DB, including a per-unit price text. Errors in the drawing paths
 * are logged and rethrown with the message only, while the query and command methods log them and
 * return null or false.
 */
using GetProfileString;
using System;
using System.Collections;
using System.Configuration;
using System.Data.OleDb;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SOLRITRA.QuaraRel.wsQuaraRel.Classes;

namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    #region Impessora
    /// <summary>
    /// The fields carry state from a public print method to the PrintPage handler that
    /// PrintDocument calls during Print, so every print call overwrites what the previous one left
    /// in them.
    /// </summary>
    public class Impressao
    {
        #region Variaveis
        /// <summary>
        /// Font for the field being drawn. Carrega_Fonte replaces it from each parsed layout line;
        /// if parsing fails before the font step, the previous field's font stays in use.
        /// </summary>
        Font lPrintFont;
        /// <summary>
        /// Label and bar dimensions read from the layout file. Each PrintPage handler creates a
        /// fresh one, and bar codes take their width and height from it.
        /// </summary>
        Impressora lImpressoraDTO;
        /// <summary>
        /// Serves two roles. Impressao_Simples fills the item texts and numbers, and Carrega_Fonte
        /// overwrites the layout members (Valor, Linha, Coluna, font data, CodBarras, Limite) for
        /// each field while leaving the item values in place.
        /// </summary>
        Valores lFonte;
        /// <summary>
        /// Path of the layout file, taken from the ArquivoEtiqueta app setting. Every
        /// Funcao.Recupera lookup reads from it, so it must be set before Orienta_Impressao or any
        /// handler runs.
        /// </summary>
        string strDiretorio;
        /// <summary>
        /// Trimmed label type. Lookups use the section name "Configuracoes " followed by it; for
        /// example, type "X" gives section "Configuracoes X".
        /// </summary>
        string gTipoEtiqueta;
        /// <summary>
        /// Two-column array of header and footer fields: column 0 holds a braced placeholder such
        /// as {HEADER_...} and column 1 holds its value, so Length / 2 is the row count. The
        /// handlers write truncated values back into it, which changes the caller's array.
        /// </summary>
        System.Array lCampos;
        /// <summary>
        /// Holds one two-column array per item row, laid out like lCampos but with {LISTA_...}
        /// placeholders. Impressao_Dinamico replaces this initial empty list with the caller's
        /// list.
        /// </summary>
        ArrayList lLinhaItem = new ArrayList();
        #endregion

        #region Contrutor
        public Impressao()
        {
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Prints a header/items/footer label on the named printer. It stores the inputs in fields
        /// for pd_PrintPage_Dinamico, sizes the page, sets the orientation and calls Print. When
        /// pContinuo is set, the page height comes from the number of rows to print. Any exception
        /// is logged and rethrown as a new Exception that holds only the message.
        /// </summary>
        public void Impressao_Dinamico(Array pDadosImpressao, ArrayList pItens, string pPrintName, string pTipoEtiqueta, bool pContinuo)
        {
            common.WriteSystemLog("Impressao", "Impressao_Dinamico", "Impressao_Dinamico", "INICIO: " + pPrintName + "; " + pTipoEtiqueta + "; " + pContinuo + ";");
            try
            {
                // Must be set before qtdeLinhas_Header, qtdeLinhas_Footer and Orienta_Impressao
                // run, because they build the section name from it. A null pTipoEtiqueta throws
                // here and goes to the catch.
                gTipoEtiqueta = pTipoEtiqueta.Trim();
                lCampos = pDadosImpressao;
                lLinhaItem = pItens;

                PrintDocument pd = new PrintDocument();
                lFonte = new Valores();
                // Read before the continuous height is computed, because qtdeLinhas_Header and
                // qtdeLinhas_Footer look up keys in this file.
                strDiretorio = ConfigurationSettings.AppSettings["ArquivoEtiqueta"];
                pd.PrinterSettings.PrinterName = pPrintName;
                // The handler sets HasMorePages to false, so a single page is printed.
                pd.PrintPage += new PrintPageEventHandler(pd_PrintPage_Dinamico);

                if (pContinuo)
                {
                    // Each configured header or footer row counts 20 and each item counts 20. For
                    // example, 2 header rows, 3 items and 1 footer row give 40 + 60 + 20 = 120.
                    int _altura = qtdeLinhas_Header() + (pItens.Count * 20) + qtdeLinhas_Footer();
                    double _height = System.Convert.ToDouble(_altura);
                    // Scales the row count to page units: 120 × 4.24 = 508.8.
                    _height = _height * 4.24;
                    // Convert.ToInt16 rounds to the nearest whole number (508.8 becomes 509). It
                    // throws OverflowException above 32767, about 7,728 before scaling, and the
                    // catch rethrows that exception.
                    int _heigh2 = System.Convert.ToInt16(_height);
                    // Keeps the current paper width and replaces only the height.
                    pd.DefaultPageSettings.PaperSize = new PaperSize("User Defined", pd.DefaultPageSettings.PaperSize.Width, _heigh2);
                }

                string _tipo = pd.DefaultPageSettings.PaperSize.Width.GetType().ToString();

                // The side margins are cleared and the width is widened after the continuous
                // height is set, so the widened custom PaperSize keeps that height.
                pd.DefaultPageSettings.Margins.Left = 0;
                pd.DefaultPageSettings.Margins.Right = 0;
                // Adds 263 to whatever width is current, whether it came from the printer default
                // or from the continuous branch.
                pd.DefaultPageSettings.PaperSize = new PaperSize("User Defined", pd.DefaultPageSettings.PaperSize.Width + 263, pd.DefaultPageSettings.PaperSize.Height);

                // The orientation comes from the Orientacao key; strDiretorio and gTipoEtiqueta
                // are already set at this point.
                pd.DefaultPageSettings.Landscape = Orienta_Impressao();

                common.WriteSystemLog("Impressao", "Impressao_Dinamico", "Impressao_Dinamico", "Envia para Impressora:" + strDiretorio + ";");
                // Print runs pd_PrintPage_Dinamico to draw the page before it returns, and an
                // exception rethrown by the handler lands in the catch below.
                pd.Print();
            }
            catch (System.Exception ex)
            {
                common.WriteSystemLog("Impressao", "Impressao_Dinamico","ERRO ***", ex.Message);
                // Only the message is carried over; the original exception type and stack trace
                // are not kept.
                throw new System.Exception(ex.Message);
            }
            common.WriteSystemLog("Impressao", "Impressao_Dinamico", "Impressao_Dinamico", "FIM");
        }
        /// <summary>
        /// Returns true (landscape) only when the Orientacao key of the current label type parses
        /// to exactly 1. A missing key, blank text, any other number or unparsable text gives
        /// false, and every exception is swallowed, so this method never throws.
        /// </summary>
        public bool Orienta_Impressao()
        {
            bool _Return = false;
            try
            {
                common.WriteSystemLog("Impressao", "Orienta_Impressao", "Orienta_Impressao", "INICIO:" + gTipoEtiqueta + "; " + strDiretorio + ";");
                string x = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Orientacao", strDiretorio);
                // Throughout this class the code treats "-1" from Funcao.Recupera as an absent
                // key, and blank text is treated the same way.
                if (x != "-1" && x.Trim().Length > 0)
                {
                    try
                    {
                        // Convert.ToDecimal parses with the current culture, so any text that
                        // culture reads as exactly 1 selects landscape, and "0" or "2" leave
                        // false.
                        if (System.Convert.ToDecimal(x.Trim()) == 1) _Return = true;
                    }
                    catch
                    {
                        return _Return;
                    }
                }
            }
            catch
            {

            }
            common.WriteSystemLog("Impressao", "Orienta_Impressao", "Orienta_Impressao", "FIM: " + _Return.ToString());
            return _Return;
        }
        /// <summary>
        /// Prints a single fixed-layout label. The item values are copied into lFonte, then Print
        /// runs pd_PrintPage, which places each value where the layout file says. Unlike
        /// Impressao_Dinamico, it writes no log and does not change the paper size or margins.
        /// Exceptions are rethrown with the message only.
        /// </summary>
        public void Impressao_Simples(decimal pLoja, string pPrintName, string pTipoEtiqueta, decimal pCodigo, decimal pEAN, string pDescricao1, string pDescricao2, string pDescricao3,
                           string pDescricao4, string pDescricao5, string pDescricao6, string pDescricao7, string pDescricao8, string pDescricao9, decimal pValor)
        {
            try
            {
                PrintDocument pd = new PrintDocument();
                lFonte = new Valores();
                gTipoEtiqueta = pTipoEtiqueta.Trim();

                // Carrega_Fonte never touches these members, so they survive while the handler
                // parses one layout line after another into the same lFonte.
                lFonte.Descricao1 = pDescricao1;
                lFonte.Descricao2 = pDescricao2;
                lFonte.Descricao3 = pDescricao3;
                lFonte.Descricao4 = pDescricao4;
                lFonte.Descricao5 = pDescricao5;
                lFonte.Descricao6 = pDescricao6;
                lFonte.Descricao7 = pDescricao7;
                lFonte.Descricao8 = pDescricao8;
                lFonte.Descricao9 = pDescricao9;
                lFonte.Codigo = pCodigo;
                lFonte.Cod13 = pEAN;
                lFonte.Venda = pValor;

                // Read before Orienta_Impressao, which looks up the Orientacao key in this file.
                strDiretorio = ConfigurationSettings.AppSettings["ArquivoEtiqueta"];
                pd.PrinterSettings.PrinterName = pPrintName;
                pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                pd.DefaultPageSettings.Landscape = Orienta_Impressao();
                pd.Print();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
        void CarregaInfo_Impressora()
        {
        }
        /// <summary>
        /// Parses one layout line of the form text,line,column,font,size,bold,italic,colour,...
        /// into lFonte and builds lPrintFont from it. Each step takes the text up to the next comma
        /// and cuts it off. When a comma is missing, that step and its member are skipped, but the
        /// later steps still work on what remains. Any exception ends parsing silently, leaving the
        /// members not yet reached as they were from the previous field.
        /// </summary>
        void Carrega_Fonte(string strStringINI)
        {
            try
            {
                int qtdeCaracter = 0;

                //Valor
                qtdeCaracter = strStringINI.IndexOf(",");
                // The first piece is the text template. It may hold a {placeholder} that the
                // handlers replace, or be printed as written (Simbolo, Unidade). A template that
                // itself contains a comma is cut at that comma.
                if (!qtdeCaracter.Equals(-1))
                {
                    lFonte.Valor = strStringINI.Substring(0, qtdeCaracter);
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Linha X
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    // Dots become the current culture's decimal separator, so "120.5" parses as
                    // 120.5 under a comma culture too. Linha is passed to DrawString as the
                    // vertical position and Coluna, parsed next, as the horizontal one.
                    lFonte.Linha = (float)(Convert.ToSingle(strStringINI.Substring(0, qtdeCaracter).Trim().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)));
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Coluna Y
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    lFonte.Coluna = (float)(Convert.ToSingle(strStringINI.Substring(0, qtdeCaracter).Trim().Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)));
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Fonte
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    lFonte.Fonte = strStringINI.Substring(0, qtdeCaracter).Trim();
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Tamanho
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    // Unlike Linha and Coluna, the size skips the piece's first character and gets
                    // no dot-to-separator replacement, so it parses with the current culture as
                    // written.
                    lFonte.Tamanho = (float)(Convert.ToSingle(strStringINI.Substring(1, qtdeCaracter).Trim()));
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Negrito
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    // Only "1" switches bold on. Nothing here sets Negrito or Italico back to
                    // false, so once on they stay on for later fields parsed into the same lFonte.
                    if (strStringINI.Substring(0, qtdeCaracter).Trim().Equals("1")) lFonte.Negrito = true;
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Italico
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    if (strStringINI.Substring(0, qtdeCaracter).Trim().Equals("1")) lFonte.Italico = true;
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                //Cor
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(-1))
                {
                    lFonte.Cor = Convert.ToDecimal(strStringINI.Substring(0, qtdeCaracter));
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                // The style comes from Negrito alone: bold when set, regular otherwise. The font
                // is built before the trailing pieces are read, so a failure in those pieces keeps
                // this font.
                lPrintFont = new Font(lFonte.Fonte, lFonte.Tamanho);
                if (lFonte.Negrito) lPrintFont = new Font(lFonte.Fonte, lFonte.Tamanho, FontStyle.Bold);

                #region Código para Limitar Caracteres
                // Whatever follows the first remaining comma (or the whole remainder when no comma
                // is left) becomes CodBarras, and the same text then becomes Limite. For example,
                // remainder "0,30" gives CodBarras 30 and Limite 30, and remainder "0" gives 0 and
                // 0. An empty remainder makes Convert.ToDecimal throw, so CodBarras and Limite
                // keep their earlier values.
                qtdeCaracter = strStringINI.IndexOf(",");
                if (!qtdeCaracter.Equals(0))
                {
                    lFonte.CodBarras = Convert.ToDecimal(strStringINI.Substring(qtdeCaracter + 1));
                    strStringINI = strStringINI.Substring(qtdeCaracter + 1);
                }

                if (!strStringINI.Trim().Equals(""))
                {
                    try
                    {
                        // Limite is cut to a whole number; unparsable text leaves the previous
                        // Limite in place.
                        lFonte.Limite = (int)Convert.ToSingle(strStringINI.Trim());
                    }
                    catch
                    {

                    }
                }
                #endregion
            }
            catch
            {

            }
        }
        /// <summary>
        /// Draws the dynamic label in three passes over the data stored by Impressao_Dinamico.
        /// Header rows of lCampos go at their configured positions, item rows of lLinhaItem are
        /// moved down by a running offset, and footer rows of lCampos are moved by the offset of
        /// the last item. A row is drawn only when the layout file has a key named like its
        /// placeholder without braces. Errors are logged and rethrown with the message only, which
        /// makes Print fail.
        /// </summary>
        private void pd_PrintPage_Dinamico(object sender, PrintPageEventArgs ev)
        {
            try
            {
                lImpressoraDTO = new Impressora();
                string _Linha = string.Empty;
                // The label width and bar sizes are read again for each page into a new
                // Impressora, and an unparsable value becomes 0.
                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "LarguraEtiqueta", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                {
                    try
                    {
                        lImpressoraDTO.LarguraEtiqueta = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                    }
                    catch
                    {
                        lImpressoraDTO.LarguraEtiqueta = 0;
                    }
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "AlturaBarra", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                {
                    try
                    {
                        lImpressoraDTO.AlturaBarra = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                    }
                    catch
                    {
                        lImpressoraDTO.AlturaBarra = 0;
                    }
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "LarguraBarra", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                {
                    try
                    {
                        lImpressoraDTO.LarguraBarra = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                    }
                    catch
                    {
                        lImpressoraDTO.LarguraBarra = 0;
                    }
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Replica", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    try
                    {
                        lImpressoraDTO.Replica = _Linha;
                    }
                    catch
                    {
                        lImpressoraDTO.Replica = " ";
                    }
                }

                #region Header
                // Length / 2 is the row count of the two-column array; for example, a 5 × 2 array
                // gives 5.
                for (int i = 0; i < lCampos.Length / 2; i++)
                {
                    // Substring(1, 7) skips the opening brace, so "{HEADER_LOJA}" matches. A
                    // placeholder shorter than eight characters throws and aborts the page.
                    if (lCampos.GetValue(i, 0).ToString().Substring(1, 7) != "HEADER_") { }
                    else
                    {
                        // The key looked up is the placeholder without braces; for example,
                        // "{HEADER_LOJA}" reads the key "HEADER_LOJA".
                        _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, lCampos.GetValue(i, 0).ToString().Replace("{", "").Replace("}", ""), strDiretorio);
                        if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                        {
                            Carrega_Fonte(_Linha);

                            if (lFonte.Limite > 0)
                            {
                                // A value longer than Limite is cut to Limite - 1 characters and
                                // written back into lCampos; for example, Limite 10 keeps 9
                                // characters.
                                if (lFonte.Limite < lCampos.GetValue(i, 1).ToString().Length) lCampos.SetValue(lCampos.GetValue(i, 1).ToString().Trim().Substring(0, lFonte.Limite - 1), i, 1);
                            }
                            if (lCampos.GetValue(i, 1) == null) lCampos.SetValue(" ", i, 1);
                            String x = lCampos.GetValue(i, 1).ToString().Trim();
                            // Braces are removed from the template first, then the bare
                            // placeholder name is replaced. For example, template "Loja
                            // {HEADER_LOJA}" with value "Centro" becomes "Loja HEADER_LOJA" and
                            // then "Loja Centro".
                            String valor = lFonte.Valor.Replace("{", "").Replace("}", "").Replace(lCampos.GetValue(i, 0).ToString().Replace("{", "").Replace("}", ""), x);
                            // Header rows use the configured position as is, with no vertical
                            // offset.
                            ev.Graphics.DrawString(valor,
                                       lPrintFont, Brushes.Black,
                                        lFonte.Coluna, lFonte.Linha, new StringFormat());
                            ev.HasMorePages = false;
                        }
                    }
                }
                #endregion

                #region Detalhe
                // Offset state for the item rows. _Atualiza is the vertical shift added to every
                // item field and _Atualiza2 is the last measured gap between field lines.
                // _LinhaAnterior is the last shifted line, _Continua marks that something was
                // drawn, and _Continua2 marks that an item has ended, so the next drawn field must
                // first move down.
                float _LinhaAnterior = 0;
                float _Atualiza = 0;
                float _Atualiza2 = 0;
                bool _Continua = false, _Continua2 = false;
                for (int i = 0; i < lLinhaItem.Count; i++)
                {
                    System.Array fi = (System.Array)lLinhaItem[i];
                    // Only entries whose first key starts with "{LISTA_" are drawn; any other
                    // entry is skipped without moving the offset.
                    if (fi.GetValue(0, 0).ToString().Substring(1, 6) != "LISTA_") { }
                    else
                    {
                        for (int x = 0; x < fi.Length / 2; x++)
                        {
                            _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, fi.GetValue(x, 0).ToString().Replace("{", "").Replace("}", ""), strDiretorio);
                            common.WriteSystemLog("Impressao", "pd_PrintPage_Dinamico", "pd_PrintPage_Dinamico", "strTipoEtiqueta:" + gTipoEtiqueta + "; Item:" + fi.GetValue(x, 0).ToString().Replace("{", "").Replace("}", "") + "; Diretório:" + strDiretorio + ";");
                            if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                            {
                                Carrega_Fonte(_Linha);
                                // The bar-code field draws an EAN-13 image from the row's value,
                                // sized by LarguraBarra and AlturaBarra, at the configured Coluna
                                // and Linha. The C1BarCode object is disposed once the image is
                                // drawn.
                                if (fi.GetValue(x, 0).ToString() == "{LISTA_ITEM_CBARRAS}")
                                {
                                    C1.Win.C1BarCode.C1BarCode barCode = new C1.Win.C1BarCode.C1BarCode();
                                    barCode.Top = Convert.ToInt32(lFonte.Linha);
                                    barCode.Width = Convert.ToInt32(lImpressoraDTO.LarguraBarra);
                                    barCode.Height = Convert.ToInt32(lImpressoraDTO.AlturaBarra);
                                    barCode.Left = Convert.ToInt32(lFonte.Coluna);
                                    barCode.CodeType = C1.Win.C1BarCode.CodeTypeEnum.EAN13;
                                    barCode.Text = fi.GetValue(x, 1).ToString();
                                    barCode.GetImage(ImageFormat.Bmp);
                                    Rectangle cloneRect = new Rectangle(0, 0, barCode.Image.Width, barCode.Image.Height);
                                    barCode.Name = "CodigoBarras";
                                    ev.Graphics.DrawImage(barCode.Image, lFonte.Coluna, lFonte.Linha, cloneRect, GraphicsUnit.Pixel);
                                    _Continua = true;
                                    barCode.Dispose();
                                    common.Log("Barra -> " + _Linha, true);
                                }
                                else
                                {
                                    if (_Continua2)
                                    {
                                        _Continua2 = false;
                                        // For every item after the first, its first drawn text
                                        // field adds one more step: the last gap if it is
                                        // positive, otherwise 20.
                                        if (_Atualiza2 > 0) _Atualiza += _Atualiza2; else _Atualiza += 20;
                                    }
                                    if (lFonte.Limite > 0)
                                        fi.SetValue(fi.GetValue(x, 1).ToString().PadRight(lFonte.Limite, ' ').Substring(0, lFonte.Limite - 1), x, 1);
                                    if (fi.GetValue(x, 1) == null) fi.SetValue(" ", x, 1);
                                    // Item templates are matched with their braces kept, unlike
                                    // the header. For example, template "R$
                                    // {LISTA_ITEM_VALORUNIT}" with value "4,99" gives "R$ 4,99".
                                    string _teste = lFonte.Valor.Replace(fi.GetValue(x, 0).ToString(), fi.GetValue(x, 1).ToString().Trim());
                                    common.WriteSystemLog("Impressao", "pd_PrintPage_Dinamico", "pd_PrintPage_Dinamico", "Campo:" + _Linha.Trim() + "; Conteudo:" + _teste.Trim() + ";");
                                    ev.Graphics.DrawString(_teste, lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha + _Atualiza, new StringFormat());
                                    _Continua = true;
                                    // When this field sits on a different configured line from the
                                    // previous one, the gap between them is kept in _Atualiza2 and
                                    // reused as the step between items.
                                    if (lFonte.Linha != _LinhaAnterior)
                                    {
                                        if (_LinhaAnterior > 0)
                                        {
                                            _Atualiza2 = lFonte.Linha - _LinhaAnterior; //controle de espaçamento
                                        }
                                        _LinhaAnterior = lFonte.Linha + _Atualiza;
                                    }
                                }
                            }
                        }
                        // _Continua stays true after the first drawn field, so from then on every
                        // LISTA item adds a step here. With one text field per item at Linha 100
                        // and no gap measured, items are drawn at 100, 137 and 174: each item end
                        // adds 17, and the next item's first field adds 20.
                        if (_Continua)
                        {
                            if (_Atualiza2 > 0) _Atualiza += _Atualiza2; else _Atualiza += 17;
                            _Continua2 = true;
                        }
                    }
                }
                #endregion

                #region Footer
                // Takes back the last end-of-item step, so footer rows are shifted by the same
                // offset as the last item; in the example above, 91 - 17 = 74.
                if (_Atualiza > 0)
                {
                    if (_Atualiza2 > 0) _Atualiza -= _Atualiza2;
                    else _Atualiza -= 17;
                }
                common.WriteSystemLog("Impressao", "pd_PrintPage_Dinamico", "pd_PrintPage_Dinamico", "Carrega Rodapé");
                for (int i = 0; i < lCampos.Length / 2; i++)
                {
                    String valor = "";
                    if (lCampos.GetValue(i, 0).ToString().Substring(1, 7) != "FOOTER_") { }
                    else
                    {
                        _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, lCampos.GetValue(i, 0).ToString().Replace("{", "").Replace("}", ""), strDiretorio);
                        if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                        {
                            Carrega_Fonte(_Linha);

                            if (lCampos.GetValue(i, 0).ToString() == "{FOOTER_VALOR_TOTAL_EXTENSO}")
                            {
                                string y = "continuacao";
                                valor = lFonte.Valor.Replace(lCampos.GetValue(i, 0).ToString(), lCampos.GetValue(i, 1).ToString().Trim());
                                if (lFonte.Limite > 0)
                                {
                                    // Cancels the +10 that the loop adds before the first chunk,
                                    // so the first line uses the unchanged offset.
                                    _Atualiza = _Atualiza - 10;
                                    while (!y.Equals(""))
                                    {
                                        _Atualiza = _Atualiza + 10;
                                        if (valor.Length > lFonte.Limite)
                                        {
                                            y = valor.Substring(lFonte.Limite);
                                            valor = valor.Substring(0, lFonte.Limite);
                                        }
                                        else
                                            y = "";

                                        ev.Graphics.DrawString(valor, lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha + _Atualiza, new StringFormat());
                                        valor = y;
                                    }
                                }
                            }
                            else
                            {
                                // Other footer values are cut to exactly Limite characters after
                                // trimming, one more than the header and item rows keep.
                                if (lFonte.Limite > 0 && lFonte.Limite < lCampos.GetValue(i, 1).ToString().Trim().Length)
                                    lCampos.SetValue(lCampos.GetValue(i, 1).ToString().Trim().Substring(0, lFonte.Limite), i, 1);
                                if (lCampos.GetValue(i, 1) == null) lCampos.SetValue(" ", i, 1);
                                valor = lFonte.Valor.Replace(lCampos.GetValue(i, 0).ToString(), lCampos.GetValue(i, 1).ToString().Trim());
                                ev.Graphics.DrawString(valor, lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha + _Atualiza, new StringFormat());
                            }
                        }
                    }
                }
                #endregion
                common.WriteSystemLog("Impressao", "pd_PrintPage_Dinamico", "pd_PrintPage_Dinamico", "Envio para Impressora");
                ev.HasMorePages = false;
            }
            catch (System.Exception ex)
            {
                common.WriteSystemLog("Impressao", "pd_PrintPage_Dinamico","ERRO ***", ex.Message);
                throw new System.Exception(ex.Message);
            }
        }
        /// <summary>
        /// Draws the fixed-field label from lFonte's item values. For each known key, in a fixed
        /// order, it parses the layout line with Carrega_Fonte, which moves the position and
        /// changes the font, then draws the matching value there. Keys absent from the layout file
        /// are skipped, so the file decides which values appear. Unlike the dynamic handler,
        /// numeric settings are converted without a local catch, so a bad value aborts the page and
        /// is rethrown.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                lImpressoraDTO = new Impressora();
                string _Linha = "";
                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "NumEtiquetasHorizontal", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                    lImpressoraDTO.NumEtiquetasHorizontal = Convert.ToInt32(_Linha);

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "NumEtiquetasVertical", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                    lImpressoraDTO.NumEtiquetasVertical = Convert.ToInt32(_Linha);

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "LarguraEtiqueta", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                    lImpressoraDTO.LarguraEtiqueta = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "AlturaEtiqueta", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                {
                    lImpressoraDTO.AlturaEtiqueta = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Orientacao", strDiretorio);
                // The page has started already: the orientation that prints is the one Impressao
                // set on the document from this key (Orienta_Impressao).
                if (_Linha.Trim().Equals("1")) ev.PageSettings.Landscape = true;

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "AlturaBarra", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                    lImpressoraDTO.AlturaBarra = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "LarguraBarra", strDiretorio);
                if (_Linha != "-1" && _Linha.Trim().Length > 0)
                    lImpressoraDTO.LarguraBarra = Convert.ToDecimal(_Linha.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Replica", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                    lImpressoraDTO.Replica = _Linha;

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao1", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    // Text fields are trimmed before drawing, and a null Descricao throws here and
                    // aborts the page.
                    ev.Graphics.DrawString(lFonte.Descricao1.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao2", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao2.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao3", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao3.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao4", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao4.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao5", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao5.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao6", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao6.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao7", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao7.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao8", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao8.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Descricao9", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Descricao9.Trim(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Codigo", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Codigo.ToString(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Data", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    // Prints the current date in the format dd/MM/yy.
                    ev.Graphics.DrawString(DateTime.Now.ToString("dd/MM/yy"), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Simbolo", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    // Simbolo and Unidade print the layout line's own first piece rather than item
                    // data, so the symbol or unit text is written in the layout file.
                    ev.Graphics.DrawString(lFonte.Valor, lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Valor", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    // Venda is printed with decimal.ToString in the current culture's default
                    // format.
                    ev.Graphics.DrawString(lFonte.Venda.ToString(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Unidade", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Valor, lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Ean", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    ev.Graphics.DrawString(lFonte.Cod13.ToString(), lPrintFont, Brushes.Black, lFonte.Coluna, lFonte.Linha, new StringFormat());
                }

                _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, "Barra", strDiretorio);
                if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                {
                    Carrega_Fonte(_Linha);
                    // The bar code is drawn only when the Barra line yields a non-zero CodBarras
                    // (see Carrega_Fonte). Its digits come from Cod13, the EAN passed to
                    // Impressao_Simples.
                    if (lFonte.CodBarras != 0)
                    {
                        C1.Win.C1BarCode.C1BarCode barCode = new C1.Win.C1BarCode.C1BarCode();
                        barCode.Top = Convert.ToInt32(lFonte.Linha);
                        barCode.Width = Convert.ToInt32(lImpressoraDTO.LarguraBarra);
                        barCode.Height = Convert.ToInt32(lImpressoraDTO.AlturaBarra);
                        barCode.Left = Convert.ToInt32(lFonte.Coluna);
                        barCode.CodeType = C1.Win.C1BarCode.CodeTypeEnum.EAN13;
                        barCode.Text = lFonte.Cod13.ToString();
                        barCode.GetImage(ImageFormat.Bmp);
                        Rectangle cloneRect = new Rectangle(0, 0, barCode.Image.Width, barCode.Image.Height);
                        barCode.Name = "CodigoBarras";
                        ev.Graphics.DrawImage(barCode.Image, lFonte.Coluna, lFonte.Linha, cloneRect, GraphicsUnit.Pixel);
                        barCode.Dispose();
                        common.WriteSystemLog("Impressao", "pd_PrintPage","WARNING ***", "Barra:" + _Linha + ";");
                    }
                }
                ev.HasMorePages = false;

            }
            catch (System.Exception ex)
            {
                common.WriteSystemLog("Impressao", "pd_PrintPage","ERRO ***", ex.Message);
                throw new System.Exception(ex.Message);
            }

            common.WriteSystemLog("Impressao", "pd_PrintPage", "pd_PrintPage", "FIM");
        }
        /// <summary>
        /// Lists the installed printer names, each followed by "|"; for example, printers "A" and
        /// "B" give "A|B|", and no printers give an empty string.
        /// </summary>
        public string Impressoras()
        {
            string Printer = "";
            for(int i=0; i < PrinterSettings.InstalledPrinters.Count; i++)
            {
                Printer = Printer + PrinterSettings.InstalledPrinters[i].ToString() + "|";
            }
            return Printer;
        }
        /// <summary>
        /// Adds 20 height units for each FOOTER_ row of lCampos that has a layout key, for the
        /// continuous page height; rows without a key add nothing. Needs lCampos, gTipoEtiqueta and
        /// strDiretorio to be set first.
        /// </summary>
        int qtdeLinhas_Footer()
        {
            int _Altura = 0;
            for (int i = 0; i < lCampos.Length / 2; i++)
            {
                if (lCampos.GetValue(i, 0).ToString().Substring(1, 7) != "FOOTER_") { }
                else
                {
                    string _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, lCampos.GetValue(i, 0).ToString().Replace("{", "").Replace("}", ""), strDiretorio);
                    if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                        _Altura += 20;
                }
            }
            return _Altura;
        }
        /// <summary>
        /// Counts HEADER_ rows the same way qtdeLinhas_Footer counts footer rows; for example,
        /// three header placeholders of which two have layout keys give 40.
        /// </summary>
        int qtdeLinhas_Header()
        {
            int _Altura = 0;
            for (int i = 0; i < lCampos.Length / 2; i++)
            {
                if (lCampos.GetValue(i, 0).ToString().Substring(1, 7) != "HEADER_") { }
                else
                {
                    string _Linha = Funcao.Recupera("Configuracoes " + gTipoEtiqueta, lCampos.GetValue(i, 0).ToString().Replace("{", "").Replace("}", ""), strDiretorio);
                    if (!_Linha.Trim().Equals("-1") && _Linha.Trim().Length > 0)
                        _Altura += 20;
                }
            }
            return _Altura;
        }

        /// <summary>
        /// Builds a raw command label from the layout file and sends it to pPrintName through
        /// SOLRITRA.UTIL.Zebra.SendStringToPrinter. Lines starting with "^" are kept, store and
        /// product placeholders are replaced with data queried for pStore and pEAN, and the lines
        /// are sent joined together. Returns true once the send returns without exception; any
        /// error is logged and yields false instead of being thrown.
        /// </summary>
        public bool ImpressaoZebra(decimal pStore, string pPrintName, decimal pEAN)
        {
            common.WriteSystemLog("Impressao", "ImpressaoZebra", "ImpressaoZebra", "INICIO");
            bool Return = false;
            try
            {
                StringBuilder ZPLString = new StringBuilder();
                string line;

                // Reads the same ArquivoEtiqueta file used for the drawn layouts, but only lines
                // starting with "^" are kept, so the layout keys in it play no part here.
                System.IO.StreamReader file = new System.IO.StreamReader(ConfigurationSettings.AppSettings["ArquivoEtiqueta"]);
                while ((line = file.ReadLine()) != null)
                {
                    if (line.StartsWith("^"))
                    {
                        ZPLString.Append(line);
                        ZPLString.Append("\n");
                    }
                }

                char[] delimiter = new char[] { '\r', '\n' };
                // Splitting on the appended line breaks leaves an empty last element; for example,
                // two command lines give three elements. The empty element adds nothing when the
                // lines are joined.
                string[] itens = ZPLString.ToString().Split(delimiter);

                LojaDTO loja = ObterDadosLoja(pStore);
                ProdutoDTO produto = ObterProduto(pStore, pEAN);

                // When either lookup returns null, the placeholders stay as read and the label is
                // still sent.
                if (loja != null && produto != null)
                {
                    for (int x = 0; x < itens.Length; x++)
                    {
                        // Each check replaces the placeholder name and then strips every brace on
                        // that line, including any inside the inserted value. For example,
                        // "^FD{HEADER_LOJA_CODIGO}^FS" with code "1234" becomes "^FD1234^FS". No
                        // placeholder name here is contained in another, so the order of the
                        // checks does not change the result.
                        if (itens[x].ToString().Contains("HEADER_LOJA_CODIGO")) 
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_CODIGO", loja.HEADER_LOJA_CODIGO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_NOME_FANTASIA"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_NOME_FANTASIA", loja.HEADER_LOJA_NOME_FANTASIA);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_RAZAO_SOCIAL"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_RAZAO_SOCIAL", loja.HEADER_LOJA_RAZAO_SOCIAL);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_ENDERECO"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_ENDERECO", loja.HEADER_LOJA_ENDERECO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_BAIRRO"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_BAIRRO", loja.HEADER_LOJA_BAIRRO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_CIDADE"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_CIDADE", loja.HEADER_LOJA_CIDADE);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_ESTADO"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_ESTADO", loja.HEADER_LOJA_ESTADO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_CEP"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_CEP", loja.HEADER_LOJA_CEP);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_LOJA_CNPJ"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_LOJA_CNPJ", loja.HEADER_LOJA_CNPJ);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("HEADER_DATA_ATUAL"))
                        {
                            itens[x] = itens[x].ToString().Replace("HEADER_DATA_ATUAL", loja.HEADER_DATA_ATUAL);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_CODIGO"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_CODIGO", produto.LISTA_ITEM_CODIGO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_EAN13"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_EAN13", produto.LISTA_ITEM_EAN13);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_D_COMERCIAL"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_D_COMERCIAL", produto.LISTA_ITEM_D_COMERCIAL);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_D_REDUZIDA"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_D_REDUZIDA", produto.LISTA_ITEM_D_REDUZIDA);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_CBARRAS"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_CBARRAS", produto.LISTA_ITEM_CBARRAS);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_REFERENCIA"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_REFERENCIA", produto.LISTA_ITEM_REFERENCIA);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_VALORUNIT"))
                        {
                            // The unit price is written with decimal.ToString in the current
                            // culture, while LISTA_ITEM_VALOR_POR_UNIDADE arrives as text that is
                            // already formatted.
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_VALORUNIT", produto.LISTA_ITEM_VALORUNIT.ToString());
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_VALOR_POR_UNIDADE"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_VALOR_POR_UNIDADE", produto.LISTA_ITEM_VALOR_POR_UNIDADE);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }

                        if (itens[x].ToString().Contains("LISTA_ITEM_VALOREXTENSO"))
                        {
                            itens[x] = itens[x].ToString().Replace("LISTA_ITEM_VALOREXTENSO", produto.LISTA_ITEM_VALOREXTENSO);
                            itens[x] = itens[x].ToString().Replace("{", "").Replace("}", "");
                        }
                    }
                }

                // Clears the builder and reuses it for the output. Line breaks are not added back,
                // so the commands go out as one continuous string.
                ZPLString.Remove(0, ZPLString.Length);
                
                for (int x = 0; x < itens.Length; x++)
                {
                    ZPLString.Append(itens[x].ToString());
                }

                SOLRITRA.UTIL.Zebra.SendStringToPrinter(pPrintName, ZPLString.ToString());
                Return = true;
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Impressao", "ImpressaoZebra","ERRO ***", ex.Message);
            }
            common.WriteSystemLog("Impressao", "ImpressaoZebra", "ImpressaoZebra", "FIM: " + Return + ";");
            return Return;
        }

        /// <summary>
        /// Reads one store's header data with an OLE DB query on the connection string in the
        /// "conn" app setting; common.GetCode and common.GetDigit turn pStore into the two key
        /// values. Returns null when no row matches or when any error occurs (which is logged).
        /// With several rows, the last row's values win.
        /// </summary>
        internal LojaDTO ObterDadosLoja(decimal pStore)
        {
            common.WriteSystemLog("Impressao", "ObterDadosLoja", "ObterDadosLoja", "INICIO");
            LojaDTO Return = null;
            try
            {
                string strSQL = string.Empty;

                // Oracle-style SQL: || joins code and digit into one value, and NVL gives a space
                // or 0 instead of NULL, so the ToString calls below always get text.
                strSQL = "SELECT TIP_CODIGO || TIP_DIGITO AS TIP_CODIGO, ";
                strSQL += "NVL(TIP_RAZAO_SOCIAL,' ') AS TIP_RAZAO_SOCIAL, ";
                strSQL += "NVL(TIP_NOME_FANTASIA, ' ') AS TIP_NOME_FANTASIA, ";
                strSQL += "NVL(TIP_ENDERECO, ' ') AS TIP_ENDERECO, ";
                strSQL += "NVL(TIP_BAIRRO, ' ') AS TIP_BAIRRO, ";
                strSQL += "NVL(TIP_CIDADE, ' ') AS TIP_CIDADE, ";
                strSQL += "NVL(TIP_ESTADO, ' ') AS TIP_ESTADO, ";
                strSQL += "NVL(TIP_CEP, 0) AS TIP_CEP, ";
                strSQL += "NVL(TIP_CGC_CPF,0) AS TIP_CGC_CPF ";
                strSQL += "FROM AA2CTIPO ";
                strSQL += "WHERE TIP_CODIGO = ? ";
                strSQL += "AND TIP_DIGITO = ?";
                common.WriteSystemLog("Impressao", "ObterDadosLoja", "WARNING ***", strSQL.ToString() + ";");

                using (OleDbConnection oleDbConnection = new OleDbConnection(ConfigurationSettings.AppSettings["conn"]))
                {
                    OleDbCommand Command = new OleDbCommand(strSQL, oleDbConnection);
                    // OLE DB binds "?" markers by position, not by name, so these two must stay in
                    // the order of the markers: code first, then digit.
                    Command.Parameters.AddWithValue("TIP_CODIGO", common.GetCode(pStore));
                    Command.Parameters.AddWithValue("TIP_DIGITO", common.GetDigit(pStore));
                    oleDbConnection.Open();
                    OleDbDataReader objArquivo = Command.ExecuteReader();
                    if (objArquivo.HasRows)
                    {
                        Return = new LojaDTO();
                        while (objArquivo.Read())
                        {
                            if (!Convert.IsDBNull(objArquivo["TIP_CODIGO"]))
                                Return.HEADER_LOJA_CODIGO = objArquivo["TIP_CODIGO"].ToString().TrimEnd();
                            Return.HEADER_LOJA_RAZAO_SOCIAL = objArquivo["TIP_RAZAO_SOCIAL"].ToString().TrimEnd();
                            Return.HEADER_LOJA_NOME_FANTASIA = objArquivo["TIP_NOME_FANTASIA"].ToString().TrimEnd();
                            Return.HEADER_LOJA_ENDERECO = objArquivo["TIP_ENDERECO"].ToString().TrimEnd();
                            Return.HEADER_LOJA_BAIRRO = objArquivo["TIP_BAIRRO"].ToString().TrimEnd();
                            Return.HEADER_LOJA_CIDADE = objArquivo["TIP_CIDADE"].ToString().TrimEnd();
                            Return.HEADER_LOJA_ESTADO = objArquivo["TIP_ESTADO"].ToString().TrimEnd();
                            Return.HEADER_LOJA_CEP = objArquivo["TIP_CEP"].ToString().TrimEnd();
                            Return.HEADER_LOJA_CNPJ = objArquivo["TIP_CGC_CPF"].ToString().TrimEnd();
                            // The date is not read from the database; it is the current date,
                            // formatted as dd/MM/yyyy.
                            Return.HEADER_DATA_ATUAL = System.DateTime.Now.ToString("dd/MM/yyyy");
                        }
                        objArquivo.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Impressao", "ObterDadosLoja","ERRO ***", ex.Message);
            }
            common.WriteSystemLog("Impressao", "ObterDadosLoja", "ObterDadosLoja", "FIM");
            return Return;
        }

        /// <summary>
        /// Loads the product with EAN pEAN for store pStore, including the current price, the price
        /// in words and the per-unit price text, for the ImpressaoZebra placeholders. Returns null
        /// when nothing matches or when an error occurs before a row is found. An error after the
        /// object is created leaves it partly filled, and it is still returned.
        /// </summary>
        internal ProdutoDTO ObterProduto(decimal pStore, decimal pEAN)
        {
            common.WriteSystemLog("Impressao", "ObterProduto", "ObterProduto", "INICIO");
            ProdutoDTO Return = null;
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("SELECT (GIT_COD_ITEM || GIT_DIGITO) COD_ITEM, ");
                strSQL.Append("GIT_CODIGO_EAN13 EAN, ");
                strSQL.Append("GIT_DESCRICAO, ");
                strSQL.Append("GIT_DESC_REDUZ, ");
                strSQL.Append("GIT_DESC_COML, ");
                strSQL.Append("NVL(GET_ESTOQUE, 0) GET_ESTOQUE, ");
                strSQL.Append("GIT_TPO_EMB_VENDA, ");
                // TRUNC(? / 10) receives pStore with its last digit dropped; for example, 1234
                // gives 123. Each price function takes that value as its fourth argument.
                strSQL.Append("TO_CHAR(F_CALCSTPR(1, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), TRUNC(? / 10)),'fm999990D00') AS PRECO_VIG, ");
                strSQL.Append("GIT_SECAO, ");
                strSQL.Append("GIT_GRUPO, ");
                strSQL.Append("GIT_SUBGRUPO, ");
                strSQL.Append("GIT_REFERENCIA, ");
                strSQL.Append("F_CALCSTPR(2, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), TRUNC(? / 10)) AS PRECO_NOR, ");
                strSQL.Append("F_CALCSTPR(3, GIT_COD_ITEM, DATETO_SOLRITRA7(SYSDATE), TRUNC(? / 10)) AS PRECO_PROMO, ");
                strSQL.Append("NVL(RMSTO_DATE(F_CALCSTPR(6,GIT_COD_ITEM,DATETO_SOLRITRA7(SYSDATE),TRUNC(? / 10))),'') AS DTINI, ");
                strSQL.Append("NVL(RMSTO_DATE(F_CALCSTPR(7,GIT_COD_ITEM,DATETO_SOLRITRA7(SYSDATE),TRUNC(? / 10))),'') AS DTFIM, ");
                strSQL.Append("DECODE(DET_BASE_PALLET, 0, GIT_BASE_PALLET, DET_BASE_PALLET) AS GIT_BASE_PALLET, ");
                strSQL.Append("GIT_ALTURA_PALLET, ");
                strSQL.Append("GIT_PERECIVEL, ");
                strSQL.Append("DECODE(NVL(DET_PRZ_VALIDADE, 0),0,NVL(GIT_PRZ_VALIDADE, 0),DET_PRZ_VALIDADE) AS GIT_PRZ_VALIDADE, ");
                strSQL.Append("GIT_TPO_EMB_FOR, ");
                strSQL.Append("GIT_EMB_FOR, ");
                strSQL.Append("GIT_TIPO_PRO, ");
                strSQL.Append("GIT_COD_FOR, ");
                strSQL.Append("DAC(GIT_COD_FOR) AS GIT_DIGITO_FOR, ");
                strSQL.Append("0 AS INV_QTDEUN, ");
                strSQL.Append("0 AS INV_QTDEMB, ");
                strSQL.Append("'FALSE' AS ALTERACAO, ");
                strSQL.Append("NVL(ADICIONA_SECULO(INVERTE_DATA(GIT_DAT_SAI_LIN)), 0) AS DT_FORALINHA, ");
                strSQL.Append("GIT_LINHA, ");
                strSQL.Append("GIT_NAT_FISCAL, ");
                strSQL.Append("NVL(DET_ANTI_FURTO, 'N') AS DET_ANTI_FURTO,'0' AS QTDE_CODPROD, ");
                strSQL.Append("NVL(DET_DIAS_CARENCIA, 0) DET_DIAS_CARENCIA, ");
                strSQL.Append("NVL(DET_DIAS_RECEBIMENTO, 0) DET_DIAS_RECEBIMENTO, ");
                strSQL.Append("NVL(DET_CONTROLE_LOTE_SERIE, 0) DET_CONTROLE_LOTE_SERIE, ");
                strSQL.Append("NVL(DET_GRAMATURA, 0) DET_GRAMATURA, ");
                strSQL.Append("NVL(DET_TIPO_GRM, '') DET_TIPO_GRM,' ' AS USUARIO ");
                strSQL.Append("FROM AA3CITEM, AA2CESTQ, AA1DITEM ");
                // (+) makes the stock table an outer join, so a product with no stock row for the
                // store is still returned, with GET_ESTOQUE 0 through NVL. AA1DITEM is joined
                // plainly and must have a matching row.
                strSQL.Append("WHERE GET_COD_PRODUTO(+) = GIT_COD_ITEM || GIT_DIGITO ");
                strSQL.Append("AND GET_COD_LOCAL(+) = ? ");
                strSQL.Append("AND DET_COD_ITEM = GIT_COD_ITEM ");
                strSQL.Append("AND GIT_CODIGO_EAN13 = ?");
                common.WriteSystemLog("Impressao", "ObterProduto", "WARNING ***", strSQL.ToString() + ";");

                using (OleDbConnection oleDbConnection = new OleDbConnection(ConfigurationSettings.AppSettings["conn"]))
                {
                    OleDbCommand Command = new OleDbCommand(strSQL.ToString(), oleDbConnection);
                    // Six copies of pStore fill the first six markers in text order (five TRUNC(?
                    // / 10) and GET_COD_LOCAL), then pEAN fills the last one. Adding or moving a
                    // marker in the SQL means changing this binding.
                    for (int p = 0; p < 6; p++)
                        Command.Parameters.AddWithValue("pStore" + p, pStore);
                    Command.Parameters.AddWithValue("pEAN", pEAN);
                    oleDbConnection.Open();
                    OleDbDataReader objArquivo = Command.ExecuteReader();
                    if (objArquivo.HasRows)
                    {
                        Return = new ProdutoDTO();
                        while (objArquivo.Read())
                        {
                            if (!Convert.IsDBNull(objArquivo["COD_ITEM"]))
                                Return.LISTA_ITEM_CODIGO = objArquivo["COD_ITEM"].ToString().TrimEnd();
                            Return.LISTA_ITEM_EAN13 = objArquivo["EAN"].ToString().TrimEnd();
                            Return.LISTA_ITEM_D_COMERCIAL = objArquivo["GIT_DESCRICAO"].ToString().TrimEnd();
                            Return.LISTA_ITEM_D_REDUZIDA = objArquivo["GIT_DESC_REDUZ"].ToString().TrimEnd();
                            Return.LISTA_ITEM_M_COMERCIAL = objArquivo["GIT_DESCRICAO"].ToString().TrimEnd().ToLower();
                            Return.LISTA_ITEM_CBARRAS = objArquivo["EAN"].ToString().TrimEnd();
                            // LISTA_ITEM_REFERENCIA is filled from GIT_TPO_EMB_VENDA.
                            Return.LISTA_ITEM_REFERENCIA = objArquivo["GIT_TPO_EMB_VENDA"].ToString().TrimEnd();
                            // PRECO_VIG arrives as text formatted with the database session's
                            // decimal character (TO_CHAR with D) and is parsed with the current
                            // .NET culture, so both must use the same separator.
                            if (!Convert.IsDBNull(objArquivo["PRECO_VIG"]))
                                Return.LISTA_ITEM_VALORUNIT = Convert.ToDecimal(objArquivo["PRECO_VIG"]);
                            Return.TipoGramatura = objArquivo["DET_TIPO_GRM"].ToString().TrimEnd();
                            if (!Convert.IsDBNull(objArquivo["DET_GRAMATURA"]))
                                Return.Gramatura = Convert.ToDecimal(objArquivo["DET_GRAMATURA"]);
                            // A NULL PRECO_VIG becomes an empty string here, and Convert.ToDecimal
                            // throws, which ends the method with a partly filled result.
                            Return.LISTA_ITEM_VALOREXTENSO = common.GetValExtenso(Convert.ToDecimal(objArquivo["PRECO_VIG"].ToString()));
                        }
                        objArquivo.Close();
                        // Runs after the loop, so it uses the last row's price, Gramatura and
                        // TipoGramatura.
                        Return.LISTA_ITEM_VALOR_POR_UNIDADE = CalulaPrecoPorUnidade(Return);
                    }
                }
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Impressao", "ObterProduto","ERRO ***", ex.Message);
            }
            common.WriteSystemLog("Impressao", "ObterProduto", "ObterProduto", "FIM");
            return Return;
        }

        /// <summary>
        /// Formats the price per measure unit as "P/&lt;type&gt;:R$&lt;value&gt;", with a comma
        /// before the decimals and a dot before the thousands. KG, GR and LT divide the unit price
        /// by Gramatura (the ×1000 and /1000 cancel out), and so do MT and UN. Other types with a
        /// positive Gramatura give 0, and a Gramatura of 0 or less keeps the unit price. For
        /// example, price 9.90, Gramatura 0.5 and type KG give 19.80, shown as "P/KG:R$19,80".
        /// </summary>
        internal string CalulaPrecoPorUnidade(ProdutoDTO pProdutoDTO)
        {
            common.WriteSystemLog("Impressao", "CalulaPrecoPorUnidade", "CalulaPrecoPorUnidade", "INICIO");
            string Return = string.Empty;
            decimal preco = 0;

            try
            {
                if (pProdutoDTO.Gramatura > 0)
                {
                    if (pProdutoDTO.TipoGramatura == "KG" || pProdutoDTO.TipoGramatura == "GR" || pProdutoDTO.TipoGramatura == "LT")
                        preco = Math.Round((pProdutoDTO.LISTA_ITEM_VALORUNIT / (pProdutoDTO.Gramatura * 1000)) * 1000, 2);

                    if (pProdutoDTO.TipoGramatura == "MT" || pProdutoDTO.TipoGramatura == "UN")
                        preco = Math.Round((pProdutoDTO.LISTA_ITEM_VALORUNIT / (pProdutoDTO.Gramatura / 1)), 2);
                }
                else
                    preco = pProdutoDTO.LISTA_ITEM_VALORUNIT;

                // ToString("0.00") always leaves two decimals, and removing both separators leaves
                // only digits whatever the culture; for example, 1234.5 becomes "1234.50" or
                // "1234,50", then "123450".
                string valorUnitario = preco.ToString("0.00").Replace(".", "").Replace(",", "");
                if (valorUnitario.Length > 2)
                    valorUnitario = valorUnitario.Insert(valorUnitario.Length - 2, ",");
                if (valorUnitario.Length > 6)
                    valorUnitario = valorUnitario.Insert(valorUnitario.Length - 6, ".");

                Return = "P/" + pProdutoDTO.TipoGramatura + ":R$" + valorUnitario;
            }
            catch (Exception ex)
            {
                common.WriteSystemLog("Impressao", "CalulaPrecoPorUnidade","ERRO ***", ex.Message);
            }

            common.WriteSystemLog("Impressao", "CalulaPrecoPorUnidade", "CalulaPrecoPorUnidade", "FIM: " + Return + ";");
            // Returns an empty string when an exception was caught, and ImpressaoZebra then puts
            // that empty text in place of the placeholder.
            return Return;
        }
        #endregion
    }
    #endregion
}
