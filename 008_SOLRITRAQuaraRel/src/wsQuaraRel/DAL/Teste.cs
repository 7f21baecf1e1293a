/*
 * Prints a fixed text file through System.Drawing.Printing. pd_PrintPage_2 opens the file into the
 * streamToPrint field and sets printFont, then starts a PrintDocument whose handler pd_PrintPage
 * draws lines from that same reader. The reader therefore has to stay open until Print returns,
 * and the finally block closes it after that.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;

using SOLRITRA.UTIL; // Utilitárias SOLRITRA



namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
	public class Teste
	{
		private System.ComponentModel.Container components = null;
		private Font printFont;
		private System.IO.StreamReader streamToPrint;
		
		public Teste()
		{

		}
		public void pd_PrintPage_2(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		{


		
					try
					{
						components = new System.ComponentModel.Container();

						// Abrindo o "Arquivo Texto"
						streamToPrint = new System.IO.StreamReader ("C:\\PDT\\Documento.rtf");

						try
						{
							// Definindo fonte padrão para impressão
							printFont = new Font("Arial", 10);

							// Definindo evento para grava no papel o texto
							PrintDocument pd = new PrintDocument();
							pd.PrintPage += new PrintPageEventHandler (this.pd_PrintPage);
							pd.Print();
						}
						finally
						{
							streamToPrint.Close();
						}
					}
					catch(Exception Ex)
					{
						throw new Exception(Ex.Message);
					}

				}
				private void pd_PrintPage(object sender, PrintPageEventArgs ev)
				{
					float linesPerPage = 0;
					float yPos = 0;
					int count = 0;
					float leftMargin = ev.MarginBounds.Left;
					float topMargin = ev.MarginBounds.Top;
					string line=null;

					// Gives how many lines fit in the margin height. For example, a margin 1000
					// units tall and a font 16 units high give 62.5, so the loop draws 63 lines
					// (count 0 to 62).
					linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

					while(count < linesPerPage && ((line = streamToPrint.ReadLine()) != null))
					{
						yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));
						ev.Graphics.DrawString(line, printFont, Brushes.Black, leftMargin, yPos, new StringFormat());
						count++;
					}

					// A null line means the reader reached end of file. Otherwise the page filled
					// first, and the handler runs again for the next page from the reader's
					// current position.
					ev.HasMorePages = line != null;
				}


			}
		}
