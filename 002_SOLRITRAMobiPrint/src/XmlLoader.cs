/*
 * Loads and saves label templates as XML, mapping between a "file" root element and a Hashtable of
 * PrintField entries keyed by element name. Reading walks the elements with XmlTextReader and
 * turns each element marked type="var" into an entry. Writing emits one such element per entry,
 * holding label and value children, or a single sized value child for "Paper". The table that is
 * read back can serve as Document.ConfigTable.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.Drawing.Printing;
using System.Text;

namespace SOLRITRAMobi.Print
{
    public static class XmlLoader
    {
        /// <summary>
        /// Always consumes at least one node, then stops on the next element start or at end of
        /// file. That element may be a child of the current one, such as a field's value, which the
        /// caller then passes over because it lacks type="var".
        /// </summary>
        private static void NextElement(XmlTextReader xr)
        {
            xr.Read();

            while (!xr.EOF)
            {
                if (xr.NodeType.Equals(XmlNodeType.Element))
                {
                    return;
                }
                xr.Read();
            }
        }

        public static Hashtable ReadTicketFile_NEW(string file)
        {
            Hashtable CfgTicket = new Hashtable();
            PrintField pfield;

            XmlTextReader xr = new XmlTextReader(file);

            xr.WhitespaceHandling = WhitespaceHandling.None;
            // With the resolver cleared, external DTDs and entities that the file references are
            // not fetched.
            xr.XmlResolver = null;

            // Positions the reader on the root; its label attribute is not read, so the returned
            // table has no "filename" entry.
            xr.ReadToFollowing("file");

            xr.Read();

            while (!( xr.EOF ))
            {
                // Elements without a type attribute give null here and are passed over.
                if (xr.GetAttribute("type") == "var")
                {
                    pfield = new PrintField(); 
                    pfield.name = xr.Name;

                    if (xr.Name.Equals("Paper"))
                    {
                        // print do tamanho do papel
                        xr.ReadToFollowing("value");
                        // The attributes must be integer text: Convert.ToInt32 gives 0 for a
                        // missing one and throws FormatException on "100.5".
                        pfield.width  = Convert.ToInt32(xr.GetAttribute("width"));
                        pfield.height = Convert.ToInt32(xr.GetAttribute("height"));
                        CfgTicket.Add(pfield.name, pfield);
                    }
                    else
                    {
                        // ReadToFollowing searches the rest of the document, so each field element
                        // needs its own label child followed by a value child, or the next field's
                        // would be read.
                        xr.ReadToFollowing("label");

                        // print da variavel
                        pfield.label.Text    = Convert.ToString(xr.GetAttribute("text"));
                        pfield.label.MLeft   = Convert.ToInt32 (xr.GetAttribute("mleft"));
                        pfield.label.MTop    = Convert.ToInt32 (xr.GetAttribute("mtop"));
                        // A missing fsize converts to 0, which FSize then reports as 10; a missing
                        // visible converts to false.
                        pfield.label.FSize   = Convert.ToInt32 (xr.GetAttribute("fsize"));
                        pfield.label.Visible = Convert.ToBoolean(xr.GetAttribute("visible"));

                        xr.ReadToFollowing("value");
                        // print do valor da variavel

                        pfield.value.Text    = Convert.ToString(xr.GetAttribute("text"));
                        pfield.value.MLeft   = Convert.ToInt32 (xr.GetAttribute("mleft"));
                        pfield.value.MTop    = Convert.ToInt32 (xr.GetAttribute("mtop"));
                        pfield.value.FSize   = Convert.ToInt32 (xr.GetAttribute("fsize"));
                        pfield.value.Visible = Convert.ToBoolean(xr.GetAttribute("visible"));
                        pfield.value.BarCode = Convert.ToBoolean(xr.GetAttribute("barcode"));

                        // Add throws ArgumentException if two field elements share a name.
                        CfgTicket.Add(pfield.name, pfield);
                    }
                }//result

                NextElement(xr);
            }

            xr.Close();

            return CfgTicket;
        }

        /// <summary>
        /// cfgTable must hold a "filename" entry. That entry is written as the root's label
        /// attribute and then removed from the caller's table, so the loop's PrintField cast never
        /// meets it.
        /// </summary>
        public static void SaveTicketFile_NEW(Hashtable cfgTable, string file)
        {
            XmlTextWriter xw = new XmlTextWriter(file, System.Text.Encoding.UTF8);
            xw.Formatting = System.Xml.Formatting.Indented;

            xw.Indentation = 3;
            
            xw.WriteStartDocument();

            xw.WriteStartElement("file");

            /* nome da etiqueta */
            xw.WriteAttributeString("label", cfgTable["filename"].ToString());
            
            /* removo o nome da etiqueta */
            cfgTable.Remove("filename");
            
            PrintField pfield;

            foreach (DictionaryEntry item in cfgTable)
            {
                pfield = ((PrintField)item.Value);

                xw.WriteStartElement(pfield.name);
                xw.WriteAttributeString("type", "var");
                
                if (item.Key.ToString().Equals("Paper"))
                {
                    xw.WriteStartElement("value");
                    xw.WriteAttributeString("height", pfield.height.ToString());
                    xw.WriteAttributeString("width" , pfield.width.ToString());
                    xw.WriteEndElement();
                }
                else
                {
                    xw.WriteStartElement("label");
                    xw.WriteAttributeString("text" , pfield.label.Text);
                    xw.WriteAttributeString("mtop" , pfield.label.MTop.ToString());
                    xw.WriteAttributeString("mleft", pfield.label.MLeft.ToString());
                    // FSize is read through its getter, so a stored 0 is saved as 10.
                    xw.WriteAttributeString("fsize", pfield.label.FSize.ToString());
                    xw.WriteAttributeString("visible", pfield.label.Visible.ToString());
                    xw.WriteEndElement();

                    // The value's text is not saved; at print time ListElements sets it from
                    // DataTable.
                    xw.WriteStartElement("value");
                    xw.WriteAttributeString("mtop", pfield.value.MTop.ToString());
                    xw.WriteAttributeString("mleft" , pfield.value.MLeft.ToString());
                    xw.WriteAttributeString("fsize" , pfield.value.FSize.ToString());
                    xw.WriteAttributeString("visible", pfield.value.Visible.ToString());
                    // Booleans are written as "True" or "False", which Convert.ToBoolean reads
                    // back.
                    xw.WriteAttributeString("barcode", pfield.value.BarCode.ToString());
                    xw.WriteEndElement();
                }

                xw.WriteEndElement();
            }

            xw.WriteEndElement();

            xw.WriteEndDocument();
            xw.Flush();
            xw.Close();
        }

    }
}
