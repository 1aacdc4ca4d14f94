// Stand-in for Microsoft SQL Server (not the real server): the ADO.NET provider classes.
// A caller's config selects it through DbProviderFactories (invariant name "SqlServerStandIn");
// the connection string is "Data Source=<SQLite file>". Commands take T-SQL batches or
// stored-procedure calls and run them on SQLite through the interpreter in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();
        public override DbConnection CreateConnection() { return new SqlServerConnection(); }
        public override DbCommand CreateCommand() { return new SqlServerCommand(); }
        public override DbParameter CreateParameter() { return new SqlServerParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new SqlServerDataAdapter(); }
    }

    /// <summary>An error as SQL Server would report it (RAISERROR, a failed statement, a bad batch).</summary>
    public class SqlServerException : DbException
    {
        public SqlServerException(string message) : base(message) { }
    }

    public sealed class SqlServerConnection : DbConnection
    {
        private string connectionString = "";
        internal SqliteConnection Sqlite;
        public override string ConnectionString { get { return connectionString; } set { connectionString = value ?? ""; } }
        /// <summary>
        /// Always reports main, where SqlConnection reports the current database.
        /// </summary>
        public override string Database { get { return "main"; } }
        public override string DataSource
        {
            get
            {
                string path = new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"] as string;
                object dir = AppDomain.CurrentDomain.GetData("DataDirectory");
                return path.Replace("|DataDirectory|", dir as string ?? AppDomain.CurrentDomain.BaseDirectory);
            }
        }
        public override string ServerVersion { get { return "SQLite " + SqliteConnection.SQLiteVersion; } }
        public override ConnectionState State { get { return Sqlite == null ? ConnectionState.Closed : ConnectionState.Open; } }
        /// <summary>
        /// Throws, where SqlConnection switches to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        public override void Open()
        {
            Functions.Register();
            Sqlite = new SqliteConnection("Data Source=" + DataSource);
            Sqlite.Open();
            using (var cmd = Sqlite.CreateCommand())
            {
                cmd.CommandText = "PRAGMA busy_timeout=5000; CREATE TABLE IF NOT EXISTS __procedures(name TEXT PRIMARY KEY COLLATE NOCASE, definition TEXT)";
                cmd.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            if (Sqlite != null) Sqlite.Dispose();
            Sqlite = null;
        }

        /// <summary>
        /// Transactions are refused here, unlike SqlConnection, which returns one for the given
        /// isolation level.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException("use BEGIN TRAN in the batch"); }
        protected override DbCommand CreateDbCommand() { return new SqlServerCommand { Connection = this }; }
    }

    public sealed class SqlServerParameter : DbParameter
    {
        private DbType dbType = DbType.String;
        public override DbType DbType { get { return dbType; } set { dbType = value; } }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { dbType = DbType.String; }
    }

    public sealed class SqlServerParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();
        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName)
        {
            return items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
        }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }

    public sealed class SqlServerCommand : DbCommand
    {
        private readonly SqlServerParameterCollection parameters = new SqlServerParameterCollection();
        public override string CommandText { get; set; } = "";
        /// <summary>
        /// The timeout is stored but never applied, unlike SqlCommand, which stops a command that
        /// runs longer.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Does nothing here; SqlCommand.Cancel tries to stop the running command.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlServerParameter(); }

        private Engine.Outcome Run()
        {
            var cn = (SqlServerConnection)Connection;
            if (cn == null || cn.Sqlite == null) throw new InvalidOperationException("connection is not open");
            return new Engine(cn.Sqlite).Run(CommandText, CommandType, parameters.Cast<DbParameter>().ToList());
        }

        /// <summary>
        /// The behavior flags are ignored, so CommandBehavior.CloseConnection does not close the
        /// connection when the reader closes, as it does in SqlClient.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Engine.Outcome o = Run();
            return new SqlServerDataReader(o.Results, o.RowsAffected);
        }

        public override int ExecuteNonQuery() { return Run().RowsAffected; }

        public override object ExecuteScalar()
        {
            var results = Run().Results;
            return results.Count > 0 && results[0].Rows.Count > 0 ? results[0].Rows[0][0] : null;
        }
    }

    public sealed class SqlServerDataAdapter : DbDataAdapter { }

    /// <summary>One result set, already read and typed.</summary>
    public sealed class ResultSet
    {
        public string[] Names;
        public Type[] Types;
        public string[] SqlTypes;
        public List<object[]> Rows = new List<object[]>();
    }

    public sealed class SqlServerDataReader : DbDataReader
    {
        private readonly List<ResultSet> sets;
        private readonly int affected;
        private int set, row = -1;
        private bool closed;

        public SqlServerDataReader(List<ResultSet> sets, int affected) { this.sets = sets; this.affected = affected; }
        private ResultSet Current { get { return set < sets.Count ? sets[set] : new ResultSet { Names = new string[0], Types = new Type[0], SqlTypes = new string[0] }; } }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return Current.Names.Length; } }
        public override bool HasRows { get { return Current.Rows.Count > 0; } }
        public override bool IsClosed { get { return closed; } }
        public override int RecordsAffected { get { return affected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        /// <summary>
        /// Closing only sets the flag; Read and GetValue still work afterwards, where SqlDataReader
        /// throws InvalidOperationException.
        /// </summary>
        public override void Close() { closed = true; }
        public override bool NextResult() { set++; row = -1; return set < sets.Count; }
        public override bool Read() { return ++row < Current.Rows.Count; }
        public override string GetName(int ordinal) { return Current.Names[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return Current.SqlTypes[ordinal]; }
        public override Type GetFieldType(int ordinal) { return Current.Types[ordinal]; }
        public override object GetValue(int ordinal) { return Current.Rows[row][ordinal] ?? DBNull.Value; }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }
        public override int GetOrdinal(string name)
        {
            int i = Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) == DBNull.Value; }
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }
        /// <summary>
        /// Streaming reads of bytes and chars throw here, while SqlDataReader supports them.
        /// </summary>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        /// <summary>
        /// The schema table has only four columns, far fewer than SqlDataReader's, and AllowDBNull
        /// is always true.
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            var table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            table.Columns.Add("AllowDBNull", typeof(bool));
            for (int i = 0; i < FieldCount; i++) table.Rows.Add(GetName(i), i, GetFieldType(i), true);
            return table;
        }
    }
}
