/*
 * Exposes a static country value taken from Funcoes.Pais(0). The property computes it anew on each
 * read, and LoadCultureInfo stores one in a static field.
 */
using System;
using System.Web;
using System.Globalization;
using SOLRITRA.QuaraRel.wsQuaraRel.BLL;

namespace SOLRITRA.QuaraRel.wsQuaraRel
{
    public class Language
    {
        private static string _country = "";

        public static string Country
        {
            get
            {
                Funcoes funcoes = new Funcoes();
                return funcoes.Pais(0);
            }
        }

        public static void LoadCultureInfo()
        {
            string currCul = System.Globalization.CultureInfo.CurrentCulture.Name;
            // For a culture name such as "pt-BR", the split gives {"pt","BR"} and "BR" is kept. A
            // neutral name like "pt" has no second part and yields "".
            string[] values = currCul.Split("-".ToCharArray());
            _country = values.Length > 1 ? values[1] : "";
            Funcoes funcoes = new Funcoes();
            _country = funcoes.Pais(0);
        }
    }
}
