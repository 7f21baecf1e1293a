/*
 * Looks up one EAN joined to its item, computes the current price for the given store in the
 * query, and returns it multiplied by the package quantity.
 */
#region

using System;
using System.Data;
using QuaraRel.Core.Utils;
using QuaraRel.DataBase;
using QuaraRel.Server.Log;

#endregion

namespace QuaraRel.Controller.Core
{    
    public class Produto
    {
        public Decimal RetornaPrecoVigente(String Ean, Decimal Loja)
        {
            String Classe = "Produto";
            String Metodo = "RetornaPrecoVigente";
            String Descricao = "RetornaPrecoVigente";
            
            Decimal Retorno;
            SQLBuilder _sqlb;
            
            Log.Write(Classe, Metodo, Descricao, "INICIO: Ean:" + Ean + "Loja:" + Loja + ";");
            _sqlb = new SQLBuilder();
            try
            {
                _sqlb.Field("EAN_EMB_VENDA", "EMB_VENDA");
                // Loja is cast to double and coded into the SQL text, not passed as a parameter.
                _sqlb.Field("F_CALCSTPR(1, git_cod_item, DATETO_SOLRITRA7(SYSDATE), " + SOLRITRAUtils.Code((double)Loja) + ")", "PRECO_VIGENTE");
                _sqlb.Table("AA3CITEM");
                _sqlb.Table("AA3CCEAN");
                _sqlb.Join("GIT_CODIGO_EAN13", "EAN_COD_EAN");
                _sqlb.Condition("EAN_COD_EAN", Ean);
                var ds = DBConnection.ExecuteQuery(_sqlb.ToString());
                // Uses only the first row; price 2.50 with package 6 gives 15.00. With no rows the
                // indexer throws, landing in the catch below.
                Retorno = (Convert.ToDecimal(ds.Tables[0].Rows[0]["PRECO_VIGENTE"]) * Convert.ToDecimal(ds.Tables[0].Rows[0]["EMB_VENDA"]));
                
                Log.Write("Produto", "RetornaPrecoVigente", "RetornaPrecoVigente", "FIM");
            }
            catch (Exception Exc)
            {
                // Callers get a plain Exception carrying only the message, without the original
                // type or stack trace.
                throw new Exception(Exc.Message);
            }
            return Retorno;
        }
    }
}
