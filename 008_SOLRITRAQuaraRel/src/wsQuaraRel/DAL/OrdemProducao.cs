/*
 * Reads and updates production-order picking, delivery and production-count data in an Oracle
 * database through OLE DB. The read methods build SQL text by joining fixed fragments with the
 * numeric arguments and log that text. Each runs it through common.ExecuteDataSet, logs the row
 * count of the first table and returns the DataSet. The write methods call procedures of the
 * PC_SOLRITRA_RF_ORDE package on a connection they open themselves, then turn a non-empty v_erro
 * output into an exception. No state is shared between calls, and every failure is logged with the
 * time of day and a CAD_ORDE label before it is rethrown to the caller.
 */
namespace SOLRITRA.QuaraRel.wsQuaraRel.DAL
{
    #region using
    using System;
    using System.Data;
    using System.Data.OleDb;
    #endregion using -----------

    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls in any order; each method
    /// gets its own DataSet or connection.
    /// </summary>
    public class OrdemProducao
    {
        #region constructor & destructor
        /// <summary>
        /// Nothing to set up, because every method works only from its arguments and the common
        /// helpers.
        /// </summary>
        public OrdemProducao()
        {
        }
        #endregion

        /// <summary>
        /// Lists section rows from AA3CNVCC as department, section and description, optionally
        /// narrowed to one section number and a description prefix. Unlike the other queries it
        /// treats an empty result as an error, so a caller always receives at least one row or an
        /// exception. The store argument does not reach the SQL.
        /// </summary>
        public DataSet Secao(decimal store ,decimal NumSecao, string descricao)
        {
            // Declared outside the try so the catch block can reuse the same variable to build its
            // error entry.
            string MsgErro = "";


            try
            {
                string StrSQl = "";
                StrSQl = "";
                StrSQl = StrSQl + " SELECT ncc_departamento, ncc_secao, ncc_descricao ";
	            StrSQl = StrSQl + " FROM AA3CNVCC  ";
		        // Only rows whose group, category and subgroup are all zero are returned, so each
		        // row comes from that one level of the AA3CNVCC hierarchy. The same three
		        // conditions recur in the other section queries below.
		        StrSQl = StrSQl + " WHERE NCC_GRUPO    = 0 ";
		        StrSQl = StrSQl + " AND   NCC_CATEGORIA= 0 ";
		        StrSQl = StrSQl + " AND   NCC_SUBGRUPO = 0 ";

                // Zero or a negative number means any section. A positive value goes into the SQL
                // as its decimal text, for example 12 gives "ncc_secao = 12".
                if (NumSecao > 0) { StrSQl = StrSQl     + " AND   ncc_secao = " + NumSecao.ToString(); }
                // A null description also passes the != "" test and becomes an empty prefix, so it
                // yields like '%'. Single quotes are doubled to keep the literal intact, so D'AGUA
                // becomes like 'D''AGUA%'.
                if (descricao != "") { StrSQl = StrSQl  + " AND   ncc_descricao like '" + (descricao ?? "").Replace("'", "''") + "%' "; }


                DataSet ds = new DataSet();
                // Each log entry starts with the current time of day, then the method label, then
                // the SQL or the result. The same pattern is repeated in every method.
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Secao: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                // The result is read through Tables[0] below, so the helper is expected to return
                // a DataSet with at least one table.
                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Secao retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);

                // With a positive section number an empty result means the number does not exist.
                // Without one it means no section rows exist at all. Either exception is caught
                // just below, logged and rethrown.
                if (ds.Tables[0].Rows.Count == 0 && NumSecao > 0) { throw new Exception("Número inválido de Seção"); }
                else if (ds.Tables[0].Rows.Count == 0 && NumSecao <= 0) { throw new Exception("Registros de seções não encontrado"); }
                
                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Secao erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                // The caller receives the same exception object that was caught, after it has been
                // logged.
                throw ex;
            }
        }//fim Secao
        

        /// <summary>
        /// Returns one row per AA2ASPRO document that has AG1COLEX lines in the given store with
        /// status AA or AO. Each row carries the number of distinct collected products, aliased as
        /// Romaneio and Componentes.
        /// </summary>
        public DataSet ConsultaDocumentos(decimal store)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                // COUNT(distinct ...) counts each product once per document even when it appears
                // on several collection lines.
                StrSQl = StrSQl + " SELECT aspro_documento as Romaneio, COUNT(distinct(cole_produto)) as Componentes ";
                StrSQl = StrSQl + " FROM AG1COLEX, aa2aspro ";
                StrSQl = StrSQl + " WHERE cole_deposito  =  "+store.ToString();
                StrSQl = StrSQl + " and cole_documento = aspro_documento ";
                // A null separation status is treated as 'AA', so lines that never got a status
                // are included as well.
                StrSQl = StrSQl +" and   nvl(cole_sta_sep,'AA') IN ('AA','AO') ";
                StrSQl = StrSQl +" and aspro_documento <> 0 ";
                // The AA2ASPRO associated code is the product code with its last decimal digit
                // removed; for cole_produto 12345 it must equal 1234.
                StrSQl = StrSQl +" and aspro_cod_ASSOCIADO = trunc(cole_produto/10) ";
                StrSQl = StrSQl + " GROUP BY aspro_documento ";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);

                
                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaDocumentos


        /// <summary>
        /// Lists the distinct sections, with descriptions, of the items collected under one
        /// document in one store. The document is matched through AG1COLEX and the section names
        /// through AA3CNVCC.
        /// </summary>
        public DataSet ConsultaSecao(decimal store, decimal CodOP)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                StrSQl = StrSQl + " select distinct git_secao, ncc_descricao ";
                StrSQl = StrSQl + " from aa3citem, AA3CNVCC ";
                // The subquery turns each collected product code into an item code by dropping its
                // last digit, so 12345 looks up git_cod_item 1234.
                StrSQl = StrSQl + " where git_cod_item  in (";
                StrSQl = StrSQl + " select trunc(cole_produto/10) ";
                StrSQl = StrSQl + " from AG1COLEX ";
                StrSQl = StrSQl + " where cole_documento = "+CodOP.ToString();
                StrSQl = StrSQl + "  and cole_deposito = "+store.ToString()+") ";
                StrSQl = StrSQl + " and ncc_secao = git_secao ";
                StrSQl = StrSQl + " and   NCC_GRUPO    = 0 ";
                StrSQl = StrSQl + " AND   NCC_CATEGORIA= 0 ";
                StrSQl = StrSQl + " AND   NCC_SUBGRUPO = 0 ";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);


                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaSecao


        /// <summary>
        /// Returns the collection lines of a document for one store, with item description, summed
        /// stock, separation status and an A/C flag. The result can be narrowed by product, section
        /// and separation status. It first resolves the document's romaneio numbers, then runs the
        /// main query and applies limits on the number of rows returned.
        /// </summary>
        public DataSet ConsultaProdutos(decimal store,decimal Prod, decimal CodOP, string Separados,string N_Separados,decimal Secao)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                string StrSQl2 = "";
                string StrSQlDoc = "";

                // This first query runs without logging, and any failure in it is still caught and
                // logged by the outer catch.
                StrSQlDoc = "select distinct(aspro_num_rom) as DOCUMENTO from aa2aspro where aspro_documento = "+CodOP.ToString();

                DataSet dsDoc = new DataSet();
                dsDoc = common.ExecuteDataSet(StrSQlDoc);
                // The romaneio numbers are joined with commas for the IN list below; rows 501 and
                // 502 give "501,502".
                foreach (DataRow row in dsDoc.Tables[0].Rows)
                {
                    if (StrSQl2 != "")
                    { StrSQl2 = StrSQl2 + ","; }
                    StrSQl2 = StrSQl2 + row["DOCUMENTO"].ToString();
                }
                

                StrSQl = "";
                // NVL makes a missing separated quantity read as 0 and a missing status read as
                // 'AA' in the output, matching the status filters further down.
                StrSQl = StrSQl + " SELECT COLE_PRODUTO, COLE_CLIENTE, COLE_DOCUMENTO, NVL(COLE_QTD_UN_SEP,0) AS COLE_QTD_UN_SEP, ";
                StrSQl = StrSQl + "  COLE_QTD_UN, GIT_DESCRICAO, SUM(NVL(GET_ESTOQUE,0)) GET_ESTOQUE,  NVL(COLE_STA_SEP,'AA') AS COLE_STA_SEP, ";
                // The flag is 'C' when the AA2ASPRO component code is null or zero and 'A'
                // otherwise.
                StrSQl = StrSQl + "  GIT_SECAO, DECODE(NVL(aspro_cod_componente,0),0, 'C','A') AS  Associado ";
                StrSQl = StrSQl + " FROM AG1COLEX , AA2ASPRO,AA3CITEM, AA2CESTQ ";
                StrSQl = StrSQl + " WHERE COLE_DEPOSITO          = " + store.ToString();
                // The store number is used both as the deposit and as the client of the collection
                // line.
                StrSQl = StrSQl + " AND   COLE_CLIENTE           = " + store.ToString();
                StrSQl = StrSQl + " AND   ASPRO_NUM_ROM          in (" + StrSQl2 + ")";
                StrSQl = StrSQl + " AND   COLE_DATA              > 0 ";
                

                // A positive product is first looked up through Product.detProdutos, and its
                // COD_ITEM becomes the filter. If that lookup finds no row, no product condition
                // is added at all.
                if (Prod > 0)
                {
                    Product prdobj = new Product();
                    DataSet dsProd = prdobj.detProdutos(Prod, store);
                    if (dsProd.Tables[0].Rows.Count > 0)
                    { StrSQl = StrSQl + " AND   COLE_PRODUTO           = " + dsProd.Tables[0].Rows[0]["COD_ITEM"].ToString(); }
                }
                else
                { StrSQl = StrSQl + " AND   COLE_PRODUTO           > 0 "; }

                // The two flags pick the status set: N_Separados S with Separados S gives AO and
                // AA, S with N gives AA, N with N gives FC, and N with S gives AO. Any other
                // combination of values adds no status condition.
                if (N_Separados == "S" && Separados == "S")
                { StrSQl = StrSQl + " AND   NVL(COLE_STA_SEP,'AA') IN ('AO', 'AA') "; }
                if (N_Separados == "S" && Separados == "N")
                { StrSQl = StrSQl + " AND   NVL(COLE_STA_SEP,'AA') IN ('AA') "; }
                if (N_Separados == "N" && Separados == "N")
                { StrSQl = StrSQl + " AND   NVL(COLE_STA_SEP,'AA') IN ('FC') "; }
                if (N_Separados == "N" && Separados == "S")
                { StrSQl = StrSQl + " AND   NVL(COLE_STA_SEP,'AA') IN ('AO') "; }
               
                // The (+) markers use Oracle's older outer-join notation, placing AA2ASPRO on the
                // optional side of the join on document and associated code.
                StrSQl = StrSQl + " AND   ASPRO_DOCUMENTO     (+)= COLE_DOCUMENTO ";
                StrSQl = StrSQl + " AND   ASPRO_COD_ASSOCIADO (+)= TRUNC(COLE_PRODUTO/10) ";
                // The product code is split into item code and check digit; 12345 must match
                // git_cod_item 1234 with git_digito 5.
                StrSQl = StrSQl + " AND   GIT_COD_ITEM           = TRUNC(COLE_PRODUTO/10) ";
                StrSQl = StrSQl + " AND   GIT_DIGITO             = MOD(COLE_PRODUTO,10) ";
               
                // A zero or negative section leaves the section unrestricted.
                if (Secao > 0)
                { StrSQl = StrSQl + " AND   GIT_SECAO              = " + Secao.ToString(); }
                // Stock is read from AA2CESTQ for the same product at the deposit, and SUM adds
                // all matching stock rows into GET_ESTOQUE for each grouped line.
                StrSQl = StrSQl + " AND   GET_COD_PRODUTO        = COLE_PRODUTO ";
                StrSQl = StrSQl + " AND   GET_COD_LOCAL          = COLE_DEPOSITO ";

                // Every non-aggregated column of the select list must appear here; adding a
                // selected column requires adding it to this list as well.
                StrSQl = StrSQl + " GROUP BY COLE_CLIENTE, COLE_DOCUMENTO, COLE_PRODUTO, COLE_QTD_UN_SEP, COLE_QTD_UN, GIT_DESCRICAO, COLE_STA_SEP, GIT_SECAO, aspro_cod_componente ";
                StrSQl = StrSQl + " ORDER BY COLE_PRODUTO ";
                
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);

                // An empty result is an error only when a specific product was requested.
                // Otherwise the empty DataSet is returned normally.
                if (ds.Tables[0].Rows.Count == 0 && Prod > 0) { throw new Exception("Produto não encontrado no documento " + CodOP.ToString()); }
                else if(ds.Tables[0].Rows.Count == 0 && Prod <= 0){ return ds; }

                // More than 100 rows is rejected with a message asking the user to try again, so a
                // caller never receives more than 100 lines.
                if (ds.Tables[0].Rows.Count > 100) { throw new Exception("Consulta retornou muitos registros. Favor tentar novamente"); }

                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaProdutos
        

        /// <summary>
        /// Sends one product quantity for a request to PROC_GRAVA_ORD_PRODUC and raises any error
        /// text the procedure reports. The acao argument is not passed to the procedure.
        /// </summary>
        public void Grava_Requisicao(decimal store,string SystemUser, decimal num_req, string acao, decimal codprod, decimal qtde)
        {
            string MsgErro = "";

            try
            {
                // A new connection is created for each call and closed in the finally block below,
                // so calls do not share connections.
                System.Data.OleDb.OleDbCommand cmd = new OleDbCommand();
                OleDbConnection conSql = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conSql;
                cmd.CommandType = CommandType.StoredProcedure;

                // OLE DB binds procedure parameters by position, so this order, with v_erro added
                // last, must match the procedure's parameter order.
                cmd.Parameters.Add("p_filial", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", System.Data.OleDb.OleDbType.VarChar);
                cmd.Parameters.Add("p_numreq", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_cod_prod", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_qtde", System.Data.OleDb.OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = store;
                cmd.Parameters["p_usuario"].Value = SystemUser;
                cmd.Parameters["p_numreq"].Value = num_req;
                cmd.Parameters["p_cod_prod"].Value = codprod;
                // The quantity is sent as text in the current culture's format, with any '.'
                // replaced by that culture's decimal separator. The procedure therefore receives a
                // string even though the parameter is declared Numeric.
                string s_qtde = qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                cmd.Parameters["p_qtde"].Value = s_qtde;
                

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Grava_OP: ";
                MsgErro = MsgErro + store.ToString() + ", ";
                MsgErro = MsgErro + SystemUser.ToString() + ", ";
                MsgErro = MsgErro + num_req.ToString() + ", ";
                MsgErro = MsgErro + codprod.ToString() + ", ";
                MsgErro = MsgErro + s_qtde;
                common.Log(MsgErro);

                

                // Output parameter of up to 256 characters through which the procedure returns its
                // error message.
                OleDbParameter param_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 256,
                    ParameterDirection.Output, false, Convert.ToByte(0), Convert.ToByte(0), "v_erro",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_erro);

                // The procedure is named through its package, so it is run as a stored procedure
                // call and not as SQL text.
                cmd.CommandText = "PC_SOLRITRA_RF_ORDE.PROC_GRAVA_ORD_PRODUC";
                try
                {
                    // Opening inside the try means that a failed open still disposes the command
                    // and closes the connection.
                    conSql.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    // The connection is closed whether or not Open or ExecuteNonQuery succeeds.
                    cmd.Dispose();
                    conSql.Close();
                }



                // A null output reads as an empty string here, so both null and blank text count
                // as success.
                if (!param_erro.Value.ToString().Trim().Equals(""))
                {
                    MsgErro = DateTime.Now.TimeOfDay.ToString();
                    MsgErro = MsgErro + " - CAD_ORDE/Grava_Requisicao erro: ";
                    MsgErro = MsgErro + param_erro.Value.ToString();
                    common.Log(MsgErro);
                    // This exception is caught by the outer catch, so the procedure's message is
                    // logged twice: once here and once with the general error label.
                    throw new Exception(param_erro.Value.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Grava_Requisicao erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }// fim Grava_Requisicao


        /// <summary>
        /// Asks PROC_FECHAR_COLETA to close the collection for a request and raises any error text
        /// the procedure reports.
        /// </summary>
        public void Fechar_Requisicao(decimal store, string SystemUser, decimal num_req)
        {
            string MsgErro = "";

            try
            {
                System.Data.OleDb.OleDbCommand cmd = new OleDbCommand();
                OleDbConnection conSql = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conSql;
                cmd.CommandType = CommandType.StoredProcedure;

                // The parameters are bound in this order by position, with v_erro appended after
                // them.
                cmd.Parameters.Add("p_filial", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", System.Data.OleDb.OleDbType.VarChar);
                cmd.Parameters.Add("p_numreq", System.Data.OleDb.OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = store;
                cmd.Parameters["p_usuario"].Value = SystemUser;
                cmd.Parameters["p_numreq"].Value = num_req;


                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Fechar_Requisicao: ";
                // The log shows common.GetCode(store), while the procedure receives the store
                // value unchanged.
                MsgErro = MsgErro + common.GetCode(store).ToString() + ", ";
                MsgErro = MsgErro + SystemUser.ToString() + ", ";
                MsgErro = MsgErro + num_req.ToString();

                common.Log(MsgErro);



                OleDbParameter param_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 256,
                    ParameterDirection.Output, false, Convert.ToByte(0), Convert.ToByte(0), "v_erro",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_erro);

                // Closes the collection through the package procedure. Any business rule it checks
                // comes back through v_erro.
                cmd.CommandText = "PC_SOLRITRA_RF_ORDE.PROC_FECHAR_COLETA";
                try
                {
                    conSql.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                    conSql.Close();
                }



                // As in Grava_Requisicao, a null or blank v_erro means success, and any other text
                // becomes the exception message.
                if (!param_erro.Value.ToString().Trim().Equals(""))
                {
                    MsgErro = DateTime.Now.TimeOfDay.ToString();
                    MsgErro = MsgErro + " - CAD_ORDE/Fechar_Requisicao erro retorno: ";
                    MsgErro = MsgErro + param_erro.Value.ToString();
                    common.Log(MsgErro);
                    throw new Exception(param_erro.Value.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Fechar_Requisicao erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }// fim Fechar_Requisicao

        /// <summary>
        /// Counts the AG1COLEX lines of a document in a store that have status AO and a separated
        /// quantity of zero, returning the count as an int.
        /// </summary>
        public int Valida_FechaColeta(decimal store, decimal CodOP)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                // count(*) without GROUP BY always yields exactly one row, so Rows[0] below exists
                // even when nothing matches and the result is 0.
                StrSQl = StrSQl + " select  count(*) as nColetados ";
                StrSQl = StrSQl + " from     AG1COLEX";
                StrSQl = StrSQl + " where    cole_documento = "+CodOP.ToString();
                StrSQl = StrSQl + " and      cole_deposito  = " + store.ToString();
                // There is no NVL here, so lines with a null status are not counted.
                StrSQl = StrSQl + " and      cole_sta_sep   = 'AO' ";
                StrSQl = StrSQl + " and      cole_qtd_un_sep = 0 ";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/FecharColeta: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/FecharColeta retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();

                // The row-count message built just above is not written to the log before this
                // return.
                return Convert.ToInt32(ds.Tables[0].Rows[0]["nColetados"]);
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/FecharColeta erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim Valida_FechaColeta

        /// <summary>
        /// Lists the documents of a store that have separated lines with status FC, are marked for
        /// collection and are not yet delivered. A Componentes count is then added to each document
        /// with one extra query per row.
        /// </summary>
        public DataSet ConsultaDocumentos_Entrega(decimal store)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                StrSQl = StrSQl + " SELECT cole_documento  as Romaneio ";
                StrSQl = StrSQl + " FROM AG1COLEX, aa2aspro ";
                StrSQl = StrSQl + " WHERE cole_deposito  = " + store.ToString();
                // Only lines with status FC and a positive separated quantity qualify, so the
                // documents returned always have something separated to deliver.
                StrSQl = StrSQl + " and   cole_sta_sep IN ('FC') ";
                StrSQl = StrSQl + " and   cole_qtd_un_sep > 0 ";
                StrSQl = StrSQl + " and   aspro_entregue <> 'S' ";
                StrSQl = StrSQl + " and   aspro_coleta   = 'S'  ";
                StrSQl = StrSQl + " and   aspro_documento = cole_documento ";
                // Grouping by document yields one row per document however many lines it has; the
                // order by then sorts on the Romaneio alias.
                StrSQl = StrSQl + " GROUP BY cole_documento ";

                StrSQl = StrSQl + " order by Romaneio ";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos_Entrega 1: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos_Entrega 1 retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                if (ds.Tables[0].Rows.Count > 0)
                {
 
                    // The Componentes column is added only when at least one document was found,
                    // so an empty result has only the Romaneio column.
                    ds.Tables[0].Columns.Add("Componentes", typeof(int));
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[0].Rows[i];
                        // The count starts at 0, so a row keeps 0 if the per-document query below
                        // returns 0.
                        row["Componentes"] = 0;

                        StrSQl = " select count(*) as qtde from (";
                        // The counted product is the associated code when it is non-zero,
                        // otherwise the component code, and distinct counts each such code once
                        // per document.
                        StrSQl = StrSQl + " SELECT distinct(decode(aspro_cod_associado,0,ASPRO_COD_COMPONENTE,aspro_cod_associado))  as prod ";
                        StrSQl = StrSQl + " FROM aa2aspro ";
                        StrSQl = StrSQl + " WHERE aspro_documento = " + ds.Tables[0].Rows[i]["Romaneio"].ToString();
                        // Only the products not yet delivered are counted, as the outer query lists them.
                        StrSQl = StrSQl + " and    aspro_entregue  <> 'S' ";
                        StrSQl = StrSQl + " and    aspro_coleta\t= 'S' ";
                        // A row counts when its component was collected with status FC and a
                        // positive separated quantity in this store.
                        StrSQl = StrSQl + " and    (aspro_cod_componente IN (";
                        StrSQl = StrSQl + "      SELECT TRUNC(cole_produto/10) FROM AG1COLEX ";
                        StrSQl = StrSQl + "      WHERE  cole_documento = " + ds.Tables[0].Rows[i]["Romaneio"].ToString();
                        StrSQl = StrSQl + "      AND    cole_cliente    =  " + store.ToString();
                        StrSQl = StrSQl + "      AND    cole_sta_sep = 'FC' ";
                        StrSQl = StrSQl + "      and    cole_qtd_un_sep > 0)  ";
                        // A row also counts when its associated code was collected with status FC,
                        // whatever the separated quantity.
                        StrSQl = StrSQl + " OR aspro_cod_associado IN (";
                        StrSQl = StrSQl + "      SELECT TRUNC(cole_produto/10) FROM AG1COLEX ";
                        StrSQl = StrSQl + "      WHERE  cole_documento = " + ds.Tables[0].Rows[i]["Romaneio"].ToString();
                        StrSQl = StrSQl + "      AND    cole_cliente    =  " + store.ToString();
                        StrSQl = StrSQl + "      AND    cole_sta_sep = 'FC'))) ";

                        MsgErro = DateTime.Now.TimeOfDay.ToString();
                        MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos_Entrega 2: ";
                        MsgErro = MsgErro + StrSQl.ToString();

                        common.Log(MsgErro, true);

                        DataSet ds2 = new DataSet();
                        ds2 = common.ExecuteDataSet(StrSQl);

                        MsgErro = DateTime.Now.TimeOfDay.ToString();
                        MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos_Entrega 2 retorno: ";
                        MsgErro = MsgErro + ds2.Tables[0].Rows.Count.ToString();
                        common.Log(MsgErro);

                        // count(*) always returns one row, so Rows[0] holds the count for this
                        // document.
                        row["Componentes"] = Convert.ToInt32(ds2.Tables[0].Rows[0]["qtde"]);

                        }
                    }
                // Returns the documents with Componentes filled in, or the empty one-column result
                // when nothing was found.
                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaDocumentos erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaDocumentos_Entrega

        /// <summary>
        /// Lists the distinct sections, with descriptions, of a document's AA2ORPRO production
        /// entries that have FC collection lines for the store client.
        /// </summary>
        public DataSet ConsultaSecao_Entrega(decimal store, decimal CodOP)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                StrSQl = StrSQl + " select distinct orpro_secao, ncc_descricao ";
                // AA2ASPRO is matched to AA2ORPRO by romaneio number and production date, and to
                // AG1COLEX by document. The sections found in AA2ORPRO are then named through
                // AA3CNVCC.
                StrSQl = StrSQl + " from aa2aspro, aa2orpro, AA3CNVCC, AG1COLEX ";
                StrSQl = StrSQl + " where aspro_documento    = "+CodOP.ToString();
                StrSQl = StrSQl + " and   cole_cliente       = " + store.ToString();
                StrSQl = StrSQl + " and   orpro_num_romaneio = aspro_num_rom ";
                StrSQl = StrSQl + " and   orpro_data_prod    = aspro_data_prod ";
                StrSQl = StrSQl + " and   ncc_secao          = orpro_secao ";
                StrSQl = StrSQl + " and   cole_documento     = aspro_documento ";
                StrSQl = StrSQl + " and   cole_sta_sep       = 'FC' ";
                StrSQl = StrSQl + " and   NCC_GRUPO          = 0 ";
                StrSQl = StrSQl + " AND   NCC_CATEGORIA      = 0 ";
                StrSQl = StrSQl + " AND   NCC_SUBGRUPO       = 0 ";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_Entrega: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_Entrega retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);


                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_Entrega erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaSecao_Entrega

        /// <summary>
        /// Lists what a document has to deliver in one section: product code with check digit,
        /// summed quantity, description, A/C flag and delivery flag. The result is filtered by
        /// delivered and pending flags. The store argument does not reach the SQL.
        /// </summary>
        public DataSet ConsultaProdutos_Entrega(decimal store, decimal CodOP, decimal Secao, string Entregue, string Pendentes)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                // The code is the associated item when aspro_cod_associado is non-zero, otherwise
                // the component item, followed by the result of the database function dac applied
                // to that same code.
                StrSQl = StrSQl + " select decode(aspro_cod_associado,0,aspro_cod_componente || dac(aspro_cod_componente),aspro_cod_associado || dac(aspro_cod_associado)) as CodProduto, ";
                // The same choice applies to the quantity: the associated quantity is used when it
                // is non-zero, otherwise the component quantity, and these are summed over the
                // group.
                StrSQl = StrSQl + " sum(decode(aspro_qtde_associado,0,aspro_qtde_comp,aspro_qtde_associado)) as qtdeEntrega, ";
                StrSQl = StrSQl + " git_descricao, decode(aspro_cod_associado,0,'C','A') as Associado, aspro_entregue ";
                StrSQl = StrSQl + " from aa2aspro, aa3citem, aa2orpro ";
                // The item description is looked up for whichever code the decode selected, so
                // associated rows show the associated item's name.
                StrSQl = StrSQl + " Where git_cod_item      = decode(aspro_cod_associado,0,aspro_cod_componente,aspro_cod_associado) ";
                StrSQl = StrSQl + " and   aspro_data_prod   = orpro_data_prod ";
                StrSQl = StrSQl + " and   aspro_cod_receita = orpro_cod_receita ";
                StrSQl = StrSQl + " and   aspro_num_rom     = orpro_num_romaneio ";
                StrSQl = StrSQl + " and   aspro_coleta\t\t = 'S' ";
                StrSQl = StrSQl + " and   aspro_documento   = " + CodOP.ToString();
                StrSQl = StrSQl + " and   orpro_secao       = " + Secao.ToString();

                // S and S shows delivered and pending, S and N shows only delivered, and any other
                // pair shows everything whose flag is not S, including a null flag.
                if (Entregue == "S" && Pendentes == "S")
                { StrSQl = StrSQl + " and   aspro_entregue  in ('S','N') "; }
                else if(Entregue == "S" && Pendentes == "N")
                { StrSQl = StrSQl + " and   aspro_entregue  in ('S') "; }
                else
                { StrSQl = StrSQl + " and   aspro_entregue  <> 'S' "; }
                
                // The group by repeats the exact decode expressions of the select list because
                // Oracle requires grouped expressions to match.
                StrSQl = StrSQl + " group by decode(aspro_cod_associado,0,aspro_cod_componente || dac(aspro_cod_componente),aspro_cod_associado || dac(aspro_cod_associado)), ";
                StrSQl = StrSQl + " git_descricao, decode(aspro_cod_associado,0,'C','A'), aspro_entregue ";

               
                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_Entrega: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_Entrega retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count.ToString();
                common.Log(MsgErro);

                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_Entrega erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaProdutos_Entrega

        /// <summary>
        /// Records a delivery of one product in a section for a request through PROC_GRAVA_ENTREGA
        /// and raises any error text the procedure reports.
        /// </summary>
        public void Grava_Entrega(decimal store, string SystemUser, decimal num_req,decimal secao,  decimal codprod)
        {
            string MsgErro = "";

            try
            {
                System.Data.OleDb.OleDbCommand cmd = new OleDbCommand();
                OleDbConnection conSql = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conSql;
                cmd.CommandType = CommandType.StoredProcedure;

                // The parameters are bound by position in this order, with v_erro appended last.
                cmd.Parameters.Add("p_filial", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_usuario", System.Data.OleDb.OleDbType.VarChar);
                cmd.Parameters.Add("p_numreq", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_secao", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_cod_prod", System.Data.OleDb.OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = store;
                cmd.Parameters["p_usuario"].Value = SystemUser;
                cmd.Parameters["p_numreq"].Value = num_req;
                cmd.Parameters["p_secao"].Value = secao;
                cmd.Parameters["p_cod_prod"].Value = codprod;


                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Grava_Entrega: ";
                // The log uses common.GetCode for the store and the product, while the procedure
                // receives both values unchanged.
                MsgErro = MsgErro + common.GetCode(store).ToString() + ", ";
                MsgErro = MsgErro + SystemUser.ToString() + ", ";
                MsgErro = MsgErro + num_req.ToString() + ", ";
                MsgErro = MsgErro + secao.ToString() + ", ";
                MsgErro = MsgErro + common.GetCode(codprod).ToString();
                
                common.Log(MsgErro);



                OleDbParameter param_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 256,
                    ParameterDirection.Output, false, Convert.ToByte(0), Convert.ToByte(0), "v_erro",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_erro);

                // Runs the delivery procedure through its package name on a connection that is
                // closed in the finally block.
                cmd.CommandText = "PC_SOLRITRA_RF_ORDE.PROC_GRAVA_ENTREGA";
                try
                {
                    conSql.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                    conSql.Close();
                }



                // A null or blank v_erro means success. Any other text is logged and raised, then
                // logged again by the outer catch.
                if (!param_erro.Value.ToString().Trim().Equals(""))
                {
                    MsgErro = DateTime.Now.TimeOfDay.ToString();
                    MsgErro = MsgErro + " - CAD_ORDE/Grava_Requisicao erro: ";
                    MsgErro = MsgErro + param_erro.Value.ToString();
                    common.Log(MsgErro);
                    throw new Exception(param_erro.Value.ToString());
                }

                
            }
            catch (System.Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Grava_Requisicao erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }// fim Grava_Entrega

        /// <summary>
        /// Lists the distinct sections that have production entries for one store and one
        /// production date and are not yet marked S in orpro_atu.
        /// </summary>
        public DataSet ConsultaSecao_lpro(decimal Store, decimal DataProducao)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                StrSQl = StrSQl + " select  distinct orpro_secao, ncc_descricao ";
                StrSQl = StrSQl + " from    aa2orpro, aa3cnvcc, aa3citem ";
                StrSQl = StrSQl + " where   orpro_secao = ncc_secao ";
                // The store is matched against the first eight digits of rmsrsv_001 after it is
                // padded to nine. For store 12, "00000012" matches a column value of 123, because
                // lpad gives "000000123" and its first eight characters are "00000012".
                StrSQl = StrSQl + " and     substr(lpad(rmsrsv_001,9,'0'),1,8) = '" + Store.ToString().PadLeft(8,'0') + "' ";
                // The production date is compared as a number, so the caller must pass it in the
                // same numeric form the column stores.
                StrSQl = StrSQl + " and     orpro_data_prod = " + DataProducao.ToString();
                StrSQl = StrSQl + " and     NCC_GRUPO     = 0 ";
                StrSQl = StrSQl + " and     ncc_subgrupo  = 0 ";
                StrSQl = StrSQl + " and     ncc_categoria = 0";
                // Entries whose orpro_atu is S are left out.
                StrSQl = StrSQl + " and     orpro_atu     <> 'S' " + "\r\n";
                /* ----- End sql ------*/


                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_lpro: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_lpro retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count;
                common.Log(MsgErro);


                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaSecao_lpro erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaSecao_lpro

        /// <summary>
        /// Lists the production entries of a store, date and section that are not marked S in
        /// orpro_atu, with item data and collection flag, filtered by collected and not-collected
        /// flags.
        /// </summary>
        public DataSet ConsultaProdutos_lprod(decimal Store, decimal DataProducao, decimal Secao,string Coletados, string NColetados)
        {
            string MsgErro = "";

            try
            {
                /* ----- Begin sql ------*/
                string StrSQl = "";
                StrSQl = "";
                // The recipe code is returned with the item's check digit appended as text, so
                // recipe 1234 with git_digito 5 is returned as 12345.
                StrSQl = StrSQl + " select orpro_data_prod, orpro_num_romaneio, orpro_cod_receita || git_digito as orpro_cod_receita, git_descricao, orpro_secao, ncc_descricao, orpro_qtde_recesol as orpro_qtde_receita, orpro_rfcolprod, git_tpo_emb_venda, git_emb_venda " + "\r\n";
                StrSQl = StrSQl + " from aa2orpro, aa3citem, AA3CNVCC " + "\r\n";
                StrSQl = StrSQl + " where orpro_cod_receita = git_cod_item " + "\r\n";
                StrSQl = StrSQl + " and   ncc_secao         = git_secao " + "\r\n";
                StrSQl = StrSQl + " and   ncc_grupo         = 0 " + "\r\n";
                StrSQl = StrSQl + " and   ncc_subgrupo      = 0 " + "\r\n";
                StrSQl = StrSQl + " and   ncc_categoria     = 0 " + "\r\n";
                StrSQl = StrSQl + " and   orpro_data_prod   = " + DataProducao.ToString() + "\r\n";
                StrSQl = StrSQl + " and   orpro_secao       = " + Secao.ToString() + "\r\n";
                // The store is matched through the same eight-digit prefix of rmsrsv_001 as in
                // ConsultaSecao_lpro.
                StrSQl = StrSQl + " and   substr(lpad(rmsrsv_001,9,'0'),1,8) = '" + Store.ToString().PadLeft(8,'0') + "' ";
                StrSQl = StrSQl + " and   orpro_atu         <> 'S' " + "\r\n";

                // S and S shows both S and N entries, and S and N shows only S. Every other pair,
                // including N and S, shows only entries flagged N.
                if (Coletados == "S" && NColetados == "S")
                { StrSQl = StrSQl + " and   orpro_rfcolprod  in ('S','N') "; }
                else
                {
                    if (Coletados == "S" && NColetados == "N")
                    { StrSQl = StrSQl + " and   orpro_rfcolprod  in ('S') "; }
                    else
                    { StrSQl = StrSQl + " and   orpro_rfcolprod  in ('N') "; }
                }      

                /* ----- End sql ------*/



                DataSet ds = new DataSet();
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_lprod: ";
                MsgErro = MsgErro + StrSQl.ToString();

                common.Log(MsgErro, true);

                ds = common.ExecuteDataSet(StrSQl);

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_lprod retorno: ";
                MsgErro = MsgErro + ds.Tables[0].Rows.Count;
                common.Log(MsgErro);

                return ds;
            }
            catch (Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/ConsultaProdutos_lprod erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }//fim ConsultaProdutos_lprod


        /// <summary>
        /// Resets the production count of one product in a romaneio, section and date through
        /// PROC_ZERA_CONTAGEM and raises any error text the procedure reports.
        /// </summary>
        public void Zerar_Contagem_lpro(decimal store,decimal num_Romaneio,decimal secao, decimal data, decimal codprod)
        {
            string MsgErro = "";

            try
            {
                System.Data.OleDb.OleDbCommand cmd = new OleDbCommand();
                OleDbConnection conSql = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conSql;
                cmd.CommandType = CommandType.StoredProcedure;

                // The parameters are bound by position: store, romaneio, product, section and
                // date, with v_erro appended last.
                cmd.Parameters.Add("p_filial", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_numrom", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_cod_prod", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_secao", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_data", System.Data.OleDb.OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = store;
                cmd.Parameters["p_numrom"].Value = num_Romaneio;
                // Here the procedure receives common.GetCode(codprod) and not the raw product
                // value that Grava_Requisicao and Grava_Entrega send.
                cmd.Parameters["p_cod_prod"].Value = common.GetCode(codprod);
                cmd.Parameters["p_secao"].Value = secao;
                cmd.Parameters["p_data"].Value = data;
                

                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Zerar_Contagem_lpro: ";
                MsgErro = MsgErro + common.GetCode(store).ToString() + ", ";
                MsgErro = MsgErro + num_Romaneio.ToString() + ", ";
                MsgErro = MsgErro + common.GetCode(codprod).ToString() + ", ";
                MsgErro = MsgErro + secao.ToString() + ", ";
                MsgErro = MsgErro + data.ToString();

                common.Log(MsgErro);



                OleDbParameter param_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 256,
                    ParameterDirection.Output, false, Convert.ToByte(0), Convert.ToByte(0), "v_erro",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_erro);

                // Runs the reset procedure through its package name.
                cmd.CommandText = "PC_SOLRITRA_RF_ORDE.PROC_ZERA_CONTAGEM";
                try
                {
                    conSql.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                    conSql.Close();
                }



                // A null or blank v_erro means success, and any other text is raised as the
                // exception message.
                if (!param_erro.Value.ToString().Trim().Equals(""))
                {
                    MsgErro = DateTime.Now.TimeOfDay.ToString();
                    MsgErro = MsgErro + " - CAD_ORDE/Zerar_Contagem_lpro erro: ";
                    MsgErro = MsgErro + param_erro.Value.ToString();
                    common.Log(MsgErro);
                    throw new Exception(param_erro.Value.ToString());
                }
            }
            catch (System.Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Zerar_Contagem_lpro erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }// fim Zerar_Contagem_lpro


        /// <summary>
        /// Posts a counted quantity for one product in a romaneio, section and date through
        /// PROC_LANCAR_PRODUCAO. It returns the total that the procedure reports back in v_total.
        /// </summary>
        public decimal Lancar_Contagem_lpro(decimal store, decimal num_Romaneio, decimal secao, decimal data, decimal codprod, decimal qtde)
        {
            string MsgErro = "";

            try
            {
                System.Data.OleDb.OleDbCommand cmd = new OleDbCommand();
                OleDbConnection conSql = new OleDbConnection(common.ConnectionString());
                cmd.Connection = conSql;
                cmd.CommandType = CommandType.StoredProcedure;

                // The parameters are bound by position: store, romaneio, product, section, date
                // and quantity, followed by the two outputs.
                cmd.Parameters.Add("p_filial", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_numrom", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_cod_prod", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_secao", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_data", System.Data.OleDb.OleDbType.Numeric);
                cmd.Parameters.Add("p_qtde", System.Data.OleDb.OleDbType.Numeric);

                cmd.Parameters["p_filial"].Value = store;
                cmd.Parameters["p_numrom"].Value = num_Romaneio;
                cmd.Parameters["p_cod_prod"].Value = common.GetCode(codprod);
                cmd.Parameters["p_secao"].Value = secao;
                cmd.Parameters["p_data"].Value = data;
                // As in Grava_Requisicao, the quantity is sent as text formatted in the current
                // culture.
                string s_qtde = qtde.ToString().Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                cmd.Parameters["p_qtde"].Value = s_qtde;


                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Lancar_Contagem_lpro: ";
                MsgErro = MsgErro + common.GetCode(store).ToString() + ", ";
                MsgErro = MsgErro + num_Romaneio.ToString() + ", ";
                MsgErro = MsgErro + common.GetCode(codprod).ToString() + ", ";
                MsgErro = MsgErro + secao.ToString() + ", ";
                MsgErro = MsgErro + data.ToString() + ", ";
                MsgErro = MsgErro + s_qtde;

                common.Log(MsgErro);

                

                // Numeric output with precision 9 and scale 3, holding the total returned by the
                // procedure.
                OleDbParameter param_qtde = new OleDbParameter("v_total", OleDbType.Numeric, 12,
                    ParameterDirection.Output, false, Convert.ToByte(9), Convert.ToByte(3), "v_total",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_qtde);

                // v_erro is added after v_total, so the procedure must declare its outputs in that
                // order.
                OleDbParameter param_erro = new OleDbParameter("v_erro", OleDbType.VarChar, 256,
                    ParameterDirection.Output, false, Convert.ToByte(0), Convert.ToByte(0), "v_erro",
                    DataRowVersion.Current, 0);
                cmd.Parameters.Add(param_erro);

                cmd.CommandText = "PC_SOLRITRA_RF_ORDE.PROC_LANCAR_PRODUCAO";
                try
                {
                    conSql.Open();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                    conSql.Close();
                }



                // The error text is checked before the total is read, so a reported error is
                // raised even when the procedure also set v_total.
                if (!param_erro.Value.ToString().Trim().Equals(""))
                {
                    MsgErro = DateTime.Now.TimeOfDay.ToString();
                    MsgErro = MsgErro + " - CAD_ORDE/Lancar_Contagem_lpro erro: ";
                    MsgErro = MsgErro + param_erro.Value.ToString();
                    common.Log(MsgErro);
                    throw new Exception(param_erro.Value.ToString());
                }

                // A null total cannot be converted to decimal and would throw here; that exception
                // is then logged and rethrown by the catch below.
                return Convert.ToDecimal(param_qtde.Value);
            }
            catch (System.Exception ex)
            {
                MsgErro = DateTime.Now.TimeOfDay.ToString();
                MsgErro = MsgErro + " - CAD_ORDE/Lancar_Contagem_lpro erro: ";
                MsgErro = MsgErro + ex.Message.ToString();
                common.Log(MsgErro);
                throw ex;
            }
        }// fim Lancar_Contagem_lpro
        

    }
}
