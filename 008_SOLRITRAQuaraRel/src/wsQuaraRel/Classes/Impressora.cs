/*
 * Holds print layout settings in public fields that any caller can read or change; the constructor
 * starts every numeric field at zero and Replica at "N", so a new instance describes no layout
 * until filled.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.Classes
{
	public class Impressora
    {
        public int NumEtiquetasHorizontal;
        public int NumEtiquetasVertical;
        public decimal AlturaEtiqueta;
        public decimal LarguraEtiqueta;
        public decimal AlturaBarra;
        public decimal LarguraBarra;
        public int Orientacao;
        public string Replica;

        public Impressora()
        {
            this.NumEtiquetasHorizontal = 0;
            this.NumEtiquetasVertical = 0;
            this.AlturaEtiqueta = 0;
            this.LarguraEtiqueta = 0;
            this.AlturaBarra = 0;
            this.LarguraBarra = 0;
            this.Orientacao = 0;
            this.Replica = "N";
        }
	}
}
