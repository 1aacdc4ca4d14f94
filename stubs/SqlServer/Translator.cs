// Stand-in for Microsoft SQL Server (not the real server): turns the T-SQL syntax tree of one
// statement (parsed by Microsoft.SqlServer.TransactSql.ScriptDom) into SQLite SQL. Variables
// become SQLite parameters; SQL Server's semantics that SQLite lacks go through the functions in Functions.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed class Translator
    {
        private readonly Engine engine;
        /// <summary>Variables (lower case, without '@') that the SQL refers to.</summary>
        public readonly HashSet<string> Vars = new HashSet<string>();
        /// <summary>Column references replaced by a parameter (row-by-row folding of SELECT @v = ...).</summary>
        public Dictionary<ColumnReferenceExpression, string> ColumnParams;

        public Translator(Engine engine) { this.engine = engine; }

        /// <summary>
        /// A ']' inside a name is removed, so such a name becomes a different identifier, whereas
        /// SQL Server keeps the character (written doubled inside brackets).
        /// </summary>
        private static string Quote(string name) { return "[" + name.Replace("]", "") + "]"; }
        private static string Lit(string s) { return "'" + s.Replace("'", "''") + "'"; }
        /// <summary>
        /// Only the last part of a multi-part name is used. Server, database and schema are
        /// ignored, so dbo.T and x.T reach the same table here, unlike in SQL Server.
        /// </summary>
        public static string Table(SchemaObjectName n) { return n.BaseIdentifier.Value; }

        public string Var(string name)
        {
            string n = name.TrimStart('@').ToLowerInvariant();
            Vars.Add(n);
            return "@" + n;
        }

        public static string TypeName(DataTypeReference t)
        {
            var sql = t as SqlDataTypeReference;
            string name = t.Name.BaseIdentifier.Value.ToLowerInvariant();
            if (sql == null || sql.Parameters.Count == 0) return name;
            return name + "(" + string.Join(",", sql.Parameters.Select(p => p is MaxLiteral ? "max" : p.Value)) + ")";
        }

        // ---------- expressions ----------

        public string Expr(ScalarExpression e)
        {
            switch (e)
            {
                case null: return "NULL";
                case NullLiteral _: return "NULL";
                case StringLiteral s: return Lit(s.Value);
                case IntegerLiteral i: return i.Value;
                case NumericLiteral n: return n.Value;
                case RealLiteral r: return r.Value;
                case MoneyLiteral m: return m.Value;
                case BinaryLiteral b: return "X'" + b.Value.Substring(2) + "'";
                case VariableReference v: return Var(v.Name);
                case GlobalVariableExpression g:
                    switch (g.Name.ToUpperInvariant())
                    {
                        // @@IDENTITY and SCOPE_IDENTITY() both give SQLite's last inserted rowid.
                        // SQL Server keeps them apart: inserts made by triggers or other scopes
                        // count for @@IDENTITY only.
                        case "@@IDENTITY": return "last_insert_rowid()";
                        case "@@ROWCOUNT": return Var("@__rowcount");
                        case "@@TRANCOUNT": return Var("@__trancount");
                        case "@@ERROR": return Var("@__error");
                        default: throw new NotSupportedException(g.Name);
                    }
                case ColumnReferenceExpression c: return Column(c);
                case ParenthesisExpression p: return "(" + Expr(p.Expression) + ")";
                case UnaryExpression u:
                    return (u.UnaryExpressionType == UnaryExpressionType.Negative ? "-" : u.UnaryExpressionType == UnaryExpressionType.BitwiseNot ? "~" : "+") + Expr(u.Expression);
                case BinaryExpression b:
                    if (b.BinaryExpressionType == BinaryExpressionType.Add) return "tsql_add(" + Expr(b.FirstExpression) + ", " + Expr(b.SecondExpression) + ")";
                    return "(" + Expr(b.FirstExpression) + " " + BinaryOp(b.BinaryExpressionType) + " " + Expr(b.SecondExpression) + ")";
                case CastCall c: return "tsql_convert(" + Lit(TypeName(c.DataType)) + ", " + Expr(c.Parameter) + ", NULL)";
                case ConvertCall c: return "tsql_convert(" + Lit(TypeName(c.DataType)) + ", " + Expr(c.Parameter) + ", " + (c.Style == null ? "NULL" : Expr(c.Style)) + ")";
                case SearchedCaseExpression c:
                    return "CASE" + string.Concat(c.WhenClauses.Select(w => " WHEN " + Bool(w.WhenExpression) + " THEN " + Expr(w.ThenExpression)))
                        + (c.ElseExpression == null ? "" : " ELSE " + Expr(c.ElseExpression)) + " END";
                case SimpleCaseExpression c:
                    {
                        string input = Expr(c.InputExpression);
                        return "CASE" + string.Concat(c.WhenClauses.Select(w => " WHEN tsql_cmp(" + input + ", " + Expr(w.WhenExpression) + ") = 0 THEN " + Expr(w.ThenExpression)))
                            + (c.ElseExpression == null ? "" : " ELSE " + Expr(c.ElseExpression)) + " END";
                    }
                case CoalesceExpression c: return "coalesce(" + string.Join(", ", c.Expressions.Select(Expr)) + ")";
                case NullIfExpression n: return "CASE WHEN tsql_cmp(" + Expr(n.FirstExpression) + ", " + Expr(n.SecondExpression) + ") = 0 THEN NULL ELSE " + Expr(n.FirstExpression) + " END";
                case IIfCall i: return "CASE WHEN " + Bool(i.Predicate) + " THEN " + Expr(i.ThenExpression) + " ELSE " + Expr(i.ElseExpression) + " END";
                case ScalarSubquery s: return Subquery(s.QueryExpression);
                case LeftFunctionCall l: return "substr(" + Expr(l.Parameters[0]) + ", 1, " + Expr(l.Parameters[1]) + ")";
                case RightFunctionCall r: return "tsql_right(" + Expr(r.Parameters[0]) + ", " + Expr(r.Parameters[1]) + ")";
                case ParameterlessCall p when p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp: return Var("@__getdate");
                case FunctionCall f: return Function(f);
                default: throw new NotSupportedException("T-SQL expression " + e.GetType().Name);
            }
        }

        private static string BinaryOp(BinaryExpressionType t)
        {
            switch (t)
            {
                case BinaryExpressionType.Subtract: return "-";
                case BinaryExpressionType.Multiply: return "*";
                case BinaryExpressionType.Divide: return "/";
                case BinaryExpressionType.Modulo: return "%";
                case BinaryExpressionType.BitwiseAnd: return "&";
                case BinaryExpressionType.BitwiseOr: return "|";
                default: throw new NotSupportedException(t.ToString());
            }
        }

        private string Column(ColumnReferenceExpression c)
        {
            string p;
            if (ColumnParams != null && ColumnParams.TryGetValue(c, out p)) return p;
            var ids = c.MultiPartIdentifier == null ? new List<string>() : c.MultiPartIdentifier.Identifiers.Select(i => i.Value).ToList();
            if (c.ColumnType == ColumnType.Wildcard) return ids.Count == 0 ? "*" : Quote(ids.Last()) + ".*";
            // Database and schema parts of a column name are dropped, leaving table.column, so
            // they are never checked as SQL Server would check them.
            if (ids.Count > 2) ids = ids.Skip(ids.Count - 2).ToList();
            return string.Join(".", ids.Select(Quote));
        }

        private string Function(FunctionCall f)
        {
            string name = f.FunctionName.Value.ToLowerInvariant();
            var args = f.Parameters;
            Func<int, string> A = i => Expr(args[i]);
            Func<int, string> Unit = i => Lit(args[i] is IdentifierLiteral u ? u.Value : ((ColumnReferenceExpression)args[i]).MultiPartIdentifier.Identifiers.Last().Value);
            if (f.CallTarget is MultiPartIdentifierCallTarget target && (name == "query" || name == "value"))
                return "tsql_xml(" + string.Join(".", target.MultiPartIdentifier.Identifiers.Select(i => Quote(i.Value))) + ", " + A(0) + ")";
            switch (name)
            {
                case "isnull": return "ifnull(" + A(0) + ", " + A(1) + ")";
                case "getdate": case "sysdatetime": return Var("@__getdate"); // once per statement, as in SQL Server
                case "scope_identity": return "last_insert_rowid()";
                case "len": return "tsql_len(" + A(0) + ")";
                // SQLite's length() counts characters for text, so an nvarchar value gives its
                // character count rather than SQL Server's byte count of two per character.
                case "datalength": return "length(" + A(0) + ")";
                case "charindex": return "tsql_charindex(" + string.Join(", ", args.Select(Expr)) + ")";
                case "patindex": return "tsql_patindex(" + A(0) + ", " + A(1) + ")";
                case "stuff": return "tsql_stuff(" + A(0) + ", " + A(1) + ", " + A(2) + ", " + A(3) + ")";
                case "substring": return "substr(" + A(0) + ", " + A(1) + ", " + A(2) + ")";
                case "datediff": return "tsql_datediff(" + Unit(0) + ", " + A(1) + ", " + A(2) + ")";
                case "dateadd": return "tsql_dateadd(" + Unit(0) + ", " + A(1) + ", " + A(2) + ")";
                case "datepart": return "tsql_datepart(" + Unit(0) + ", " + A(1) + ")";
                case "year": case "month": case "day": return "tsql_datepart('" + name + "', " + A(0) + ")";
                case "newid": return "tsql_newid()";
                case "isnumeric": return "tsql_isnumeric(" + A(0) + ")";
                case "get_strarraystrofindex": return "tsql_strarray(" + A(0) + ", " + A(1) + ", " + A(2) + ")";
                case "error_message": return Var("@__error_message");
                case "ltrim": case "rtrim": case "upper": case "lower": case "replace": case "abs": case "round":
                case "sum": case "count": case "max": case "min": case "avg": case "row_number": case "rank": case "dense_rank":
                    {
                        string inner = (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", args.Select(Expr));
                        // A third argument of ROUND is dropped, so ROUND(x, n, 1) rounds here
                        // where SQL Server truncates.
                        if (name == "round" && args.Count > 2) inner = A(0) + ", " + A(1);
                        return name + "(" + inner + ")" + Over(f.OverClause);
                    }
                default: throw new NotSupportedException("T-SQL function " + name);
            }
        }

        private string Over(OverClause o)
        {
            if (o == null) return "";
            var parts = new List<string>();
            if (o.Partitions.Count > 0) parts.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(Expr)));
            if (o.OrderByClause != null) parts.Add(OrderBy(o.OrderByClause));
            return " OVER (" + string.Join(" ", parts) + ")";
        }

        public string Bool(BooleanExpression b)
        {
            switch (b)
            {
                case BooleanComparisonExpression c:
                    return "tsql_cmp(" + Expr(c.FirstExpression) + ", " + Expr(c.SecondExpression) + ") " + CompareOp(c.ComparisonType) + " 0";
                case BooleanBinaryExpression bb:
                    return "(" + Bool(bb.FirstExpression) + (bb.BinaryExpressionType == BooleanBinaryExpressionType.And ? " AND " : " OR ") + Bool(bb.SecondExpression) + ")";
                case BooleanNotExpression n: return "NOT (" + Bool(n.Expression) + ")";
                case BooleanParenthesisExpression p: return "(" + Bool(p.Expression) + ")";
                case BooleanIsNullExpression n: return Expr(n.Expression) + (n.IsNot ? " IS NOT NULL" : " IS NULL");
                case BooleanTernaryExpression t:
                    {
                        string x = Expr(t.FirstExpression);
                        string between = "(tsql_cmp(" + x + ", " + Expr(t.SecondExpression) + ") >= 0 AND tsql_cmp(" + x + ", " + Expr(t.ThirdExpression) + ") <= 0)";
                        return t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT " + between : between;
                    }
                case InPredicate i:
                    return Expr(i.Expression) + (i.NotDefined ? " NOT IN " : " IN ")
                        + (i.Subquery != null ? Subquery(i.Subquery.QueryExpression) : "(" + string.Join(", ", i.Values.Select(Expr)) + ")");
                case LikePredicate l:
                    // The pattern reaches SQLite's LIKE unchanged, so bracket classes such as
                    // [a-c] match literally instead of as a character range, unlike in SQL Server.
                    return Expr(l.FirstExpression) + (l.NotDefined ? " NOT LIKE " : " LIKE ") + Expr(l.SecondExpression)
                        + (l.EscapeExpression == null ? "" : " ESCAPE " + Expr(l.EscapeExpression));
                case ExistsPredicate x: return "EXISTS " + Subquery(x.Subquery.QueryExpression);
                default: throw new NotSupportedException("T-SQL predicate " + b.GetType().Name);
            }
        }

        private static string CompareOp(BooleanComparisonType t)
        {
            switch (t)
            {
                case BooleanComparisonType.Equals: return "=";
                case BooleanComparisonType.GreaterThan: return ">";
                case BooleanComparisonType.LessThan: return "<";
                case BooleanComparisonType.GreaterThanOrEqualTo: case BooleanComparisonType.NotLessThan: return ">=";
                case BooleanComparisonType.LessThanOrEqualTo: case BooleanComparisonType.NotGreaterThan: return "<=";
                case BooleanComparisonType.NotEqualToBrackets: case BooleanComparisonType.NotEqualToExclamation: return "<>";
                default: throw new NotSupportedException(t.ToString());
            }
        }

        // ---------- queries ----------

        private string Subquery(QueryExpression q) { return "(" + Query(q) + ")"; }

        public string Query(QueryExpression q)
        {
            switch (q)
            {
                case QuerySpecification s: return Specification(s, null);
                case QueryParenthesisExpression p:
                    return p.OrderByClause == null ? Query(p.QueryExpression) : "SELECT * FROM (" + Query(p.QueryExpression) + ") " + OrderBy(p.OrderByClause);
                case BinaryQueryExpression b:
                    {
                        string op = b.BinaryQueryExpressionType == BinaryQueryExpressionType.Union ? (b.All ? " UNION ALL " : " UNION ")
                            : b.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? " EXCEPT " : " INTERSECT ";
                        string sql = Member(b.FirstQueryExpression) + op + Member(b.SecondQueryExpression);
                        return b.OrderByClause == null ? sql : sql + " " + OrderBy(b.OrderByClause);
                    }
                default: throw new NotSupportedException("T-SQL query " + q.GetType().Name);
            }
        }

        public string With(WithCtesAndXmlNamespaces w)
        {
            if (w == null) return "";
            return "WITH " + string.Join(", ", w.CommonTableExpressions.Select(c => Quote(c.ExpressionName.Value)
                + (c.Columns.Count > 0 ? "(" + string.Join(", ", c.Columns.Select(x => Quote(x.Value))) + ")" : "") + " AS (" + Query(c.QueryExpression) + ")")) + " ";
        }

        private string Member(QueryExpression q)
        {
            return q is QueryParenthesisExpression || q.OrderByClause != null ? "SELECT * FROM (" + Query(q is QueryParenthesisExpression p ? p.QueryExpression : q) + ")" : Query(q);
        }

        /// <summary>One SELECT. <paramref name="elements"/> replaces the select list (variable assignment).</summary>
        public string Specification(QuerySpecification s, IList<string> elements)
        {
            var xml = s.ForClause as XmlForClause;
            // SQL Server nests the elements of joined tables inside one another. Here every column
            // becomes an attribute of one flat element per row.
            if (xml != null && xml.Options.Any(o => o.OptionKind == XmlForClauseOptions.Auto))
            {
                // FOR XML AUTO: one element per row, named after the first column's table (alias), with the columns as attributes
                var cols = s.SelectElements.Cast<SelectScalarExpression>().ToList();
                var rows = new StringBuilder("SELECT " + string.Join(", ", cols.Select((c, i) => Expr(c.Expression) + " AS v" + i)));
                Rest(s, rows);
                string attrs = string.Concat(cols.Select((c, i) => " || ifnull(' " + (c.ColumnName != null ? c.ColumnName.Value : ((ColumnReferenceExpression)c.Expression).MultiPartIdentifier.Identifiers.Last().Value)
                    + "=\"' || replace(replace(replace(replace(v" + i + ", '&', '&amp;'), '<', '&lt;'), '>', '&gt;'), '\"', '&quot;') || '\"', '')"));
                return "SELECT group_concat('<" + AutoElement(s, cols[0].Expression) + "'" + attrs + " || '/>', '') FROM (" + rows + ")";
            }
            // Every other FOR XML mode (RAW, EXPLICIT, PATH with an element name) is also reduced
            // to concatenating the first column's values without element tags. SQL Server produces
            // that output only for PATH('') with an unnamed column.
            if (xml != null)
            {
                // FOR XML PATH(''): the rows' single value concatenated
                string value = Expr(((SelectScalarExpression)s.SelectElements[0]).Expression);
                var inner = new StringBuilder("SELECT " + value + " AS v");
                Rest(s, inner);
                return "SELECT group_concat(v, '') FROM (" + inner + ")";
            }
            var sb = new StringBuilder("SELECT ");
            if (s.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
            sb.Append(string.Join(", ", elements ?? s.SelectElements.Select(Element).ToList()));
            Rest(s, sb);
            return sb.ToString();
        }

        /// <summary>FOR XML AUTO's element name: the alias (or name) of the table the column comes from.</summary>
        private string AutoElement(QuerySpecification s, ScalarExpression first)
        {
            var tables = s.FromClause == null ? new List<NamedTableReference>() : Named(s.FromClause.TableReferences).ToList();
            var ids = first is ColumnReferenceExpression c ? c.MultiPartIdentifier.Identifiers.Select(i => i.Value).ToList() : new List<string>();
            if (ids.Count > 1) return ids[ids.Count - 2];
            var t = tables.FirstOrDefault(n => ids.Count == 1 && engine.Columns(Table(n.SchemaObject)).Any(x => x.Name.Equals(ids[0], StringComparison.OrdinalIgnoreCase))) ?? tables.FirstOrDefault();
            return t == null ? "row" : t.Alias != null ? t.Alias.Value : Table(t.SchemaObject);
        }

        private void Rest(QuerySpecification s, StringBuilder sb)
        {
            if (s.FromClause != null) sb.Append(" FROM ").Append(string.Join(", ", s.FromClause.TableReferences.Select(TableRef)));
            if (s.WhereClause != null) sb.Append(" WHERE ").Append(Bool(s.WhereClause.SearchCondition));
            if (s.GroupByClause != null)
                sb.Append(" GROUP BY ").Append(string.Join(", ", s.GroupByClause.GroupingSpecifications.Select(g => Expr(((ExpressionGroupingSpecification)g).Expression))));
            if (s.HavingClause != null) sb.Append(" HAVING ").Append(Bool(s.HavingClause.SearchCondition));
            if (s.OrderByClause != null) sb.Append(" ").Append(OrderBy(s.OrderByClause));
            // TOP's PERCENT and WITH TIES options are ignored, so TOP 10 PERCENT returns at most
            // 10 rows.
            if (s.TopRowFilter != null) sb.Append(" LIMIT ").Append(Expr(s.TopRowFilter.Expression));
        }

        private string Element(SelectElement e)
        {
            switch (e)
            {
                case SelectStarExpression s: return s.Qualifier == null ? "*" : Quote(s.Qualifier.Identifiers.Last().Value) + ".*";
                case SelectScalarExpression s: return Expr(s.Expression) + (s.ColumnName == null ? "" : " AS " + Quote(s.ColumnName.Value));
                default: throw new NotSupportedException("T-SQL select element " + e.GetType().Name);
            }
        }

        public string OrderBy(OrderByClause o)
        {
            return "ORDER BY " + string.Join(", ", o.OrderByElements.Select(x => Expr(x.Expression) + (x.SortOrder == SortOrder.Descending ? " DESC" : "")));
        }

        private static string Alias(Identifier a) { return a == null ? "" : " AS " + Quote(a.Value); }

        private string TableRef(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n: return Quote(Table(n.SchemaObject)) + Alias(n.Alias);
                case QueryDerivedTable d: return Subquery(d.QueryExpression) + Alias(d.Alias);
                case QualifiedJoin j:
                    {
                        string kind = j.QualifiedJoinType == QualifiedJoinType.LeftOuter ? " LEFT JOIN " : j.QualifiedJoinType == QualifiedJoinType.RightOuter ? " RIGHT JOIN "
                            : j.QualifiedJoinType == QualifiedJoinType.FullOuter ? " FULL JOIN " : " INNER JOIN ";
                        return TableRef(j.FirstTableReference) + kind + TableRef(j.SecondTableReference) + " ON " + Bool(j.SearchCondition);
                    }
                case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                    return TableRef(u.FirstTableReference) + " CROSS JOIN " + TableRef(u.SecondTableReference);
                case UnqualifiedJoin u when u.SecondTableReference is QueryDerivedTable d && d.QueryExpression is QuerySpecification s && s.FromClause == null:
                    // OUTER APPLY (SELECT name = <correlated scalar>, ...) N: its columns are scalars of the left side's rows
                    return "(SELECT *, " + string.Join(", ", s.SelectElements.Cast<SelectScalarExpression>().Select(x => Expr(x.Expression) + " AS " + Quote(x.ColumnName.Value)))
                        + " FROM " + TableRef(u.FirstTableReference) + ")" + Alias(d.Alias);
                case JoinParenthesisTableReference p: return "(" + TableRef(p.Join) + ")";
                case VariableMethodCallTableReference v when v.MethodName.Value.Equals("nodes", StringComparison.OrdinalIgnoreCase):
                    // @x.nodes('path') T(c): one row per selected element; T.c.value()/query() read it (tsql_xml)
                    return "(SELECT value AS " + Quote(v.Columns[0].Value) + " FROM json_each(tsql_xml_nodes(" + Var(v.Variable.Name) + ", " + Expr(v.Parameters[0]) + ")))" + Alias(v.Alias);
                case SchemaObjectFunctionTableReference f when Table(f.SchemaObject).Equals("f_splitstr", StringComparison.OrdinalIgnoreCase):
                    return "(SELECT value AS F1 FROM json_each(tsql_split_json(" + Expr(f.Parameters[0]) + ", " + Expr(f.Parameters[1]) + ")))" + Alias(f.Alias);
                default: throw new NotSupportedException("T-SQL table reference " + t.GetType().Name);
            }
        }

        // ---------- data changes ----------

        private static NamedTableReference Target(TableReference t)
        {
            var n = t as NamedTableReference;
            if (n == null) throw new NotSupportedException("T-SQL target " + t.GetType().Name);
            return n;
        }

        public string Insert(InsertSpecification ins)
        {
            string table = Table(Target(ins.Target).SchemaObject);
            var columns = engine.Columns(table);
            List<Engine.ColumnInfo> targets = ins.Columns.Count > 0
                ? ins.Columns.Select(c => Find(columns, table, c.MultiPartIdentifier.Identifiers.Last().Value)).ToList()
                : columns.Where(c => !c.Identity).ToList();
            string head = "INSERT INTO " + Quote(table) + "(" + string.Join(", ", targets.Select(c => Quote(c.Name))) + ") ";
            switch (ins.InsertSource)
            {
                case ValuesInsertSource v when v.IsDefaultValues: return "INSERT INTO " + Quote(table) + " DEFAULT VALUES";
                case ValuesInsertSource v:
                    return head + "VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select((x, i) => Store(targets[i], x))) + ")"));
                case SelectInsertSource s: return head + Query(s.Select);
                default: throw new NotSupportedException("T-SQL insert source " + ins.InsertSource.GetType().Name);
            }
        }

        private static Engine.ColumnInfo Find(List<Engine.ColumnInfo> columns, string table, string name)
        {
            var c = columns.FirstOrDefault(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (c == null) throw new SqlServerException("Invalid column name '" + name + "' in table '" + table + "'.");
            return c;
        }

        private string Store(Engine.ColumnInfo c, ScalarExpression value)
        {
            // The DEFAULT keyword stores NULL, not the column's default value that SQL Server
            // would insert.
            if (value is DefaultLiteral) return "NULL";
            return c.Identity ? Expr(value) : "tsql_convert(" + Lit(c.SqlType) + ", " + Expr(value) + ", NULL)";
        }

        public string Update(UpdateSpecification u)
        {
            var target = Target(u.Target);
            string name = Table(target.SchemaObject);
            string alias = name;
            if (u.FromClause != null)
            {
                // the target may be an alias of a table in FROM
                var named = Named(u.FromClause.TableReferences).FirstOrDefault(n => (n.Alias != null && n.Alias.Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                    || (n.Alias == null && Table(n.SchemaObject).Equals(name, StringComparison.OrdinalIgnoreCase)));
                if (named == null) named = Named(u.FromClause.TableReferences).First(n => Table(n.SchemaObject).Equals(name, StringComparison.OrdinalIgnoreCase));
                name = Table(named.SchemaObject);
                alias = named.Alias == null ? name : named.Alias.Value;
            }
            var columns = engine.Columns(name);
            string from = u.FromClause == null ? null : " FROM " + string.Join(", ", u.FromClause.TableReferences.Select(TableRef));
            string where = u.WhereClause == null ? "" : Bool(u.WhereClause.SearchCondition);
            var sets = new List<string>();
            foreach (var clause in u.SetClauses)
            {
                var a = clause as AssignmentSetClause;
                if (a == null || a.Column == null) throw new NotSupportedException("T-SQL SET clause");
                var col = Find(columns, name, a.Column.MultiPartIdentifier.Identifiers.Last().Value);
                if (sets.Any(x => x.StartsWith(Quote(col.Name) + " = ")))
                    throw new SqlServerException("The column name '" + col.Name + "' is specified more than once in the SET clause or column list of an INSERT. A column cannot be assigned more than one value in the same clause.");
                string value = Store(col, a.NewValue);
                if (a.AssignmentKind == AssignmentKind.AddEquals) value = "tsql_add(" + Quote(col.Name) + ", " + Expr(a.NewValue) + ")";
                if (from != null) value = "(SELECT " + value + from + " WHERE " + Quote(alias) + ".rowid = __u.rowid" + (where == "" ? "" : " AND (" + where + ")") + " LIMIT 1)";
                sets.Add(Quote(col.Name) + " = " + value);
            }
            if (from == null) return "UPDATE " + Quote(name) + " SET " + string.Join(", ", sets) + (where == "" ? "" : " WHERE " + where);
            return "UPDATE " + Quote(name) + " AS __u SET " + string.Join(", ", sets) + " WHERE __u.rowid IN (SELECT " + Quote(alias) + ".rowid" + from + (where == "" ? "" : " WHERE " + where) + ")";
        }

        private static IEnumerable<NamedTableReference> Named(IEnumerable<TableReference> refs)
        {
            foreach (var r in refs)
            {
                if (r is NamedTableReference n) yield return n;
                else if (r is JoinTableReference j) foreach (var x in Named(new[] { j.FirstTableReference, j.SecondTableReference })) yield return x;
                else if (r is JoinParenthesisTableReference p) foreach (var x in Named(new[] { p.Join })) yield return x;
            }
        }

        public string Delete(DeleteSpecification d)
        {
            string name = Table(Target(d.Target).SchemaObject);
            string where = d.WhereClause == null ? "" : Bool(d.WhereClause.SearchCondition);
            if (d.FromClause == null) return "DELETE FROM " + Quote(name) + (where == "" ? "" : " WHERE " + where);
            var named = Named(d.FromClause.TableReferences).First(n => (n.Alias != null && n.Alias.Value.Equals(name, StringComparison.OrdinalIgnoreCase)) || Table(n.SchemaObject).Equals(name, StringComparison.OrdinalIgnoreCase));
            string alias = named.Alias == null ? Table(named.SchemaObject) : named.Alias.Value;
            return "DELETE FROM " + Quote(Table(named.SchemaObject)) + " WHERE rowid IN (SELECT " + Quote(alias) + ".rowid FROM "
                + string.Join(", ", d.FromClause.TableReferences.Select(TableRef)) + (where == "" ? "" : " WHERE " + where) + ")";
        }

        public string CreateTable(CreateTableStatement c)
        {
            var cols = new List<string>();
            foreach (var col in c.Definition.ColumnDefinitions)
            {
                string type = TypeName(col.DataType);
                // IDENTITY(seed, increment) is ignored: SQLite's AUTOINCREMENT numbers rows from 1
                // in steps of 1 unless larger values are inserted explicitly.
                if (col.IdentityOptions != null) { cols.Add(Quote(col.ColumnIdentifier.Value) + " INTEGER PRIMARY KEY AUTOINCREMENT"); continue; }
                int? p1, p2;
                string baseName = Types.BaseName(type, out p1, out p2);
                string decl = "t_" + baseName + (Types.Kind(baseName) == "decimal" ? "_real" : "") + (type.Contains("(") ? (type.Contains("max") ? "(2147483647)" : type.Substring(type.IndexOf('('))) : "");
                string sql = Quote(col.ColumnIdentifier.Value) + " " + decl;
                if (Types.Kind(baseName) == "text") sql += " COLLATE NOCASE";
                // Of the column constraints, only NOT NULL and DEFAULT reach SQLite. PRIMARY KEY,
                // UNIQUE, CHECK and FOREIGN KEY, and all table-level constraints, are not
                // enforced, unlike in SQL Server.
                if (col.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable)) sql += " NOT NULL";
                if (col.DefaultConstraint != null) sql += " DEFAULT (" + Expr(col.DefaultConstraint.Expression).Replace("@__getdate", "tsql_getdate()") + ")";
                cols.Add(sql);
            }
            return "CREATE TABLE " + Quote(Table(c.SchemaObjectName)) + " (" + string.Join(", ", cols) + ")";
        }
    }
}
