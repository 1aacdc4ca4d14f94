/*
 * Reads and writes practitioner-statistics records keyed by MemberID and ResourceID in
 * Register_WebResourcePractitionersInfo, with typed count rows in
 * Register_WebResourcePractitionersInfoDetail, joined to WEB_Resource plans for titles and years.
 * Every method builds SQL, binds values through a ParameterList, and hands them to the static
 * DataSource, which fills a DataTable or returns a ReturnCode. GetListByQuery pages through a
 * stored procedure via GetByQuery and maps each row with ConvertEntity into
 * WebResourcePractitionersInfoEntity. Audit writes the review result, re-reads the record's member
 * and plan, and passes them to WebResourcePractitionersInfoDetail.Update_MemberInfo. Delete
 * removes detail rows before their parent records, and both aggregate reports read only records
 * with status 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员统计数据
    /// </summary>
    public class WebResourcePractitionersInfo
    {
        /// <summary>
        /// 获取行业信息采集半径 [2021-12-06 17:50:00]
        /// </summary>
        /// <returns></returns>
        public string GetHurl()
        {
            // An empty string is returned when no parameter row exists, so callers must test for
            // "" and not for null.
            string Hurl = "";
            // The value is looked up in System_ParamValue under a fixed type ID and value ID, so
            // this query binds no parameters.
            string sqlStr = "select ParamValue from System_ParamValue where ParamTypeID='10403015' and ParamValueID=3";
            DataTable dt = new DataTable();
            DataSource.Query(sqlStr, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first column of the first row is read, and any further rows are
                // ignored.
                Hurl = dt.Rows[0][0].ToString(); ;
            }
            return Hurl;
        }


        /// <summary>
        /// 获取方案设置
        /// </summary>
        /// <param name="id"></param>
        /// <param name="kindId"></param>
        /// <returns></returns>
        public DataTable GetWebResourceList(string id,string kindId)
        {
            // Both id and kindId must match, so a plan ID filed under another KindId gives an
            // empty table and not an error.
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.* from WEB_Resource a with(nolock) where a.id=@id and a.KindId=@kindId");
            ParameterList param = new ParameterList();
            param.addParameter("@id", System.Data.SqlDbType.NVarChar, 50, id);
            param.addParameter("@kindId", System.Data.SqlDbType.NVarChar, 50, kindId);
            DataTable dt = new DataTable();
            // Query fills dt in place and its ReturnCode is not checked, so callers see only the
            // rows placed in dt.
            DataSource.Query(sb.ToString(), param, dt);
            return dt;
        }


        /// <summary>
        /// 获取前端展示数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetWebResourcePractitionersInfo(string id)
        {
            StringBuilder sb = new StringBuilder();
            // The inner join puts the plan's Title ahead of all record columns. A record whose
            // ResourceID has no WEB_Resource row is dropped, giving an empty table.
            sb.Append(@"
select b.Title,a.* from Register_WebResourcePractitionersInfo a with(nolock) join WEB_Resource b with(nolock) on a.ResourceID=b.id where a.ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            return dt;
        }

        /// <summary>
        /// Looks up a member's records for one plan by the MemberID and ResourceID pair. Nothing
        /// here limits the result to one row, so callers may receive several.
        /// </summary>
        public DataTable GetWebResourcePractitionersInfo(string memberID,string resourceID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select a.* from Register_WebResourcePractitionersInfo a with(nolock) where a.MemberID=@MemberID and a.ResourceID=@ResourceID");
            ParameterList param = new ParameterList();
            param.addParameter("@MemberID", System.Data.SqlDbType.NVarChar, 50, memberID);
            param.addParameter("@ResourceID", System.Data.SqlDbType.NVarChar, 50, resourceID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            return dt;
        }
        /// <summary>
        /// 行业信息采集列表展示
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetWebResourcePractitionersInfoList(string memberID,string condition)
        {
            StringBuilder sb = new StringBuilder();
            // These are the columns for the member's list. MemberUpdateDate is renamed WriteDate,
            // so consumers must read that alias.
            sb.Append(@"
select b.Title,b.TypeId,a.ID,a.ResourceID,a.MemberUpdateDate WriteDate,a.status,a.InfoContactName,a.JobTitle,a.ContactNumber,a.CheckerReason
from Register_WebResourcePractitionersInfo a with(nolock)
join WEB_Resource b on a.ResourceID=b.id
where a.MemberID=@MemberID ");
            // condition is appended as raw SQL text after the MemberID filter, so it must begin
            // with a connector such as "and" to form a valid WHERE clause. Blank or whitespace
            // text adds nothing.
            if (!string.IsNullOrWhiteSpace(condition))
                sb.AppendFormat(" {0} ", condition);
            // Rows are ordered by the plan's Year, newest first, and rows within one year have no
            // fixed order.
            sb.Append(" Order By b.Year DESC ");
            ParameterList param = new ParameterList();
            param.addParameter("@MemberID", System.Data.SqlDbType.NVarChar, 50, memberID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            return dt;
        }

        /// <summary>
        /// Sets status, reason, checker user, and checker time from the server clock through
        /// Getdate() on one record. It then re-reads that record and forwards its MemberID and
        /// ResourceID to Update_MemberInfo. Only the ReturnCode of the UPDATE is returned, and the
        /// results of the lookup and of Update_MemberInfo are not passed back.
        /// </summary>
        public ReturnCode Audit(string id, int status, long userID, string checkerReason)
        {
            string strSql = "Update Register_WebResourcePractitionersInfo set status=@status,CheckerReason=@CheckerReason,CheckerUserID=@CheckerUserID,CheckerDate=Getdate() where id=@ID";
            ParameterList param = new ParameterList();
            // status is bound as TinyInt, matching the byte status of the entity, whose comment
            // lists 0, 1 and 2.
            param.addParameter("@status", System.Data.SqlDbType.TinyInt, 8, status);
            param.addParameter("@CheckerReason", System.Data.SqlDbType.NVarChar, 4000, checkerReason);
            param.addParameter("@CheckerUserID", System.Data.SqlDbType.BigInt, 8, userID);
            param.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, id);
            // The update runs first, and the lookup below reads the same row by ID, so it sees the
            // record's member and plan after the update.
            ReturnCode rc=DataSource.Execute(strSql, param);
            string memberID = string.Empty;
            string resourceID = string.Empty;
            // This holds the auditing user's ID as text, taken from userID, and is what
            // Update_MemberInfo receives as its fourth argument.
            string memberUserID = userID.ToString();

            StringBuilder sb = new StringBuilder();
            sb.Append("select top 1 MemberID,ResourceID from Register_WebResourcePractitionersInfo with(nolock) where ID=@ID ");
            ParameterList queryParam = new ParameterList();
            queryParam.addParameter("@ID", System.Data.SqlDbType.NVarChar, 50, id);
            DataTable dt = new DataTable();
            ReturnCode re = DataSource.Query(sb.ToString(), queryParam, dt);

            // If no row has this ID, memberID and resourceID stay empty strings and
            // Update_MemberInfo is still called with them.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                memberID = dr["MemberID"].ToString();
                resourceID = dr["ResourceID"].ToString();
            }
            // Arguments go in the order member, record ID, the literal "0", auditing user, and
            // plan. re_all is not inspected.
            ReturnCode re_all = new WebResourcePractitionersInfoDetail().Update_MemberInfo(memberID, id, "0", memberUserID, resourceID);
            return rc;
        }

        /// <summary>
        /// 从业人员统计数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            // Delegates to the string overload, so a single ID goes through the same parsing and
            // the same two DELETE statements.
            return Delete(id.ToString());
        }
        /// <summary>
        /// Takes a comma-separated list of record IDs.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            List<string> idList = new List<string>();
            // A null list becomes an empty string. Each piece is trimmed and kept only if it
            // parses as a long, so " 3, x,007" becomes "3,7": non-numeric parts drop out silently,
            // and leading zeros disappear through value.ToString().
            foreach (string item in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(item.Trim(), out value))
                    idList.Add(value.ToString());
            }
            // When no piece parses, "0" keeps the IN list valid, so the batch touches only rows
            // whose id is 0.
            string safeIds = idList.Count > 0 ? string.Join(",", idList) : "0";
            ReturnCode rc = new ReturnCode();
            // Detail rows are deleted first, then their parent records, both sent as one batch
            // with no parameters. The numeric filtering above is all that shapes the IN lists.
            rc = DataSource.Execute(@"
                Delete from Register_WebResourcePractitionersInfoDetail where WebResourcePractitionersInfoID in("+safeIds+@")
                Delete from Register_WebResourcePractitionersInfo where id in("+safeIds+")", null);
            return rc;
        }
        /// <summary>
        /// 根据查询条件查询出用于显示的数据集合
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public  List<WebResourcePractitionersInfoEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // GetByQuery fills totalCount. Each returned row must carry every column ConvertEntity
            // reads (ID, ResourceID, IndexID, TypeId, ResourceTitle, MemberName, status,
            // CreateDate), or the DataRow lookup throws.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<WebResourcePractitionersInfoEntity> list = new List<WebResourcePractitionersInfoEntity>();
            WebResourcePractitionersInfoEntity model;

            foreach (DataRow dr in dt.Rows)
            {
                model = ConvertEntity(dr);
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// 根据查询条件，获取数据列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public  DataTable GetByQuery(int pageSize, int currentPage,
          string condition, string orderby, out int totalCount)
        {
            // Paging, filtering and sorting are all done by the stored procedure. Page index, page
            // size, condition text up to 1000 characters and order text up to 250 characters are
            // passed through unchanged.
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@PageIndex", System.Data.SqlDbType.Int, 4, currentPage);
            paralist.addParameter("@PageSize", System.Data.SqlDbType.Int, 4, pageSize);
            paralist.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 1000, condition);
            paralist.addParameter("@OrderBy", System.Data.SqlDbType.NVarChar, 250, orderby);
            DataSet dts = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_WebResourcePractitionersInfo_GetByQuery", paralist, dts);

            // The procedure must return two result sets: the page rows first, then a single cell
            // holding the total, which CNullToInt turns into an int. If the second set or its row
            // is missing, the indexing here throws.
            totalCount = PublicFuction.CNullToInt(dts.Tables[1].Rows[0][0]);

            return dts.Tables[0];
        }
        /// <summary>
        /// 返回季度统计数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetQuarterData()
        {
            // Sums detail counts per plan title and detail Type for approved records (status 1),
            // keeping Type 2 and 3 only. Type 2 is labelled 新增人员 and the other type 离职人员. Grouping
            // also on c.Year keeps equal titles from different years apart and allows the
            // newest-year-first sort.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"
select 
c.Title
,case when b.Type=2 then '新增人员' 
else '离职人员' end 				as TypeName
,sum(b.EmployeeNum)					as EmployeeNum
,sum(b.JobClassificationNum)		as JobClassificationNum
,sum(b.RunManagerNum)				as RunManagerNum
,sum(b.TopManagerNum)				as TopManagerNum
,sum(b.ManageDirectorNum)			as ManageDirectorNum
,sum(b.ManagerNum)					as ManagerNum
,sum(b.OperatorNum)					as OperatorNum
,sum(b.MaintainNum)					as MaintainNum
,sum(b.OrderManageNum)				as OrderManageNum
,sum(b.CleanerNum)					as CleanerNum
,sum(b.GreenerNum)					as GreenerNum
,sum(b.OtherWorkerNum)				as OtherWorkerNum
,sum(b.EducationClassificationNum)  as EducationClassificationNum
,sum(b.MasterNum)					as MasterNum
,sum(b.CollegerNum)					as CollegerNum
,sum(b.JuniorCollegeNum)			as JuniorCollegeNum
,sum(b.SecondaryNum)				as SecondaryNum
,sum(b.UnderHighSchoolNum)			as UnderHighSchoolNum
,sum(b.yearObtainEmploymentNum)		as yearObtainEmploymentNum
,sum(b.recieveUndergraduateNum)		as recieveUndergraduateNum
,sum(b.setSoldierNum)				as setSoldierNum
,sum(b.setLaidoffWorkerNum)			as setLaidoffWorkerNum
,sum(b.recieveFarmerNum)			as recieveFarmerNum
,sum(b.recieveHandicappedNum)		as recieveHandicappedNum
from Register_WebResourcePractitionersInfo a with(nolock)
join Register_WebResourcePractitionersInfoDetail b with(nolock) on a.ID=b.WebResourcePractitionersInfoID
join WEB_Resource c with(nolock) on a.ResourceID=c.id
where b.Type in(2,3) and a.status=1
group by c.Title,b.Type,c.Year
order by c.Year desc ");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 自定义2022年新增采集表全部统计数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataNewListByQuery_DataTable()
        {
            // Returns one row per member with signed totals. Detail Type 0 or 2 adds its value and
            // any other kept type (here 3) subtracts it. Only approved records count, from 2021
            // plans of TypeId 5 with Type 0 and from 2022 plans of TypeId 1 to 4 with Type 2 or 3.
            // For example, EmployeeNum 100 on the 2021 row, 10 on a Type 2 row and 4 on a Type 3
            // row give EmployeeNum_0 = 100 + 10 − 4 = 106. The left joins keep members that lack a
            // name or member-type row, with null in those columns.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"
select 
	A.MemberID
	,D.MemberName						--账号名称（会员）
    ,mtype.ParamValueName as MemberTypeName --会员级别
	,sum(case when C.Type in(0,2) then C.EnterpriseManagementArea else C.EnterpriseManagementArea * -1 end)				as EnterpriseManagementArea_0	
	,sum(case when C.Type in(0,2) then C.EnterpriseOperatingIncome else C.EnterpriseOperatingIncome * -1 end)			as EnterpriseOperatingIncome_0	
	,sum(case when C.Type in(0,2) then C.EmployeeNum else C.EmployeeNum * -1 end)										as EmployeeNum_0	
	,sum(case when C.Type in(0,2) then C.JobClassificationNum else C.JobClassificationNum * -1 end)						as JobClassificationNum_0	
	,sum(case when C.Type in(0,2) then C.RunManagerNum else C.RunManagerNum * -1 end)									as RunManagerNum_0	
	,sum(case when C.Type in(0,2) then C.TopManagerNum else C.TopManagerNum * -1 end)									as TopManagerNum_0	
	,sum(case when C.Type in(0,2) then C.ManageDirectorNum else C.ManageDirectorNum * -1 end)							as ManageDirectorNum_0	
	,sum(case when C.Type in(0,2) then C.ManagerNum else C.ManagerNum * -1 end)											as ManagerNum_0	
	,sum(case when C.Type in(0,2) then C.OperatorNum else C.OperatorNum * -1 end)										as OperatorNum_0	
	,sum(case when C.Type in(0,2) then C.MaintainNum else C.MaintainNum * -1 end)										as MaintainNum_0	
	,sum(case when C.Type in(0,2) then C.OrderManageNum else C.OrderManageNum * -1 end)									as OrderManageNum_0	
	,sum(case when C.Type in(0,2) then C.CleanerNum else C.CleanerNum * -1 end)											as CleanerNum_0	
	,sum(case when C.Type in(0,2) then C.GreenerNum else C.GreenerNum * -1 end)											as GreenerNum_0	
	,sum(case when C.Type in(0,2) then C.OtherWorkerNum else C.OtherWorkerNum * -1 end)									as OtherWorkerNum_0	
	,sum(case when C.Type in(0,2) then C.EducationClassificationNum else C.EducationClassificationNum * -1 end)			as EducationClassificationNum_0	
	,sum(case when C.Type in(0,2) then C.MasterNum else C.MasterNum * -1 end)											as MasterNum_0	
	,sum(case when C.Type in(0,2) then C.CollegerNum else C.CollegerNum * -1 end)										as CollegerNum_0	
	,sum(case when C.Type in(0,2) then C.JuniorCollegeNum else C.JuniorCollegeNum * -1 end)								as JuniorCollegeNum_0	
	,sum(case when C.Type in(0,2) then C.SecondaryNum else C.SecondaryNum * -1 end)										as SecondaryNum_0	
	,sum(case when C.Type in(0,2) then C.UnderHighSchoolNum else C.UnderHighSchoolNum * -1 end)							as UnderHighSchoolNum_0	
	,sum(case when C.Type in(0,2) then C.yearObtainEmploymentNum else C.yearObtainEmploymentNum * -1 end)				as yearObtainEmploymentNum_0	
	,sum(case when C.Type in(0,2) then C.recieveUndergraduateNum else C.recieveUndergraduateNum * -1 end)				as recieveUndergraduateNum_0	
	,sum(case when C.Type in(0,2) then C.setSoldierNum else C.setSoldierNum * -1 end)									as setSoldierNum_0	
	,sum(case when C.Type in(0,2) then C.setLaidoffWorkerNum else C.setLaidoffWorkerNum * -1 end)						as setLaidoffWorkerNum_0	
	,sum(case when C.Type in(0,2) then C.recieveFarmerNum else C.recieveFarmerNum * -1 end)								as recieveFarmerNum_0	
	,sum(case when C.Type in(0,2) then C.recieveHandicappedNum else C.recieveHandicappedNum * -1 end)					as recieveHandicappedNum_0	
	,sum(case when C.Type in(0,2) then C.OutEmployeeNum else C.OutEmployeeNum * -1 end)									as OutEmployeeNum_0	
	,sum(case when C.Type in(0,2) then C.OutMaintainNum else C.OutMaintainNum * -1 end)									as OutMaintainNum_0	
	,sum(case when C.Type in(0,2) then C.OutOrderManageNum else C.OutOrderManageNum * -1 end)							as OutOrderManageNum_0	
	,sum(case when C.Type in(0,2) then C.OutCleanerNum else C.OutCleanerNum * -1 end)									as OutCleanerNum_0	
	,sum(case when C.Type in(0,2) then C.OutGreenerNum else C.OutGreenerNum * -1 end)									as OutGreenerNum_0	
	,sum(case when C.Type in(0,2) then C.OutOtherWorkerNum else C.OutOtherWorkerNum * -1 end)							as OutOtherWorkerNum_0
	from Register_WebResourcePractitionersInfo A with(nolock)
	join WEB_Resource B with(nolock)  on A.ResourceID=B.id
	join Register_WebResourcePractitionersInfoDetail C with(nolock) on A.ID=C.WebResourcePractitionersInfoID
	left join Register_Member D with(nolock) on A.MemberID=D.ID
	left join Register_CompanyMember_Status d2 with(nolock) on d.ID=d2.MemberID
    left join System_ParamValue mtype with(nolock) on mtype.paramTypeID=105513 and mtype.ParamValueID=d2.MemberType
	where A.status=1  and ((B.Year=2021 and B.TypeId=5 and C.Type=0) or (B.Year=2022 and B.TypeId in(1,2,3,4) and C.Type in(2,3)))
	GROUP BY A.MemberID,D.MemberName,mtype.ParamValueName
");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        #region 私有方法,内部调用
        /// <summary>
        /// 实体类赋值
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private  WebResourcePractitionersInfoEntity ConvertEntity(DataRow dr)
        {
            // Every column is read through ToString, so DBNull becomes "" and that property keeps
            // its default (0, null or DateTime.MinValue). A non-empty value must parse, or Parse
            // throws.
            WebResourcePractitionersInfoEntity model = new WebResourcePractitionersInfoEntity();
            if (dr["ID"].ToString() != "")
            {
                model.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["ResourceID"].ToString() != "")
            {
                model.ResourceID = long.Parse(dr["ResourceID"].ToString());
            }
            if (dr["IndexID"].ToString() != "")
            {
                model.IndexID = int.Parse(dr["IndexID"].ToString());
            }
            if (dr["TypeId"].ToString() != "")
            {
                model.TypeId = int.Parse(dr["TypeId"].ToString());
            }
            if (dr["ResourceTitle"].ToString() != "")
            {
                model.ResourceTitle = dr["ResourceTitle"].ToString();
            }
            if (dr["MemberName"].ToString() != "")
            {
                model.MemberName = dr["MemberName"].ToString();
            }
            if (dr["status"].ToString() != "")
            {
                // status must be text for a number from 0 to 255 for Byte.Parse to succeed.
                model.status = Byte.Parse(dr["status"].ToString());
            }
            if (dr["CreateDate"].ToString() != "")
            {
                // DateTime.Parse uses the current culture to read the text form of CreateDate.
                model.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }

            return model;
        }

        #endregion
    }
}
