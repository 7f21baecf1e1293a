using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SOLRITRAMobi.Print;

namespace LabelPrinter
{
	/// <summary>
	/// Lists the printers, saves the outgoing-pallet label's template to a file and reads it back, then prints
	/// one label with the values given (fields Loja, Pedido, Volumes, NroPallet; a missing one prints as ---):
	/// LabelPrinter.exe TEMPLATE.xml PRINTER [Field=value ...]
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			List<string> printers = Printer.ListPrinters();
			Console.WriteLine("printers: " + (printers == null ? "none" : string.Join(", ", printers)));

			Hashtable template = new Hashtable { { "filename", "PalletSaida" }, { "Paper", new PrintField { name = "Paper", width = 100, height = 60 } } };
			string[] names = { "Loja", "Pedido", "Volumes", "NroPallet" };
			for (int i = 0; i < names.Length; i++)
			{
				// The pallet number is drawn as a barcode, under its caption.
				bool barCode = names[i] == "NroPallet";
				PrintField field = new PrintField { name = names[i] };
				field.label = new SDados { Text = names[i] + ":", MLeft = 20, MTop = 20 + 30 * i, FSize = 10, Visible = true };
				field.value = new SDados { MLeft = barCode ? 20 : 120, MTop = barCode ? 175 : 20 + 30 * i, FSize = 10, Visible = true, BarCode = barCode };
				template.Add(names[i], field);
			}
			XmlLoader.SaveTicketFile_NEW(template, args[0]);
			Console.WriteLine("saved " + args[0] + ":");
			Console.WriteLine(File.ReadAllText(args[0]));

			Hashtable loaded = XmlLoader.ReadTicketFile_NEW(args[0]);
			foreach (PrintField field in loaded.Values)
				Console.WriteLine("read back " + field.name + ": " + (field.name == "Paper" ? field.width + " x " + field.height + " mm"
					: "label \"" + field.label.Text + "\" at " + field.label.MLeft + "," + field.label.MTop
					+ ", value at " + field.value.MLeft + "," + field.value.MTop + (field.value.BarCode ? " as a barcode" : "")));

			Hashtable values = new Hashtable();
			for (int i = 2; i < args.Length; i++)
				values[args[i].Substring(0, args[i].IndexOf('='))] = args[i].Substring(args[i].IndexOf('=') + 1);
			Document label = new Document(Document.TipoEtiqueta.ETIQ_PALLET_SAIDA);
			label.ConfigTable = loaded;
			label.DataTable = values;
			label.PrinterSettings.PrinterName = args[1];
			label.Print();
			foreach (PrintField field in loaded.Values)
				if (field.name != "Paper")
					Console.WriteLine("printed on " + args[1] + ": " + field.label.Text + " " + field.value.Text);
			return 0;
		}
	}
}
