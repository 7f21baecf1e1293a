/*
 * Business-layer wrapper for packaging data: each method builds a new DAL.embalagem and forwards
 * its arguments in the same order, so no state is kept between calls. Only valida_ean returns
 * data; the save and check methods return nothing, so a DAL failure reaches the caller only as an
 * exception.
 */
using System.Data;

namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
    using wsQuaraRel = SOLRITRA.QuaraRel.wsQuaraRel;
    public class embalagem
    {
        public embalagem()
        {
        }

		#region Metodos Embalagem
        public DataSet valida_ean(decimal lote)
		{
            wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
            return objEmb.valida_ean(lote);   

		}

        /// <summary>
        /// Each of the three save methods takes all three type and quantity pairs but only one set
        /// of weight and dimensions, matching the suffix of its name: _for here, _tra in
        /// grava_Transf_emb and _vnd in grava_venda_emb.
        /// </summary>
        public void grava_Fornec_emb(string SystemUser, decimal codProd, decimal Dun14, string tipo_emb_for, string tipo_emb_tra, string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra, decimal qtd_emb_vnd, decimal peso_for, decimal altura_for, decimal largura_for, decimal comprimento_for)
		{
			
			wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
            objEmb.grava_Fornec_emb(SystemUser, codProd, Dun14, tipo_emb_for, tipo_emb_tra,  tipo_emb_vnd,  qtd_emb_for,  qtd_emb_tra,  qtd_emb_vnd, peso_for, altura_for,  largura_for,  comprimento_for);

        }

        public void grava_Transf_emb(string SystemUser, decimal codProd, decimal Dun14, string tipo_emb_for, string tipo_emb_tra, string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra, decimal qtd_emb_vnd, decimal peso_tra, decimal altura_tra, decimal largura_tra, decimal comprimento_tra)
        {
        
            wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
            objEmb.grava_Transf_emb(SystemUser, codProd, Dun14, tipo_emb_for, tipo_emb_tra, tipo_emb_vnd, qtd_emb_for,qtd_emb_tra,qtd_emb_vnd, peso_tra,  altura_tra, largura_tra, comprimento_tra);

		}

        /// <summary>
        /// Unlike the other two save methods, it takes no Dun14 argument, so codProd is its only
        /// item code.
        /// </summary>
        public void grava_venda_emb(string SystemUser, decimal codProd, string tipo_emb_for, string tipo_emb_tra, string tipo_emb_vnd, decimal qtd_emb_for, decimal qtd_emb_tra, decimal qtd_emb_vnd, decimal peso_vnd, decimal altura_vnd, decimal largura_vnd, decimal comprimento_vnd)
		{
            wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
			objEmb.grava_venda_emb(SystemUser,  codProd, tipo_emb_for, tipo_emb_tra, tipo_emb_vnd, qtd_emb_for, qtd_emb_tra,qtd_emb_vnd, peso_vnd, altura_vnd,  largura_vnd,  comprimento_vnd);
		}

        /// <summary>
        /// normatizacao is the only string among the pallet arguments; the counts and types are all
        /// decimals.
        /// </summary>
        public void grava_Pallet(string SystemUser, decimal Cod_prod, decimal qtd_base, decimal qtd_altura, decimal empil_max, decimal tipo_Pallet, decimal tipo_End, string normatizacao)
		{
            wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
            objEmb.grava_Pallet(SystemUser, Cod_prod, qtd_base, qtd_altura, empil_max, tipo_Pallet, tipo_End, normatizacao);

		}

        /// <summary>
        /// The DAL checks tipo together with dun14, and nothing comes back from the check.
        /// </summary>
        public void valida_tipo_emb(string tipo, decimal dun14)
        {
            wsQuaraRel.DAL.embalagem objEmb = new wsQuaraRel.DAL.embalagem();
            objEmb.valida_tipo_emb(tipo, dun14);

        }

		#endregion
    }
}
