/*
 * Stores and reads credit-evaluation filings. Each filing is one Register_WebResourceActivity row,
 * and basic info, employees, service projects and check-list rows point back to it through
 * WebResourceActivityID. SaveBasic creates the activity and its basic-info row in one transaction
 * and returns the new activity ID by ref; SaveEmployee and SaveProject then insert or update child
 * rows keyed by their own ID. SaveRecommenFile stores the recommendation letter and reports
 * employee counts, and CompleteCredit refuses to set status 2 while a basic-info row has an empty
 * letter. DelActivityInfo removes the child rows before the activity itself. The list and delete
 * methods append the caller's fragment after a fixed WHERE.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Collections.Specialized;

namespace RegisterManagerLib
{
    /// <summary>
    /// 信用评价
    /// </summary>
    public class RegisterCreditInfo
    {
        /// <summary>
        /// 基本情况
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id">添加返回id</param>
        /// <returns></returns>
        public ReturnCode SaveBasic(NameValueCollection data, ref Int64 id)
        {
            // Form keys become column names, and their values become parameters @v0, @v1 and so
            // on, in the order of data.AllKeys.
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlField = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            ParameterList arPara = new ParameterList();
            int i = 0;

            // An id below 1 means insert. Otherwise id is the activity ID, and the basic-info row
            // linked to it is updated.
            if (id < 1)
            {
                foreach (var key in data.AllKeys)
                {
                    // ResourceID and MemberID belong to the activity row, not the basic-info
                    // table, so they are kept out of the column list.
                    if (key == "ResourceID" || key == "MemberID")
                        continue;
                    // Each key is bracket-quoted with any ']' doubled, so a key "a]b" becomes
                    // "[a]]b]".
                    sqlField.Append("[" + key.Replace("]", "]]") + "],");
                    sqlValue.Append("@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                    // CreditType is bound twice: once as an ordinary column value, and once as
                    // @CreditType for the activity's ActivityTerm. The SQL below uses @CreditType,
                    // so data must contain a CreditType key.
                    if (key == "CreditType")
                        arPara.addParameter("@CreditType", data[key]);
                }
                arPara.addParameter("@ActivityResourceID", data["ResourceID"] ?? "");
                arPara.addParameter("@ActivityMemberID", data["MemberID"] ?? "");
                // CompanyName and BusinessLicense stay in the basic-info columns and are also
                // copied to the activity's EntName and EntOrgCode.
                arPara.addParameter("@ActivityEntName", data["CompanyName"] ?? "");
                arPara.addParameter("@ActivityEntOrgCode", data["BusinessLicense"] ?? "");
                // Both inserts run in one transaction. The activity is created with status 1, and
                // SCOPE_IDENTITY gives its ID to the basic-info row. The final select returns that
                // ID. On any error the transaction is rolled back and the message is raised again
                // at severity 16, so the failure reaches the caller. For example, keys ResourceID,
                // MemberID, CompanyName, CreditType give columns [CompanyName],[CreditType] with
                // values @v0,@v1.
                sql.AppendFormat(
                    @"begin try
                                                       begin tran
	                                                       insert into Register_WebResourceActivity(ResourceID,MemberID,[status],EntName,EntOrgCode,ActivityTerm) values(@ActivityResourceID,@ActivityMemberID,1,@ActivityEntName,@ActivityEntOrgCode,@CreditType);
	                                                       declare @ResourceActivityID bigint;
	                                                       set @ResourceActivityID = SCOPE_IDENTITY(); 
                                                           insert into Register_Credit_BasicInfo({0},WebResourceActivityID) values({1},@ResourceActivityID);
                                                           select @ResourceActivityID ;
                                                       commit tran 
                                                    end try
                                                    begin catch
                                                       rollback tran
                                                        declare @mess nvarchar(200)
                                                       set @mess = error_message();
                                                       RAISERROR (@mess, 16, 1);
                                                    end catch
                                                    "
                    , sqlField.ToString().TrimEnd(new char[] { ',' }), sqlValue.ToString().TrimEnd(new char[] { ',' }));
            }
            else
            {
                foreach (var key in data.AllKeys)
                {
                    if (key == "ResourceID" || key == "MemberID")
                        continue;
                    // The update writes "[key]=@vN" pairs, and TrimEnd below removes the trailing
                    // comma.
                    sqlField.Append("[" + key.Replace("]", "]]") + "]=@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                    if (key == "CreditType")
                        arPara.addParameter("@CreditType", data[key]);
                }
                arPara.addParameter("@ActivityID", id.ToString());
                // The activity's term is kept in step with CreditType. The basic-info row is found
                // by WebResourceActivityID, because id is the activity ID here, not a basic-info
                // row ID.
                sql.AppendFormat(
                    "update Register_WebResourceActivity set ActivityTerm=@CreditType where ID=@ActivityID ; ");
                sql.AppendFormat(
                    "update Register_Credit_BasicInfo set {0} where WebResourceActivityID=@ActivityID"
                    , sqlField.ToString().TrimEnd(new char[] { ',' }));
            }

            DataSet ds = new DataSet();
            var rc = DataSource.Query(sql.ToString(), arPara, ds);
            // Only an insert returns a result set. Its first cell is the new activity ID. If no
            // row comes back, id keeps its old value.
            if (id < 1)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return rc;
        }

        /// <summary>
        /// 保存推荐函
        /// </summary>
        /// <param name="RecommenFile"></param>
        /// <param name="ActivityID"></param>
        /// <returns></returns>
        public dynamic SaveRecommenFile(string RecommenFile, Int64 ActivityID)
        {
            ParameterList arPara = new ParameterList();
            arPara.addParameter("@RecommenFile", RecommenFile ?? "");
            // ActivityID is an Int64, so concatenating it only adds digits to the SQL.
            string sql = "update Register_Credit_BasicInfo set RecommenFile=@RecommenFile" +
                     "  where WebResourceActivityID=" + ActivityID + "  ; ";
            // This aggregate has no GROUP BY, so it always yields one row. For employee types 1,
            // 1, 2 and 3 it gives employ1=2 and employ2=1.
            sql += " select SUM(case when EmployeeType=1 then 1 else 0 end)employ1,SUM(case when EmployeeType=2 then 1 else 0 end)employ2 ";
            sql += " from Register_Credit_EmployeeInfo where  WebResourceActivityID=" + ActivityID + " ; ";
            DataTable dt = new DataTable();
            // The update returns no rows, so the table holds the result of the SUM select.
            var rc = DataSource.Query(sql.ToString(), arPara, dt);
            int employ1 = 0;
            int employ2 = 0;
            if (dt != null && dt.Rows.Count > 0)
            {
                employ1 = PublicFuction.CNullToInt(dt.Rows[0]["employ1"]);
                employ2 = PublicFuction.CNullToInt(dt.Rows[0]["employ2"]);
            }
            // The result is an anonymous object with the return code and message plus both
            // employee counts.
            return new { Code = rc.Code, employ1 = employ1, employ2 = employ2, Message = rc.Message };

        }

        /// <summary>
        /// 员工情况
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id">添加返回id</param>
        /// <returns></returns>
        public ReturnCode SaveEmployee(NameValueCollection data, ref Int64 id)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlField = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            ParameterList arPara = new ParameterList();
            int i = 0;

            // An id below 1 inserts a new employee row, which must include WebResourceActivityID
            // to link it to a filing. Otherwise the row with ID=id is updated.
            if (id < 1)
            {
                foreach (var key in data.AllKeys)
                {
                    if (key == "ID")
                        continue;
                    sqlField.Append("[" + key.Replace("]", "]]") + "],");
                    sqlValue.Append("@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                }
                // SCOPE_IDENTITY returns the new employee row's ID, which is read back into id
                // below.
                sql.AppendFormat(
                    @"insert into Register_Credit_EmployeeInfo({0}) values({1});select SCOPE_IDENTITY();"
                    , sqlField.ToString().TrimEnd(new char[] { ',' }), sqlValue.ToString().TrimEnd(new char[] { ',' }));
            }
            else
            {
                foreach (var key in data.AllKeys)
                {
                    // An update never changes which filing the row belongs to, and it never
                    // touches the row's own ID.
                    if (key == "WebResourceActivityID" || key == "ID")
                        continue;
                    sqlField.Append("[" + key.Replace("]", "]]") + "]=@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                }
                arPara.addParameter("@ID", id.ToString());
                sql.AppendFormat(
                    "update Register_Credit_EmployeeInfo set {0} where ID=@ID"
                    , sqlField.ToString().TrimEnd(new char[] { ',' }));
            }

            DataSet ds = new DataSet();
            var rc=DataSource.Query(sql.ToString(), arPara, ds);
            if (id < 1)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return rc;
        }

        /// <summary>
        /// 服务项目
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode SaveProject(NameValueCollection data, ref Int64 id)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlField = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();
            ParameterList arPara = new ParameterList();
            int i = 0;

            // Same insert-or-update pattern as SaveEmployee, applied to
            // Register_Credit_ServiceProject.
            if (id < 1)
            {
                foreach (var key in data.AllKeys)
                {
                    if (key == "ID")
                        continue;
                    sqlField.Append("[" + key.Replace("]", "]]") + "],");
                    sqlValue.Append("@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                }
                sql.AppendFormat(
                    @"insert into Register_Credit_ServiceProject({0}) values({1});select SCOPE_IDENTITY();"
                    , sqlField.ToString().TrimEnd(new char[] { ',' }), sqlValue.ToString().TrimEnd(new char[] { ',' }));
            }
            else
            {
                foreach (var key in data.AllKeys)
                {
                    // WebResourceActivityID and ID are skipped for the same reason as in
                    // SaveEmployee.
                    if (key == "WebResourceActivityID" || key == "ID")
                        continue;
                    sqlField.Append("[" + key.Replace("]", "]]") + "]=@v" + i + ",");
                    arPara.addParameter("@v" + i++, data[key]);
                }
                arPara.addParameter("@ID", id.ToString());
                sql.AppendFormat(
                    "update Register_Credit_ServiceProject set {0} where ID=@ID"
                    , sqlField.ToString().TrimEnd(new char[] { ',' }));
            }

            DataSet ds = new DataSet();
            var rc = DataSource.Query(sql.ToString(), arPara, ds);
            if (id < 1)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return rc;
        }


        /// <summary>
        /// 获取主体列表
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable getCreditList(string condtion)
        {
            // Lists only resources with TypeId 11, ordered by resource ID. The caller's fragment
            // goes before ORDER BY, so it cannot carry its own ordering.
            string sql = @"select b.Title,b.MemberType,a.* from Register_WebResourceActivity a 
                                inner join WEB_Resource b on b.ID=a.ResourceID
                                where b.TypeId=11 " + condtion + " order by b.ID asc";
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 基本情况列表
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable getBasicList(string condtion)
        {
            // Each basic-info row is returned with the owning activity's resource, member, company
            // name and status.
            string sql = @"select b.ResourceID,b.MemberID,b.EntName,b.status,a.* from Register_Credit_BasicInfo a 
                                inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                where 1=1 " + condtion;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///删除基本情况
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public ReturnCode delBasicInfo(string condtion)
        {
            // An empty condition leaves only 1=1, which deletes every basic-info row.
            string sql = "delete Register_Credit_BasicInfo where 1=1 " + condtion;
            ReturnCode rc=DataSource.Execute(sql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 员工情况
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable getEmployeeList(string condtion)
        {
            string sql = @"select b.ResourceID,b.MemberID,b.EntName,b.status,a.* 
                                  from Register_Credit_EmployeeInfo a 
                                  inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                  where 1=1 " + condtion;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///删除员工情况
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public ReturnCode delEmployeeInfo(string condtion)
        {
            // An empty condition deletes every employee row.
            string sql = "delete Register_Credit_EmployeeInfo where 1=1 " + condtion;
            ReturnCode rc = DataSource.Execute(sql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 服务项目列表
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable getProjectList(string condtion)
        {
            string sql = @"select b.ResourceID,b.MemberID,b.EntName,b.status,a.* 
                                  from Register_Credit_ServiceProject a 
                                  inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                  where 1=1 " + condtion;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///删除服务项目
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public ReturnCode delProjectInfo(string condtion)
        {
            // An empty condition deletes every service-project row.
            string sql = "delete Register_Credit_ServiceProject where 1=1 " + condtion;
            ReturnCode rc = DataSource.Execute(sql.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 信用评价申报完毕
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode CompleteCredit(Int64 id)
        {
            // Reads the recommendation letter stored by SaveRecommenFile for this filing.
            string sql = "select RecommenFile  from Register_Credit_BasicInfo where WebResourceActivityID=" + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            // Returns code -26 only when a basic-info row exists and its letter is empty. A filing
            // with no basic-info row goes straight on to completion.
            if (dt != null && dt.Rows.Count > 0 && PublicFuction.CNullToStr(dt.Rows[0][0]) == "")
            {
                return new ReturnCode { Code = -26};
            }

            // Status 2 marks the filing as complete, following status 1 set when SaveBasic created
            // it.
            string sql2 = "update Register_WebResourceActivity set status=2 where ID=" + id;
            ReturnCode rc = DataSource.Execute(sql2.ToString(), null);
            return rc;
        }

        /// <summary>
        /// 最新打印
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable GetTopCheckList(string condtion)
        {
            // Takes the check-list row with the highest ID among those matching the condition.
            string sql = @"select top 1 * from Register_Credit_CheckList  where 1=1 " + condtion + " order by ID desc";
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 证券列表
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable GetCheckList(string condtion)
        {
            string sql = @"select  * from Register_Credit_CheckList  where 1=1 " + condtion;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取日期
        /// </summary>
        /// <param name="id"></param>
        /// <param name="bulletinStatus"></param>
        /// <returns></returns>
        public string GetBulletinDate(Int64 id, int bulletinStatus)
        {
            // Takes the earliest row (lowest ID) with the given IsBulletin value. It returns
            // CheckDateTime as text, or an empty string when no such row exists.
            string sql = @"select top 1  * from Register_Credit_CheckList  where WebResourceActivityID=" + id + " and IsBulletin=" + bulletinStatus + " order by ID asc";
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["CheckDateTime"].ToString();
            return "";
        }

        /// <summary>
        /// 删除所有信用评价相关资料
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DelActivityInfo(Int64 id)
        {
            // The child tables are cleared before the activity row, so no remaining row points at
            // a deleted activity. The same numeric id fills every {0}.
            string sql = string.Format(@"delete Register_Credit_EmployeeInfo where WebResourceActivityID={0} ;
                                                      delete Register_Credit_ServiceProject where WebResourceActivityID={0} ;
                                                      delete Register_Credit_CheckList where WebResourceActivityID={0} ;
                                                      delete Register_Credit_BasicInfo where WebResourceActivityID={0} ;
                                                      delete Register_WebResourceActivity where ID={0} ; ", id);
            var rc=DataSource.Execute(sql.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 报告查询
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        public DataTable getCreditPrint(string condtion)
        {
            // System_ParamValue lookups add display names for ActivityTerm, OldCreditType and
            // CreditType, and TermYear comes from the term's ParamFlag. The left joins keep
            // filings whose codes have no matching parameter value.
            string sql = @"select b.ResourceID,b.MemberID,b.EntName,b.status,b.ActivityTerm,b.IsPublicity,b.PublicityRemark,b.IsBulletin,b.BulletinRemark,b.AcceptNo,b.BatchNo,b.EndCheckerDate
                                ,p.ParamValueName ActivityTermName,p.ParamFlag TermYear,p1.ParamValueName OldCreditTypeName,p2.ParamValueName CreditTypeName
                                ,a.* 
                                from Register_Credit_BasicInfo a 
                                inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                left join System_ParamValue p on p.ParamTypeID='10750005' and p.ParamValueID=b.ActivityTerm
                                left join System_ParamValue p1 on p1.ParamTypeID='10750006' and p1.ParamValueID=a.OldCreditType
                                left join System_ParamValue p2 on p2.ParamTypeID='10750004' and p2.ParamValueID=a.CreditType
                                where 1=1 " + condtion;
            DataTable dt = new DataTable();
            DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }
    }
}
