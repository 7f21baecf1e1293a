/*
 * Passes requests from the service layer to DAL CadPicking. Every method creates a new DAL object,
 * forwards its arguments in the same order and returns the DAL result unchanged, with no state
 * kept on the class and no checks added here.
 */
using System;
using System.Data;
using System.Security.Cryptography;
//Classe de Dados SOLRITRA - Início
using SOLRITRA.QuaraRel.wsQuaraRel.DAL;
//Classe de Dados SOLRITRA - Final

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    /// <summary>
    /// Summary description for CadPicking.
    /// </summary>
    public class CadPicking
    {
        public CadPicking()
        {
        }

        /// <summary>
        /// No validation or conversion happens here, so any rule on Store, endereco or prod is
        /// enforced by the DAL.
        /// </summary>
        public DataSet Valida_Cadastro(decimal Store, string endereco, decimal prod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking objCad = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking();
            return objCad.Valida_Cadastro(Store, endereco, prod);
        }

        /// <summary>
        /// Nine arguments, five decimals and four strings, are forwarded by position, so their
        /// order must match the DAL signature exactly or same-typed values would be silently
        /// swapped.
        /// </summary>
        public void GravaEndPicking(decimal Store, string SystemUser, decimal Prod, string EnderecoAnt, string EnderecoAtual, decimal Reposicao, decimal CapMax, decimal CapPdr, string Aleatorio)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking objCad = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking();
            objCad.GravaEndPicking(Store, SystemUser, Prod, EnderecoAnt, EnderecoAtual, Reposicao, CapMax, CapPdr, Aleatorio);
        }
        public String Info_EnderecoAnterior(decimal Store, decimal Prod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking objCad = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking();
            return objCad.Info_EnderecoAnterior(Store, Prod);
        }

        public DataSet Info_Endereco(decimal Store, string EnderecoAtual)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking objCad = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking();
            return objCad.Info_Endereco(Store, EnderecoAtual);
        }

        /// <summary>
        /// The DAL's Int32 is returned as is; this layer adds no range check.
        /// </summary>
        public Int32 Calcula_Ocupacao(decimal Store, string SystemUser, string endereco, decimal prod)
        {
            SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking objCad = new SOLRITRA.QuaraRel.wsQuaraRel.DAL.CadPicking();
            return objCad.Calcula_Ocupacao(Store, SystemUser, endereco, prod);
        }
    }
}
