/*
 * Splits a 20-character numeric code into Filial, Pedido and CodPack: characters 0–4, 5–11 and
 * 12–19 are each stripped of leading zeros and converted to int. A shorter code makes Substring
 * throw ArgumentOutOfRangeException, and characters past index 19 are ignored.
 */
using System;
using System.Collections.Generic;

namespace QuaraRel.Core.Etiqueta.Model
{
    public class Pack
    {
          private int _Filial;
         private int _Pedido;
         private int _codPack;

         public int Filial
         {
             set
             {
                 this._Filial = value;
             }
             get
             {
                 return this._Filial;
             }
         }
         public int Pedido
         {
             set
             {
                 this._Pedido = value;
             }
             get
             {
                 return this._Pedido;
             }
         }
         public int CodPack
         {
             set
             {
                 this._codPack = value;
             }
             get
             {
                 return this._codPack;
             }
         }




         /// <summary>
         /// Example: "00012" + "0004567" + "00000089" gives Filial 12, Pedido 4567 and CodPack 89.
         /// </summary>
         public Pack(string Codigo)
         {

             string strFilial;
             int index;

             strFilial = Codigo.Substring(0, 5);
             index = 0;
             while ((index < strFilial.Length) && (strFilial[index] == '0'))
             {
                 index++;
             }

             // A field of all zeros is stripped to an empty string, which Convert.ToInt32 rejects
             // with FormatException, as it does letters.
             this.Filial = System.Convert.ToInt32(strFilial.Remove(0, index));

             string strPedido = Codigo.Substring(5,7);
             int strIndex = 0;
             while ((strIndex < strPedido.Length) && (strPedido[strIndex] == '0'))
             {
                 strIndex++;
             }

             this.Pedido = System.Convert.ToInt32(strPedido.Remove(0, strIndex)); 

             // At most eight digits remain after stripping, which stays below Int32.MaxValue, so
             // this field cannot overflow.
             string strPack = Codigo.Substring(12, 8);

             int strInd = 0;
             while ((strInd < strPack.Length) && (strPack[strInd] == '0'))
             {
                 strInd++;
             }
             this.CodPack = System.Convert.ToInt32(strPack.Remove(0, strInd));

             
         }

    }
}
