// Stand-in for Microsoft SQL Server (not the real server): the T-SQL interpreter. It parses a
// batch with ScriptDom, runs control flow (DECLARE/SET/IF/WHILE/TRY-CATCH/RETURN/RAISERROR/
// transactions/EXEC) itself and hands every query and data change, translated, to SQLite.
// Stored procedures are kept as their T-SQL text in the table __procedures.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal sealed class Engine
    {
        public sealed class Outcome
        {
            public readonly List<ResultSet> Results = new List<ResultSet>();
            public int RowsAffected = -1;
        }

        public sealed class ColumnInfo
        {
            public string Name, SqlType;
            public bool Identity;
        }

        private sealed class Variable
        {
            public string Type;
            public object Value;
        }

        private sealed class Scope : Dictionary<string, Variable>
        {
            public Scope() : base(StringComparer.OrdinalIgnoreCase) { }
            public void Declare(string name, string type, object value) { this[name.TrimStart('@')] = new Variable { Type = type, Value = Types.Coerce(type, value) }; }
        }

        private sealed class Arg
        {
            public string Name, Type;
            public object Value;
            public bool Output, Default;
        }

        private sealed class ReturnSignal : Exception { public int Value; }
        private sealed class BreakSignal : Exception { }
        private sealed class ContinueSignal : Exception { }

        private static readonly ConcurrentDictionary<string, TSqlScript> Parsed = new ConcurrentDictionary<string, TSqlScript>();
        private readonly SqliteConnection cn;
        private readonly Dictionary<string, List<ColumnInfo>> schema = new Dictionary<string, List<ColumnInfo>>(StringComparer.OrdinalIgnoreCase);
        private readonly Stack<string> errors = new Stack<string>();
        private Outcome outcome;
        private int tranCount, rowCount;

        public Engine(SqliteConnection cn) { this.cn = cn; }

        public Outcome Run(string text, CommandType type, List<DbParameter> parameters)
        {
            outcome = new Outcome();
            try
            {
                if (type == CommandType.StoredProcedure)
                {
                    var args = parameters.Where(p => p.Direction != ParameterDirection.ReturnValue)
                        .Select(p => new Arg { Name = p.ParameterName, Value = Bind(p), Output = p.Direction != ParameterDirection.Input }).ToList();
                    int ret = Call(text.Trim(), args);
                    int i = 0;
                    foreach (var p in parameters)
                    {
                        if (p.Direction == ParameterDirection.ReturnValue) { p.Value = ret; continue; }
                        var a = args[i++];
                        if (p.Direction != ParameterDirection.Input) p.Value = Types.ToClr(Types.ClrType(a.Type), a.Value);
                    }
                }
                else
                {
                    var scope = new Scope();
                    foreach (var p in parameters) scope.Declare(p.ParameterName, SqlType(p.DbType), Bind(p));
                    RunScript(text, scope);
                    foreach (var p in parameters.Where(p => p.Direction != ParameterDirection.Input))
                        p.Value = Types.ToClr(Types.ClrType(SqlType(p.DbType)), scope[p.ParameterName.TrimStart('@')].Value);
                }
            }
            finally
            {
                // Any open transaction is rolled back when each command ends, whereas SQL Server
                // leaves it open on the connection after the batch.
                if (tranCount > 0) Raw("ROLLBACK");
                tranCount = 0;
            }
            return outcome;
        }

        private static string SqlType(DbType t)
        {
            switch (t)
            {
                case DbType.Int64: return "bigint";
                case DbType.Int32: return "int";
                case DbType.Int16: return "smallint";
                case DbType.Byte: return "tinyint";
                case DbType.Boolean: return "bit";
                case DbType.Decimal: case DbType.Currency: return "decimal(38,10)";
                case DbType.Double: case DbType.Single: return "float";
                case DbType.DateTime: case DbType.Date: case DbType.DateTime2: return "datetime";
                default: return "nvarchar(max)";
            }
        }

        /// <summary>A caller's parameter value, converted as SqlClient converts it to the parameter's type.</summary>
        private static object Bind(DbParameter p)
        {
            object v = p.Value;
            if (v == null || v is DBNull) return null;
            var inv = CultureInfo.InvariantCulture;
            switch (SqlType(p.DbType))
            {
                case "bigint": case "int": case "smallint": case "tinyint": return Convert.ToInt64(v is string ? ((string)v).Trim() : v, inv);
                case "bit": return Convert.ToBoolean(v, inv) ? 1L : 0L;
                // Decimal parameters are carried as double here, so values past about 15
                // significant digits lose precision, unlike SQL Server's exact decimal.
                case "decimal(38,10)": case "float": return Convert.ToDouble(v is string ? ((string)v).Trim() : v, inv);
                case "datetime": return (v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString(), inv)).ToString(Types.DateFormat);
                default: return v is DateTime ? ((DateTime)v).ToString(Types.DateFormat) : Convert.ToString(v, inv);
            }
        }

        // ---------- scripts and statements ----------

        private static TSqlScript Parse(string text)
        {
            if (Parsed.Count > 2000) Parsed.Clear(); // callers splice values into SQL text: keep the cache bounded
            return Parsed.GetOrAdd(text, t =>
            {
                IList<ParseError> errs;
                var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(t), out errs);
                if (errs.Count > 0)
                    throw new SqlServerException(string.Join("\n", errs.Select(e => "Line " + e.Line + ": " + e.Message)));
                return script;
            });
        }

        private void RunScript(string text, Scope scope)
        {
            var script = Parse(text);
            foreach (var batch in script.Batches)
            {
                // RETURN ends the whole script here, including later GO-separated batches, whereas
                // sqlcmd sends each batch to SQL Server separately and RETURN ends only its own
                // batch.
                try
                {
                    foreach (var s in batch.Statements) Exec(s, scope, text);
                }
                catch (ReturnSignal) { return; }
                if (script.Batches.Count > 1) scope = new Scope();
            }
        }

        private void Exec(TSqlStatement statement, Scope scope, string text)
        {
            switch (statement)
            {
                case SelectStatement s:
                    // SELECT INTO is rejected with NotSupportedException, whereas SQL Server
                    // creates and fills the new table.
                    if (s.Into != null) throw new NotSupportedException("SELECT INTO");
                    var spec = s.QueryExpression as QuerySpecification;
                    if (spec != null && spec.SelectElements.Any(e => e is SelectSetVariable)) Assign(spec, scope);
                    else { var t = new Translator(this); outcome.Results.Add(Query(t.With(s.WithCtesAndXmlNamespaces) + t.Query(s.QueryExpression), t, scope)); }
                    break;
                case InsertStatement i: { var t = new Translator(this); NonQuery(t.Insert(i.InsertSpecification), t, scope); break; }
                case UpdateStatement u: { var t = new Translator(this); NonQuery(t.Update(u.UpdateSpecification), t, scope); break; }
                case DeleteStatement d: { var t = new Translator(this); NonQuery(t.Delete(d.DeleteSpecification), t, scope); break; }
                case DeclareVariableStatement d:
                    foreach (var v in d.Declarations)
                    {
                        string type = Translator.TypeName(v.DataType);
                        scope.Declare(v.VariableName.Value, type, v.Value == null ? null : Eval(v.Value, scope));
                    }
                    break;
                case SetVariableStatement sv:
                    {
                        var v = Lookup(scope, sv.Variable.Name);
                        object value = Eval(sv.Expression, scope);
                        v.Value = Types.Coerce(v.Type, sv.AssignmentKind == AssignmentKind.AddEquals ? Functions.Add(v.Value, value) : value);
                        break;
                    }
                case IfStatement i:
                    if (Test(i.Predicate, scope)) Exec(i.ThenStatement, scope, text);
                    else if (i.ElseStatement != null) Exec(i.ElseStatement, scope, text);
                    break;
                case WhileStatement w:
                    while (Test(w.Predicate, scope))
                    {
                        try { Exec(w.Statement, scope, text); }
                        catch (BreakSignal) { break; }
                        catch (ContinueSignal) { }
                    }
                    break;
                case BreakStatement _: throw new BreakSignal();
                case ContinueStatement _: throw new ContinueSignal();
                case BeginEndBlockStatement b:
                    foreach (var s in b.StatementList.Statements) Exec(s, scope, text);
                    break;
                case TryCatchStatement tc:
                    try
                    {
                        foreach (var s in tc.TryStatements.Statements) Exec(s, scope, text);
                    }
                    catch (DbException ex)
                    {
                        errors.Push(ex is SqliteException ? ex.Message.Replace("\r\n", " ").Trim() : ex.Message);
                        try { foreach (var s in tc.CatchStatements.Statements) Exec(s, scope, text); }
                        finally { errors.Pop(); }
                    }
                    break;
                case ReturnStatement r:
                    throw new ReturnSignal { Value = r.Expression == null ? 0 : Convert.ToInt32(Types.Coerce("int", Eval(r.Expression, scope))) };
                case RaiseErrorStatement r:
                    {
                        string message = Convert.ToString(Types.Coerce("nvarchar(max)", Eval(r.FirstParameter, scope)));
                        foreach (var p in r.OptionalParameters)
                        {
                            int at = message.IndexOf('%');
                            // Each % and the single character after it take the next argument, so
                            // widths such as %5d and the escape %% are not handled the way SQL
                            // Server's printf-style formatting handles them.
                            if (at >= 0 && at + 1 < message.Length) message = message.Substring(0, at) + Types.Coerce("nvarchar(max)", Eval(p, scope)) + message.Substring(at + 2);
                        }
                        // Severity 10 or lower is dropped silently here; SQL Server returns it to
                        // the client as an informational message.
                        if (Convert.ToInt32(Types.Coerce("int", Eval(r.SecondParameter, scope))) > 10) throw new SqlServerException(message);
                        break;
                    }
                case ThrowStatement th:
                    // Only the caught error's message is rethrown; SQL Server's THROW without
                    // arguments rethrows the original error with its number, severity and state.
                    if (th.Message == null) throw new SqlServerException(errors.Count > 0 ? errors.Peek() : "THROW");
                    throw new SqlServerException(Convert.ToString(Types.Coerce("nvarchar(max)", Eval(th.Message, scope))));
                case BeginTransactionStatement _:
                    if (tranCount++ == 0) Raw("BEGIN");
                    break;
                // COMMIT with no open transaction is ignored here, whereas SQL Server raises an
                // error.
                case CommitTransactionStatement _:
                    if (tranCount > 0 && --tranCount == 0) Raw("COMMIT");
                    break;
                // ROLLBACK with no open transaction is ignored here, whereas SQL Server raises an
                // error; a savepoint name is also ignored, so everything is rolled back.
                case RollbackTransactionStatement _:
                    if (tranCount > 0) Raw("ROLLBACK");
                    tranCount = 0;
                    break;
                case ExecuteStatement e: Execute(e.ExecuteSpecification, scope); break;
                case CreateTableStatement c:
                    Raw(new Translator(this).CreateTable(c));
                    break;
                case ProcedureStatementBody p:
                    {
                        var cmd = cn.CreateCommand();
                        cmd.CommandText = "INSERT OR REPLACE INTO __procedures(name, definition) VALUES(@n, @d)";
                        cmd.Parameters.Add(new SqliteParameter("@n", p.ProcedureReference.Name.BaseIdentifier.Value));
                        cmd.Parameters.Add(new SqliteParameter("@d", text.Substring(p.StartOffset, p.FragmentLength)));
                        cmd.ExecuteNonQuery();
                        break;
                    }
                case CreateFunctionStatement _: // dbo.Get_StrArrayStrOfIndex and dbo.f_splitstr are built in (Functions.cs)
                // Indexes are not created, PRINT output is discarded, and SET options and SET
                // IDENTITY_INSERT have no effect here.
                case CreateIndexStatement _:
                case PrintStatement _:
                case PredicateSetStatement _:
                case SetIdentityInsertStatement _:
                    break;
                // Any other statement, such as ALTER or DROP, throws NotSupportedException where
                // SQL Server would run it.
                default: throw new NotSupportedException("T-SQL statement " + statement.GetType().Name);
            }
        }

        private void Assign(QuerySpecification spec, Scope scope)
        {
            var sets = spec.SelectElements.Cast<SelectSetVariable>().ToList();
            var t = new Translator(this);
            var assigned = new HashSet<string>(sets.Select(s => s.Variable.Name), StringComparer.OrdinalIgnoreCase);
            var refs = new Collector();
            foreach (var s in sets) s.Expression.Accept(refs);
            bool fold = spec.FromClause != null && refs.Variables.Any(v => assigned.Contains(v.Name));
            if (!fold)
            {
                var rs = Query(t.Specification(spec, sets.Select(s => t.Expr(s.Expression)).ToList()), t, scope, raw: true);
                foreach (var row in rs.Rows)
                    for (int i = 0; i < sets.Count; i++) Set(scope, sets[i], row[i]);
                return;
            }
            // row by row: read the columns the expressions use, then evaluate them for each row in turn
            var columns = refs.Columns;
            var rows = Query(t.Specification(spec, columns.Select(c => t.Expr(c)).ToList()), t, scope, raw: true).Rows;
            var per = new Translator(this) { ColumnParams = new Dictionary<ColumnReferenceExpression, string>() };
            for (int i = 0; i < columns.Count; i++) per.ColumnParams[columns[i]] = per.Var("@__c" + i);
            foreach (var row in rows)
            {
                for (int i = 0; i < columns.Count; i++) scope["__c" + i] = new Variable { Value = row[i] };
                foreach (var s in sets) Set(scope, s, Query("SELECT " + per.Expr(s.Expression), per, scope, raw: true).Rows[0][0]);
            }
        }

        private void Set(Scope scope, SelectSetVariable s, object value)
        {
            var v = Lookup(scope, s.Variable.Name);
            v.Value = Types.Coerce(v.Type, s.AssignmentKind == AssignmentKind.AddEquals ? Functions.Add(v.Value, value) : value);
        }

        private sealed class Collector : TSqlFragmentVisitor
        {
            public readonly List<VariableReference> Variables = new List<VariableReference>();
            public readonly List<ColumnReferenceExpression> Columns = new List<ColumnReferenceExpression>();
            public override void Visit(VariableReference node) { Variables.Add(node); }
            public override void Visit(ColumnReferenceExpression node) { Columns.Add(node); }
        }

        private void Execute(ExecuteSpecification spec, Scope scope)
        {
            switch (spec.ExecutableEntity)
            {
                case ExecutableProcedureReference p:
                    {
                        var args = p.Parameters.Select(a => new Arg
                        {
                            Name = a.Variable == null ? null : a.Variable.Name,
                            Default = a.ParameterValue is DefaultLiteral,
                            Value = a.ParameterValue is DefaultLiteral ? null : Eval(a.ParameterValue, scope),
                            Output = a.IsOutput
                        }).ToList();
                        int ret = Call(p.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value, args);
                        for (int i = 0; i < args.Count; i++)
                            if (args[i].Output && p.Parameters[i].ParameterValue is VariableReference target)
                            {
                                var v = Lookup(scope, target.Name);
                                v.Value = Types.Coerce(v.Type, args[i].Value);
                            }
                        if (spec.Variable != null) Lookup(scope, spec.Variable.Name).Value = (long)ret;
                        break;
                    }
                case ExecutableStringList s:
                    RunScript(string.Concat(s.Strings.Select(x => Types.Coerce("nvarchar(max)", Eval(x, scope)))), new Scope());
                    break;
                default: throw new NotSupportedException("EXEC " + spec.ExecutableEntity.GetType().Name);
            }
        }

        /// <summary>Runs a stored procedure; named or positional arguments, defaults and OUTPUT. Returns its RETURN value.</summary>
        private int Call(string name, List<Arg> args)
        {
            var cmd = cn.CreateCommand();
            cmd.CommandText = "SELECT definition FROM __procedures WHERE name = @n";
            cmd.Parameters.Add(new SqliteParameter("@n", name.Split('.').Last().Trim('[', ']')));
            string text = cmd.ExecuteScalar() as string;
            if (text == null) throw new SqlServerException("Could not find stored procedure '" + name + "'.");
            var body = (ProcedureStatementBody)Parse(text).Batches[0].Statements[0];
            var scope = new Scope();
            var used = new HashSet<Arg>();
            for (int i = 0; i < body.Parameters.Count; i++)
            {
                var pp = body.Parameters[i];
                string pname = pp.VariableName.Value;
                Arg a = args.FirstOrDefault(x => x.Name != null && x.Name.TrimStart('@').Equals(pname.TrimStart('@'), StringComparison.OrdinalIgnoreCase))
                    ?? (i < args.Count && args[i].Name == null ? args[i] : null);
                string type = Translator.TypeName(pp.DataType);
                object value;
                if (a != null && !a.Default) value = a.Value;
                else if (pp.Value != null) value = Eval(pp.Value, new Scope());
                else if (a != null && a.Output) value = null;
                else throw new SqlServerException("Procedure or function '" + name + "' expects parameter '" + pname + "', which was not supplied.");
                scope.Declare(pname, type, value);
                if (a != null) { used.Add(a); a.Type = type; }
            }
            var extra = args.FirstOrDefault(a => !used.Contains(a));
            if (extra != null) throw new SqlServerException(name + " has no parameter named " + extra.Name + ".");
            int ret = 0;
            try
            {
                foreach (var s in body.StatementList.Statements) Exec(s, scope, text);
            }
            catch (ReturnSignal r) { ret = r.Value; }
            foreach (var a in args.Where(a => a.Output)) a.Value = scope[a.Name == null ? body.Parameters[args.IndexOf(a)].VariableName.Value.TrimStart('@') : a.Name.TrimStart('@')].Value;
            return ret;
        }

        // ---------- running SQL on SQLite ----------

        private Variable Lookup(Scope scope, string name)
        {
            Variable v;
            if (!scope.TryGetValue(name.TrimStart('@'), out v)) throw new SqlServerException("Must declare the scalar variable \"" + name + "\".");
            return v;
        }

        private SqliteCommand Command(string sql, Translator t, Scope scope)
        {
            var cmd = cn.CreateCommand();
            cmd.CommandText = sql;
            foreach (string name in t.Vars)
            {
                object value;
                switch (name)
                {
                    case "__error_message": value = errors.Count > 0 ? errors.Peek() : null; break;
                    case "__rowcount": value = (long)rowCount; break;
                    case "__trancount": value = (long)tranCount; break;
                    // @@ERROR is always 0 here; SQL Server gives the error number of the last
                    // statement.
                    case "__error": value = 0L; break;
                    case "__getdate": value = DateTime.Now.ToString(Types.DateFormat); break;
                    default: value = Lookup(scope, name).Value; break;
                }
                cmd.Parameters.Add(new SqliteParameter("@" + name, value ?? DBNull.Value));
            }
            return cmd;
        }

        private void Raw(string sql)
        {
            using (var cmd = cn.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
            if (!sql.Contains("__statement")) schema.Clear();
        }

        /// <summary>Raises the error a function met while SQLite ran the statement.</summary>
        private static void RaiseFunctionError()
        {
            Exception e = Functions.TakeError();
            if (e != null) throw e as SqlServerException ?? new SqlServerException(e.Message);
        }

        private void NonQuery(string sql, Translator t, Scope scope)
        {
            Raw("SAVEPOINT __statement");
            try
            {
                using (var cmd = Command(sql, t, scope)) rowCount = cmd.ExecuteNonQuery();
                RaiseFunctionError();
            }
            catch (DbException)
            {
                Raw("ROLLBACK TO __statement");
                throw;
            }
            finally { Raw("RELEASE __statement"); }
            outcome.RowsAffected = Math.Max(outcome.RowsAffected, 0) + rowCount;
        }

        private object Eval(ScalarExpression e, Scope scope)
        {
            var t = new Translator(this);
            return Query("SELECT " + t.Expr(e), t, scope, raw: true).Rows[0][0];
        }

        private bool Test(BooleanExpression b, Scope scope)
        {
            var t = new Translator(this);
            return Convert.ToInt64(Query("SELECT CASE WHEN " + t.Bool(b) + " THEN 1 ELSE 0 END", t, scope, raw: true).Rows[0][0]) == 1;
        }

        /// <summary>Runs a SELECT; with raw the values stay in SQLite's storage form, else they become typed .NET values.</summary>
        private ResultSet Query(string sql, Translator t, Scope scope, bool raw = false)
        {
            var rs = new ResultSet();
            using (var cmd = Command(sql, t, scope))
            using (var r = cmd.ExecuteReader())
            {
                int n = r.FieldCount;
                rs.Names = new string[n];
                rs.SqlTypes = new string[n];
                for (int i = 0; i < n; i++)
                {
                    rs.Names[i] = r.GetName(i);
                    string decl = r.GetDataTypeName(i) ?? "";
                    rs.SqlTypes[i] = decl.StartsWith("t_", StringComparison.OrdinalIgnoreCase) ? decl.Substring(2).Replace("_real", "")
                        : decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase) ? "bigint" : null;
                }
                while (r.Read())
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                    rs.Rows.Add(row);
                }
                rowCount = rs.Rows.Count;
                RaiseFunctionError();
            }
            if (raw) return rs;
            rs.Types = new Type[rs.Names.Length];
            for (int i = 0; i < rs.Names.Length; i++)
            {
                if (rs.SqlTypes[i] == null)
                {
                    var values = rs.Rows.Select(x => x[i]).Where(x => x != null).ToList();
                    // A column with no declared type gets its type from the returned values, so
                    // the same expression can come back typed differently with different data,
                    // while SQL Server fixes the type from the expression. For example, values 1
                    // and 2 give int, 1 and 3000000000 give bigint, and no non-null values give
                    // nvarchar.
                    rs.SqlTypes[i] = values.Count == 0 ? "nvarchar" : values.All(x => x is long) ? (values.All(x => (long)x >= int.MinValue && (long)x <= int.MaxValue) ? "int" : "bigint")
                        : values.All(x => x is long || x is double) ? "decimal"
                        : values.All(x => x is string && DateTime.TryParseExact((string)x, Types.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime _)) ? "datetime" : "nvarchar";
                }
                rs.Types[i] = Types.ClrType(rs.SqlTypes[i]);
                foreach (var row in rs.Rows) row[i] = Types.ToClr(rs.Types[i], row[i]);
            }
            return rs;
        }

        /// <summary>The columns of a table, with their SQL Server types.</summary>
        public List<ColumnInfo> Columns(string table)
        {
            List<ColumnInfo> list;
            if (schema.TryGetValue(table, out list)) return list;
            list = new List<ColumnInfo>();
            using (var cmd = cn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA table_info([" + table.Replace("]", "") + "])";
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        string decl = Convert.ToString(r["type"]);
                        bool identity = Convert.ToInt64(r["pk"]) == 1 && decl.Equals("INTEGER", StringComparison.OrdinalIgnoreCase);
                        string type = identity ? "bigint" : decl.StartsWith("t_", StringComparison.OrdinalIgnoreCase) ? decl.Substring(2).Replace("_real", "") : decl;
                        // CREATE TABLE keeps no length for (n)varchar(max): such a column is (max), not the 30 characters of CONVERT(nvarchar, …)
                        if (type.EndsWith("char", StringComparison.OrdinalIgnoreCase)) type += "(max)";
                        list.Add(new ColumnInfo
                        {
                            Name = Convert.ToString(r["name"]),
                            Identity = identity,
                            SqlType = type
                        });
                    }
            }
            if (list.Count == 0) throw new SqlServerException("Invalid object name '" + table + "'.");
            return schema[table] = list;
        }
    }
}
