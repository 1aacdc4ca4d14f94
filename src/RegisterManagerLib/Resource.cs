/*
 * Reads and maintains resource records in WEB_Resource, often joined with the resource kind, the
 * attached file, training-class dates and per-member data. Each method builds its SQL text, passes
 * it with an optional ParameterList to DataSource, and returns a new DataTable, or a result string
 * for Del. The class holds no state, so calls can be made in any order. Most listing queries keep
 * only resources inside their display window: from StartDate until LimitDay days later, where a
 * LimitDay of 0 means no limit. Condition strings from the caller are appended after the base
 * WHERE clause, so they must begin with And or Or.
 */
using System;
using System.Data;
using System.Text;

using COSystemLib;
using COSystemLib.Base;


namespace RegisterManagerLib
{
    /// <summary>
    /// 资源
    /// </summary>
    public class Resource
    {
        public Resource()
        {
        }

        /// <summary>
        /// 按编号查询-取得一条记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable Get(long iD)
        {
            ParameterList param= new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt,8, iD);
            System.Data.DataTable table = new System.Data.DataTable();
            // The ID is passed to the stored procedure as a BigInt parameter. The ReturnCode is
            // dropped, so callers see only the rows placed in the table.
            ReturnCode code = DataSource.RunProc("Register_TrainingClass_WEB_ResourceGetByID", param, table);
           
            return table;
        }

        public System.Data.DataTable Query(string Conditon)
        {
            // The WHERE window compares whole days. With LimitDay 10, a resource shows from
            // day-difference 0 through day-difference 10 and is hidden on day 11. IsShow checks a
            // datetime range that ends LimitDay+1 days after StartDate, so it can differ from the
            // WHERE filter within a day. LimitDay 0 always gives IsShow 1.
            string StrSql = "Select A.*,case when A.LimitDay=0 or ( GETDATE() between A.StartDate and  DATEADD(DD,A.LimitDay+1,A.StartDate) )then  1  else 0 end IsShow, K.KindName,isnull(H.StudentType,3) StudentType,H.*  From WEB_Resource A \n Left Join WEB_ResourceKind K On A.KindID=K.KindID \n left join Register_ReportPrintMap H on H.ResourceId=A.ResourceId \n Where 1=1 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0 )  \n";
            // A null condition leaves only the base window filter. The base text ends with a
            // newline, so appended text needs no leading space.
            if (Conditon != null)
                StrSql = StrSql + Conditon;
            StrSql = StrSql + " Order By A.PublicDate Desc";
            System.Data.DataTable table = new System.Data.DataTable(); 
            DataSource.Query(StrSql, null,table);
            return table;
        }

        public System.Data.DataTable QueryDownload(string Conditon)
        {
            // The file table is left-joined, so a resource with no file still appears, with null
            // file columns. F.ID is exposed as FID and is the ID that Down expects.
            string StrSql = "Select A.*,K.KindName,F.FileName,F.FileSize,F.URL,F.Hits As FileHits,F.ID As FID \n From WEB_Resource A \n Left Join WEB_ResourceKind K On A.KindID=K.KindID \n Left Join System_File F On F.FileID=A.FileID \n Where 1=1 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0 )  \n";
            if (Conditon != null)
                StrSql = StrSql + Conditon;
            // A.ID Desc breaks ties between resources that share a PublicDate, which keeps the
            // order stable.
            StrSql = StrSql + " Order By A.PublicDate Desc,A.ID Desc ";
            System.Data.DataTable table = new System.Data.DataTable(); 
            DataSource.Query(StrSql, null,table);
            return table;
        }
        public DataTable QueryDownload(string Conditon, string MemberID)
        {
            // DISTINCT collapses the duplicate rows produced when several Office_RelateUser rows
            // link to one resource. The "\n" after the inline SQL comment is required: without it,
            // the WHERE clause would be commented out.
            string StrSql = "Select distinct A.ID,A.PublicDate,K.KindName,F.FileName,F.FileSize,F.URL,F.Hits As FileHits,F.ID As FID \n From WEB_Resource A \n Left Join WEB_ResourceKind K On A.KindID=K.KindID \n Left Join System_File F On F.FileID=A.FileID \n join Office_RelateUser r on r.RelateID=A.ResourceId and r.TableName='WEB_Resource'--培训班 \n Where 1=1 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0 )  \n";
            if (Conditon != null)
                StrSql = StrSql + Conditon;

            // This fragment starts directly with "And", so any appended condition must end in
            // whitespace. It limits results to flagged kinds, one fixed KindID, resources already
            // started, and resources whose file row exists.
            StrSql += "And DateDiff(d,A.StartDate,getdate())>=0  And K.Flag=1 And K.KindID='106030' And F.ID Is Not Null \n";
            // A relation row qualifies in two cases. The first is TypeID 51 with a CID that is a
            // training class the member registered for, where the registration's Status is 3 (a
            // null Status counts as 0). The second is TypeID 0, which qualifies regardless of
            // member.
            StrSql = StrSql + @" and (         ---学员已缴费培训班课件 
         (  r.TypeID=51 
             and r.CID in(   select TrainingClassID from Register_MemberRegisterTrainingClass a 
                             join    Register_TrainingClassStudent c on a.ID=c.MemberRegisterTrainingClassID 
                             join Register_MemberRegister b on a.MemberRegisterID=b.ID 
                         where isnull(b.Status,0)=3   and b.MemberID = @MemberID
                     ) 
         )   
      or  r.TypeID=0  --所有学员 
     ) ";

            StrSql += " Order By A.PublicDate Desc,A.ID Desc ";
            ParameterList param = new ParameterList();
            // A null MemberID is sent as DBNull. The member comparison then matches no
            // registration, so only TypeID 0 resources remain.
            param.addParameter("@MemberID", SqlDbType.NVarChar, 50, (object)MemberID ?? DBNull.Value);
            System.Data.DataTable table = new System.Data.DataTable();
            DataSource.Query(StrSql, param, table);
            return table;

        }

        /// <summary>
        /// 下载 点击数加1
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable Down(long ID)
        {

            // The batch first selects the file row and then increments its Hits, so any Hits value
            // read reflects the count before this download. A file is matched only through a
            // resource whose kind has Flag=1. Files outside such kinds are neither returned nor
            // counted.
            string StrSql = "Select * From System_File Where ID IN(Select F.ID \n From WEB_Resource A \n Left Join WEB_ResourceKind K On A.KindID=K.KindID \n Left Join System_File F On F.FileID=A.FileID \n Where 1=1  And K.Flag=1 And F.ID=" + ID
                + " ) \n Update System_File Set Hits=IsNull(Hits,0)+1 Where ID IN(Select F.ID \n From WEB_Resource A \n Left Join WEB_ResourceKind K On A.KindID=K.KindID \n Left Join System_File F On F.FileID=A.FileID \n Where 1=1  And K.Flag=1 And F.ID=" + ID
                + " ) \n";
            System.Data.DataTable table = new System.Data.DataTable();
            DataSource.Query(StrSql, null, table);
            return table;
        }

        public DataTable QueryKind(string KindID)
        {
            string StrSql = "Select A.* From WEB_ResourceKind A \n Where 1=1 \n";
            ParameterList param = null;
            // Only null skips the filter and returns every kind. An empty string still filters on
            // Parent = '', so it returns kinds with an empty Parent instead of all kinds.
            if (KindID != null)
            {
                StrSql = StrSql + " And A.Parent = @KindID ";
                param = new ParameterList();
                param.addParameter("@KindID", SqlDbType.NVarChar, 50, KindID);
            }
            StrSql = StrSql + " Order by A.KindID ";
            System.Data.DataTable table = new System.Data.DataTable();
            DataSource.Query(StrSql,param,table);
            return table;
        }

        public DataTable QueryKindList(string Contion)
        {
            string StrSql = "Select A.* From WEB_ResourceKind A \n Where 1=1  \n";
            if (Contion != null)
                StrSql = StrSql + Contion;
            StrSql = StrSql + " Order by A.KindID ";
            System.Data.DataTable table = new System.Data.DataTable(); 
             DataSource.Query(StrSql, null, table);
            return table;
        }

        public DataTable QueryKindResource(string kindID, long topCount)
        {
            // Passes an empty condition, which the three-argument overload skips because of its
            // IsNullOrEmpty check.
            return QueryKindResource(kindID, topCount, string.Empty);
        }

        public DataTable QueryKindResource(string kindID, long topCount, string condition)
        {
            // A1 groups by ResourceID, so each resource joins at most one row and is not
            // duplicated. ShowDays counts days from today to the latest RegisterEndDate: it is
            // negative once that date has passed and 0 when no class exists. IsNew is 1 for a
            // StartDate 29 days ago and 0 at 30 days. A topCount of 0 returns no rows.
            string StrSql = "Select Top " + topCount + @" isnull(DATEDIFF(DD,getdate(), A1.RegisterEndDate),0) ShowDays,A1.TrainingBeginDate,  A1.TrainingClassType, A.*, K.KindName,Case When DateDiff(d,A.StartDate,getdate())>=30 then 0 else 1 end IsNew 
                From WEB_Resource A 
                    Left Join WEB_ResourceKind K On A.KindID=K.KindID 
                    left join (
	                         select MAX(RegisterEndDate) RegisterEndDate,ResourceID, max(w.ParamValueName) as TrainingClassType,max(TrainingBeginDate) as TrainingBeginDate  from Register_TrainingClass t
                             left join System_ParamValue w on t.TrainingClassType = w.ParamValueID and  w.paramTypeID = '10604534'
	                         group by ResourceID
                    ) A1 on a.id=A1.ResourceID 
                Where 1=1 And DateDiff(d,A.StartDate,getdate())>=0 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0 ) ";

            ParameterList param = null;
            // Unlike QueryKind, an empty kindID here means no kind filter at all.
            if (!string.IsNullOrEmpty(kindID))
            {
                StrSql = StrSql + " And A.KindID = @KindID ";
                param = new ParameterList();
                param.addParameter("@KindID", SqlDbType.NVarChar, 50, kindID);
            }
            if (!string.IsNullOrEmpty(condition))
            {
                StrSql += condition;
            }

            StrSql += " Order by A.PublicDate Desc ";
            System.Data.DataTable table = new System.Data.DataTable(); 
            DataSource.Query(StrSql, param,table);
            return table;
        }

        public DataTable QueryKindResource2(string kindID, long topCount, string condition,string member)
        {
            // The member join matches the member's type against the comma-separated A.MemberType
            // list. For example, with list "3,5" and member type 5, the pattern '%,5%' matches.
            // The WHERE clause requires member.id to be non-null, so only resources offered to
            // that member's type remain. R.MemberID is non-null only when that member has an
            // activity row for the resource.
            string StrSql = "Select Top " + topCount + @" R.MemberID,isnull(DATEDIFF(DD,getdate(), A1.RegisterEndDate),0) ShowDays,A1.TrainingBeginDate,  A1.TrainingClassType, A.*, K.KindName,Case When DateDiff(d,A.StartDate,getdate())>=30 then 0 else 1 end IsNew 
                From WEB_Resource A 
                    Left Join WEB_ResourceKind K On A.KindID=K.KindID 
                    left join (
	                         select MAX(RegisterEndDate) RegisterEndDate,ResourceID, max(w.ParamValueName) as TrainingClassType,max(TrainingBeginDate) as TrainingBeginDate  from Register_TrainingClass t
                             left join System_ParamValue w on t.TrainingClassType = w.ParamValueID and  w.paramTypeID = '10604534'
	                         group by ResourceID
                    ) A1 on a.id=A1.ResourceID 
                   left join Register_WebResourceActivity R on R.ResourceID = A.ID and R.MemberID = @MemberID 

left join Register_CompanyMember_Status member on member.MemberID=@MemberID 
					and (a.MemberType like '%'+convert(varchar(20),member.MemberType)+',%' or a.MemberType like '%,'+convert(varchar(20),member.MemberType)+'%')
                Where 1=1 and member.id is not null And DateDiff(d,A.StartDate,getdate())>=0 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0 ) ";

            ParameterList param = new ParameterList();
            // @MemberID is always added because the SQL always references it. A null member
            // becomes DBNull, matches no Register_CompanyMember_Status row, and yields an empty
            // result.
            param.addParameter("@MemberID", SqlDbType.NVarChar, 50, (object)member ?? DBNull.Value);
            if (!string.IsNullOrEmpty(kindID))
            {
                StrSql = StrSql + " And A.KindID = @KindID ";
                param.addParameter("@KindID", SqlDbType.NVarChar, 50, kindID);
            }
            if (!string.IsNullOrEmpty(condition))
            {
                StrSql += condition;
            }

            StrSql += " Order by A.PublicDate Desc ";
            System.Data.DataTable table = new System.Data.DataTable();
            DataSource.Query(StrSql, param, table);
            return table;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string Del(string ID)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(" Delete From WEB_Resource Where ID = @ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.NVarChar, 50, (object)ID ?? DBNull.Value);
            ReturnCode RC = DataSource.Execute(StrSql.ToString(), param);
            // Returns the ReturnCode as "Code#Summary", so callers split the string on '#' to read
            // the outcome. A null ID is sent as DBNull and deletes nothing.
            return RC.Code + "#" + RC.Summary;
        }

        /// <summary>
        /// 查询一系列数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetResourceById(string ID)
        {
            long resourceId;
            // If the text does not parse, resourceId stays 0 and the query looks up ID 0. Because
            // only a long is concatenated, the SQL text contains nothing but digits and an
            // optional sign.
            long.TryParse(ID, out resourceId);
            string strSql = "select * from WEB_Resource where ID=" + resourceId;
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(strSql, ds);
            // dt stays null when DataSource returns no table, so callers must handle a null result
            // as well as an empty one.
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        public DataTable GetResourceValue(string condition)
        {
            // Limits results to state 1 and one fixed KindId, newest StartDate first. The
            // condition is inserted before ORDER BY, so it must begin with and/or.
            string sql = "select id,ResourceId,Title from WEB_Resource Where state=1 and KindId = '10600103'  " + condition + " order by StartDate desc,id desc " ;
            DataTable dt = new DataTable();
             DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
