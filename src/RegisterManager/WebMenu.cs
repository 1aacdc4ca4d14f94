/*
 * Reads the visible rows of the Web_Menu table into a DataTable, sorted by OrderID and then by
 * MenuID as a number. querySonMenuId narrows that same read to the children of one parent by
 * building a FatherMenuID filter and passing it to query.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class WebMenu
    {
        public DataTable query(string Condition)
        {
            string selSql = "select b.MenuID, b.MenuName, b.FatherMenuID, b.URL, b.Layer,B.ContainUrl, b.IsLeaf,b.OrderID,b.IconIndex from Web_Menu b  where IsShow = 1 \n \n";
            // Condition is appended as raw text after "where IsShow = 1", so it must begin with a
            // connector such as AND; null or "" leaves every visible menu row in the result.
            if (Condition != null && !Condition.Equals(""))
            {
                selSql += Condition;
            }
            // The bigint cast gives numeric order within the same OrderID, so MenuID "10" sorts
            // after "9" and not before "2".
            selSql += @" Order by b.OrderID, cast(b.MenuID as bigint) asc ";
            DataTable toReturn = new DataTable();
            COSystemLib.DataSource.Query(selSql, null, toReturn);
            return toReturn;
        }

        public DataTable querySonMenuId(string fatherMenuId)
        {
            DataTable rtnValue = new DataTable();
            string strWhere = "";
            if (!string.IsNullOrEmpty(fatherMenuId))
            {
                // Doubling single quotes keeps an id such as O'1 inside the string literal; a null
                // or empty id adds no filter, so all visible menus come back.
                strWhere += " AND  b.[FatherMenuID] = '" + fatherMenuId.Replace("'", "''") + "'";
            }

            return query(strWhere);
        }
    }
}
