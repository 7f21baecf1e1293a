/*
 * Business layer for receiving by lot: it creates, closes and queries lots and records items and
 * damage against them. Each method creates its own DAL lote and forwards its arguments unchanged,
 * so nothing is shared between calls. geraLote returns the new lot as a string, while the other
 * methods take the lot as decimal, so callers convert between the two. Any ordering, such as not
 * adding items to a closed lot, is not checked here.
 */
using System;
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Descrição resumida de lote
    /// </summary>
    public class lote
    {
        public lote()
        {
        }
        /// <summary>
        /// The new lot identifier comes back as a string; later calls here need it as decimal.
        /// </summary>
        public string  geraLote ()
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            return objLote.geraLote(); 
        }
         public void  fechaLote (decimal lote)
         {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            objLote.fechaLote(lote);        
         }       
        /// <summary>
        /// Returns a string array whose layout is set by the DAL, for a caller to check whether the
        /// lot is closed.
        /// </summary>
        public string[] lote_Fechado (decimal lote)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            return objLote.lote_Fechado(lote);
        }
        /// <summary>
        /// Links the lot to supplier cod_for and invoice fatura under the given user.
        /// </summary>
        public void  grava_Lote (decimal lote, 
                   decimal cod_for,
                   decimal fatura,
                   string SystemUser)
        {
           SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            objLote.grava_Lote(lote,cod_for,fatura,SystemUser);
        }
        public Object[] valida_Produto (decimal Cod_ean,
                        decimal lote,
                        decimal forn,
                        decimal Store)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            return objLote.valida_Produto(Cod_ean,lote,forn,Store);
        }
        /// <summary>
        /// validade is a DateTime here, whereas the inventory and conference services pass validity
        /// as numbers.
        /// </summary>
        public void grava_item (string usuario,
                        decimal lote,
                        decimal fornecedor,
                        decimal cod_produto,
                        decimal ean,
                        decimal custo,
                        decimal desconto,
                        decimal tip_produto,
                        decimal quantidade,
                        DateTime validade,
                        string descricao,
                        int qtde_embalagem)
		{
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            objLote.grava_item(usuario,
                                lote,
                                fornecedor,
                                cod_produto,
                                ean,
                                custo,
                                desconto,
                                tip_produto,
                                quantidade,
                                validade,
                                descricao,
                                qtde_embalagem);
		}
        /// <summary>
        /// No user is passed; the flag and Descr arguments are forwarded as given, and data_lote is
        /// a decimal rather than a DateTime.
        /// </summary>
        public void registraAvaria(decimal data_lote,
                                     decimal lote,
                                     decimal fornecedor,
                                     decimal cod_produto,
                                     decimal ean,
                                     decimal quantidade,
                                     decimal flag,
                                     string Descr)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote objLote =
                new SOLRITRA.QuaraRel.wsQuaraRel.DAL.lote();
            objLote.registraAvaria(data_lote,lote,fornecedor,cod_produto,ean,quantidade, flag,Descr);
        }
	}
}
