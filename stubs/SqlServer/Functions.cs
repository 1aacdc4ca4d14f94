// Stand-in for Microsoft SQL Server (not the real server): SQL Server's types and built-in
// functions, as C# conversions and SQLite user functions that the translated SQL calls.
// dbo.Get_StrArrayStrOfIndex and dbo.f_splitstr (db/) are built in here.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal static class Types
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>"nvarchar(50)" → ("nvarchar", 50, null); "decimal(18,2)" → ("decimal", 18, 2)</summary>
        public static string BaseName(string sqlType, out int? p1, out int? p2)
        {
            p1 = p2 = null;
            string t = (sqlType ?? "").Trim().ToLowerInvariant();
            int i = t.IndexOf('(');
            if (i < 0) return t;
            string[] args = t.Substring(i + 1).TrimEnd(')').Split(',');
            int v;
            if (int.TryParse(args[0].Trim(), out v)) p1 = v;
            if (args.Length > 1 && int.TryParse(args[1].Trim(), out v)) p2 = v;
            return t.Substring(0, i).Trim();
        }

        public static string Kind(string baseName)
        {
            switch (baseName)
            {
                case "bigint": case "int": case "smallint": case "tinyint": case "integer": return "int";
                case "bit": return "bit";
                case "decimal": case "numeric": case "money": case "smallmoney": return "decimal";
                case "float": case "real": return "float";
                case "datetime": case "date": case "smalldatetime": case "datetime2": case "time": return "date";
                case "": case "sql_variant": return "";
                default: return "text";
            }
        }

        public static Type ClrType(string sqlType)
        {
            int? p1, p2;
            switch (BaseName(sqlType, out p1, out p2))
            {
                case "bigint": case "integer": return typeof(long);
                case "int": return typeof(int);
                case "smallint": return typeof(short);
                case "tinyint": return typeof(byte);
                case "bit": return typeof(bool);
                case "decimal": case "numeric": case "money": case "smallmoney": return typeof(decimal);
                case "float": return typeof(double);
                case "real": return typeof(float);
                case "datetime": case "date": case "smalldatetime": case "datetime2": return typeof(DateTime);
                default: return typeof(string);
            }
        }

        public static bool IsNumber(object v) { return v is long || v is int || v is double || v is decimal || v is short || v is byte || v is float; }

        public static bool TryNumber(object v, out double d)
        {
            d = 0;
            if (v == null || v is DBNull) return false;
            if (v is bool) { d = (bool)v ? 1 : 0; return true; }
            if (IsNumber(v)) { d = Convert.ToDouble(v, Inv); return true; }
            string s = v.ToString().Trim();
            if (s == "") return true;
            return double.TryParse(s, NumberStyles.Float, Inv, out d);
        }

        private static readonly Regex DateLike = new Regex(@"^\d{4}[-/.]\d{1,2}[-/.]\d{1,2}([ T]\d{1,2}:\d{1,2}(:\d{1,2}(\.\d+)?)?)?$|^\d{8}$");

        public static bool TryDate(object v, out DateTime d)
        {
            d = DateTime.MinValue;
            if (v is DateTime) { d = (DateTime)v; return true; }
            string s = v as string;
            if (s == null) return false;
            s = s.Trim();
            if (s.Length == 8 && s.All(char.IsDigit)) return DateTime.TryParseExact(s, "yyyyMMdd", Inv, DateTimeStyles.None, out d);
            return DateLike.IsMatch(s) && DateTime.TryParse(Regex.Replace(s, @"^(\d{4})[-/.](\d{1,2})[-/.](\d{1,2})", "$1-$2-$3"), Inv, DateTimeStyles.None, out d);
        }

        public static string Number(double d)
        {
            return d.ToString(Math.Abs(d) < 1e15 ? "0.##########" : "R", Inv);
        }

        private static Exception Fail(object v, string type)
        {
            return new SqlServerException("Conversion failed when converting the value '" + v + "' to data type " + type + ".");
        }

        /// <summary>SQL Server's conversion of a value to a type, in SQLite's storage form (long, double, string, byte[] or null).</summary>
        public static object Coerce(string sqlType, object v, int? style = null)
        {
            if (v == null || v is DBNull) return null;
            int? p1, p2;
            string name = BaseName(sqlType, out p1, out p2);
            double d;
            DateTime dt;
            switch (Kind(name))
            {
                case "int":
                    if (v is string && ((string)v).Trim() == "") return 0L;
                    // A string such as '2.7' becomes 2 here, where SQL Server fails to convert a
                    // decimal string to int; no range is checked either, so 3000000000 to int
                    // gives the value instead of SQL Server's arithmetic overflow error.
                    if (v is DateTime || (v is string && !TryNumber(v, out d))) throw Fail(v, name);
                    TryNumber(v, out d);
                    return (long)Math.Truncate(d);
                case "bit":
                    string b = v.ToString().Trim();
                    if (b.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                    if (b.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
                    if (!TryNumber(v, out d)) throw Fail(v, name);
                    return d != 0 ? 1L : 0L;
                case "decimal":
                    if (v is string && ((string)v).Trim() == "") throw Fail(v, name);
                    if (!TryNumber(v, out d)) throw Fail(v, name);
                    // The precision in p1 is never checked here, so a value too large for
                    // decimal(5,2) comes back rounded instead of raising SQL Server's arithmetic
                    // overflow error.
                    int scale = name.EndsWith("money") ? 4 : p2 ?? 0;
                    return Math.Round(d, scale, MidpointRounding.AwayFromZero);
                case "float":
                    if (!TryNumber(v, out d)) throw Fail(v, name);
                    return d;
                case "date":
                    if (v is string && ((string)v).Trim() == "") return new DateTime(1900, 1, 1).ToString(DateFormat);
                    if (TryDate(v, out dt) || (v is string && DateTime.TryParse((string)v, Inv, DateTimeStyles.None, out dt)))
                        return (name == "date" ? dt.Date : dt).ToString(DateFormat);
                    // SQL Server refuses an explicit conversion of a number to date, while here
                    // any date-kind target adds the number as days to 1900-01-01.
                    if (IsNumber(v)) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v)).ToString(DateFormat);
                    throw Fail(v, name);
                case "text":
                    string s;
                    if (v is double || v is decimal || v is float) s = Number(Convert.ToDouble(v));
                    else if (v is bool) s = (bool)v ? "1" : "0";
                    else if (v is DateTime) s = ((DateTime)v).ToString(DateFormat);
                    else if (v is byte[]) s = Encoding.UTF8.GetString((byte[])v);
                    else s = Convert.ToString(v, Inv);
                    // Any string that reads as a date is reformatted by the style, whereas SQL
                    // Server applies a date style only to a date-typed source and ignores it for
                    // character input.
                    if (style != null && TryDate(s, out dt) && !(v is long)) s = DateStyle(dt, style.Value);
                    if (name == "uniqueidentifier") return s;
                    if (p1 != null && p1 > 0 && s.Length > p1) s = s.Substring(0, p1.Value);
                    else if (p1 == null && sqlType.IndexOf('(') < 0 && s.Length > 30 && (name.EndsWith("char"))) s = s.Substring(0, 30);
                    return s;
                default:
                    return v is DateTime ? ((DateTime)v).ToString(DateFormat) : v is decimal ? (object)Convert.ToDouble(v) : v is bool ? ((bool)v ? 1L : 0L) : v is int || v is short || v is byte ? Convert.ToInt64(v) : v;
            }
        }

        private static string DateStyle(DateTime d, int style)
        {
            switch (style)
            {
                case 23: case 126: return d.ToString("yyyy-MM-dd" + (style == 126 ? "THH:mm:ss.fff" : ""), Inv);
                case 102: return d.ToString("yyyy.MM.dd", Inv);
                case 111: return d.ToString("yyyy/MM/dd", Inv);
                case 112: return d.ToString("yyyyMMdd", Inv);
                case 108: return d.ToString("HH:mm:ss", Inv);
                case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
                // Styles other than the seven above fall back to the default format here, where
                // SQL Server has a format for each (101 gives mm/dd/yyyy).
                default: return d.ToString(DateFormat, Inv);
            }
        }

        /// <summary>SQLite's stored value as the .NET value of a column of that SQL Server type.</summary>
        public static object ToClr(Type type, object raw)
        {
            if (raw == null || raw is DBNull) return DBNull.Value;
            if (type == typeof(string)) return Coerce("nvarchar(max)", raw);
            if (type == typeof(DateTime)) { DateTime d; if (TryDate(Coerce("datetime", raw), out d)) return d; }
            if (type == typeof(bool)) return Convert.ToInt64(Coerce("bit", raw)) != 0;
            if (type == typeof(decimal)) return Math.Round(Convert.ToDecimal(Coerce("float", raw)), 10);
            object n = Coerce(type == typeof(double) || type == typeof(float) ? "float" : "bigint", raw);
            return Convert.ChangeType(n, type, Inv);
        }
    }

    /// <summary>The user functions that translated SQL calls.</summary>
    internal static class Functions
    {
        private static bool registered;

        public static void Register()
        {
            if (registered) return;
            foreach (Type t in typeof(Functions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                if (t.IsSubclassOf(typeof(SqliteFunction)) && !t.IsAbstract) SqliteFunction.RegisterFunction(t);
            registered = true;
        }

        /// <summary>
        /// A function's error must not unwind through SQLite's native frames (the process then hangs):
        /// it is kept here and the engine raises it once SQLite has returned.
        /// </summary>
        [ThreadStatic] private static Exception error;

        public static Exception TakeError()
        {
            Exception e = error;
            error = null;
            return e;
        }

        internal abstract class Fn : SqliteFunction
        {
            protected abstract object Call(object[] a);

            public sealed override object Invoke(object[] args)
            {
                try { return Call(args); }
                catch (Exception e) { if (error == null) error = e; return null; }
            }
        }

        private static string Str(object v) { return v == null || v is DBNull ? null : (string)Types.Coerce("nvarchar(max)", v); }
        private static bool Null(params object[] a) { return a.Any(x => x == null || x is DBNull); }

        /// <summary>T-SQL '+': numbers add, strings concatenate, a date plus a number adds days.</summary>
        public static object Add(object a, object b)
        {
            if (Null(a, b)) return null;
            double x, y;
            DateTime d;
            if (a is string && b is string) return (string)a + (string)b;
            if (Types.IsNumber(a) && Types.IsNumber(b))
                return a is long && b is long ? (object)((long)a + (long)b) : Convert.ToDouble(a) + Convert.ToDouble(b);
            if (a is string && Types.IsNumber(b) && Types.TryDate(a, out d)) return d.AddDays(Convert.ToDouble(b)).ToString(Types.DateFormat);
            if (Types.TryNumber(a, out x) && Types.TryNumber(b, out y)) return a is long && b is long ? (object)((long)x + (long)y) : x + y;
            // A non-numeric side makes the values concatenate here, so 'abc' + 1 gives 'abc1',
            // while SQL Server converts the string to the number's type and fails.
            return Str(a) + Str(b);
        }

        /// <summary>SQL Server comparison: -1, 0, 1, or NULL when either side is NULL. Text is case-insensitive and ignores trailing spaces.</summary>
        public static object CompareValues(object a, object b)
        {
            if (Null(a, b)) return null;
            double x, y;
            if ((Types.IsNumber(a) || Types.IsNumber(b)) && Types.TryNumber(a, out x) && Types.TryNumber(b, out y))
                return (long)x.CompareTo(y);
            DateTime d1, d2;
            if (Types.TryDate(a, out d1) && Types.TryDate(b, out d2)) return (long)d1.CompareTo(d2);
            return (long)Math.Sign(string.Compare(Str(a).TrimEnd(), Str(b).TrimEnd(), StringComparison.OrdinalIgnoreCase));
        }

        private static DateTime Date(object v)
        {
            DateTime d;
            if (!Types.TryDate(Types.Coerce("datetime", v), out d)) throw new SqlServerException("bad date " + v);
            return d;
        }

        private static string Unit(object u)
        {
            switch (Str(u).ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                // Millisecond, microsecond and nanosecond parts raise this error here, though SQL
                // Server accepts them.
                default: throw new SqlServerException("unknown date part " + u);
            }
        }

        public static object DatePart(object unit, object v)
        {
            if (Null(v)) return null;
            DateTime d = Date(v);
            switch (Unit(unit))
            {
                case "year": return (long)d.Year;
                case "quarter": return (long)((d.Month + 2) / 3);
                case "month": return (long)d.Month;
                case "dayofyear": return (long)d.DayOfYear;
                case "day": return (long)d.Day;
                case "week": return (long)CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case "weekday": return (long)d.DayOfWeek + 1;
                case "hour": return (long)d.Hour;
                case "minute": return (long)d.Minute;
                default: return (long)d.Second;
            }
        }

        /// <summary>DATEDIFF counts the boundaries crossed.</summary>
        public static object DateDiff(object unit, object a, object b)
        {
            if (Null(a, b)) return null;
            DateTime x = Date(a), y = Date(b);
            switch (Unit(unit))
            {
                case "year": return (long)(y.Year - x.Year);
                case "quarter": return (long)((y.Year - x.Year) * 4 + (y.Month + 2) / 3 - (x.Month + 2) / 3);
                case "month": return (long)((y.Year - x.Year) * 12 + y.Month - x.Month);
                case "week": return (long)Math.Floor((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)(new DateTime(y.Year, y.Month, y.Day, y.Hour, 0, 0) - new DateTime(x.Year, x.Month, x.Day, x.Hour, 0, 0)).TotalHours;
                case "minute": return (long)(new DateTime(y.Year, y.Month, y.Day, y.Hour, y.Minute, 0) - new DateTime(x.Year, x.Month, x.Day, x.Hour, x.Minute, 0)).TotalMinutes;
                case "second": return (long)(y.AddMilliseconds(-y.Millisecond) - x.AddMilliseconds(-x.Millisecond)).TotalSeconds;
                default: return (long)(y.Date - x.Date).TotalDays;
            }
        }

        public static object DateAdd(object unit, object n, object v)
        {
            if (Null(n, v)) return null;
            DateTime d = Date(v);
            int k = Convert.ToInt32(Types.Coerce("int", n));
            switch (Unit(unit))
            {
                case "year": d = d.AddYears(k); break;
                case "quarter": d = d.AddMonths(3 * k); break;
                case "month": d = d.AddMonths(k); break;
                case "week": d = d.AddDays(7 * k); break;
                case "hour": d = d.AddHours(k); break;
                case "minute": d = d.AddMinutes(k); break;
                case "second": d = d.AddSeconds(k); break;
                default: d = d.AddDays(k); break;
            }
            return d.ToString(Types.DateFormat);
        }

        private static Regex LikeRegex(string pattern)
        {
            var sb = new StringBuilder("^");
            // Only % and _ act as wildcards; brackets match literally, unlike SQL Server's LIKE,
            // where [a-z] and [^a-z] are character classes.
            foreach (char c in pattern) sb.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            return new Regex(sb.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        [SqliteFunction(Name = "tsql_add", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnAdd : Fn { protected override object Call(object[] a) { return Add(a[0], a[1]); } }

        [SqliteFunction(Name = "tsql_cmp", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnCmp : Fn { protected override object Call(object[] a) { return CompareValues(a[0], a[1]); } }

        [SqliteFunction(Name = "tsql_convert", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class FnConvert : Fn
        {
            protected override object Call(object[] a)
            {
                return Types.Coerce((string)a[0], a[1], a[2] == null || a[2] is DBNull ? (int?)null : Convert.ToInt32(a[2]));
            }
        }

        [SqliteFunction(Name = "tsql_len", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class FnLen : Fn { protected override object Call(object[] a) { return Null(a[0]) ? null : (object)(long)Str(a[0]).TrimEnd().Length; } }

        [SqliteFunction(Name = "tsql_charindex", Arguments = -1, FuncType = FunctionType.Scalar)]
        private class FnCharIndex : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0], a[1])) return null;
                int start = a.Length > 2 && !Null(a[2]) ? Math.Max(1, Convert.ToInt32(a[2])) : 1;
                string s = Str(a[1]);
                return start > s.Length ? 0L : (long)(s.IndexOf(Str(a[0]), start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            }
        }

        [SqliteFunction(Name = "tsql_patindex", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnPatIndex : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0], a[1])) return null;
                string p = Str(a[0]), s = Str(a[1]);
                // Dropping the leading % lets a match start anywhere, so PATINDEX('abc%', 'xabc')
                // gives 2 here but 0 in SQL Server.
                var inner = LikeRegex(p.Trim('%'));
                for (int i = 0; i < s.Length; i++)
                    for (int j = s.Length; j > i; j--)
                        if (inner.IsMatch(s.Substring(i, j - i)) && (p.EndsWith("%") || j == s.Length)) return (long)i + 1;
                return 0L;
            }
        }

        [SqliteFunction(Name = "tsql_stuff", Arguments = 4, FuncType = FunctionType.Scalar)]
        private class FnStuff : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0], a[1], a[2])) return null;
                string s = Str(a[0]);
                int start = Convert.ToInt32(a[1]), len = Convert.ToInt32(a[2]);
                if (start < 1 || start > s.Length || len < 0) return null;
                return s.Substring(0, start - 1) + (Str(a[3]) ?? "") + s.Substring(Math.Min(s.Length, start - 1 + len));
            }
        }

        [SqliteFunction(Name = "tsql_right", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnRight : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0], a[1])) return null;
                string s = Str(a[0]);
                // A negative length gives an empty string here, where SQL Server's RIGHT raises an
                // invalid length error.
                int n = Math.Max(0, Convert.ToInt32(a[1]));
                return n >= s.Length ? s : s.Substring(s.Length - n);
            }
        }

        [SqliteFunction(Name = "tsql_datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class FnDateDiff : Fn { protected override object Call(object[] a) { return DateDiff(a[0], a[1], a[2]); } }

        [SqliteFunction(Name = "tsql_dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class FnDateAdd : Fn { protected override object Call(object[] a) { return DateAdd(a[0], a[1], a[2]); } }

        [SqliteFunction(Name = "tsql_datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnDatePart : Fn { protected override object Call(object[] a) { return DatePart(a[0], a[1]); } }

        [SqliteFunction(Name = "tsql_getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class FnGetDate : Fn { protected override object Call(object[] a) { return DateTime.Now.ToString(Types.DateFormat); } }

        [SqliteFunction(Name = "tsql_newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class FnNewId : Fn { protected override object Call(object[] a) { return Guid.NewGuid().ToString().ToUpperInvariant(); } }

        [SqliteFunction(Name = "tsql_isnumeric", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class FnIsNumeric : Fn
        {
            protected override object Call(object[] a)
            {
                double d;
                // Only invariant float syntax counts, so '$' or '1,000' gives 0 here, though SQL
                // Server's ISNUMERIC returns 1 for both.
                return !Null(a[0]) && (Types.IsNumber(a[0]) || (Str(a[0]).Trim() != "" && Types.TryNumber(a[0], out d))) ? 1L : 0L;
            }
        }

        /// <summary>dbo.f_splitstr(s, sep) as a JSON array for json_each.</summary>
        [SqliteFunction(Name = "tsql_split_json", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnSplit : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0]) || Str(a[0]) == "") return "[]";
                var parts = Str(a[0]).Split(new[] { Str(a[1]) }, StringSplitOptions.None);
                return "[" + string.Join(",", parts.Select(p => "\"" + p.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"")) + "]";
            }
        }

        /// <summary>dbo.Get_StrArrayStrOfIndex(s, sep, n): the n-th (1-based) item of s split by sep, or '' when there is none.</summary>
        [SqliteFunction(Name = "tsql_strarray", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class FnStrArray : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0], a[1], a[2])) return null;
                var parts = Str(a[0]).Split(new[] { Str(a[1]) }, StringSplitOptions.None);
                int n = Convert.ToInt32(a[2]);
                return n >= 1 && n <= parts.Length ? parts[n - 1] : "";
            }
        }

        /// <summary>xml.nodes(path): the selected elements as a JSON array for json_each, each marked as the context node of its row.</summary>
        [SqliteFunction(Name = "tsql_xml_nodes", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnXmlNodes : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0]) || Str(a[0]).Trim() == "") return "[]";
                var nodes = ((System.Collections.IEnumerable)XDocument.Parse(Str(a[0])).XPathEvaluate(Str(a[1]))).OfType<XElement>();
                return "[" + string.Join(",", nodes.Select(e => "\"" + ("<?tsql-node?>" + e.ToString(SaveOptions.DisableFormatting))
                    .Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"")) + "]";
            }
        }

        /// <summary>xml.query('count(...)') / sum(data(...)) / value(...): an XPath over the stored text.</summary>
        [SqliteFunction(Name = "tsql_xml", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class FnXml : Fn
        {
            protected override object Call(object[] a)
            {
                if (Null(a[0]) || Str(a[0]).Trim() == "") return null;
                string path = Regex.Replace(Str(a[1]), @"data\(([^)]*)\)", "$1");
                path = Regex.Replace(path, @"\)\[1\]$", ")");
                XDocument doc = XDocument.Parse(Str(a[0]));
                XNode context = doc.FirstNode is XProcessingInstruction pi && pi.Target == "tsql-node" ? (XNode)doc.Root : doc;  // a row of nodes()
                object r = context.XPathEvaluate(path.StartsWith("(") ? path.Substring(1, path.LastIndexOf(')') - 1) : path);
                if (r is double) return (double)r;
                var first = ((System.Collections.IEnumerable)r).Cast<XObject>().FirstOrDefault();
                return first is XElement ? ((XElement)first).Value : first is XAttribute ? ((XAttribute)first).Value : null;
            }
        }
    }
}
