// System.Data.OleDb stand-in.
//
// The code was written for Oracle through OLE DB (Provider=OraOLEDB.Oracle). Oracle can't be had here and
// Mono's System.Data.OleDb throws "not implemented", so these classes take its place: they are compiled as
// source into the projects that use OleDb (CS0436 suppressed there) and hand every call on to MySqlConnector
// (NuGet MySqlConnector 2.4.0), talking to MariaDB 10.11 started with sql-mode=ORACLE. Only the classes and
// members that 005_QuaraRelDataBase and 008_SOLRITRAQuaraRel call are here, with the real API's signatures.
//
// - Connection string: the OLE DB string stays as it is ("Provider=OraOLEDB.Oracle;Data Source=host:port/db;
//   User Id=u;Password=p"); Data Source (EZConnect form) gives Server, Port (3306 if absent) and Database (the
//   user name if absent); Provider and any other key are ignored. Added: Allow User Variables=true (OUT values
//   travel in session variables), SslMode=None, Treat Tiny As Boolean=false; pooling as MySqlConnector's default.
// - CommandType.Text: each '?' outside quotes binds by position to the parameters in collection order (names
//   are ignored, as in OleDb); the Oracle constructs MariaDB lacks are rewritten first (OracleSql.cs).
// - CommandType.StoredProcedure: CommandText "PKG.PROC" or "PROC" runs as CALL PKG.PROC(...) with the
//   parameters in collection order. Input values are bound; Output, InputOutput (and ReturnValue: SET @v =
//   PKG.F(...)) go through session variables that are read back after the call into each parameter's Value:
//   NULL -> DBNull.Value, Numeric/Decimal -> decimal, Integer -> int, VarChar -> string.
// - Values, as Oracle has them: an empty string is NULL both ways (an input "" is bound as NULL, an output ''
//   comes back as DBNull.Value). Input values are converted to the parameter's OleDbType with the current
//   culture, as OleDb does (so "1,5" reaches a Numeric parameter as 1.5 under pt-BR).
// - Errors: the MySqlException of the server reaches the caller as it is (no caller catches OleDbException).
//
// Convention for PC_SOLRITRA_RF_MOV.PROC_CONFIRMA_MOVIMENTACAO (MariaDB has no overloading): the code calls it
// with 24, 21 and 22 parameters. The stand-in procedure takes the longest list (24):
//   p_filial .. p_produto (1-20), p_validade (21), p_COD_AGR (22), p_DT_FAB (23), v_erro OUT (24).
// The shorter lists are that list cut after a prefix, with v_erro last: 21 = 1-20 + v_erro (Movimentacao.
// SalvaMovimentacao), 22 = 1-20 + p_valid (= p_validade) + v_erro (separacao.GravaMov). The provider pads a
// shorter call with NULLs inserted just before its last parameter (v_erro), up to 24: a 21-parameter call
// passes NULL for p_validade, p_COD_AGR and p_DT_FAB; a 22-parameter call passes NULL for p_COD_AGR and p_DT_FAB.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OleDb
{
    public enum OleDbType { Integer = 3, Decimal = 14, Numeric = 131, VarChar = 200 }

    public sealed class OleDbConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public OleDbConnection(string connectionString) { Inner = new MySqlConnection(Map(connectionString)); }

        public void Open() { Inner.Open(); }
        public void Close() { Inner.Close(); }
        public void Dispose() { Inner.Dispose(); }

        static string Map(string oleDb)
        {
            var s = new DbConnectionStringBuilder { ConnectionString = oleDb ?? "" };
            Func<string, string> get = k => s.ContainsKey(k) ? Convert.ToString(s[k]) : null;
            Match ds = Regex.Match(get("Data Source") ?? "", @"^\s*(?://)?([^:/\s]+)(?::(\d+))?(?:/([^\s]+))?\s*$");
            var b = new MySqlConnectionStringBuilder
            {
                Server = ds.Success ? ds.Groups[1].Value : "127.0.0.1",
                Port = ds.Groups[2].Success ? uint.Parse(ds.Groups[2].Value) : 3306,
                Database = ds.Groups[3].Success ? ds.Groups[3].Value : get("User Id") ?? "",
                UserID = get("User Id") ?? "",
                Password = get("Password") ?? "",
                AllowUserVariables = true,
                SslMode = MySqlSslMode.None,
                TreatTinyAsBoolean = false,
            };
            return b.ConnectionString;
        }
    }

    public sealed class OleDbParameter
    {
        internal string Name;
        internal OleDbType? OleType; // null: AddWithValue, the value goes as it is
        internal ParameterDirection Direction = ParameterDirection.Input;

        public OleDbParameter(string name, OleDbType dataType) { Name = name; OleType = dataType; }

        public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction,
            bool isNullable, byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
        {
            Name = parameterName; OleType = dbType; Direction = direction; Value = value;
        }

        public object Value { get; set; }

        // The value to bind: converted to the OleDbType with the current culture, as OleDb does; "" is NULL (Oracle).
        internal object Bound()
        {
            object v = Value;
            if (v == null || v is DBNull) return DBNull.Value;
            if (OleType != null)
            {
                Type t = OleType == OleDbType.VarChar ? typeof(string) : OleType == OleDbType.Integer ? typeof(int) : typeof(decimal);
                try { v = Convert.ChangeType(v, t, CultureInfo.CurrentCulture); }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    throw new InvalidCastException("Failed to convert parameter value from a " + v.GetType().Name + " to a " + t.Name + ".", e);
                }
            }
            return (v as string) == "" ? DBNull.Value : v;
        }

        // An OUT value read back from its session variable.
        internal void SetOutput(object v)
        {
            if (v is byte[]) v = Encoding.UTF8.GetString((byte[])v);
            if (v == null || v is DBNull || (v as string) == "") { Value = DBNull.Value; return; }
            var c = CultureInfo.InvariantCulture;
            Value = OleType == OleDbType.VarChar ? Convert.ToString(v, c) : OleType == OleDbType.Integer ? Convert.ToInt32(v, c)
                  : OleType != null ? Convert.ToDecimal(v, c) : v;
        }
    }

    public sealed class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

        public OleDbParameter this[string parameterName]
        {
            get
            {
                int i = Items.FindIndex(p => p.Name == parameterName);
                if (i < 0) i = Items.FindIndex(p => string.Equals(p.Name, parameterName, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new IndexOutOfRangeException("An OleDbParameter with ParameterName '" + parameterName + "' is not contained by this OleDbParameterCollection.");
                return Items[i];
            }
        }

        public OleDbParameter Add(OleDbParameter value) { Items.Add(value); return value; }
        public OleDbParameter Add(string parameterName, OleDbType oleDbType) { return Add(new OleDbParameter(parameterName, oleDbType)); }
        public OleDbParameter AddWithValue(string parameterName, object value) { return Add(new OleDbParameter(parameterName, OleDbType.VarChar) { OleType = null, Value = value }); }
        public void AddRange(OleDbParameter[] values) { Items.AddRange(values); }
        public void Clear() { Items.Clear(); }
    }

    public sealed class OleDbCommand : IDisposable
    {
        readonly OleDbParameterCollection parameters = new OleDbParameterCollection();
        List<KeyValuePair<string, OleDbParameter>> outputs; // session variable -> parameter, of the last Build

        public OleDbCommand() { }
        public OleDbCommand(string cmdText, OleDbConnection connection) { CommandText = cmdText; Connection = connection; }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get { return parameters; } }

        public int ExecuteNonQuery()
        {
            int n = Build().ExecuteNonQuery();
            if (outputs.Count == 0) return n;
            var names = outputs.ConvertAll(o => o.Key);
            using (var read = new MySqlCommand("SELECT " + string.Join(", ", names), Connection.Inner))
            using (var r = read.ExecuteReader())
            {
                r.Read();
                for (int i = 0; i < outputs.Count; i++) outputs[i].Value.SetOutput(r.GetValue(i));
            }
            return n;
        }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(Build().ExecuteReader()); }

        public void Dispose() { } // nothing held between calls: the code reuses commands after Dispose

        // The MySqlConnector command for this OleDb command (OUT values of a procedure: see ExecuteNonQuery).
        internal MySqlCommand Build()
        {
            if (Connection == null) throw new InvalidOperationException("Connection property has not been initialized.");
            var cmd = new MySqlCommand { Connection = Connection.Inner };
            var ps = parameters.Items;
            outputs = new List<KeyValuePair<string, OleDbParameter>>();
            if (CommandType != CommandType.StoredProcedure)
            {
                int marks;
                cmd.CommandText = OracleSql.Rewrite(CommandText ?? "", Connection.Inner, out marks);
                if (marks > ps.Count) throw new InvalidOperationException("No value given for one or more required parameters.");
                for (int i = 0; i < marks; i++) cmd.Parameters.AddWithValue("@_p" + i, ps[i].Bound());
                return cmd;
            }
            string name = (CommandText ?? "").Trim();
            var list = new List<OleDbParameter>(ps);
            if (string.Equals(name, "PC_SOLRITRA_RF_MOV.PROC_CONFIRMA_MOVIMENTACAO", StringComparison.OrdinalIgnoreCase))
                while (list.Count > 0 && list.Count < 24) list.Insert(list.Count - 1, null); // see the top of this file
            var args = new List<string>();
            var sql = new StringBuilder();
            string ret = null;
            for (int i = 0; i < list.Count; i++)
            {
                OleDbParameter p = list[i];
                if (p == null) { args.Add("NULL"); continue; }
                string bound = "@_p" + i, variable = "@_o" + i;
                if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                    cmd.Parameters.AddWithValue(bound, p.Bound());
                if (p.Direction == ParameterDirection.Input) { args.Add(bound); continue; }
                if (p.Direction == ParameterDirection.InputOutput) sql.Append("SET " + variable + " = " + bound + "; ");
                if (p.Direction == ParameterDirection.ReturnValue) ret = variable; else args.Add(variable);
                outputs.Add(new KeyValuePair<string, OleDbParameter>(variable, p));
            }
            sql.Append(ret != null ? "SET " + ret + " = " : "CALL ").Append(name).Append("(").Append(string.Join(", ", args)).Append(")");
            cmd.CommandText = sql.ToString();
            return cmd;
        }
    }

    public sealed class OleDbDataReader
    {
        readonly MySqlDataReader r;
        internal OleDbDataReader(MySqlDataReader reader) { r = reader; }

        public bool HasRows { get { return r.HasRows; } }
        public object this[string name] { get { return r[name]; } }
        public bool Read() { return r.Read(); }
        public bool IsDBNull(int ordinal) { return r.IsDBNull(ordinal); }
        public string GetString(int ordinal) { return r.GetString(ordinal); }
        public void Close() { r.Close(); }
    }

    public sealed class OleDbDataAdapter : IDisposable
    {
        readonly OleDbCommand select;

        public OleDbDataAdapter(OleDbCommand selectCommand) { select = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) : this(new OleDbCommand(selectCommandText, selectConnection)) { }

        // As DbDataAdapter.Fill: a closed connection is opened for the call and closed again.
        public int Fill(DataSet dataSet)
        {
            if (select.Connection == null) throw new InvalidOperationException("Fill: SelectCommand.Connection property has not been initialized.");
            bool open = select.Connection.Inner.State != ConnectionState.Open;
            if (open) select.Connection.Open();
            try
            {
                using (var a = new MySqlDataAdapter(select.Build())) return a.Fill(dataSet);
            }
            finally { if (open) select.Connection.Close(); }
        }

        public void Dispose() { }
    }
}
