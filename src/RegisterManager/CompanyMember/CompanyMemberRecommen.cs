/*
 * Reads and writes council self-recommendation records in Register_CompanyMemberRecommen, and
 * keeps each member's row in Register_CompanyMember_Status pointing at the right record through
 * its CouncilID and EexCouncilID columns. Single and filtered lookups all go through
 * GetRecommenByCondition, which appends a caller-built filter after "where 1=1". Paged listing,
 * certificate sending, submission, audit and upload pass their values to stored procedures through
 * DataSource. SaveRecommen builds its insert or update from whatever keys the Hashtable holds and,
 * after an insert, links the new ID into the status row; Del undoes that link by pointing the
 * status row at the member's newest remaining status-7 record. Status codes 0 to 7 are the ones
 * shown by GetStatusStr and written to the status log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RegisterManager.Base;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using ReportManagerLib;


namespace RegisterManager.CompanyMember
{
    public class CompanyMemberRecommen
    {
        /// <summary>
        /// 通过自荐Id查询自荐
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetRecommenByID(string ID)
        {
            long recommenID;
            // long.TryParse sets recommenID to 0 when the text is not a number, so bad input
            // becomes the filter "A.ID=0" rather than an exception.
            long.TryParse(ID, out recommenID);
            return GetRecommenByCondition(" and A.ID=" + recommenID);
        }

        /// <summary>
        /// 转换状态成中文
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetStatusStr(int status)
        {
            // The codes read in order: 0 not submitted, 1 submitted awaiting first review, 2 first
            // review failed, 3 awaiting upload of the recommendation form, 4 awaiting council
            // discussion, 5 rejected by the council, 6 awaiting membership fee, 7 fee received.
            // Any other value, such as 9 or -1, falls to default and shows the same text as 0.
            switch (status)
            {
                case 0:
                    return "未提交";
                case 1:
                    return "已提交待初审";
                case 2:
                    return "初审未通过";
                case 3:
                    return "待上传自荐表";
                case 4:
                    return "待理事会讨论";
                case 5:
                    return "理事会未通过";
                case 6:
                    return "待缴会费";
                case 7:
                    return "已收会费";
                default:
                    return "未提交";
            }
        }

        /// <summary>
        /// 根据会员ID查询
        /// </summary>
        /// <param name="MemberID"></param>
        /// <returns></returns>
        public DataTable GetRecommenByMemberID(string MemberID)
        {
            long memberID;
            // As with GetRecommenByID, an unparsable MemberID becomes 0, giving the filter
            // "A.MemberID=0".
            long.TryParse(MemberID, out memberID);
            return GetRecommenByCondition(" and A.MemberID=" + memberID);
        }

        /// <summary>
        /// 按条件查询自荐
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetRecommenByCondition(string condition)
        {
            // The inner join keeps only recommendations that a status row references as its
            // CouncilID or its EexCouncilID, so a record no status row points to is never
            // returned. The other joins are left joins and add names when a match exists.
            // ConstructionQuality 1, 2 and 3 map to first, second and third grade, and any other
            // value to "other". MemberType 6 is labelled standing council member and every other
            // type council member. The condition must begin with " and ..." because it is appended
            // directly after "where 1=1".
            string sql = @"
            select
                A.*,C.MemberName
                ,D.ConstructionQuality,D.ID CompanyMemberID
                ,B.UserName as CheckerUserName, b1.UserName as CheckerUserName2, F.CouncilID,F.EexCouncilID
                ,case  D.ConstructionQuality when 1 then '一级' when 2 then '二级'  when 3 then '三级'  else '其他' end ConstructionQualityName
                ,case when a.MemberType=6 then '常务理事' else '理事' end MemberTypeName
		        ,A1.ParamValueName as DutyJobTitle
            from Register_CompanyMemberRecommen A
                Join Register_CompanyMember_Status F on A.ID = F.CouncilID or A.ID = EexCouncilID
                Left join Register_Member C on A.MemberID = C.ID
                Left join Register_CompanyMember D on A.MemberID = D.MemberID
	            left join System_ParamValue A1 on A1.ParamTypeID='10400501' and A1.ParamValue=CONVERT(varchar(10), A.JobTitle)
                left join System_Users b on A.CheckerUserID=b.UserID
                left join System_Users b1 on A.CheckerUserID2=b1.UserID
            where 1=1 " + condition;
            DataTable tb = new DataTable();
            // The result is returned even when the query fails, so a failed query and an empty
            // match both produce a DataTable with no rows.
            DataSource.Query(sql, null, tb);

            return tb;
        }

        /// <summary>
        /// 多条件查询理事通用方法
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            // When no ordering is given, newest records come first by A.CreateDate. Any order text
            // passed in must use the A alias.
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "A.CreateDate desc";
            }
            ParameterList parameterlist = new ParameterList();
            // Paging, filtering and ordering are all done inside the
            // Register_CompanyMemberRecommen_GetByQuery procedure; this method only passes the
            // four values to it.
            parameterlist.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterlist.addParameter("@PageSize",SqlDbType.Int,4,pageSize);
            parameterlist.addParameter("@Condition",SqlDbType.NVarChar,1000,condition);
            parameterlist.addParameter("@OrderBy",SqlDbType.NVarChar,250,orderby);
            DataSet ds = new DataSet();
            ReturnCode result=DataSource.RunProc("Register_CompanyMemberRecommen_GetByQuery",parameterlist,ds);
            // The procedure is expected to return the page rows first and the total row count
            // second. If fewer than two tables come back, the method returns null with a count of
            // 0 instead of an empty table.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }

            // The total is read from the first cell of the second result set and converted to an
            // int through CNullToInt.
            totalCount =PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 删除会员自荐
        /// </summary>
        /// <param name="ID">会员自荐ID</param>
        /// <returns></returns>
        public ReturnCode Del(string ID)
        {
            // ID stays a string here and is bound to a BigInt parameter, so it must hold a numeric
            // value.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // The batch reads MemberID before the delete, because the row is gone afterwards. It
            // then finds the member's highest remaining status-7 IDs for MemberType 6 and
            // MemberType 5. Whichever type has the newer ID becomes the only link in the status
            // row, and GeneralStatus is set to 1. For example, 40 for type 6 and 25 for type 5
            // gives EexCouncilID=40 and CouncilID=0. The two IDs can only be equal when both are
            // 0, and in that case both links are cleared.
            ReturnCode result = DataSource.Execute(@"declare @MemberID bigint,@EexCouncilID bigint,@CouncilID bigint
                                                                        select @MemberID=MemberID from Register_CompanyMemberRecommen where ID = @ID
                                                                        delete from Register_CompanyMemberRecommen where ID = @ID
                                                                        select @EexCouncilID=isnull(MAX(ID),0) from Register_CompanyMemberRecommen where MemberType=6 and status=7 and MemberID=@MemberID
                                                                        select @CouncilID=isnull(MAX(ID),0) from Register_CompanyMemberRecommen where MemberType=5 and status=7 and MemberID=@MemberID
                                                                        if(@EexCouncilID>@CouncilID and @EexCouncilID>0)
                                                                        Begin
                                                                           update Register_CompanyMember_Status set GeneralStatus=1,CouncilID=0,EexCouncilID=@EexCouncilID where MemberID=@MemberID
                                                                        End
                                                                        else if(@EexCouncilID<@CouncilID and @CouncilID>0)
                                                                        Begin
                                                                           update Register_CompanyMember_Status set GeneralStatus=1,EexCouncilID=0,CouncilID=@CouncilID where MemberID=@MemberID
                                                                        End
                                                                        else
                                                                           update Register_CompanyMember_Status set EexCouncilID=0,CouncilID=0 where MemberID=@MemberID", parameterlist);

            return result;
        }

        /// <summary>
        /// 发送自荐证书
        /// </summary>
        /// <param name="recommonID"></param>
        /// <param name="isSend"></param>
        /// <param name="isExpress"></param>
        /// <param name="expressID"></param>
        /// <param name="expressNo"></param>
        /// <param name="expressCompany"></param>
        /// <param name="expressDate"></param>
        /// <param name="acceptName"></param>
        /// <param name="acceptAddress"></param>
        /// <param name="userID"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public ReturnCode SendExp(long recommonID, int isSend, int isExpress,
                                  long expressID, string expressNo, string expressCompany,
                                  DateTime expressDate, string acceptName,
                                  string acceptAddress, long userID,string remark)
        {
            // Every shipping detail is passed to Register_CompanyMemberRecommon_SendExp unchanged;
            // no checks are made on the values here.
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@RecommonID",SqlDbType.BigInt,8,recommonID);
            parameterlist.addParameter("@IsSend",SqlDbType.Int,4,isSend);
            parameterlist.addParameter("@IsExpress",SqlDbType.Int,4,isExpress);
            parameterlist.addParameter("@ExpressID",SqlDbType.BigInt,8,expressID);
            parameterlist.addParameter("@ExpressNo",SqlDbType.NVarChar,50,expressNo);
            parameterlist.addParameter("@ExpressCompany",SqlDbType.NVarChar,50,expressCompany);
            parameterlist.addParameter("@ExpressDate",SqlDbType.DateTime,8,expressDate);
            parameterlist.addParameter("@AcceptName",SqlDbType.NVarChar,50,acceptName);
            parameterlist.addParameter("@AcceptAddress",SqlDbType.NVarChar,1000,acceptAddress);
            parameterlist.addParameter("@UserID",SqlDbType.BigInt,8,userID);
            parameterlist.addParameter("@ExpressRemark",SqlDbType.NVarChar,500,remark);

            ReturnCode result= DataSource.RunProc("Register_CompanyMemberRecommon_SendExp",parameterlist);
            
            return result;
        }

        /// <summary>
        /// 退会
        /// </summary>
        /// <param name="id"></param>
        /// <param name="QuitRematk"></param>
        /// <returns></returns>
        public ReturnCode QuitMember(string id, string QuitRematk)
        {
            ParameterList parameterlist = new ParameterList();
            parameterlist.addParameter("@QuitMemberReason", SqlDbType.NVarChar, 500, QuitRematk);
            parameterlist.addParameter("@ID", SqlDbType.BigInt, 8, id);
            // The status log entry for status 7 is written before the record itself is set to
            // status 7 with the quit reason and the current server time as QuitDate. Both
            // statements run in one batch and share the @ID parameter.
            ReturnCode result = DataSource.Execute(
                "exec Register_CompanyMember_StatusLog_Save @StatusIDs=@ID,@StatusType=2,@status=7,@CheckUserID=0;"+ 
                "Update Register_CompanyMemberRecommen set status=7, QuitMemberReason=@QuitMemberReason,QuitDate = getdate() where ID =@ID;", parameterlist);
            return result;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SaveRecommen(Hashtable ht)
        {
            object ID = ht["ID"];
            // A missing or empty "ID" key means a new record; any other value is treated as the ID
            // of the row to update.
            bool isInsert = ID == null || string.IsNullOrEmpty(ID.ToString());
            ParameterList parameterlist = new ParameterList();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            if (isInsert)
            {
                //新增
                sb.Append("declare @ID bigint;");
                // The column list is built from the Hashtable keys. The "ID" key is skipped, so at
                // least one other key is needed; with none, trimming the trailing comma from the
                // empty value list throws.
                sb.Append("insert into Register_CompanyMemberRecommen(");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }

                    // Doubling "]" keeps a key that contains a bracket inside a single quoted
                    // column name.
                    sb.Append("[" + key.ToString().Replace("]", "]]") + "],");
                    // The placeholder number is the parameter count before the value is added.
                    // Keys MemberID and MemberType therefore pair [MemberID] with @p0 and
                    // [MemberType] with @p1, and each column stays matched to its value whatever
                    // order the Hashtable returns its keys in.
                    sb2.Append("@p" + parameterlist.ParametersCount + ",");
                    //赋值
                    parameterlist.addParameter("@p" + parameterlist.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // The last character of each list, the trailing comma, is removed before the lists
                // are joined into "(cols) values(params)".
                sb.Remove(sb.Length - 1, 1).Append(") values(").Append(sb2.Remove(sb2.Length - 1, 1)).Append(")");
                // SCOPE_IDENTITY gives the identity value created by this batch's insert.
                // Selecting @ID makes it the first result set, which is read back after the query
                // succeeds.
                sb.AppendLine(";select @ID  = SCOPE_IDENTITY();");
                sb.AppendLine("select @ID;");
                // OrgMemberType is copied from the member's status row, which records the member
                // type the member held when the application was made.
                sb.AppendLine(@"update a set a.OrgMemberType=b.MemberType 
                                        from Register_CompanyMemberRecommen a
	                                        join Register_CompanyMember_Status b on a.MemberID=b.MemberID
                                        where a.ID=@ID ");
                // Every new record gets a status log entry with status 0 and the remark "filled in
                // application", written by user 0.
                sb.AppendLine("exec Register_CompanyMember_StatusLog_Save @StatusIDs=@ID,@StatusType=2,@Status=0,@CheckUserID=0,@CheckRemark='填写申请';");
            }
            else
            {
                //更新
                string checkRemark = "";
                string status = "";
                string checkUserID = "0";
                // When both audit remark keys are present, AuditRemark2 wins because it is read
                // second. In the same way, "Status" overrides "status".
                if (ht["AuditRemark"] != null)
                    checkRemark = ht["AuditRemark"].ToString();
                if (ht["AuditRemark2"] != null)
                    checkRemark = ht["AuditRemark2"].ToString();
                if (ht["status"] != null)
                    status = ht["status"].ToString();
                if (ht["Status"] != null)
                    status = ht["Status"].ToString();
            
                // The checker is taken from the web session, so this path needs a current
                // HttpContext with a session. Without a "UserID" entry, the log records user 0.
                if (System.Web.HttpContext.Current.Session["UserID"] != null) 
                    checkUserID = System.Web.HttpContext.Current.Session["UserID"].ToString();


                // A status log entry is written only when the Hashtable carries a status key. It
                // is written before the update and uses the same @ID.
                if (ht["Status"] != null || ht["status"] != null)
                {
                    sb.AppendLine("exec Register_CompanyMember_StatusLog_Save @StatusIDs=@ID,@StatusType=2,@Status=@LogStatus,@CheckUserID=@LogCheckUserID,@CheckRemark=@LogCheckRemark;");
                    // These three parameters are added before the column values, so in that case
                    // column placeholders start at @p3 instead of @p0.
                    parameterlist.addParameter("@LogStatus", status);
                    parameterlist.addParameter("@LogCheckUserID", checkUserID);
                    parameterlist.addParameter("@LogCheckRemark", checkRemark);
                }

                sb.Append("update Register_CompanyMemberRecommen set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }
                    // Every key except "ID", including status and remark keys, becomes a column in
                    // the SET list.
                    sb.Append("[" + key.ToString().Replace("]", "]]") + "]=@p" + parameterlist.ParametersCount + ",");
                    //赋值
                    parameterlist.addParameter("@p" + parameterlist.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sb.Remove(sb.Length - 1, 1).Append(" where ID= @ID;");
                // @ID is added last, but SQL Server matches parameters by name, so the earlier log
                // statement can still use it.
                parameterlist.addParameter("@ID", ID.ToString());
            }


            DataSet ds = new DataSet();
            // Query runs the whole batch and fills ds. On insert, the first table holds the value
            // selected from @ID.
            ReturnCode result =DataSource.Query(sb.ToString(), parameterlist ,ds);
            if (result.Code > 0)
            {
                if (isInsert)
                {
                    // Linking the status row only happens when the new ID was actually read back.
                    if (ds != null && ds.Tables!=null && ds.Tables[0].Rows!=null &&ds.Tables[0].Rows.Count>0)
                    {
                        ID = PublicFuction.CNullToStr( ds.Tables[0].Rows[0][0]);
                        ht["ID"] = ID;
                        string strsql ="";
                        ParameterList statusParameterList = new ParameterList();
                        statusParameterList.addParameter("@RecommenID", PublicFuction.CNullToStr(ID));
                        statusParameterList.addParameter("@MemberID", PublicFuction.CNullToStr(ht["MemberID"]));
                        // MemberType 5 links the new record as CouncilID and MemberType 6 as
                        // EexCouncilID; the opposite column is left unchanged. The Hashtable must
                        // contain a MemberType key.
                        if (ht["MemberType"].ToString() == "5")
                        {
                            strsql = "update Register_CompanyMember_Status set CouncilID=@RecommenID" +
                                       " where MemberID=@MemberID";
                        }
                        else if (ht["MemberType"].ToString() == "6")
                        {
                            strsql = "update Register_CompanyMember_Status set EexCouncilID=@RecommenID" +
                                       " where MemberID=@MemberID";
                        }

                        // The returned result becomes this link update's result, replacing the
                        // result of the insert.
                        result = DataSource.Execute(strsql, statusParameterList);
                    }
                }
                
            }

            return result;
        }

        /// <summary>
        /// 理事提交自荐表
        /// </summary>
        /// <param name="iD"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public ReturnCode Recommen_Submit(long iD, int status)
        {
            ParameterList parameterlist = new ParameterList();
            // @ErrMsg is added first and without a value so that it sits at index 0, where
            // getParameter(0) reads it after the call.
            parameterlist.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameterlist.addParameter("@ID",SqlDbType.BigInt,8,iD);
            parameterlist.addParameter("@Status",SqlDbType.Int,4,status);
            ReturnCode result = DataSource.RunProc("Register_CompanyMemberRecommen_Submit", parameterlist);
            // Only codes at or below -9010 copy the procedure's message into Summary; other codes
            // keep the Summary that RunProc set.
            if (result.Code <= -9010) result.Summary = parameterlist.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 理事初审、复审
        /// </summary>
        /// <param name="recommenID"></param>
        /// <param name="status"></param>
        /// <param name="userID"></param>
        /// <param name="checkerDate"></param>
        /// <param name="auditRemark"></param>
        /// <returns></returns>
        public ReturnCode Recommen_Audit(long recommenID, int status, long userID,
                                          DateTime checkerDate,
                                          string auditRemark)
        {
            ParameterList parameterlist = new ParameterList();
            // Audit uses the same message convention as Recommen_Submit: the procedure's text is
            // read from index 0 when the code is -9010 or lower.
            parameterlist.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameterlist.addParameter("@RecommenID", SqlDbType.BigInt, 8, recommenID);
            parameterlist.addParameter("@Status",SqlDbType.Int,4,status);
            parameterlist.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            parameterlist.addParameter("@CheckerDate",SqlDbType.DateTime,8,checkerDate);
            parameterlist.addParameter("@AuditRemark", SqlDbType.NVarChar, 1024, auditRemark);
            ReturnCode result = DataSource.RunProc("Register_CompanyMemberRecommen_Audit", parameterlist);
            if (result.Code <= -9010) result.Summary = parameterlist.getParameter(0).Value.ToString();
            return result;
        }

        /// <summary>
        /// 理事上传文件
        /// </summary>
        /// <param name="recommenID"></param>
        /// <param name="recommenFile"></param>
        /// <param name="memberID"></param>
        /// <returns></returns>
        public ReturnCode Recommen_Upload(long recommenID, string recommenFile, long memberID)
        {
            ParameterList parameterlist = new ParameterList();
            // Upload uses the same message convention: @ErrMsg is at index 0 and is copied to
            // Summary for codes of -9010 and below.
            parameterlist.addParameter("@ErrMsg",SqlDbType.NVarChar,100);
            parameterlist.addParameter("@RecommenID",SqlDbType.BigInt,8,recommenID);
            parameterlist.addParameter("@MemberID",SqlDbType.BigInt,8,memberID);
            parameterlist.addParameter("@recommenFile",SqlDbType.NVarChar,1024,recommenFile);
            ReturnCode result = DataSource.RunProc("Register_CompanyMemberRecommen_Upload", parameterlist);
            if (result.Code <= -9010) result.Summary = parameterlist.getParameter(0).Value.ToString();
            return result;
        }
    }
}
