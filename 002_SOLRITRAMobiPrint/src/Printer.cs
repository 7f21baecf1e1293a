/*
 * Lists the names of the installed printers, returning null rather than an empty list when none
 * are installed.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace SOLRITRAMobi.Print
{
    public class Printer
    {
        /// <summary>
        /// Names come in the order PrinterSettings.InstalledPrinters enumerates them.
        /// </summary>
        public static List<string> ListPrinters()
        {
            List<string> iprinterslist = null;

            foreach (String printerName in PrinterSettings.InstalledPrinters)
            {
                if (iprinterslist == null)
                {
                    iprinterslist = new List<string>();
                }
                iprinterslist.Add(printerName);
            }

            return iprinterslist;
        }
    }
}
