/*
 * Scans the file top to bottom, remembering the last section header, and returns the trimmed value
 * of the first matching key in the wanted section.
 */
using System;
using System.IO;

namespace GetProfileString
{
    /// <summary>
    /// Leitura de arquivo INI: [secao] e chave=valor, sem diferenciar maiusculas.
    /// </summary>
    public static class Funcao
    {
        public static string Recupera(string pSecao, string pChave, string pArquivo)
        {
            string secao = null;
            foreach (string linha in File.ReadAllLines(pArquivo))
            {
                string texto = linha.Trim();
                if (texto.StartsWith("[") && texto.EndsWith("]"))
                    secao = texto.Substring(1, texto.Length - 2).Trim();
                else if (texto.Contains("=") && !texto.StartsWith(";")
                    && string.Equals(secao, pSecao, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(texto.Substring(0, texto.IndexOf('=')).Trim(), pChave, StringComparison.OrdinalIgnoreCase))
                    return texto.Substring(texto.IndexOf('=') + 1).Trim();
            }
            // "-1" is also returned when the key appears only under other sections.
            return "-1";
        }
    }
}
