/*
 * Draws a pallet label from a template table of PrintField entries and a data table of values
 * keyed by field name. Each PrintField pairs a caption (label) and a value, both SDados holding
 * text, position, font size, visibility and a bar-code flag. Before each page, OnQueryPageSettings
 * sizes the paper from the "Paper" entry. The PrintPage handler then copies values from DataTable
 * into the template through ListElements and draws each visible caption and value, as text or as a
 * Code 128 bar code image. ConfigTable must be set before printing starts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;

using GenCode128;

namespace SOLRITRAMobi.Print
{
    /// <summary>
    /// Holds one template entry. The "Paper" entry uses only name, width and height (in
    /// millimetres); the others use label and value. Because it is a class held by reference in the
    /// Hashtable, writing pfield.value.Text changes the stored entry itself.
    /// </summary>
    public class PrintField
    {
        /// <summary>
        /// chave do campo de impressao.. deve ter apenas o Nome sem extensao
        /// </summary>
        public string name;

        public float width;
        public float height;

        /// <summary>
        /// dados de nome do campo
        /// </summary>
        public SDados label;

        /// <summary>
        /// dados de valor do campo
        /// </summary>
        public SDados value;
    }

    /// <summary>
    /// As a struct it is copied whenever it is read out by value, so changes only stick when they
    /// are made through the PrintField field that holds it, as ListElements does.
    /// </summary>
    public struct SDados
    {
        private int fsize;

        public string Text
        {
            get;
            set;
        }
        /// <summary>
        /// Alinhamento Vertical do campo
        /// </summary>
        public int MTop
        {
            get;
            set;
        }

        /// <summary>
        /// Alinhamento Horizontal do campo
        /// </summary>
        public int MLeft
        {
            get;
            set;
        }

        /// <summary>
        /// Tamanho da Fonte
        /// </summary>
        public int FSize
        {
            // Unset or non-positive sizes read back as 10, so an fsize of 0 yields a 10-point
            // font; the stored value itself is kept as given.
            get
            {
                if (this.fsize < 1)
                {
                    return 10;
                }
                else
                {
                    return this.fsize;
                }
            }
            set
            {
                this.fsize = value;
            }
        }

        /// <summary>
        /// Visualizacao do campo
        /// </summary>
        public bool Visible
        {
            get;
            set;
        }

        public bool BarCode
        {
            get;
            set;
        }
    }

    public class Document : PrintDocument
    {
        #region Enums

        public enum TipoEtiqueta
        {
            ETIQ_PALLET_ENTRADA,
            ETIQ_PALLET_SAIDA
        }

        #endregion Enums

        #region Properties

        public Hashtable DataTable
        {
            get;
            set;
        }

        public Hashtable ConfigTable
        {
            get;
            set;
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Both label types register the same page handler; any other value registers none.
        /// </summary>
        public Document(TipoEtiqueta tipo)
            : base()
        {
            switch (tipo) 
            {
                case TipoEtiqueta.ETIQ_PALLET_ENTRADA:
                case TipoEtiqueta.ETIQ_PALLET_SAIDA:
                    base.PrintPage += new PrintPageEventHandler(PrintPage_ETIQ_PALLET_SAIDA);
                    break;
            }
        }

        public Document():
          base()
        {
            base.PrintPage += new PrintPageEventHandler(PrintPage_ETIQ_PALLET_SAIDA);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Fills each entry's value.Text by looking up the entry's name in DataTable, skipping
        /// "Paper" and "filename". A missing key gives null, whose ToString throws, so the text
        /// becomes "---"; a null DataTable does the same for every entry. Every entry, "filename"
        /// included, must be a PrintField, since the cast comes before the name test.
        /// </summary>
        private void ListElements()
        {
            PrintField pfield;

            IDictionaryEnumerator ide = ConfigTable.GetEnumerator();

            while (ide.MoveNext())
            {
                pfield = ((PrintField)ide.Value);

                if (pfield.name != "Paper" && pfield.name != "filename")
                {
                    try
                    {
                        pfield.value.Text = DataTable[pfield.name].ToString();
                    }
                    catch (NullReferenceException)
                    {
                        //em caso de exceções, preencha com tracos
                        pfield.value.Text = "---";
                    }
                }
            }
        }

        private void PrintPage_ETIQ_PALLET_SAIDA (object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            PrintField pfield;
            Font myFont;
            SolidBrush myBrush = new SolidBrush(Color.Black);
            Pen myPen = new Pen(myBrush);

            // Values are refreshed from DataTable on every page, so changes made between pages
            // show up.
            this.ListElements();

            // Hashtable order is undefined, so overlapping fields may be drawn in any order.
            IDictionaryEnumerator ide = this.ConfigTable.GetEnumerator();

            while (ide.MoveNext())
            {
                pfield = ((PrintField)ide.Value);

                if (!pfield.name.Equals("filename"))
                {
                    if (pfield.name.Equals("Paper"))
                    {//tamanho da pagina
                        // Millimetres times 3.937 gives hundredths of an inch; for example 100 mm
                        // becomes 394.
                        PrinterSettings.DefaultPageSettings.PaperSize =
                            new PaperSize("Custom Paper Size", Convert.ToInt32(pfield.width * 3.937), Convert.ToInt32(pfield.height * 3.937));
                        PrinterSettings.DefaultPageSettings.Margins =
                            new Margins(0, 0, 0, 0);
                    }
                    else
                    {
                        // MLeft and MTop are used as coordinates in the Graphics' page units, and
                        // the font size is in points.
                        if (pfield.label.Visible)//imprime caso verdadeiro
                        {
                            myFont = new Font("Arial", (float)pfield.label.FSize);
                            e.Graphics.DrawString(pfield.label.Text, myFont, myBrush,
                                (float)pfield.label.MLeft, (float)pfield.label.MTop, new StringFormat());
                        }

                        if (pfield.value.Visible)
                        {

                            if (pfield.value.BarCode)
                            {

                                myFont = new Font("Arial", (float)pfield.value.FSize);

                                try
                                {
                                    // Pads to 13 characters with leading zeros, e.g. "4711"
                                    // becomes "0000000004711"; longer text is left as is.
                                    string barCodeString = pfield.value.Text.PadLeft(13, '0');

                                    System.Drawing.Image barCode = Code128Rendering.MakeBarcodeImage(
                                        barCodeString,
                                        1,
                                        true);


                                    e.Graphics.DrawImage(barCode,
                                        pfield.value.MLeft, pfield.value.MTop);

                                    // The readable text sits at a fixed offset of 58 right and 30
                                    // down from the bar code's origin, in a fixed 10-point font.
                                    e.Graphics.DrawString(barCodeString,
                                        new Font("Arial", 10), myBrush,
                                        (float)(58 + pfield.value.MLeft),
                                        (float)(30 + pfield.value.MTop),
                                        new StringFormat());
                                }
                                catch
                                {
                                    // Any failure while building or drawing the bar code falls
                                    // back to plain text at the field's position.
                                    e.Graphics.DrawString(pfield.value.Text, myFont, myBrush,
                                        (float)pfield.value.MLeft, (float)pfield.value.MTop, new StringFormat());
                                }
                            }
                            else
                            {
                                myFont = new Font("Arial", (float)pfield.value.FSize);
                                e.Graphics.DrawString(pfield.value.Text, myFont, myBrush,
                                    (float)pfield.value.MLeft, (float)pfield.value.MTop, new StringFormat());
                            }
                        }
                    }//else paper
                }//if != filename
            }

            myBrush.Dispose();
        }

        /// <summary>
        /// Applies the template's "Paper" size and zero margins to each page before it is drawn.
        /// </summary>
        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);

            // Without a "Paper" entry the page settings stay as the base left them.
            foreach (DictionaryEntry entry in this.ConfigTable)
            {
                PrintField pfield = (PrintField)entry.Value;

                if (pfield.name.Equals("Paper"))
                {
                    // Uses the same millimetre-to-hundredths-of-an-inch conversion as the Paper
                    // branch of the page handler.
                    e.PageSettings.PaperSize =
                        new PaperSize("Custom Paper Size", Convert.ToInt32(pfield.width * 3.937), Convert.ToInt32(pfield.height * 3.937));
                    e.PageSettings.Margins = new Margins(0, 0, 0, 0);
                }
            }
        }

        #endregion Methods
    }
}
