/*
 * Saves and reads a member's practitioner report for each resource: one parent row in
 * Register_WebResourcePractitionersInfo holds the contact details and status, and two detail rows
 * in Register_WebResourcePractitionersInfoDetail are told apart by a pair of Type values. Save
 * turns posted form keys into SQL column lists and either inserts a parent with its details or
 * updates the existing ones. For some save types it then calls Update_MemberInfo to recompute the
 * member's headcount totals on Register_CompanyMember and log the change. The read methods return
 * the detail rows of one parent, or a member-wide table made of a signed summary row followed by
 * every detail row, which the list method maps to entities.
 */
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace RegisterManager.Activity
{
    /// <summary>
    /// Instances hold no state: each method builds its own SQL text and ParameterList and runs it
    /// through DataSource.
    /// </summary>
    public class WebResourcePractitionersInfoDetail
    {
        /// <summary>
        /// Inserts or updates one report from posted form values and returns the ReturnCode of the
        /// main batch. The ref id is both input and output: a blank id triggers a lookup by member
        /// and resource, and after an insert it receives the new parent ID. data must contain
        /// "resourceID", because that value is read with ToString both in the lookup and for the
        /// member update. Keys ending in _0 or _2 fill the first detail row and _1 or _3 the
        /// second. saveType becomes the status, and the values -1 and 1 also trigger
        /// Update_MemberInfo.
        /// </summary>
        public ReturnCode Save(NameValueCollection data,ref string id,int saveType, string memberID, string userID) 
        {
            StringBuilder sql = new StringBuilder();
            // strSql1/str1 collect the column and value lists for the first detail row, and
            // strSql2/str2 do the same for the second. The update branch uses only strSql1 and
            // strSql2, filled as column=@parameter lists.
            StringBuilder strSql1 = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();
            StringBuilder str1 = new StringBuilder();
            StringBuilder str2 = new StringBuilder();
            ParameterList param = new ParameterList();
            // An existing parent for this member and resource is reused, so a repeated save
            // without an id moves to the update branch instead of inserting a second parent.
            // @MemberID and @ResourceID are also added to param because the insert batch refers to
            // them by name.
            if (string.IsNullOrWhiteSpace(id))
            {
                 ParameterList selectParam = new ParameterList();
                 selectParam.addParameter("@MemberID", memberID);
                 selectParam.addParameter("@ResourceID", data["resourceID"].ToString());
                 param.addParameter("@MemberID", memberID);
                 param.addParameter("@ResourceID", data["resourceID"].ToString());
                 sql.Append("select ID from Register_WebResourcePractitionersInfo with(nolock) where MemberID=@MemberID and ResourceID=@ResourceID");
                 DataTable dt = new DataTable();
                 DataSource.Query(sql.ToString(), selectParam, dt);
                 if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                 {
                     // If more than one row matches, the first row's ID is taken.
                     id = PublicFuction.CNullToStr(dt.Rows[0][0]);
                 }
            }
            string[] str;
            if (string.IsNullOrEmpty(id))
            {
                // Type is placed first in both detail column lists, so the two inserted rows get
                // @Type1 and @Type2 as their Type values.
                strSql1.Append("Type,");
                strSql2.Append("Type,");
                str1.Append("@Type1,");
                str2.Append("@Type2,");
                // The Type pair is chosen from the key names: if any key contains "_0", the rows
                // get 0 and 1, otherwise 2 and 3. For example, EmployeeNum_0 with EmployeeNum_1
                // gives types 0 and 1, while EmployeeNum_2 with EmployeeNum_3 gives 2 and 3.
                if (data.AllKeys.Any(a=> a.Contains("_0")))
                {
                   param.addParameter("@Type1", "0");
                   param.addParameter("@Type2", "1");
                }
                else
                {
                   param.addParameter("@Type1", "2");
                   param.addParameter("@Type2", "3");
                   // In the 2/3 case CompanyInfoFile is bound to an empty string here, so the
                   // parent insert has that parameter even when no such key is posted.
                   param.addParameter("@CompanyInfoFile", "");
                }
                foreach (var item in data.AllKeys)
                {
                    
                    // "step", "resourceID", "num" and "developId" are skipped. The four contact
                    // fields bind to parameters of the same name for the parent row, and every
                    // other key is examined as a possible detail field.
                    switch (item)
                    {
                        case "step":
                            break;
                        case "resourceID":
                        case "num":
                        case "developId":
                            break;
                        case "InfoContactName":
                        case "JobTitle":
                        case "ContactNumber":
                        case "CompanyInfoFile":
                            param.addParameter("@" + item, data[item]);
                            break;
                        default:
                            // Only keys that end in one of the four suffixes and contain nothing
                            // but letters, digits and underscores are used, because the text
                            // before the first underscore is written into the SQL as a column
                            // name. Keys that fail the test are dropped without notice.
                            if ((item.EndsWith("_0") || item.EndsWith("_1") || item.EndsWith("_2") || item.EndsWith("_3")) && item.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                            {
                                // For "EmployeeNum_0", str[0] is "EmployeeNum", so strSql1 gains
                                // "EmployeeNum," and str1 gains "@EmployeeNum_0,". This produces
                                // the insert column list "Type,EmployeeNum" with the values
                                // "@Type1,@EmployeeNum_0".
                                str = item.Split('_');
                                if (item.EndsWith("_0") || item.EndsWith("_2"))
                                {
                                    strSql1.Append(str[0]+",");
                                    str1.Append("@" + item + ",");
                                }
                                else if (item.EndsWith("_1") || item.EndsWith("_3"))
                                {
                                    strSql2.Append(str[0] + ",");
                                    str2.Append("@" + item + ",");
                                }
                                param.addParameter("@" + item, data[item]);
                            }
                            break;
                    }
                }
                // One transaction looks up the parent by resource and member. If none exists, it
                // inserts one with status saveType and takes its ID from SCOPE_IDENTITY. It then
                // inserts both detail rows linked to that ID and selects the ID. Any error rolls
                // back and is raised again with RAISERROR at severity 16. Placeholders {0} and {1}
                // hold parameter names, not values, and the trailing comma of each list is
                // trimmed.
                sql.Clear().AppendFormat("\r\nbegin try\r\n    begin tran\r\n\t    declare @PractitionersInfoID bigint;\r\n\t    select @PractitionersInfoID=ID from Register_WebResourcePractitionersInfo with(nolock) where ResourceID={0} and MemberID={1}\r\n\t    if(isnull(@PractitionersInfoID,0)=0)\r\n\t    begin \r\n\t    \tinsert into Register_WebResourcePractitionersInfo(ResourceID,MemberID,status,InfoContactName,JobTitle,ContactNumber,CompanyInfoFile) \r\n            values({0},{1},{2},@InfoContactName,@JobTitle,@ContactNumber,@CompanyInfoFile);\r\n\t    \tset @PractitionersInfoID = SCOPE_IDENTITY(); \r\n\t    end\r\n\t    insert into Register_WebResourcePractitionersInfoDetail(ResourceID,MemberID,{3},WebResourcePractitionersInfoID) values({0},{1},{4},@PractitionersInfoID);\r\n\t    insert into Register_WebResourcePractitionersInfoDetail(ResourceID,MemberID,{5},WebResourcePractitionersInfoID) values({0},{1},{6},@PractitionersInfoID);\r\n        select @PractitionersInfoID;\r\n\tcommit tran \r\nend try\r\nbegin catch\r\n\trollback tran\r\n\t    declare @mess nvarchar(200)\r\n\t    set @mess = error_message();\r\n\t    RAISERROR (@mess, 16, 1);\r\nend catch ", 
                    "@ResourceID", "@MemberID", saveType, strSql1.ToString().TrimEnd(','), str1.ToString().TrimEnd(','), strSql2.ToString().TrimEnd(','), str2.ToString().TrimEnd(','));


            }
            else
            {
                // In the update branch the Type pair is chosen the same way, and here it selects
                // which existing detail row each assignment list updates.
                int type1 = 0;
                int type2 = 1;

                if (data.AllKeys.Any(a => a.Contains("_0")))
                {
                    type1 = 0;
                    type2 = 1;
                }
                else
                {
                    type1 = 2;
                    type2 = 3;
                    param.addParameter("@CompanyInfoFile", "");
                }

                // Keys are filtered exactly as in the insert branch, so the same keys reach the
                // detail SQL.
                foreach (var item in data.AllKeys)
                {

                    switch (item)
                    {
                        case "step":
                            break;
                        case "resourceID":
                        case "num":
                        case "developId":
                            break;
                        case "InfoContactName":
                        case "JobTitle":
                        case "ContactNumber":
                        case "CompanyInfoFile":
                            param.addParameter("@" + item, data[item]);
                            break;
                        default:
                            if ((item.EndsWith("_0") || item.EndsWith("_1") || item.EndsWith("_2") || item.EndsWith("_3")) && item.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
                            {
                                str = item.Split('_');
                                if (item.EndsWith("_0") || item.EndsWith("_2"))
                                {
                                    // This builds assignments such as
                                    // "EmployeeNum=@EmployeeNum_0," in place of separate column
                                    // and value lists.
                                    strSql1.Append(str[0] + "=@" + item + ",");
                                }
                                else if (item.EndsWith("_1") || item.EndsWith("_3"))
                                {
                                    strSql2.Append(str[0] + "=@" + item + ",");
                                }
                                param.addParameter("@" + item, data[item]);
                            }
                            break;
                    }
                }
                // The audit columns come from the user ID when one is given, otherwise from the
                // member ID. The same fragment is appended to the parent update and to both detail
                // updates; when neither ID is given, no audit columns change.
                var unionUMemberID = string.Empty;
                var unionUStatus = string.Empty;
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    unionUMemberID = ",UpdateUserID=@UpdateUserID,UpdateDate=getdate()";
                    param.addParameter("@UpdateUserID", userID);
                }
                else if (!string.IsNullOrWhiteSpace(memberID))
                {
                    unionUMemberID = ",UpdateMemberID=@UpdateMemberID,MemberUpdateDate=getdate()";
                    param.addParameter("@UpdateMemberID", memberID);
                }
                // A negative saveType leaves the parent's status unchanged, while zero or more
                // overwrites it.
                if (saveType >= 0)
                    unionUStatus = ",status=" + saveType;
                param.addParameter("@ID", id);
                // The parent update sets all four contact fields, so each must be posted for its
                // parameter to exist. The exception is CompanyInfoFile, which the 2/3 case has
                // already bound.
                sql.AppendFormat("\r\nupdate Register_WebResourcePractitionersInfo \r\nset InfoContactName=@InfoContactName,JobTitle=@JobTitle,ContactNumber=@ContactNumber,CompanyInfoFile=@CompanyInfoFile\r\n{0}{1}\r\nwhere id=@ID ", unionUStatus, unionUMemberID);


                // Each detail row is matched by parent ID and its own Type, for example type 2 for
                // the _2 fields and type 3 for the _3 fields.
                sql.AppendFormat("\r\nupdate Register_WebResourcePractitionersInfoDetail set {0}{1} \r\nwhere WebResourcePractitionersInfoID=@ID and type={2}", strSql1.ToString().TrimEnd(','),unionUMemberID, type1);
                sql.AppendFormat("\r\nupdate Register_WebResourcePractitionersInfoDetail set {0}{1} \r\nwhere WebResourcePractitionersInfoID=@ID and type={2}", strSql2.ToString().TrimEnd(','), unionUMemberID, type2);
            }
            DataSet ds = new DataSet();
            // Runs whichever batch was built. The DataSet carries a result only for the insert
            // batch, whose final select returns the parent ID.
            ReturnCode result = DataSource.Query(sql.ToString(), param, ds);
            // id is still empty only when the insert branch ran, so the new parent ID is read from
            // the first cell of the result.
            if (string.IsNullOrEmpty(id))
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count >0)
                {
                    id = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
            }
            // Save types -1 and 1 recalculate the member's totals. After an insert, id now holds
            // the new parent ID, which Update_MemberInfo can use to find the member.
            if (saveType == -1 || saveType == 1)
            {
                // With a member ID, Update_MemberInfo receives that member ID and an empty name.
                // Without one, it receives "0" and the user ID. These values fill its userID and
                // userName parameters, which become the log row's CreateUserID and CreateUserName.
                var uMemID = !string.IsNullOrWhiteSpace(memberID) ? memberID : "0";
                var uuserID = !string.IsNullOrWhiteSpace(memberID) ? "" : userID;
                Update_MemberInfo(memberID, id, uMemID, uuserID, data["resourceID"].ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns every detail row of one parent ordered by Type, so the first-row values come
        /// before the second-row values.
        /// </summary>
        public DataTable GetWebResourcePractitionersInfoDetail(string id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.* from Register_WebResourcePractitionersInfoDetail a with(nolock) where WebResourcePractitionersInfoID=@ID order by a.Type");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", id);
            DataTable tbl = new DataTable();
            DataSource.Query(strSql.ToString(), param, tbl);
            return tbl;
        }

        /// <summary>
        /// Returns one member's report data with status 1 as a single table: a Sort 0 summary row
        /// with fixed title and type values, followed by one Sort 1 row for each detail row.
        /// </summary>
        public DataTable GetWebResourcePractitionersInfoDetail_DataTable(string memberID)
        {
            StringBuilder sqlView = new StringBuilder();
            // In the summary, Type 0 and 2 values are added and all other types are subtracted,
            // over year-end rows of Type 0 and quarterly rows of Types 2 and 3 that match the
            // hard-coded year and TypeId filters. For example, a year-end EmployeeNum of 100, a
            // Type 2 value of 10 and a Type 3 value of 4 give 106. Because it is an aggregate
            // without GROUP BY, the summary row appears even when nothing matches, with NULL sums.
            // Detail rows get a title of the year plus a quarter label for TypeId 1 to 4, or a
            // year-end label otherwise. They are ordered by newest year, then highest TypeId, then
            // Type.
            sqlView.Append(@"
select 
0				as Sort
,'最新数据'					as ResourceTitle
,6							as ResourceType
,6							as Year
,0							as Type
,*
 from 
(
	select sum(case when C.Type in(0,2) then C.EnterpriseManagementArea else C.EnterpriseManagementArea * -1 end)			as EnterpriseManagementArea	
	,sum(case when C.Type in(0,2) then C.EnterpriseOperatingIncome else C.EnterpriseOperatingIncome * -1 end)				as EnterpriseOperatingIncome	
	,sum(case when C.Type in(0,2) then C.EmployeeNum else C.EmployeeNum * -1 end)											as EmployeeNum	
	,sum(case when C.Type in(0,2) then C.JobClassificationNum else C.JobClassificationNum * -1 end)							as JobClassificationNum	
	,sum(case when C.Type in(0,2) then C.RunManagerNum else C.RunManagerNum * -1 end)										as RunManagerNum	
	,sum(case when C.Type in(0,2) then C.TopManagerNum else C.TopManagerNum * -1 end)										as TopManagerNum	
	,sum(case when C.Type in(0,2) then C.ManageDirectorNum else C.ManageDirectorNum * -1 end)								as ManageDirectorNum	
	,sum(case when C.Type in(0,2) then C.ManagerNum else C.ManagerNum * -1 end)												as ManagerNum	
	,sum(case when C.Type in(0,2) then C.OperatorNum else C.OperatorNum * -1 end)											as OperatorNum	
	,sum(case when C.Type in(0,2) then C.MaintainNum else C.MaintainNum * -1 end)											as MaintainNum	
	,sum(case when C.Type in(0,2) then C.OrderManageNum else C.OrderManageNum * -1 end)										as OrderManageNum	
	,sum(case when C.Type in(0,2) then C.CleanerNum else C.CleanerNum * -1 end)												as CleanerNum	
	,sum(case when C.Type in(0,2) then C.GreenerNum else C.GreenerNum * -1 end)												as GreenerNum	
	,sum(case when C.Type in(0,2) then C.OtherWorkerNum else C.OtherWorkerNum * -1 end)										as OtherWorkerNum	
	,sum(case when C.Type in(0,2) then C.EducationClassificationNum else C.EducationClassificationNum * -1 end)				as EducationClassificationNum	
	,sum(case when C.Type in(0,2) then C.MasterNum else C.MasterNum * -1 end)												as MasterNum	
	,sum(case when C.Type in(0,2) then C.CollegerNum else C.CollegerNum * -1 end)											as CollegerNum	
	,sum(case when C.Type in(0,2) then C.JuniorCollegeNum else C.JuniorCollegeNum * -1 end)									as JuniorCollegeNum	
	,sum(case when C.Type in(0,2) then C.SecondaryNum else C.SecondaryNum * -1 end)											as SecondaryNum	
	,sum(case when C.Type in(0,2) then C.UnderHighSchoolNum else C.UnderHighSchoolNum * -1 end)								as UnderHighSchoolNum	
	,sum(case when C.Type in(0,2) then C.yearObtainEmploymentNum else C.yearObtainEmploymentNum * -1 end)					as yearObtainEmploymentNum	
	,sum(case when C.Type in(0,2) then C.recieveUndergraduateNum else C.recieveUndergraduateNum * -1 end)					as recieveUndergraduateNum	
	,sum(case when C.Type in(0,2) then C.setSoldierNum else C.setSoldierNum * -1 end)										as setSoldierNum	
	,sum(case when C.Type in(0,2) then C.setLaidoffWorkerNum else C.setLaidoffWorkerNum * -1 end)							as setLaidoffWorkerNum	
	,sum(case when C.Type in(0,2) then C.recieveFarmerNum else C.recieveFarmerNum * -1 end)									as recieveFarmerNum	
	,sum(case when C.Type in(0,2) then C.recieveHandicappedNum else C.recieveHandicappedNum * -1 end)						as recieveHandicappedNum	
	,sum(case when C.Type in(0,2) then C.OutEmployeeNum else C.OutEmployeeNum * -1 end)										as OutEmployeeNum	
	,sum(case when C.Type in(0,2) then C.OutMaintainNum else C.OutMaintainNum * -1 end)										as OutMaintainNum	
	,sum(case when C.Type in(0,2) then C.OutOrderManageNum else C.OutOrderManageNum * -1 end)								as OutOrderManageNum	
	,sum(case when C.Type in(0,2) then C.OutCleanerNum else C.OutCleanerNum * -1 end)										as OutCleanerNum	
	,sum(case when C.Type in(0,2) then C.OutGreenerNum else C.OutGreenerNum * -1 end)										as OutGreenerNum	
	,sum(case when C.Type in(0,2) then C.OutOtherWorkerNum else C.OutOtherWorkerNum * -1 end)								as OutOtherWorkerNum
	from Register_WebResourcePractitionersInfo A with(nolock)
	join WEB_Resource B with(nolock)  on A.ResourceID=B.id
	join Register_WebResourcePractitionersInfoDetail C with(nolock) on A.ID=C.WebResourcePractitionersInfoID
	where A.status=1 and A.MemberID=@MemberID and ((B.Year=2021 and B.TypeId=5 and C.Type=0) or (B.Year=2022 and B.TypeId in(1,2,3,4) and C.Type in(2,3)))
) t

union all

select 
1				as Sort
,convert(nvarchar(100),B.Year)+
case 
when B.TypeId=1 then '第一季度' 
when B.TypeId=2 then '第二季度' 
when B.TypeId=3 then '第三季度' 
when B.TypeId=4 then '第四季度'
else  '年底' end				as ResourceTitle
,B.TypeId						as ResourceType
,B.Year							as Year
,C.Type							as Type
,C.EnterpriseManagementArea 	
,C.EnterpriseOperatingIncome 	
,C.EmployeeNum 				
,C.JobClassificationNum 		
,C.RunManagerNum 				
,C.TopManagerNum 				
,C.ManageDirectorNum 			
,C.ManagerNum 						
,C.OperatorNum 				
,C.MaintainNum 				
,C.OrderManageNum 				
,C.CleanerNum 						
,C.GreenerNum 						
,C.OtherWorkerNum 				
,C.EducationClassificationNum 	
,C.MasterNum 						
,C.CollegerNum  				
,C.JuniorCollegeNum 			
,C.SecondaryNum 				
,C.UnderHighSchoolNum 			
,C.yearObtainEmploymentNum 	
,C.recieveUndergraduateNum 	
,C.setSoldierNum 				
,C.setLaidoffWorkerNum 		
,C.recieveFarmerNum 			
,C.recieveHandicappedNum 		
,C.OutEmployeeNum
,C.OutMaintainNum
,C.OutOrderManageNum	
,C.OutCleanerNum
,C.OutGreenerNum
,C.OutOtherWorkerNum			
from Register_WebResourcePractitionersInfo A with(nolock)
join WEB_Resource B with(nolock)  on A.ResourceID=B.id
join Register_WebResourcePractitionersInfoDetail C with(nolock) on A.ID=C.WebResourcePractitionersInfoID
where A.status=1 and A.MemberID=@MemberID
Order By Sort ASC,Year DESC,ResourceType DESC,Type ASC 
 ");
            ParameterList param = new ParameterList();
            // A null member ID is bound as an empty string, so the query simply matches no rows.
            param.addParameter("@MemberID", memberID ?? string.Empty);
            DataTable tbl = new DataTable();
            DataSource.Query(sqlView.ToString(), param, tbl);
            return tbl;
        }

        /// <summary>
        /// The argument is used as the member ID and passed to
        /// GetWebResourcePractitionersInfoDetail_DataTable. ConvertHelper.FillModel then converts
        /// the resulting rows, the summary row included, into entities.
        /// </summary>
        public List<WebResourcePractitionersInfoDetailEntity> GetWebResourcePractitionersInfoDetailList(string id)
        {
            var dt = GetWebResourcePractitionersInfoDetail_DataTable(id);
           var result=  ConvertHelper<WebResourcePractitionersInfoDetailEntity>.FillModel(dt);
            return result;
        }

        /// <summary>
        /// Recomputes a member's headcount totals from the report data and, when the conditions
        /// hold, writes them to Register_CompanyMember together with a log row. It returns the
        /// ReturnCode of DataSource.Execute. userID and userName are used only in the log's creator
        /// columns.
        /// </summary>
        public ReturnCode Update_MemberInfo(string memberID, string id,string userID,string userName,string resourceID)
        {
            StringBuilder sqlView = new StringBuilder();
            // When @InMemberID is empty, the member is taken from the parent row @InPInfoID.
            // @Year_MAX is the latest year among the member's year-end resources of the given
            // KindId. The update runs only when such a year exists and the saved resource's year
            // is at least that year. Totals start from the year-end Type 0 row of that year with
            // status 1, then add the following year's quarterly Type 2 sums and subtract its Type
            // 3 sums; for example, 50 plus 8 minus 3 gives 55. The old and new figures are logged
            // before Register_CompanyMember is overwritten.
            sqlView.AppendFormat(@"

declare @Year_MAX				int=0;--最大年份（年底）
declare @Current_EmployeeNum	decimal=0;--103
declare @Current_RunManagerNum	decimal=0;--105
declare @Current_OperatorNum	decimal=0;--109
declare @Current_OutEmployeeNum	decimal=0;--127

declare @Old_EmployeeNum	    decimal=0;--103
declare @Old_RunManagerNum	    decimal=0;--105
declare @Old_OperatorNum	    decimal=0;--109
declare @Old_OutEmployeeNum	    decimal=0;--127
declare @CompanyLogs		    nvarchar(4000);
declare @MemberID		        nvarchar(10)=@InMemberID;
declare @PInfoID           	    nvarchar(10)=@InPInfoID;
declare @PractitionersInfoYear	int=0;--当前修改的数据年份

if(@MemberID='')
begin
	select @MemberID=a.MemberID from Register_WebResourcePractitionersInfo a with(nolock) 
    where a.ID=@PInfoID
end

select @PractitionersInfoYear=a.Year from WEB_Resource a with(nolock) where a.ID=@InResourceID

select @Year_MAX=isnull(MAX(a.Year),0) from WEB_Resource a with(nolock) 
join Register_WebResourcePractitionersInfo b with(nolock) on a.id=b.ResourceID
where a.KindId='10600117' and a.TypeId=5 and b.MemberID=@MemberID

if(@PractitionersInfoYear>=@Year_MAX and @Year_MAX<>0)
begin
    --年底-最大
    select 
     @Current_EmployeeNum=isnull(EmployeeNum,0) 
    ,@Current_RunManagerNum=isnull(RunManagerNum,0)
    ,@Current_OperatorNum=isnull(OperatorNum,0)
    ,@Current_OutEmployeeNum=isnull(OutEmployeeNum,0)
    from Register_WebResourcePractitionersInfoDetail a with(nolock) 
    join Register_WebResourcePractitionersInfo b with(nolock) on a.WebResourcePractitionersInfoID=b.ID
    join WEB_Resource c with(nolock) on a.ResourceID=C.id
    where a.Type=0 and b.status=1 and c.TypeId=5 and a.MemberID=@MemberID and c.Year=@Year_MAX
    --否有最新的季度
    if exists(
        select 1 from WEB_Resource a with(nolock) 
        join Register_WebResourcePractitionersInfo b with(nolock) on a.id=b.ResourceID 
        where a.KindId='10600117' and a.TypeId in(1,2,3,4) and b.MemberID=@MemberID and a.Year=@Year_MAX+1
    )
    begin
    	--季度-新增
    	select 
    	 @Current_EmployeeNum=@Current_EmployeeNum+		    isnull(sum(EmployeeNum),0) 
    	,@Current_RunManagerNum=@Current_RunManagerNum+	    isnull(sum(RunManagerNum),0) 
    	,@Current_OperatorNum=@Current_OperatorNum+		    isnull(sum(OperatorNum),0) 
    	,@Current_OutEmployeeNum=@Current_OutEmployeeNum+   isnull(sum(OutEmployeeNum),0) 
    	from Register_WebResourcePractitionersInfoDetail a with(nolock) 
    	join Register_WebResourcePractitionersInfo b with(nolock) on a.WebResourcePractitionersInfoID=b.ID
    	join WEB_Resource c with(nolock) on a.ResourceID=C.id
    	where a.Type=2 and b.status=1 and c.TypeId in(1,2,3,4) and a.MemberID=@MemberID and c.Year=@Year_MAX+1
    	--季度-离职
    	select 
    	 @Current_EmployeeNum=@Current_EmployeeNum-			isnull(sum(EmployeeNum),0) 
    	,@Current_RunManagerNum=@Current_RunManagerNum-		isnull(sum(RunManagerNum),0) 
    	,@Current_OperatorNum=@Current_OperatorNum-			isnull(sum(OperatorNum),0) 
    	,@Current_OutEmployeeNum=@Current_OutEmployeeNum-	isnull(sum(OutEmployeeNum),0) 
    	from Register_WebResourcePractitionersInfoDetail a with(nolock) 
    	join Register_WebResourcePractitionersInfo b with(nolock) on a.WebResourcePractitionersInfoID=b.ID
    	join WEB_Resource c with(nolock) on a.ResourceID=C.id
    	where a.Type=3 and b.status=1 and c.TypeId in(1,2,3,4) and a.MemberID=@MemberID and c.Year=@Year_MAX+1
    end
    
    select 
     @Old_EmployeeNum=EmployeeNum
    ,@Old_RunManagerNum=RunManagerNum
    ,@Old_OperatorNum=OperatorNum
    ,@Old_OutEmployeeNum=OutNum from Register_CompanyMember with(nolock) where MemberID=@MemberID
    
    set @CompanyLogs=
    '企业从业人员总数由['+CONVERT(varchar(10),@Old_EmployeeNum)+
    ']变为['+CONVERT(varchar(10),@Current_EmployeeNum)+
    '],经营管理人员['+CONVERT(varchar(10),@Old_RunManagerNum)+
    ']变为['+CONVERT(varchar(10),@Current_RunManagerNum)+
    '],一线操作人员['+CONVERT(varchar(10),@Old_OperatorNum)+
    ']变为['+CONVERT(varchar(10),@Current_OperatorNum)+
    '],企业外包人员['+CONVERT(varchar(10),@Old_OutEmployeeNum)+
    ']变为['+CONVERT(varchar(10),@Current_OutEmployeeNum)+']；';
    
    insert into Register_CompanyMember_Logs (MemberID ,CompanyLogs,Remark,LogType,CreateUserID,CreateUserName,CreateDate)
    values(@MemberID,@CompanyLogs,'',1,@InUserID,@InUserName,GETDATE())
    
    update Register_CompanyMember 
    set
     EmployeeNum=@Current_EmployeeNum
    ,RunManagerNum=@Current_RunManagerNum
    ,OperatorNum=@Current_OperatorNum
    ,OutNum=@Current_OutEmployeeNum
    where MemberID=@MemberID
end 
", memberID, id,userID,userName, resourceID);
            ParameterList param = new ParameterList();
            // Null arguments other than userID become empty strings, and an empty @InMemberID
            // makes the batch use the parent row's member instead.
            param.addParameter("@InMemberID", memberID ?? string.Empty);
            param.addParameter("@InPInfoID", id ?? string.Empty);
            param.addParameter("@InUserID", userID);
            param.addParameter("@InUserName", userName ?? string.Empty);
            param.addParameter("@InResourceID", resourceID ?? string.Empty);
            var code = DataSource.Execute(sqlView.ToString(), param);
            return code;
        }
    }
}
