/*
 * Forwards each movement, pallet, activity and adjustment request straight to the data-access
 * Movimentacao class and hands back whatever it returns. Every method builds a fresh
 * DAL.Movimentacao, passes its arguments on without checks or conversion, and keeps no state, so
 * this layer imposes no call order. Exceptions from the data-access layer are not caught here and
 * reach the caller. Parameter order differs between methods, so callers must match each signature
 * rather than assume a shared pattern.
 */
using System.Web;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    public class Movimentacao
    {
        public Movimentacao()
        {
        }

        /// <summary>
        /// The user comes before Store here, while GravaMov and most write methods take Store
        /// first; the returned DataSet is passed on as-is, empty or not.
        /// </summary>
        public System.Data.DataSet MovPendente(string SystemUser, decimal Store, bool enderecamento)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.MovPendente(SystemUser, Store, enderecamento);
        }

        /// <summary>
        /// Takes the same first ten arguments as SalvaMovimentacao plus validade, pCodigoAgregacao
        /// and pDataFabricacao; the last two are strings and are forwarded without parsing.
        /// </summary>
        public void GravaMov(decimal Store, string SystemUser, decimal CodMov, decimal Pallet_Prod, string Origem, decimal DocaOrigem, string Destino, decimal DocaDestino, decimal Qtde, string Lote, decimal validade, string pCodigoAgregacao, string pDataFabricacao)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.GravaMov(Store, SystemUser, CodMov, Pallet_Prod, Origem, DocaOrigem, Destino, DocaDestino, Qtde, Lote, validade, pCodigoAgregacao, pDataFabricacao);
        }

        /// <summary>
        /// No argument is validated here; Produto_ou_Pallet, Tipo_Pallet and tipoMov reach the
        /// data-access call exactly as given.
        /// </summary>
        public System.Data.DataSet SelectMovimentos(string SystemUser, decimal Store, decimal Produto_ou_Pallet, bool Tipo_Pallet, decimal Atividade_Escolhida, bool enderecamento, string tipoMov)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.SelectMovimentos(SystemUser, Store, Produto_ou_Pallet, Tipo_Pallet, Atividade_Escolhida, enderecamento, tipoMov);
        }

        public void Corrige_Endereco(decimal Store, string SystemUser, decimal Produto, string Endereco, int Tipo, decimal Qtde,decimal Validade,decimal Patele)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.Corrige_Endereco(Store, SystemUser,Produto,Endereco,Tipo,Qtde,Validade,Patele);
        }

        /// <summary>
        /// Both release methods take the user first and then Store; DesalocaTarefa keys on
        /// Atividade_Escolhida, while DesalocaAtividade keys on CodMov.
        /// </summary>
        public void DesalocaTarefa(string SystemUser, decimal Store, decimal Atividade_Escolhida)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.DesalocaTarefa(SystemUser, Store, Atividade_Escolhida);
        }
        public void DesalocaAtividade(string SystemUser, decimal Store, decimal CodMov)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.DesalocaAtividade(SystemUser, Store, CodMov);
        }

        public System.Data.DataSet ListaMovimentacoes(string SystemUser, decimal Store, string tipoMovimentacao)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.ListaMovimentacoes(SystemUser, Store, tipoMovimentacao);
        }

        /// <summary>
        /// Unlike its neighbours, this lookup takes no Store, so the data-access call receives only
        /// the user, the activity code and the movement type.
        /// </summary>
        public System.Data.DataSet BuscaAtividade(string SystemUser, decimal codAtiv, string tipoMovimentacao)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.BuscaAtividade(SystemUser, codAtiv, tipoMovimentacao);
        }

        /// <summary>
        /// Shorter form of GravaMov without validade, pCodigoAgregacao and pDataFabricacao.
        /// </summary>
        public void SalvaMovimentacao(decimal Store, string SystemUser, decimal CodMov, decimal Pallet_Prod, string Origem, decimal DocaOrigem,
                                       string Destino, decimal DocaDestino, decimal Qtde, string Lote)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.SalvaMovimentacao(Store, SystemUser, CodMov, Pallet_Prod, Origem, DocaOrigem, Destino, DocaDestino, Qtde, Lote);
        }

        /// <summary>
        /// Receives no user argument, so nothing identifying the caller reaches the data layer from
        /// this call.
        /// </summary>
        public void GeraAtividadeRecolhePallet(decimal Store, decimal CodMov, string Origem)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.GeraAtividadeRecolhePallet(Store, CodMov, Origem);
        }

        public System.Data.DataSet Motivos_Ajuste()
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.Motivos_Ajuste();
        }

        public void GravaLog_Ajuste(decimal Store, string Transacao, decimal atividade, decimal CodProd, decimal qtdeIni, decimal qtdeAj, string SystemUser, decimal Motivo, string Observ,decimal Mapa)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.GravaLog_Ajuste(Store, Transacao, atividade, CodProd, qtdeIni, qtdeAj, SystemUser, Motivo, Observ, Mapa);
        }

        /// <summary>
        /// Takes int pallet and product codes where most methods here use decimal, so callers
        /// holding decimals must convert first and cannot pass values outside the int range.
        /// </summary>
        public System.Data.DataSet Quant_Pallet(int pallet, int produto)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.Quant_Pallet(pallet, produto);
        }

        /// <summary>
        /// The user comes last here, as Usuario, after the origin and destination pallet numbers,
        /// the product and the quantity.
        /// </summary>
        public void JuntaPallet(decimal Store, decimal Cliente, decimal Carga, decimal PaleteOri, decimal PaleteDest, decimal Prod, decimal Quant, string Usuario)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            l_movimentacao.JuntaPallet(Store, Cliente, Carga, PaleteOri, PaleteDest, Prod, Quant, Usuario);
        }

        public System.Data.DataSet Carga_Cliente(int pallet)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.Carga_Cliente(pallet);
        }

        /// <summary>
        /// Store is an int here, and the string array from the data layer is returned without any
        /// check of its length or contents.
        /// </summary>
        public string[] ParametrosPermissao(string SystemUser, int store)
        {
            DAL.Movimentacao l_movimentacao = new DAL.Movimentacao();
            return l_movimentacao.ParametrosPermissao(SystemUser, store);
        }
    }
}
