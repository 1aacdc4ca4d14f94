/*
 * Reads report definitions and renders a stored template once per data row, substituting
 * {ColumnName} placeholders with that row's values.
 */
using System;
using System.Data;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace ReportManagerLib
{
    /// <summary>
    /// 报表定义（System_ReportDefinition）与报表生成：模板 ReportContent 中的 {列名} 以数据行的值替换，每行一份
    /// </summary>
    public class Report
    {
        public DataTable findDefinitionByCondition(string whereClause)
        {
            DataTable dt = new DataTable();
            // whereClause is appended as-is after the table name, so an empty string returns every
            // definition.
            DataSource.Query("select * from System_ReportDefinition " + whereClause, null, dt);
            return dt;
        }

        public string ReportView(string reportId, DataTable data)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, reportId);
            DataTable dt = new DataTable();
            DataSource.Query("select ReportContent from System_ReportDefinition where ID=@ID", param, dt);
            // An unknown report ID yields an empty string, not an error.
            if (dt.Rows.Count == 0) return "";
            string template = PublicFuction.CNullToStr(dt.Rows[0][0]);
            StringBuilder result = new StringBuilder();
            // StringBuilder.Replace is ordinal and case-sensitive, and placeholders that name no
            // column stay as written. For example, the template "<b>{Name}</b>" with rows A and B
            // gives "<b>A</b><b>B</b>"; an empty table gives "".
            foreach (DataRow row in data.Rows)
            {
                StringBuilder page = new StringBuilder(template);
                foreach (DataColumn col in data.Columns)
                    page.Replace("{" + col.ColumnName + "}", PublicFuction.CNullToStr(row[col]));
                result.Append(page);
            }
            return result.ToString();
        }
    }
}
