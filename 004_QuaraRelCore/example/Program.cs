/*
 * Each argument is split at its first ':' into a kind and a code, and the kind picks which reader
 * parses the code. Every argument gets its own try block, so a code that throws prints its error
 * and the remaining arguments are still read.
 */
using System;
using QuaraRel.Core.EAN.Etiqueta;
using QuaraRel.Core.EAN.Model;
using QuaraRel.Core.Etiqueta.Model;

namespace CodeReader
{
	/// <summary>
	/// Reads each code given, marked by its kind, through 004 and prints what it read, or the error it gave:
	/// CodeReader.exe gs1:CODE pack:CODE sorter:CODE pallet:CODE ...
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			foreach (string arg in args)
			{
				int mark = arg.IndexOf(':');
				string kind = mark < 0 ? "" : arg.Substring(0, mark);
				// With no ':' the mark is -1, so Substring(0) gives the whole argument and the
				// empty kind falls through to the hint line; "pack:12:3" gives kind "pack" and
				// code "12:3".
				string code = arg.Substring(mark + 1);
				try
				{
					if (kind == "gs1")
					{
						EAN128 ean = EAN128.Load(code);
						// IsValid and Load are called separately on the same code; a null from
						// Load prints as "not read".
						Console.WriteLine(arg + ": IsValid " + EAN128.IsValid(code) + (ean == null ? ", not read" :
							", EAN " + ean.EAN + ", Lote " + ean.Lote + ", Fabricacao " + ean.Fabricacao + ", Validade " + ean.Validade
							+ ", quantidade " + ean.quantidade + ", unidades " + ean.unidades));
					}
					else if (kind == "pack")
					{
						Pack pack = new Pack(code);
						Console.WriteLine(arg + ": Filial " + pack.Filial + ", Pedido " + pack.Pedido + ", CodPack " + pack.CodPack);
					}
					else if (kind == "sorter")
					{
						Sorter sorter = new Sorter(code);
						Console.WriteLine(arg + ": Filial " + sorter.Filial + ", Pedido " + sorter.Pedido + ", CodigoEAN " + sorter.CodigoEAN);
					}
					else if (kind == "pallet")
						Console.WriteLine(arg + ": Palete " + new Palete().GetPalete(code));
					else
						Console.WriteLine(arg + ": mark the code gs1:, pack:, sorter: or pallet:");
				}
				catch (Exception e)
				{
					Console.WriteLine(arg + ": " + e.GetType().Name + ": " + e.Message);
				}
			}
			return 0;
		}
	}
}
