/*
 * Reads, saves and deletes award-activity records, each of which is a master row in
 * Register_WebResourceActivity plus one detail row in a per-award table named by TableName. The
 * query methods join the detail table to the master and to WEB_Resource, and the ID-based lookups
 * funnel into GetInfoByQurey after reducing their input to a number. Save and NewSave build one
 * parameterised SQL batch from a Hashtable of column names and values, inserting master then
 * detail in a transaction for new records or updating existing ones. Delete and DeleteAll clean ID
 * lists through ToIdList and remove detail rows before their master rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
namespace RegisterManager.Activity
{
    /*****************************************************************************************
     * 荣誉活动基类
     * 这个类描述了荣誉活动的标准和接口
     * ***************************************************************************************/
    public class ActivityBase
    {
        /// <summary>
        /// 表名
        /// </summary>
        protected string TableName;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="tableName"></param>
        public ActivityBase(string tableName)
        {
            // TableName is concatenated as-is into every detail-table statement below, so it must
            // be a real table name that has ID and WebResourceActivityID columns.
            TableName = tableName;
        }
        /// <summary>
        /// 将逗号分隔的编号整理为只含数字的列表
        /// </summary>
        /// <param name="ids">编号列表</param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            // A null input is treated as empty, so the method returns an empty string instead of
            // throwing.
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                // Parts that are not whole numbers are dropped, and kept parts are rewritten in
                // canonical form; for example "3, x,07" gives "3,7", since long.TryParse allows
                // surrounding spaces.
                if (long.TryParse(part, out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list);
        }
        #region // 获取单位信息
        /// <summary>
        /// 根据条件内容查询评选信息
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>查询结果</returns>
        public virtual DataTable GetInfoByQurey(string condition)
        {
            //书写SQL语句
            string sql = "select A.*,B.[status],B.MemberID,B.ResourceID,B.EntOrgCode,C.Title from " + TableName + " A inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID inner join WEB_Resource C on B.ResourceID = C.ID where 1=1 " + condition;
            //new 一个DataSet
            DataSet ds = new DataSet();
            //定义一个table
            DataTable table = null;
            //执行Query方法
            DataSource.Query(sql, ds);
            // Returns null when the query yields no table; a query that matches no rows yields an
            // empty table instead.
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                table = ds.Tables[0];
            }

            return table;
        }
        /// <summary>
        /// 根据评选活动编号得到信息
        /// </summary>
        /// <param name="WebResourceActivityID">评选活动编号</param>
        /// <returns></returns>
        public virtual DataTable GetInfoByResourceActivityID(string WebResourceActivityID)
        {
            long activityId;
            // If parsing fails, activityId keeps the default 0, so an input like "12a" filters on
            // WebResourceActivityID=0.
            long.TryParse(WebResourceActivityID, out activityId);
            // Only a number is ever appended here, which is why the condition can be built by
            // concatenation.
            return GetInfoByQurey(" and A.WebResourceActivityID=" + activityId);
        }
        /// <summary>
        /// 根据明细表编号查评选编号
        /// </summary>
        /// <param name="ID">明细表编号</param>
        /// <returns></returns>
        public virtual string GetWebResourceActivityID(string ID)
        {
            // The comma join with B requires the master row to exist, so a detail row whose master
            // is gone returns no result.
            string sql = "select A.WebResourceActivityID from " + TableName + " A,Register_WebResourceActivity B where A.WebResourceActivityID = B.ID and A.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            DataSet ds = new DataSet();
            // "0" is the result when the ID matches nothing, which matches the add-mode convention
            // in Save where id 0 means new.
            string WebResourceActivityID = "0";
            DataSource.Query(sql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                WebResourceActivityID = ds.Tables[0].Rows[0][0].ToString();
            }
            return WebResourceActivityID;
        }
        /// <summary>
        /// 获取上次信息
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public virtual DataTable GetOldInfo(string condition)
        {
            //书写SQL语句
            string sql = "select top 1 A.*,B.[status],B.MemberID,B.ResourceID,B.EntOrgCode,C.Title from " + TableName + " A inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID inner join WEB_Resource C on B.ResourceID = C.ID where status=5 " + condition +" order by B.ID desc ";
            //new 一个DataSet
            DataSet ds = new DataSet();
            //定义一个table
            DataTable table = null;
            //执行Query方法
            DataSource.Query(sql, ds);
            // The statement takes only the single newest row with status 5, ordered by master ID
            // descending, after applying the extra condition.
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                table = ds.Tables[0];
            }

            return table;
        }
        /// <summary>
        /// 根据活动明细表编号得到明细表信息
        /// </summary>
        /// <param name="id">明细表编号</param>
        /// <returns></returns>
        public virtual DataTable GetInfoByID(string id)
        {
            long detailId;
            // As in GetInfoByResourceActivityID, unparsable input becomes 0 rather than an error.
            long.TryParse(id, out detailId);
            return GetInfoByQurey(" and A.ID=" + detailId);
        }

        /// <summary>
        /// 根据整个活动删除对应明细信息和活动信息
        /// </summary>
        /// <param name="ids">评选活动编号</param>
        /// <returns></returns>
        public virtual ReturnCode Delete(string ids)
        {
            // Cleaning turns the list into plain comma-separated numbers before they are placed
            // inside IN (...).
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            // Both DELETEs run as one batch, detail rows first and then the master rows they point
            // to.
            rc = DataSource.Execute(" Delete from " + TableName + " where WebResourceActivityID in(" + ids + ")\r\n" +
            "            Delete from Register_WebResourceActivity where id in(" + ids + ")", null);

            return rc;
        }
        /// <summary>
        /// 根据整个活动删除所有明细表的对应信息和活动信息
        /// </summary>
        /// <param name="ids">评选活动编号</param>
        /// <returns></returns>
        public virtual ReturnCode DeleteAll(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode rc = new ReturnCode();
            // Detail rows are removed from six fixed award tables regardless of TableName, and
            // only then are the master rows deleted.
            rc = DataSource.Execute(" Delete from Register_AdvancedCommunity where WebResourceActivityID in(" + ids + ")\r\nDelete from Register_AdvancedGarden where WebResourceActivityID in(" + ids + ")\r\nDelete from Register_AdvancedManager where WebResourceActivityID in(" + ids + ")\r\nDelete from Register_AdvancedServicer where WebResourceActivityID in(" + ids + ")\r\nDelete from Register_IntegrityActivity where WebResourceActivityID in(" + ids + ")\r\nDelete from Register_ThemeActivity where WebResourceActivityID in(" + ids + ")\r\n\r\n" +
            "            Delete from Register_WebResourceActivity where id in(" + ids + ")", null);

            return rc;
        }
        /// <summary>
        /// 保存实体
        /// </summary>
        /// <param name="ht">将要保存的实体明细</param>
        /// <param name="id">返回ID</param>
        /// <param name="memberID">会员ID</param>
        /// <returns></returns>
        public virtual ReturnCode Save(Hashtable ht, ref long id, long memberID)
        {
            // A long's ToString is never empty, so in practice a new record is created only when
            // id is 0.
            bool isAdd = string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0" ? true : false;
            ParameterList pl = new ParameterList();
            StringBuilder sql = new StringBuilder();
            StringBuilder keys = new StringBuilder();
            int count = ht.Count;
            if (isAdd)
            {//新增，先增加Register_WebResourceActivity，再增加明细表
                //new 一个活动stringbuilder
                sql.Append("begin try\r\n" +
                                       "begin tran    \r\n" +
                                           "declare @ResourceActivityID bigint,@MemberID bigint;\r\n" +
                                           "select @MemberID= " + memberID + " \r\n" +
                                           "if(@MemberID<=0)\r\n" +
                                           "begin\r\n" +
                                               "select @MemberID=ID from Register_Member where RegisterID='上物协临时帐号'\r\n" +
                                           "end\r\n" +
                                           "insert into Register_WebResourceActivity(ResourceID,MemberID,[status],EntName,EntOrgCode) values(@RegResourceID,@MemberID,2,@RegEntName,@RegEntOrgCode);\r\n" +
                                           "set @ResourceActivityID = SCOPE_IDENTITY();");
                // These three keys feed the master row only, and the key lookup is case-sensitive,
                // so "resourceId", "EntName" and "EntOrgCode" must be spelled exactly this way.
                pl.addParameter("@RegResourceID", PublicFuction.CNullToStr(ht["resourceId"]));
                pl.addParameter("@RegEntName", PublicFuction.CNullToStr(ht["EntName"]));
                pl.addParameter("@RegEntOrgCode", PublicFuction.CNullToStr(ht["EntOrgCode"]));
                //添加明细表
                sql.Append("insert into " + TableName + "(");
                string key = "";
                //遍历hashTable
                foreach (var o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //由于resourceID，Regime属于master=>detail关系，不由明细表操作，故舍弃
                    if (key == "id" || key == "resourceid" || key == "entname" || key == "entorgcode")
                        continue;
                    // Column list and values list are built in the same pass, so they stay aligned
                    // even though Hashtable key order is unspecified; for {Score:" 90 "} this
                    // yields Score with @Score set to "90".
                    sql.Append(o + ",");
                    keys.Append("@" + o + ",");
                    pl.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());

                }
                // The master's new identity, captured earlier in @ResourceActivityID, becomes the
                // detail row's foreign key.
                sql.Append("WebResourceActivityID");
                keys.Append("@ResourceActivityID");

                sql.Append(") values(").Append(keys).Append(")");
                // The trailing SELECT SCOPE_IDENTITY() returns the new detail ID as the batch's
                // result set, and the CATCH block rolls back and re-raises the SQL error message.
                sql.Append(";select SCOPE_IDENTITY();commit tran ;end try begin catch\r\n                   rollback tran\r\n                    declare @mess nvarchar(200)\r\n                   set @mess = error_message();\r\n                   RAISERROR (@mess, 16, 1);\r\n                     end catch");
            }
            else
            {//明细表修改只更新明细表，主表是不容改变的
                string key="";
                // The master row is updated only when both EntName and EntOrgCode are supplied; it
                // is found through the detail row's WebResourceActivityID.
                if (ht["EntName"] != null && ht["EntOrgCode"] != null)
                {
                    sql.Append("update Register_WebResourceActivity set EntName=@RegEntName,EntOrgCode=@RegEntOrgCode ");
                    sql.Append(" where ID in (select WebResourceActivityID from " + TableName + " where  ID= @ID ) ;");
                    pl.addParameter("@RegEntName", PublicFuction.CNullToStr(ht["EntName"]));
                    pl.addParameter("@RegEntOrgCode", PublicFuction.CNullToStr(ht["EntOrgCode"]));
                }
                sql.Append("update " + TableName + " set ");
                foreach (var o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //由于resourceID，Regime属于master=>detail关系，不由明细表操作，故舍弃
                    if (key == "id" || key == "resourceid" || key == "entname" || key == "entorgcode")
                        continue;
                    // Each non-skipped key becomes a "col=@col," pair, with its value trimmed the
                    // same way as on insert.
                    sql.Append(o + "=@" + o + ",");
                    pl.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                }
                // Removing the last character strips the trailing comma of the final pair before
                // the WHERE clause is added.
                sql.Remove(sql.Length - 1, 1).Append(" where ID= @ID");
                pl.addParameter("@ID", id.ToString());
            }
            //创建一个新DataSet
            DataSet ds = new DataSet();
            //ReturnCode
            ReturnCode rc = DataSource.Query(sql.ToString(), pl, ds);
            // Only the insert batch returns a result set, so id is overwritten with the new detail
            // ID only in add mode.
            if (id == 0 || isAdd)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                {
                    // After a successful add, the caller's id holds the new detail row's ID, not
                    // the master row's ID.
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                }
            }
            // The ReturnCode from DataSource.Query is passed back unchanged; the method does not
            // inspect it.
            return rc;

        }
        /// <summary>
        /// 保存实体
        /// </summary>
        /// <param name="ht">将要保存的实体明细</param>
        /// <param name="id">返回ID</param>
        /// <param name="memberID">会员ID</param>
        /// <returns></returns>
        public virtual ReturnCode NewSave(Hashtable ht, ref long id, long memberID)
        {
            bool isAdd = string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0" ? true : false;
            ParameterList pl = new ParameterList();
            StringBuilder sql = new StringBuilder();
            StringBuilder keys = new StringBuilder();
            int count = ht.Count;
            if (isAdd)
            {//新增，先增加Register_WebResourceActivity，再增加明细表
                //new 一个活动stringbuilder
                sql.Append("begin try\r\n" +
                                       "begin tran    \r\n" +
                                           "declare @ResourceActivityID bigint,@MemberID bigint,@IntegrityID bigint,@OldIntegrityID bigint;\r\n" +
                                           "select @MemberID= " + memberID + " \r\n" +
                                           "if(@MemberID<=0)\r\n" +
                                           "begin\r\n" +
                                               "select @MemberID=ID from Register_Member where RegisterID='上物协临时帐号'\r\n" +
                                           "end\r\n" +
                                           "select top 1 @OldIntegrityID=a.ID from     Register_IntegrityActivity a\r\n" +
                                           "inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID \r\n" +
                                           "where status=5 and MemberID=@MemberID  order by b.ID desc\r\n" +
                                           "insert into Register_WebResourceActivity(ResourceID,MemberID,[status],EntName,EntOrgCode) values(@RegResourceID,@MemberID,2,@RegEntName,@RegEntOrgCode);\r\n" +
                                           "set @ResourceActivityID = SCOPE_IDENTITY();");
                pl.addParameter("@RegResourceID", PublicFuction.CNullToStr(ht["resourceId"]));
                // Here the master's name and code come from the "companyname" and
                // "orginizationcode" keys; these are not in the skip list, so they are also
                // written as detail columns.
                pl.addParameter("@RegEntName", PublicFuction.CNullToStr(ht["companyname"]));
                pl.addParameter("@RegEntOrgCode", PublicFuction.CNullToStr(ht["orginizationcode"]));
                //添加明细表
                sql.Append("insert into " + TableName + "(");
                string key = "";
                //遍历hashTable
                foreach (var o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //由于resourceID，Regime属于master=>detail关系，不由明细表操作，故舍弃
                    if (key == "id" || key == "resourceid" || key == "entname" || key == "entorgcode")
                        continue;
                    sql.Append(o + ",");
                    keys.Append("@" + o + ",");
                    pl.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());

                }
                sql.Append("WebResourceActivityID");
                keys.Append("@ResourceActivityID");
                sql.Append(") values(").Append(keys).Append(")");
                // When both the new detail ID and an earlier record exist, that record's honour
                // and project rows are copied to the new ID; with no earlier record
                // @OldIntegrityID stays NULL, the test is not true and nothing is copied.
                sql.Append(";set @IntegrityID= SCOPE_IDENTITY();\r\n" +
                    "if(@IntegrityID>0 and @OldIntegrityID>0)\r\n" +
                    "begin\r\n" +
                    "insert into Register_IntegrityHonor(IntegrityID,respectname,degree,department,ontime)\r\n" +
                    "select @IntegrityID,respectname,degree,department,ontime from Register_IntegrityHonor where IntegrityID=@OldIntegrityID  ;\r\n\r\n" +
                    "insert into Register_IntegrityProject(IntegrityID,ProjectName,ProjectType,Area,Region,Address,Telphone,Manager,Respect,Degree)\r\n" +
                    "select @IntegrityID,ProjectName,ProjectType,Area,Region,Address,Telphone,Manager,Respect,Degree from Register_IntegrityProject where IntegrityID=@OldIntegrityID ;\r\n" +
                    "end\r\n" +
                    "select @IntegrityID ;\r\n" +
                   "commit tran ;end try begin catch\r\n" +
                   "rollback tran\r\n" +
                    "declare @mess nvarchar(200)\r\n" +
                   "set @mess = error_message();\r\n" +
                   "RAISERROR (@mess, 16, 1);\r\n" +
                     "end catch");
            }
            else
            {//明细表修改只更新明细表，主表是不容改变的
                string key="";
                // This master update always runs and reads @companyname and @orginizationcode,
                // which are only defined when the loop below adds those keys as parameters; the
                // master row is located through Register_IntegrityActivity.
                sql.Append("update Register_WebResourceActivity set EntName=@companyname,EntOrgCode=@orginizationcode where ID=(select WebResourceActivityID from Register_IntegrityActivity where ID=@ID) ; ");
                sql.Append("update " + TableName + " set ");
                foreach (var o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //由于resourceID，Regime属于master=>detail关系，不由明细表操作，故舍弃
                    if (key == "id" || key == "resourceid" || key == "entname" || key == "entorgcode")
                        continue;
                    sql.Append(o + "=@" + o + ",");
                    pl.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                }
                // As in Save, the trailing comma is removed before the WHERE clause, which uses
                // the id passed in.
                sql.Remove(sql.Length - 1, 1).Append(" where ID= @ID ;");
                pl.addParameter("@ID", id.ToString());
            }
            //创建一个新DataSet
            DataSet ds = new DataSet();
            //ReturnCode
            ReturnCode rc = DataSource.Query(sql.ToString(), pl, ds);
            // In update mode no result set is read and id keeps its incoming value.
            if (id == 0 || isAdd)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                }
            }
            return rc;

        }
        #endregion
    }
}
