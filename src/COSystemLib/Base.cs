/*
 * Holds shared data-access helpers: a return code, an ordered list of SQL parameters,
 * null-tolerant conversions of database values, fixed-key DES text encryption, and serial codes
 * read from the System_CodeRule table. Code numbering goes through RoleCodeRule, which runs
 * DataSource.Query with a parameter list. GetRoleCode only previews the next code. ConfirmRoleCode
 * puts an update ahead of the select in the same batch, so the serial it reads back is the one it
 * just took.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace COSystemLib.Base
{
    /// <summary>
    /// 操作返回码：Code 为返回码，Summary 为说明（或返回的值）
    /// </summary>
    public class ReturnCode
    {
        public int Code { get; set; }
        public string Summary { get; set; } = "";
        /// <summary>消息，同 Summary</summary>
        public string Message { get { return Summary; } }
    }

    /// <summary>
    /// 参数列表：按加入顺序保存参数，执行后输出参数的值写回原参数
    /// </summary>
    public class ParameterList
    {
        /// <summary>
        /// Insertion order is kept, and getParameter reads by that position, so output values are
        /// found at the index where they were added.
        /// </summary>
        private readonly List<SqlParameter> list = new List<SqlParameter>();

        public int ParametersCount { get { return list.Count; } }

        /// <summary>按值加参数，类型由值推断；null 为数据库空值</summary>
        public void addParameter(string name, object value)
        {
            // ADO.NET does not send a parameter whose Value is null, so null is swapped for
            // DBNull.Value, which sends SQL NULL.
            list.Add(new SqlParameter(name, value ?? DBNull.Value));
        }

        /// <summary>加输出参数（如 @ErrMsg）</summary>
        public void addParameter(string name, SqlDbType type, int size)
        {
            // No value is set; size caps how much of a variable-length output comes back.
            list.Add(new SqlParameter(name, type, size) { Direction = ParameterDirection.Output });
        }

        public void addParameter(string name, SqlDbType type, int size, object value)
        {
            list.Add(new SqlParameter(name, type, size) { Value = value ?? DBNull.Value });
        }

        public SqlParameter getParameter(int index)
        {
            return list[index];
        }

        public void clareParameters()
        {
            list.Clear();
        }
    }

    /// <summary>
    /// 公共转换函数
    /// </summary>
    public static class PublicFuction
    {
        private static bool IsNull(object value)
        {
            // Whitespace-only strings count as empty here, although CNullToStr keeps them as they
            // are.
            return value == null || value == DBNull.Value || value.ToString().Trim() == "";
        }

        public static string CNullToStr(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        public static decimal CNullToDec(object value)
        {
            if (IsNull(value)) return 0m;
            // Non-string convertibles such as int, double or bool (true gives 1) convert directly;
            // a DateTime throws InvalidCastException here, and an out-of-range double throws
            // OverflowException.
            if (value is IConvertible && !(value is string)) return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            decimal d;
            // Parsed with the invariant culture and Float style: "1.5e2" gives 150, while "1,000"
            // or any other unparseable text gives 0.
            return decimal.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0m;
        }

        public static long CNullToInt64(object value)
        {
            // Truncates toward zero ("-2.7" gives -2); a value outside the long range throws
            // OverflowException on the cast.
            return (long)decimal.Truncate(CNullToDec(value));
        }

        public static int CNullToInt(object value)
        {
            // Same as CNullToInt64 but for int, so "3000000000" throws OverflowException.
            return (int)decimal.Truncate(CNullToDec(value));
        }

        public static DateTime CNullToDate(object value)
        {
            if (value is DateTime) return (DateTime)value;
            DateTime d;
            // Parsed with the current culture; null, blank or unparseable input gives
            // DateTime.MinValue, which callers read as "no date".
            return !IsNull(value) && DateTime.TryParse(value.ToString(), out d) ? d : DateTime.MinValue;
        }

        public static string CNullToDate(object value, string format)
        {
            DateTime d = CNullToDate(value);
            // Any MinValue result prints as "", including a stored date that really is MinValue.
            return d == DateTime.MinValue ? "" : d.ToString(format);
        }

        public static string CNullToDateString(object value)
        {
            return CNullToDate(value, "yyyy-MM-dd");
        }

        /// <summary>转成 SQL 字符串常量里的内容（单引号成对）</summary>
        public static string CStrToSqlStr(string value)
        {
            // Only doubles quotes ("O'Neil" becomes "O''Neil"); the caller still has to wrap the
            // result in quotes.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Each string is eight ASCII characters, which is the key and block size DES requires.
        /// </summary>
        private static readonly byte[] DesKey = Encoding.ASCII.GetBytes("COSysLib");
        private static readonly byte[] DesIV = Encoding.ASCII.GetBytes("RegMgr01");

        /// <summary>加密（DES，Base64 结果）</summary>
        public static string Encrypt(string plain)
        {
            using (var des = DES.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
                // DES.Create defaults to CBC with PKCS7 padding. With the key and IV fixed, equal
                // plaintexts always give equal Base64 output, and only Decrypt with the same pair
                // reverses it.
                return Convert.ToBase64String(des.CreateEncryptor(DesKey, DesIV).TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>解密 Encrypt 的结果</summary>
        public static string Decrypt(string cipher)
        {
            using (var des = DES.Create())
            {
                byte[] data = Convert.FromBase64String(cipher ?? "");
                return Encoding.UTF8.GetString(des.CreateDecryptor(DesKey, DesIV).TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 按编码规则（System_CodeRule）取下一个编码：前缀&amp;日期&amp;流水号，不占用
        /// </summary>
        public static string GetRoleCode(string ruleId)
        {
            DataTable dt = RoleCodeRule(ruleId, "");
            // Today is formatted with the rule's DateFormat, so the format decides when the serial
            // restarts. For example, "yyyyMM" makes it restart each month.
            string date = DateTime.Now.ToString(CNullToStr(dt.Rows[0]["DateFormat"]));
            // Worked example: CurrentSerial 7, SerialDate equal to today's string and SerialLength
            // 4 give 8, which pads to "0008". Nothing is written, so two callers can preview the
            // same code.
            int next = (CNullToStr(dt.Rows[0]["SerialDate"]) == date ? CNullToInt(dt.Rows[0]["CurrentSerial"]) : 0) + 1;
            return dt.Rows[0]["Prefix"] + "&" + date + "&" + next.ToString().PadLeft(CNullToInt(dt.Rows[0]["SerialLength"]), '0');
        }

        /// <summary>
        /// 确认（占用）编码：流水号前进一位，返回实际占用的编码
        /// </summary>
        public static string ConfirmRoleCode(string ruleId, string prefix, string date, string serial)
        {
            // In one batch the update bumps CurrentSerial when SerialDate equals @Date, or resets
            // it to 1 otherwise, and the select then reads the new value. The date passed in
            // should be the one from the previewed code.
            DataTable dt = RoleCodeRule(ruleId, "update System_CodeRule set CurrentSerial=case when SerialDate=@Date then CurrentSerial+1 else 1 end,SerialDate=@Date where RuleID=@RuleID\n", date);
            // The code is rebuilt from the stored serial, so it differs from the previewed code
            // when another caller confirmed first.
            return prefix + "&" + date + "&" + CNullToStr(dt.Rows[0]["CurrentSerial"]).PadLeft(CNullToInt(dt.Rows[0]["SerialLength"]), '0');
        }

        private static DataTable RoleCodeRule(string ruleId, string update, string date = "")
        {
            ParameterList param = new ParameterList();
            param.addParameter("@RuleID", SqlDbType.VarChar, 20, ruleId);
            param.addParameter("@Date", SqlDbType.VarChar, 20, date);
            DataTable dt = new DataTable();
            // The update text is empty for a preview, leaving only the select.
            ReturnCode rc = DataSource.Query(update + "select * from System_CodeRule where RuleID=@RuleID", param, dt);
            // Summary is appended so that the reason the query returned no row shows up in the
            // exception message.
            if (dt.Rows.Count == 0) throw new InvalidOperationException("编码规则不存在：" + ruleId + " " + rc.Summary);
            return dt;
        }
    }
}
