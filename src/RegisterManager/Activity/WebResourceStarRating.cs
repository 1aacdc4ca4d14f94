/*
 * Reads and writes the star-rating activity records through DataSource, with this.TableName (given
 * to the constructor) as the main "A" table in most queries. The read methods insert a
 * caller-built filter after "where 1=1", so the filter text must start with " and". The save
 * methods SRCSave, SRRSave and SRLSave turn a Hashtable of column names and values into one T-SQL
 * batch. That batch inserts or updates the main row and, for residential and level-assessment
 * saves, deletes and rebuilds the honor rows parsed from delimited strings. Audit, ReverseAudit
 * and Publish move a level-assessment row through numeric statuses 2→3/4→5/6→published. The
 * CityAudit methods page, insert, update and delete Register_City_Audit rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RegisterManager.Activity
{
    /// <summary>
    /// Data-access class for one star-rating table; the same instance serves residential,
    /// non-residential, comprehensive and level-assessment screens depending on the table name it
    /// is built with.
    /// </summary>
    public class WebResourceStarRating : RegisterManager.Activity.ActivityBase
    {
        /// <summary>
        /// The table name is kept by the base class as TableName, which the queries below use as
        /// alias A and the save methods use as their insert or update target.
        /// </summary>
        public WebResourceStarRating(string tableName)
            : base(tableName)
        {
        }
        /// <summary>
        /// Joins A to the star-rating master (B) through A.StarRatingID and to WEB_Resource (C)
        /// through B.ResourceID, so rows without a master or resource are dropped by the inner
        /// joins. The condition is used as given, e.g. " and A.ID=12", and can use the aliases A, B
        /// and C.
        /// </summary>
        public override DataTable GetInfoByQurey(string condition)
        {
            string strSQL = @"select B.ResourceID,B.MemberID,C.Title,C.TopDays,A.* from " + this.TableName + @" A with(nolock)
                               inner join Register_WebResourceActivity_StarRating B with(nolock) on A.StarRatingID = B.ID 
                               inner join WEB_Resource C with(nolock) on B.ResourceID = C.ID 
                               where 1=1 " + condition;
            DataSet ds = new DataSet();
            DataTable dt = null;
            // DataSource fills the set. If it comes back without tables, dt stays null, so callers
            // must handle a null result as well as an empty table.
            DataSource.Query(strSQL, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Same shape as GetInfoByQurey, but for tables that hold ResourceID themselves, so there
        /// is no master join and no B columns. The condition can only use aliases A and C.
        /// </summary>
        public DataTable GetInfoByQureyNew(string condition)
        {
            string strSQL = @"select C.Title,C.TopDays,A.* from " + this.TableName + @" A with(nolock)
                               inner join WEB_Resource C with(nolock) on A.ResourceID = C.ID 
                               where 1=1 " + condition;
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(strSQL, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Reads only TopDays from WEB_Resource. The condition must refer to the resource as alias
        /// "a", e.g. " and a.ID=5".
        /// </summary>
        public DataTable GetTopDays(string condition)
        {
            string strSQL = @"select a.TopDays from WEB_Resource a with(nolock)
                               where 1=1 " + condition;
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(strSQL, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Returns one row per level-assessment record with the number of system_file rows whose
        /// FileID matches its ReportingFile. The left join plus COUNT(F1.ID) gives 0 for a record
        /// with no file, not a missing row. The condition is placed at {0} and may use aliases A, C
        /// and f1.
        /// </summary>
        public DataTable GetSRRInfoByQureyNew(string condition)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(@"select COUNT(F1.ID) AS FileCount,A.id,A.ReportingFile from Register_WebResourceActivity_LevelAssessment A with(nolock) 
                               inner join WEB_Resource C with(nolock) on A.ResourceID = C.ID  
                               left join system_file f1 with(nolock) on f1.FileID = A.ReportingFile
                               where 1=1 {0} 
                               group by A.id,A.ReportingFile", condition);
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(builder.ToString(), ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Residential counterpart of the file count: it reaches WEB_Resource through the master
        /// row B, so the condition can also filter on B.MemberID or B.ResourceID.
        /// </summary>
        public DataTable GetSRRInfoByQurey(string condition)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(@"select COUNT(F1.ID) AS FileCount,A.id,A.ReportingFile from Register_WebResourceActivity_StarRating_Residential A with(nolock) 
                               inner join Register_WebResourceActivity_StarRating B with(nolock) on A.StarRatingID = B.ID 
                               inner join WEB_Resource C with(nolock) on B.ResourceID = C.ID  
                               left join system_file f1 with(nolock) on f1.FileID = A.ReportingFile
                               where 1=1 {0} 
                               group by A.id,A.ReportingFile", condition);
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(builder.ToString(), ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Non-residential counterpart with the same joins, grouping and FileCount meaning as the
        /// residential query.
        /// </summary>
        public DataTable GetSRNRInfoByQurey(string condition)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(@"select COUNT(F1.ID) AS FileCount,A.id,A.ReportingFile from Register_WebResourceActivity_StarRating_NonResidential A with(nolock) 
                               inner join Register_WebResourceActivity_StarRating B with(nolock) on A.StarRatingID = B.ID 
                               inner join WEB_Resource C with(nolock) on B.ResourceID = C.ID  
                               left join system_file f1 with(nolock) on f1.FileID = A.ReportingFile
                               where 1=1 {0} 
                               group by A.id,A.ReportingFile", condition);
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(builder.ToString(), ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Turns the id into a 64-bit integer before splicing it into the filter, so the fragment
        /// is numeric text. For example, "15" gives " and A.ID=15".
        /// </summary>
        public override DataTable GetInfoByResourceActivityID(string WebResourceActivityID)
        {
            return GetInfoByQurey(" and A.ID=" + PublicFuction.CNullToInt64(WebResourceActivityID));
        }
        /// <summary>
        /// Same numeric conversion, routed to the query without the master join.
        /// </summary>
        public DataTable GetInfoByResourceActivityIDNew(string WebResourceActivityID)
        {
            return GetInfoByQureyNew(" and A.ID=" + PublicFuction.CNullToInt64(WebResourceActivityID));
        }

        /// <summary>
        /// Adds the comprehensive rating table (SRC) on the same StarRatingID. Because that is an
        /// inner join, a record with no comprehensive row returns nothing. Both A.* and SRC.* are
        /// returned, so columns the two tables share appear more than once in the result.
        /// </summary>
        public DataTable GetReportInfoByQurey(string condition)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(@"select B.ResourceID,B.MemberID,B.MemberID,C.Title,A.*,SRC.* from {0} A with(nolock) 
                               inner join Register_WebResourceActivity_StarRating B with(nolock) on A.StarRatingID = B.ID 
                               inner join Register_WebResourceActivity_StarRating_Comprehensive SRC with(nolock) on SRC.StarRatingID = B.ID 
                               inner join WEB_Resource C with(nolock) on B.ResourceID = C.ID 
                               where 1=1 {1}", this.TableName, condition);
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(builder.ToString(), ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Looks up one report row by A.ID after the same numeric conversion used in
        /// GetInfoByResourceActivityID.
        /// </summary>
        public DataTable GetReportInfoByQureyByID(string ID)
        {
            return GetReportInfoByQurey(" and A.ID=" + PublicFuction.CNullToInt64(ID));
        }
        //获取3A评定表的荣誉
        public DataTable GetStarRating_LevelAssessmentHonor(string resourceID, string LevelAssessmentlID, int type)
        {
            // Fetches the honors tied to one resource and one level assessment for a given Type,
            // which is 1 or 2 in the rows that SRLSave writes. The column name LevelAssessmentlID
            // is used exactly as the table defines it.
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_LevelAssessmentHonor with(nolock) where ResourceID =@ResourceID and LevelAssessmentlID=@LevelAssessmentlID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@ResourceID", resourceID);
            _list.addParameter("@LevelAssessmentlID", LevelAssessmentlID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            // Values go in as parameters, and an empty DataTable (not null) is returned when
            // nothing matches.
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// Same honor lookup without the resource filter: every honor of the given Type for one
        /// assessment id.
        /// </summary>
        public DataTable GetStarRating_HonorByLevelAssessmentID(string levelAssessmentID, int type)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_LevelAssessmentHonor with(nolock) where LevelAssessmentlID =@LevelAssessmentlID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@LevelAssessmentlID", levelAssessmentID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// Residential honors are looked up by resource and the member that created them
        /// (CreateMemberID). That pair is also what SRRSave uses when it deletes old honors before
        /// reinserting.
        /// </summary>
        public DataTable GetStarRating_ResidentialHonor(string resourceID, string MemberID, int type)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_ResidentialHonor with(nolock) where ResourceID =@ResourceID and CreateMemberID=@CreateMemberID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@ResourceID", resourceID);
            _list.addParameter("@CreateMemberID", MemberID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// Non-residential version of the same lookup against StarRating_NonResidentialHonor.
        /// </summary>
        public DataTable GetStarRating_NonResidentialHonor(string resourceID, string MemberID, int type)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_NonResidentialHonor with(nolock) where ResourceID =@ResourceID and CreateMemberID=@CreateMemberID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@ResourceID", resourceID);
            _list.addParameter("@CreateMemberID", MemberID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// Finds residential honors by the parent row id stored in ResidentialID, which SRRSave
        /// fills with the new or updated record id.
        /// </summary>
        public DataTable GetStarRating_ResidentialHonorByResidentialID(string residentialID, int type)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_ResidentialHonor with(nolock) where ResidentialID =@ResidentialID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@ResidentialID", residentialID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// The non-residential honor table also names its parent column ResidentialID, because
        /// SRRSave writes the same column layout into both tables.
        /// </summary>
        public DataTable GetStarRating_NonResidentialHonorByResidentialID(string residentialID, int type)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(@"select * from StarRating_NonResidentialHonor with(nolock) where ResidentialID =@ResidentialID and Type=@Type");
            ParameterList _list = new ParameterList();
            _list.addParameter("@ResidentialID", residentialID);
            _list.addParameter("@Type", SqlDbType.Int, 4, type);
            DataTable dt = new DataTable();
            DataSource.Query(builder.ToString(), _list, dt);
            return dt;
        }
        /// <summary>
        /// Saves one record into TableName. An id that is empty or "0" means insert; any other id
        /// updates that row. The id must not be null, because id.ToString() is called before any
        /// check. On insert, id is set to the new row's identity and the return code's Summary
        /// carries the master StarRatingID.
        /// </summary>
        public ReturnCode SRCSave(Hashtable ht, ref string id, string memberID, int status)
        {
            bool isAdd = (string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0") ? true : false;
            ParameterList _parameterList = new ParameterList();
            StringBuilder builder = new StringBuilder();
            StringBuilder builderValue = new StringBuilder();
            int length = ht.Count;
            // Only status 1 maps to "1"; every other value, including 2 or a negative number, is
            // written as "0".
            string _status = (status == 1) ? "1" : "0";
            if (isAdd)
            {
                // The batch first finds the master row for this resource and member, or creates
                // it. @StarRatingID then holds its id so the child insert below can reference it
                // within the same transaction.
                builder.AppendFormat(@"begin try
                                       begin tran    
                                           declare @StarRatingID bigint,@MemberID bigint;
                                           select @MemberID=@InMemberID 
                                           set @StarRatingID=isnull((select ID from Register_WebResourceActivity_StarRating with(nolock) where ResourceID=@resourceid and MemberID=@MemberID),0)
                                           if(@StarRatingID=0)
                                           begin
                                               insert into Register_WebResourceActivity_StarRating(ResourceID,MemberID) values(@resourceid,@MemberID);
                                               set @StarRatingID = SCOPE_IDENTITY();
                                           end ");
                // The column list and the value list (builderValue) are built in step, so the Nth
                // column always pairs with the Nth parameter.
                builder.Append("insert into " + this.TableName + "(ResourceID,MemberID,Status,");
                builderValue.Append("@resourceid,@MemberID,@status,");
                _parameterList.addParameter("@resourceid", PublicFuction.CNullToStr(ht["resourceid"]));
                _parameterList.addParameter("@status", _status);
                _parameterList.addParameter("@InMemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(memberID));
                string key = "";
                // Each other key with a non-blank value becomes both a column name and a parameter
                // named after it. Blank values are left out so the database default applies. For
                // example, {resourceid:"7", Score:"80", Note:""} produces
                // (ResourceID,MemberID,Status,Score,StarRatingID)
                // values(@resourceid,@MemberID,@status,@Score,@StarRatingID).
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + ",");
                        builderValue.Append("@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                }
                // StarRatingID goes last, so every earlier piece can end with a comma and no comma
                // needs trimming.
                builder.Append("StarRatingID");
                builderValue.Append("@StarRatingID");
                builder.Append(") values(").Append(builderValue).Append(")");
                // SCOPE_IDENTITY() is read right after the child insert, so it is the new child
                // id, paired with @StarRatingID. On any error the transaction is rolled back and
                // the message, cut to 200 characters, is raised again at severity 16.
                builder.Append(@";select SCOPE_IDENTITY(),@StarRatingID;commit tran ;end try begin catch
                   rollback tran
                    declare @mess nvarchar(200)
                   set @mess = error_message();
                   RAISERROR (@mess, 16, 1);
                     end catch");
            }
            else
            {
                string key = "";
                builder.Append("update " + this.TableName + " set ");
                // Status is only updated when status is positive; with 0 the stored Status is
                // kept.
                if (status > 0)
                {
                    builder.Append("Status=@Status,");
                    _parameterList.addParameter("@Status", _status);
                }
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                    else if (_status == "0")
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, null);
                    }
                }
                // Drops the trailing comma from the last assignment before adding the WHERE
                // clause. This assumes at least one assignment was written.
                builder.Remove(builder.Length - 1, 1).Append(" where ID= @ID");
                _parameterList.addParameter("@ID", id.ToString());
            }
            DataSet _ds = new DataSet();
            ReturnCode _rc = DataSource.Query(builder.ToString(), _parameterList, _ds);
            // Only the insert batch returns the identity row: column 0 is the new record id
            // written back to id, and column 1 is the master id put into Summary.
            if (id == "0" || isAdd)
            {
                if (_ds != null && _ds.Tables != null && _ds.Tables.Count > 0 && _ds.Tables[0].Rows != null && _ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToStr(_ds.Tables[0].Rows[0][0]);
                    string StarRatingID = PublicFuction.CNullToStr(_ds.Tables[0].Rows[0][1]);
                    _rc.Summary = StarRatingID;
                }
            }
            return _rc;
        }
        //住宅保存
        public ReturnCode SRRSave(Hashtable ht, ref string id, string memberID, int status, int type)
        {
            bool isAdd = (string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0") ? true : false;
            ParameterList _parameterList = new ParameterList();
            StringBuilder builder = new StringBuilder();
            StringBuilder builderValue = new StringBuilder();
            int length = ht.Count;
            string _status = (status == 1) ? "1" : "0";
            string tableName = (type == 1) ? "StarRating_ResidentialHonor" : "StarRating_NonResidentialHonor";
            if (isAdd)
            {
                builder.AppendFormat(@"begin try
                                       begin tran    
                                           declare @StarRatingID bigint,@MemberID bigint,@ResidentialID bigint;
                                           select @MemberID=@InMemberID 
                                           set @StarRatingID=isnull((select ID from Register_WebResourceActivity_StarRating with(nolock) where ResourceID=@resourceid and MemberID=@MemberID),0)
                                           if(@StarRatingID=0)
                                           begin
                                               insert into Register_WebResourceActivity_StarRating(ResourceID,MemberID) values(@resourceid,@MemberID);
                                               set @StarRatingID = SCOPE_IDENTITY();
                                           end ");
                builder.Append("insert into " + this.TableName + "(ResourceID,MemberID,Status,");
                builderValue.Append("@resourceid,@MemberID,@status,");
                _parameterList.addParameter("@resourceid", PublicFuction.CNullToStr(ht["resourceid"]));
                _parameterList.addParameter("@status", _status);
                _parameterList.addParameter("@InMemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(memberID));
                string key = "";
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status" || key == "residentialhonorlist1str" || key == "residentialhonorlist2str")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + ",");
                        builderValue.Append("@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                }
                builder.Append("StarRatingID");
                builderValue.Append("@StarRatingID");
                builder.Append(") values(").Append(builderValue).Append(")");
                // @ResidentialID is captured right after the main insert, before the honor inserts
                // change SCOPE_IDENTITY(). All honors for this resource and creator are then
                // deleted and rebuilt. Each list is split on '∝' into items, and each item on '§'
                // into name, level and date at positions 1–3. For example, "A§x§y∝B§p§q" in list 1
                // gives two Type 1 rows, (A,x,y) and (B,p,q), while list 2 rows get Type 2.
                builder.AppendFormat(@";set @ResidentialID = SCOPE_IDENTITY();delete {0} where ResourceID=@resourceid and CreateMemberID=@MemberID
                                     if(@ResidentialHonorList1Str!='')
                                     begin
                                     	insert into {0}(
                                     		 ResidentialID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorName
                                     		,HonorLevel
                                     		,HonorDate) 
                                     		select 
                                     		 @ResidentialID
                                     		,@ResourceID
                                     		,1
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorDate
                                     	from dbo.f_splitstr(@ResidentialHonorList1Str, '∝')
                                     end
                                     
                                     if(@ResidentialHonorList2Str!='')
                                     begin
                                     	insert into {0}(
                                     		 ResidentialID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorName
                                     		,HonorLevel
                                     		,HonorDate) 
                                     		select 
                                     		 @ResidentialID
                                     		,@ResourceID
                                     		,2
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorDate
                                     	from dbo.f_splitstr(@ResidentialHonorList2Str, '∝')
                                     end;", tableName);
                // These lookups use the exact key casing "ResidentialHonorList1Str" because
                // Hashtable lookups are case-sensitive by default, while the skip test above
                // ignores case. A missing key gives an empty string, so no honors of that type are
                // inserted.
                _parameterList.addParameter("@ResidentialHonorList1Str", PublicFuction.CNullToStr(ht["ResidentialHonorList1Str"]).Trim());
                _parameterList.addParameter("@ResidentialHonorList2Str", PublicFuction.CNullToStr(ht["ResidentialHonorList2Str"]).Trim());
                // The batch returns @ResidentialID first, which becomes the new id for the caller.
                builder.Append(@";select @ResidentialID,@StarRatingID;commit tran ;end try begin catch
                   rollback tran
                    declare @mess nvarchar(200)
                   set @mess = error_message();
                   RAISERROR (@mess, 16, 1);
                     end catch");
            }
            else
            {
                string key = "";
                // The update follows the same Status and blank-value rules as SRCSave's update
                // branch.
                builder.Append("update " + this.TableName + " set ");
                if (status > 0)
                {
                    builder.Append("Status=@Status,");
                    _parameterList.addParameter("@Status", _status);
                }
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status" || key == "residentialhonorlist1str" || key == "residentialhonorlist2str")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                    else if (_status == "0")
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, null);
                    }
                }
                builder.Remove(builder.Length - 1, 1).Append(" where ID= @ID");
                _parameterList.addParameter("@ID", id.ToString());
                // The honor rows are rebuilt with @ID, the existing record id, as their
                // ResidentialID. The delete is keyed on resource and creator, not on the record
                // id, so it removes that creator's honors for the resource across all records.
                builder.AppendFormat(@";delete {0} where ResourceID=@resourceid and CreateMemberID=@MemberID
                                     if(@ResidentialHonorList1Str!='')
                                     begin
                                     	insert into {0}(
                                     		 ResidentialID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorName
                                     		,HonorLevel
                                     		,HonorDate) 
                                     		select 
                                     		 @ID
                                     		,@ResourceID
                                     		,1
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorDate
                                     	from dbo.f_splitstr(@ResidentialHonorList1Str, '∝')
                                     end
                                     if(@ResidentialHonorList2Str!='')
                                     begin
                                     	insert into {0}(
                                     		 ResidentialID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorName
                                     		,HonorLevel
                                     		,HonorDate) 
                                     		select 
                                     		 @ID
                                     		,@ResourceID
                                     		,2
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorDate
                                     	from dbo.f_splitstr(@ResidentialHonorList2Str, '∝')
                                     end;", tableName);
                // In the update batch @MemberID is a parameter built from the memberID string,
                // while the insert batch declares it as a variable from @InMemberID. That is why
                // it is only added here.
                _parameterList.addParameter("@resourceid", PublicFuction.CNullToStr(ht["resourceid"]));
                _parameterList.addParameter("@MemberID", memberID);
                _parameterList.addParameter("@ResidentialHonorList2Str", PublicFuction.CNullToStr(ht["ResidentialHonorList2Str"]).Trim());
                _parameterList.addParameter("@ResidentialHonorList1Str", PublicFuction.CNullToStr(ht["ResidentialHonorList1Str"]).Trim());
            }
            DataSet _ds = new DataSet();
            ReturnCode _rc = DataSource.Query(builder.ToString(), _parameterList, _ds);
            // Only an insert changes id; on update the caller's id is kept as it was.
            if (isAdd && _ds.Tables.Count > 0 && _ds.Tables[0].Rows.Count > 0) id = PublicFuction.CNullToStr(_ds.Tables[0].Rows[0][0]);
            return _rc;
        }
        //3A时的保存
        public ReturnCode SRLSave(Hashtable ht, ref string id, string memberID, int status)
        {
            bool isAdd = (string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0") ? true : false;
            ParameterList _parameterList = new ParameterList();
            StringBuilder builder = new StringBuilder();
            StringBuilder builderValue = new StringBuilder();
            int length = ht.Count;
            string _status = (status == 1) ? "1" : "0";
            string tableName = "StarRating_LevelAssessmentHonor";
            if (isAdd)
            {
                builder.AppendFormat(@"begin try
                                       begin tran    
                                           declare @MemberID bigint,@LevelAssessmentlID bigint;
                                           select @MemberID=@InMemberID 
                                           ");
                builder.Append("insert into " + this.TableName + "(ResourceID,MemberID,Status,");
                builderValue.Append("@resourceid,@MemberID,@status,");
                _parameterList.addParameter("@resourceid", PublicFuction.CNullToStr(ht["resourceid"]));
                _parameterList.addParameter("@status", _status);
                _parameterList.addParameter("@InMemberID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(memberID));
                string key = "";
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status" || key == "honorlist1str" || key == "honorlist2str")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + ",");
                        builderValue.Append("@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                }
                // No fixed final column follows the loop, so the trailing commas of both lists are
                // removed here instead.
                builder.Remove(builder.Length - 1, 1);
                builderValue.Remove(builderValue.Length - 1, 1);
                builder.Append(") values(").Append(builderValue).Append(")");
                // Each '§'-separated honor item carries five fields, taken as level, name,
                // awarding company, score and file at positions 1–5. List 1 rows get Type 1 and
                // list 2 rows get Type 2, all linked through @LevelAssessmentlID.
                builder.AppendFormat(@";set @LevelAssessmentlID = SCOPE_IDENTITY();delete {0} where ResourceID=@resourceid and CreateMemberID=@MemberID
                                     if(@HonorList1Str!='')
                                     begin
                                     	insert into {0}(
                                     		 LevelAssessmentlID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorLevel
                                     		,HonorName
                                     		,HonorAwardingCompany
                                     		,HonorScore
                                     		,HonorFile) 
                                     		select 
                                     		 @LevelAssessmentlID
                                     		,@ResourceID
                                     		,1
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorAwardingCompany
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',4) as HonorScore
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',5) as HonorFile
                                     	from dbo.f_splitstr(@HonorList1Str, '∝')
                                     end
                                     
                                     if(@HonorList2Str!='')
                                     begin
                                     	insert into {0}(
                                     		 LevelAssessmentlID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorLevel
                                     		,HonorName
                                     		,HonorAwardingCompany
                                     		,HonorScore
                                     		,HonorFile) 
                                     		select 
                                     		 @LevelAssessmentlID
                                     		,@ResourceID
                                     		,2
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorAwardingCompany
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',4) as HonorScore
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',5) as HonorFile
                                     	from dbo.f_splitstr(@HonorList2Str, '∝')
                                     end;", tableName);
                _parameterList.addParameter("@HonorList1Str", PublicFuction.CNullToStr(ht["HonorList1Str"]).Trim());
                _parameterList.addParameter("@HonorList2Str", PublicFuction.CNullToStr(ht["HonorList2Str"]).Trim());
                // Column 1 is @LevelAssessmentlID, captured before the honor inserts. Column 0,
                // read after them, can refer to the last honor insert rather than the assessment
                // row.
                builder.Append(@";select SCOPE_IDENTITY(),@LevelAssessmentlID;commit tran ;end try begin catch
                   rollback tran
                    declare @mess nvarchar(200)
                   set @mess = error_message();
                   RAISERROR (@mess, 16, 1);
                     end catch");
            }
            else
            {
                string key = "";
                builder.Append("update " + this.TableName + " set ");
                // Unlike the other two saves, this update writes Status even when status is 0, so
                // a draft save here resets Status to "0".
                builder.Append("Status=@Status,");
                _parameterList.addParameter("@Status", _status);
                foreach (object o in ht.Keys)
                {
                    key = o.ToString().ToLower();
                    //全部循环
                    if (key == "id" || key == "resourceid" || key == "status" || key == "honorlist1str" || key == "honorlist2str")
                    {
                        continue;
                    }
                    else if (!string.IsNullOrWhiteSpace(PublicFuction.CNullToStr(ht[o]).Trim()))
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, PublicFuction.CNullToStr(ht[o]).Trim());
                    }
                    else if (_status == "0")
                    {
                        builder.Append(o + "=@" + o + ",");
                        _parameterList.addParameter("@" + o, null);
                    }
                }
                builder.Remove(builder.Length - 1, 1).Append(" where ID= @ID");
                _parameterList.addParameter("@ID", id.ToString());
                builder.AppendFormat(@";delete {0} where ResourceID=@resourceid and CreateMemberID=@MemberID
                                     if(@HonorList1Str!='')
                                     begin
                                     	insert into {0}(
                                     		 LevelAssessmentlID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorLevel
                                     		,HonorName
                                     		,HonorAwardingCompany
                                     		,HonorScore
                                     		,HonorFile) 
                                     		select 
                                     		 @ID
                                     		,@ResourceID
                                     		,1
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorAwardingCompany
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',4) as HonorScore
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',5) as HonorFile
                                     	from dbo.f_splitstr(@HonorList1Str, '∝')
                                     end
                                     if(@HonorList2Str!='')
                                     begin
                                     	insert into {0}(
                                     		 LevelAssessmentlID
                                     		,ResourceID
                                     		,Type
                                     		,CreateMemberID
                                     		,HonorLevel
                                     		,HonorName
                                     		,HonorAwardingCompany
                                     		,HonorScore
                                     		,HonorFile) 
                                     		select 
                                     		 @ID
                                     		,@ResourceID
                                     		,2
                                     		,@MemberID
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',1) as HonorLevel
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',2) as HonorName
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',3) as HonorAwardingCompany
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',4) as HonorScore
                                     		,dbo.Get_StrArrayStrOfIndex(F1,'§',5) as HonorFile
                                     	from dbo.f_splitstr(@HonorList2Str, '∝')
                                     end;", tableName);
                _parameterList.addParameter("@resourceid", PublicFuction.CNullToStr(ht["resourceid"]));
                _parameterList.addParameter("@MemberID", memberID);
                _parameterList.addParameter("@HonorList2Str", PublicFuction.CNullToStr(ht["HonorList2Str"]).Trim());
                _parameterList.addParameter("@HonorList1Str", PublicFuction.CNullToStr(ht["HonorList1Str"]).Trim());
            }
            DataSet _ds = new DataSet();
            ReturnCode _rc = DataSource.Query(builder.ToString(), _parameterList, _ds);
            // The new id is read from column 1, the captured assessment id, for the reason noted
            // at the select above.
            if (isAdd && _ds.Tables.Count > 0 && _ds.Tables[0].Rows.Count > 0) id = PublicFuction.CNullToStr(_ds.Tables[0].Rows[0][1]);
            return _rc;
        }
        /// <summary>
        /// Submits a level assessment for review. It needs an existing row in status 1 for this
        /// resource and member, otherwise it returns Code -1 with a message. The update sets status
        /// 2, stamps the reporting date, clears both audit remarks and stores the file id.
        /// </summary>
        public ReturnCode SubSRB(string resourceID, string type, string fileID, string memberID)
        {
            ReturnCode _rc = new ReturnCode();
            string strSQL = @"select 1 from Register_WebResourceActivity_LevelAssessment with(nolock) where Status=1 and ResourceID=@ResourceID and MemberID=@MemberID";
            ParameterList _checkList = new ParameterList();
            _checkList.addParameter("@ResourceID", resourceID);
            _checkList.addParameter("@MemberID", memberID);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, _checkList, dt);
            if (dt.Rows.Count > 0)
            {
                // The update's filter has no Status term, so it applies to every level-assessment
                // row of this resource and member.
                string Update = @"update Register_WebResourceActivity_LevelAssessment set status=2,ReportingDate=getdate(),FirstAuditReamrk='',FinalAuditReamrk='',ReportingFile=@FileID where ResourceID=@ResourceID and MemberID=@MemberID";
                ParameterList _updateList = new ParameterList();
                _updateList.addParameter("@FileID", fileID);
                _updateList.addParameter("@ResourceID", resourceID);
                _updateList.addParameter("@MemberID", memberID);
                DataTable updatedt = new DataTable();
                _rc = DataSource.Query(Update, _updateList, updatedt);
            }
            else
            {
                _rc.Code = -1;
                _rc.Summary = "请先提交";
            }
            return _rc;
        }
        /// <summary>
        /// Lists id and title of the resources with the fixed KindID used by this activity; the
        /// query passes no parameters.
        /// </summary>
        public DataTable GetStarRatingTitle()
        {
            DataTable _dt = new DataTable();
            string strSQL = @"Select ID, Title From WEB_Resource Where KindID='9907'";
            DataSource.Query(strSQL, null, _dt);
            return _dt;
        }
        /// <summary>
        /// Runs the level search procedure and returns its first result table. If the procedure
        /// returns no table, indexing Tables[0] throws.
        /// </summary>
        public DataTable GetStarRating(string MemberName, string EvaluateBeginDate, string EvaluateEndDate, string MemberLevelType, string MemberLevel, int Type)
        {
            ParameterList _list = new ParameterList();
            _list.addParameter("@MemberName", SqlDbType.NVarChar, 1000, MemberName);
            _list.addParameter("@EvaluateBeginDate", SqlDbType.NVarChar, 20, EvaluateBeginDate);
            _list.addParameter("@EvaluateEndDate", SqlDbType.NVarChar, 20, EvaluateEndDate);
            _list.addParameter("@MemberLevelType", SqlDbType.NVarChar, 20, MemberLevelType);
            _list.addParameter("@MemberLevel", SqlDbType.NVarChar, 20, MemberLevel);
            _list.addParameter("@Type", SqlDbType.Int, 20, Type);
            DataSet ds = new DataSet();
            ReturnCode _rc = DataSource.RunProc("Register_WebResourceStarRatingLevel_GetByQuery", _list, ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// Paged level-assessment search. The procedure's table 0 holds the page rows and the first
        /// cell of table 1 holds the total count, and both must be present or the indexing throws.
        /// Ordering is fixed to newest ReportingDate first.
        /// </summary>
        public DataTable StarRatingLevelAssessmentByQuery(int pageSize, int currentPage, string condition, string userID, out int totalCount)
        {
            ParameterList _list = new ParameterList();
            _list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            _list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            _list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            _list.addParameter("@OrderBy", SqlDbType.NVarChar, 1000, " a.ReportingDate desc");
            _list.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataSet ds = new DataSet();
            ReturnCode _rc = DataSource.RunProc("Register_WebResourceStarRatingLevelAssessment_GetByQuery", _list, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Residential paged search with the same two-table result contract; no order is passed, so
        /// the procedure's own ordering applies.
        /// </summary>
        public DataTable StarRatingResidentialByQuery(int pageSize, int currentPage, string condition, string userID, out int totalCount)
        {
            ParameterList _list = new ParameterList();
            _list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            _list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            _list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            _list.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataSet ds = new DataSet();
            ReturnCode _rc = DataSource.RunProc("Register_WebResourceStarRatingResidential_GetByQuery", _list, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Non-residential paged search with the same contract as the residential one.
        /// </summary>
        public DataTable StarRatingNonResidentialByQuery(int pageSize, int currentPage, string condition, string userID, out int totalCount)
        {
            ParameterList _list = new ParameterList();
            _list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            _list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            _list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            _list.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataSet ds = new DataSet();
            ReturnCode _rc = DataSource.RunProc("Register_WebResourceStarRatingNonResidential_GetByQuery", _list, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Loads one residential or non-residential record with its master and resource title. The
        /// table name is spliced into the SQL, while the id is a parameter; B.MemberID appears
        /// twice in the select list.
        /// </summary>
        public DataTable GetResidentialInfoByQurey(string table, string id)
        {
            string strSQL = @"select B.ResourceID,B.MemberID,B.MemberID,C.Title,A.* from " + table + @" A with(nolock)
                               inner join Register_WebResourceActivity_StarRating B with(nolock) on A.StarRatingID = B.ID 
                               inner join WEB_Resource C with(nolock) on B.ResourceID = C.ID 
                               where 1=1 and a.id=@ID";
            ParameterList _list = new ParameterList();
            _list.addParameter("@ID", id);
            DataSet ds = new DataSet();
            DataTable dt = null;
            DataSource.Query(strSQL, _list, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }
        /// <summary>
        /// Only the string "1" selects the residential table; any other type, including null, reads
        /// the non-residential table.
        /// </summary>
        public DataTable GetInfoByTypeID(string id, string type)
        {
            if (type == "1")
                return GetResidentialInfoByQurey("Register_WebResourceActivity_StarRating_Residential", id);
            else
                return GetResidentialInfoByQurey("Register_WebResourceActivity_StarRating_NonResidential", id);
        }
        /// <summary>
        /// 3A复核的方法
        /// </summary>
        /// <param name="status"></param>
        /// <param name="remark"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode Audit(string id, int status,string remark, string userID)
        {
            ReturnCode _rc = new ReturnCode();
            string strSQL = @"select Status,Score_Total from Register_WebResourceActivity_LevelAssessment with(nolock) where id=@ID";
            ParameterList _queryList = new ParameterList();
            _queryList.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, _queryList, dt);
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) < 2 || PublicFuction.CNullToInt(dt.Rows[0][0]) > 3)
            {
                _rc.Code = 0;
                _rc.Summary = "审核失败";
                return _rc;
            }
            //确定复核状态
            StringBuilder builder = new StringBuilder();
            int currentStatus = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            long score_Total = PublicFuction.CNullToInt64(dt.Rows[0]["Score_Total"]);
            int auditStatus = 0;
            string userLableID = "FirstAuditUser";
            string remarkLableID = "FirstAuditReamrk";
            string dateLableID = "FirstAuditDate";
            string CreditRating = "";
            // First audit: a pass (status 1) moves the row to 3, and any other status value counts
            // as a fail and moves it to 4. The result is recorded in the FirstAudit columns.
            if (currentStatus == 2)
            {
                auditStatus = status == 1 ? 3 : 4;
            }
            else if (currentStatus == 3)
            {
                // Final audit: pass gives 5 and fail gives 6, recorded in the FinalAudit columns.
                // Only a pass sets CreditRating, from Score_Total: 85 or more, 70–84 and 60–69 map
                // to the three star labels from highest to lowest, and below 60 writes '/'. For
                // example, a score of 72 gives the middle label.
                auditStatus = status == 1 ? 5 : 6;
                if (status == 1)
                {
                    if (score_Total >= 85)
                        CreditRating = ",CreditRating='五星级物业服务企业'";
                    else if (score_Total >= 70)
                        CreditRating = ",CreditRating='四星级物业服务企业'";
                    else if (score_Total >= 60)
                        CreditRating = ",CreditRating='三星级物业服务企业'";
                    else
                        CreditRating = ",CreditRating='/'";
                }
                userLableID = "FinalAuditUser";
                remarkLableID = "FinalAuditReamrk";
                dateLableID = "FinalAuditDate";
            }
            //更新复核状态
            builder.Append(" update Register_WebResourceActivity_LevelAssessment set Status=" + auditStatus + "," + userLableID + "=@UserID," + remarkLableID + "=@Remark," + dateLableID + "= getdate() " + CreditRating + "  where id=@ID");
            ParameterList _updateList = new ParameterList();
            _updateList.addParameter("@UserID", userID);
            _updateList.addParameter("@Remark", remark ?? string.Empty);
            _updateList.addParameter("@ID", id);
            _rc = DataSource.Execute(builder.ToString(), _updateList);
            return _rc;

        }
        /// <summary>
        /// Steps an audited row back one stage: 5 (final pass) returns to 3 and 3 (first pass)
        /// returns to 2. Any other status returns Code 0. Audit users, remarks, dates and
        /// CreditRating are left as they are.
        /// </summary>
        public ReturnCode ReverseAudit(string id)
        {
            ReturnCode _rc = new ReturnCode();
            string strSQL = @"select Status from Register_WebResourceActivity_LevelAssessment with(nolock) where id=@ID";
            ParameterList _queryList = new ParameterList();
            _queryList.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, _queryList, dt);
            if (dt.Rows.Count == 0 || (PublicFuction.CNullToInt(dt.Rows[0][0]) != 3 && PublicFuction.CNullToInt(dt.Rows[0][0]) != 5))
            {
                _rc.Code = 0;
                _rc.Summary = "审核失败";
                return _rc;
            }
            //确定复核状态
            StringBuilder builder = new StringBuilder();
            int currentStatus = PublicFuction.CNullToInt(dt.Rows[0]["Status"]);
            int auditStatus = 0;
            if (currentStatus == 5)
            {
                auditStatus = 3;
            }
            else if (currentStatus == 3)
            {
                auditStatus = 2;
            }
            //更新复核状态
            builder.Append(" update Register_WebResourceActivity_LevelAssessment set Status=" + auditStatus + " where id=@ID");
            ParameterList _updateList = new ParameterList();
            _updateList.addParameter("@ID", id);
            _rc = DataSource.Execute(builder.ToString(), _updateList);
            return _rc;

        }
        /// <summary>
        /// Publishing needs status 5, a passed final audit. It records the publishing user and time
        /// and sets PublishStatus to 1; any other status returns Code 0.
        /// </summary>
        public ReturnCode Publish(string id, string userID)
        {
            ReturnCode _rc = new ReturnCode();
            string strSQL = @"select Status from Register_WebResourceActivity_LevelAssessment with(nolock) where id=@ID";
            ParameterList _queryList = new ParameterList();
            _queryList.addParameter("@ID", id);
            DataTable dt = new DataTable();
            DataSource.Query(strSQL, _queryList, dt);
            if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) != 5)
            {
                _rc.Code = 0;
                _rc.Summary = "发布失败";
                return _rc;
            }
            ParameterList _updateList = new ParameterList();
            _updateList.addParameter("@UserID", userID);
            _updateList.addParameter("@ID", id);
            _rc = DataSource.Execute(" update Register_WebResourceActivity_LevelAssessment set PublishUser=@UserID,PublishDate= getdate(),PublishStatus=1 where id=@ID", _updateList);
            return _rc;
        }
        /// <summary>
        /// currentPage is zero-based: the page covers RowIndex currentPage*pageSize+1 to
        /// (currentPage+1)*pageSize. For example, page 2 with size 10 gives rows 21–30. orderby
        /// must be a full "order by ..." clause because it sits inside over(). The count query
        /// joins only a, b and c, so the condition must use just those aliases to work in both
        /// statements.
        /// </summary>
        public DataTable GetCityAuditByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            totalCount = 0;
            string sql = string.Format(@" select t.* from(
                                             select a.*,convert(varchar(10),a.StartDate,23) StartDateStr,convert(varchar(10),a.EndDate,23) EndDateStr,
                                                    b.RegisterType,b.CompanyName CompanyMemberName,b.CompanyInfo,c.MemberNo,case when isnull(c.MemberType,0) > 1 and c.status = 6 then 1 else 0 end IsMember,
                                                    c.MemberType,isnull(p.ParamValueName,'非会员单位') MemberTypeName,u1.UserName CreateUserName,u2.UserName UpdateUserName,
                                                    row_number() over ( {3} ) RowIndex
                                                    from Register_City_Audit a with(nolock)
                                                    left join Register_CompanyMember b with(nolock) on a.MemberID=b.MemberID
                                                    left join Register_CompanyMember_Status c with(nolock) on b.MemberID=c.MemberID
                                                    left join System_ParamValue p with(nolock) on p.ParamValueID=c.MemberType and p.ParamTypeID='105513' and p.ParamFlag=1
                                                    left join system_users u1 with(nolock) on u1.UserID=a.CreateUserID
                                                    left join system_users u2 with(nolock) on u2.UserID=a.UpdateUserID
                                                  where 1=1 {0})t where t.RowIndex between {1} and {2};
                                         select COUNT(*) sumcount 
                                              from Register_City_Audit a with(nolock)
                                              left join Register_CompanyMember b with(nolock) on a.MemberID=b.MemberID
                                              left join Register_CompanyMember_Status c with(nolock) on b.MemberID=c.MemberID
                                         where 1=1 {0};", condition, currentPage * pageSize + 1, (currentPage + 1) * pageSize, orderby);
            DataSet _ds = new DataSet();
            DataTable _dt = new DataTable();
            DataSource.Query(sql, _ds);
            // totalCount stays 0 unless the second result set exists, and _dt stays an empty table
            // when no result came back.
            if (_ds != null && _ds.Tables != null)
            {
                if (_ds.Tables.Count > 0)
                    _dt = _ds.Tables[0];
                if (_ds.Tables.Count > 1)
                    totalCount = PublicFuction.CNullToInt(_ds.Tables[1].Rows[0][0]);
            }
            return _dt;
        }
        /// <summary>
        /// Builds an insert from the Hashtable: each key becomes a bracketed column with spaces
        /// removed, and each value is quoted as a string literal after CStrToSqlStr. An
        /// empty-string value is written as Null. Values must not be null, because ToString() is
        /// called on each one.
        /// </summary>
        public ReturnCode InsertCityAudit(Hashtable ht, out long id)
        {
            System.Collections.IDictionaryEnumerator keys = ht.GetEnumerator();
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            System.Text.StringBuilder queryCol = new System.Text.StringBuilder();
            System.Text.StringBuilder queryVal = new System.Text.StringBuilder();
            while (keys.MoveNext())
            {
                queryCol.Append("[" + PublicFuction.CStrToSqlStr(keys.Key.ToString()).Replace(" ", "") + "],");
                if (!keys.Value.ToString().Equals(""))
                {
                    queryVal.Append("'" + PublicFuction.CStrToSqlStr(keys.Value.ToString()) + "',");
                }
                else
                {
                    queryVal.Append("Null,");
                }
            }
            if (queryCol.Length > 0)
            {
                query.AppendLine("Insert into Register_City_Audit ");
                query.AppendLine("(");
                // Substring drops the trailing comma left by the loop; this step only runs when at
                // least one key was present.
                query.AppendLine(queryCol.ToString().Substring(0, queryCol.ToString().Length - 1));
                query.AppendLine(")");
                query.AppendLine("values");
                query.AppendLine("(");
                query.AppendLine(queryVal.ToString().Substring(0, queryVal.ToString().Length - 1));
                query.AppendLine(")");
                query.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable _dt = new DataTable();
            ReturnCode rc = DataSource.Query(query.ToString(), null, _dt);
            // id is the SCOPE_IDENTITY() of the new row, or 0 when no row came back (for example,
            // when the Hashtable was empty and no SQL was built).
            id = _dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(_dt.Rows[0][0]) : 0;
            return rc;
        }
        /// <summary>
        /// Builds "Update ... Set [k1]='v1',[k2]=Null ... where ID=id" from the Hashtable. Single
        /// quotes in values are doubled, and values that are blank after trimming become Null.
        /// </summary>
        public ReturnCode UpdateCityAudit(Hashtable ht, long id)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            System.Collections.IDictionaryEnumerator keys = ht.GetEnumerator();
            query.AppendLine("Update Register_City_Audit Set");
            // num turns 2 after the first key, so a comma is written before every assignment
            // except the first.
            int num = 1;
            while (keys.MoveNext())
            {
                if (num > 1)
                {
                    query.Append(",");
                }
                else
                {
                    num++;
                }
                query.Append("[" + keys.Key.ToString() + "]=");
                if (!keys.Value.ToString().Trim().Equals(""))
                {
                    query.Append("'" + keys.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    query.Append("Null");
                }
            }
            string sqlWhere = string.Empty;
            if (query.Length > 0)
            {
                query.AppendLine(" where ID=" + id);
            }
            COSystemLib.Base.ReturnCode rc = DataSource.Execute(query.ToString(), null);
            return rc;
        }
        /// <summary>
        /// Converts each comma-separated id to a 64-bit integer before joining, so "3,5" becomes
        /// "in(3,5)". A null IDs value is treated as an empty string.
        /// </summary>
        public ReturnCode DeleteCityAudit(string IDs)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendLine("delete from Register_City_Audit where ID in(" + string.Join(",", Array.ConvertAll((IDs ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ");"); ;
            COSystemLib.Base.ReturnCode rc = DataSource.Execute(query.ToString(), null);
            return rc;
        }
    }
}
