/*
 * Reads and writes Register_WebResourceActivity rows, each linking a member to a WEB_Resource
 * record and carrying a numeric status with first-stage audit fields (Checker*, AuditRemark) and
 * end-stage audit fields (EndChecker*, EndAuditRemark). Every method builds SQL text and passes it
 * to DataSource.Query, Execute or RunProc, either with a ParameterList or with null, and no state
 * is kept between calls. Methods that take a comma-separated id string first rebuild it with
 * ToIdList, which keeps only numeric tokens, and then splice it into an IN (...) list. Reads
 * return DataTables, and GetEntity and GetListByQuery turn those rows into
 * WebResourceActivityEntity objects through ConvertEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;




namespace RegisterManager.Activity
{
    /// <summary>
    /// Stateless: each call creates its own parameters, tables and SQL, so one instance can serve
    /// any number of calls in any order.
    /// </summary>
    public class WebResourceActivity
    {
        /// <summary>
        /// 获取企业的所有活动
        /// </summary>
        public System.Data.DataTable GetWebResourceActivity(string memberID,string activityId)
        {
            // @ResourceID is bound only when activityId is non-empty, which is the same test that
            // appends the matching filter to the SQL below. The two checks must stay in step, or
            // the statement references a parameter that was never bound.
            ParameterList param = new ParameterList();
            param.addParameter("@MemberID", SqlDbType.BigInt, 8, memberID);
            if (!string.IsNullOrEmpty(activityId))
            {
                param.addParameter("@ResourceID", SqlDbType.BigInt, 8, activityId);
            }

            // The inner join drops any activity whose WEB_Resource row is missing. The optional
            // filter compares activityId with A.ResourceID, not with A.ID, so it picks the
            // member's activity for one resource.
            string sql = @"select A.ID ,B.*,A.CreateDate,A.[status],A.AuditRemark,A.EndAuditRemark,A.ResourceID 
            from Register_WebResourceActivity A join WEB_Resource B on A.ResourceID = B.ID  
            where A.MemberID = @MemberID" + (!string.IsNullOrEmpty(activityId)? " and A.ResourceID=@ResourceID" :"");

            System.Data.DataTable dt = new System.Data.DataTable();
            // The ReturnCode from Query is discarded, so callers see only the table and cannot
            // tell an empty result from a failed query.
            DataSource.Query(sql, param, dt);
            return dt;
        }


        /// <summary>
        /// 获取活动记录
        /// </summary>
        public System.Data.DataTable GetResourceActivity(string condtion)
        {
            // condtion is appended verbatim after "where 1=1 ", so it must be empty or begin with
            // a connective such as " and ...". With an empty string, every activity that has a
            // resource row is returned.
            string sql = @"select A.ID,A.CreateDate,A.[status],B.TypeID,B.Title,A.AuditRemark,A.EndAuditRemark,A.ResourceID
            from Register_WebResourceActivity A join WEB_Resource B on A.ResourceID = B.ID  
            where 1=1 " + condtion;

            System.Data.DataTable dt = new System.Data.DataTable();
            // No parameters are passed, so any values inside condtion must already be written as
            // SQL literals.
            DataSource.Query(sql, null, dt);
            return dt;
        }


        /// <summary>
        /// 获取活动记录
        /// </summary>
        public System.Data.DataTable GetResourceInfo(string activityId)
        {
            ParameterList param = new ParameterList();
            // activityId is compared with WEB_Resource.ID, so the caller must pass a resource id
            // here, not an activity id.
            param.addParameter("@ID", SqlDbType.BigInt, 8, activityId);
            string sql = @"select * from WEB_Resource   where  ID = @ID";

            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// Only the status column changes; checker ids, dates and remarks keep whatever values they
        /// already had.
        /// </summary>
        public ReturnCode UpdateWebResourceActivityStatus(string status, string id)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@status", SqlDbType.TinyInt, 1, status);
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            string sql = "update Register_WebResourceActivity set [status] = @status where id = @ID";
            return DataSource.Execute(sql, param);
        }


        /// <summary>
        /// Counts the Register_CompanyProject rows under every developer-info row of activity id
        /// and returns the count as text. For example, two developer rows with 3 and 1 projects
        /// give "4". The default "0" is kept when the table comes back without rows.
        /// </summary>
        public string GetSumProject(string id)
        {
            string returnstr = "0";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            string sql = "select count(1) from Register_CompanyProject where developId in (select Id from  Register_CompanyDeveloperInfo where WebResourceActivityID = @ID) ";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, param, dt);
            if (dt != null && dt.Rows.Count > 0)
                returnstr = dt.Rows[0][0].ToString();

            return returnstr;
        }

        /// <summary>
        /// Reads one ParamValue selected by a fixed type id and value id. It returns the empty
        /// string when no such row exists, and returns only the first row if there are several.
        /// </summary>
        public string GetHurl()
        {
            string returnstr = "";
            string sql = "select ParamValue from System_ParamValue where ParamTypeID='10403015' and ParamValueID=3";
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
                returnstr = dt.Rows[0][0].ToString();

            return returnstr;
        }

        /// <summary>
        /// Writes the six entity columns; any other column takes its table default. The new
        /// identity comes back through id, which is 0 when the batch returns no row.
        /// </summary>
        public ReturnCode Insert(WebResourceActivityEntity webResourceActivity, out long id)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ResourceID"  ,  SqlDbType.BigInt, 8, webResourceActivity.ResourceID);
            param.addParameter("@MemberID"  ,  SqlDbType.BigInt, 8, webResourceActivity.MemberID);
            param.addParameter("@status"  ,  SqlDbType.TinyInt, 1, webResourceActivity.status);
            param.addParameter("@CreateDate"  ,  SqlDbType.DateTime, 8, webResourceActivity.CreateDate);
            param.addParameter("@CheckerUserID"  ,  SqlDbType.BigInt, 8, webResourceActivity.CheckerUserID);
            param.addParameter("@CheckerDate"  ,  SqlDbType.DateTime, 8, webResourceActivity.CheckerDate);
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Insert into  Register_WebResourceActivity(ResourceID,MemberID,status,CreateDate,CheckerUserID,CheckerDate)");
            strSQL.AppendLine("     values(@ResourceID,@MemberID,@status,@CreateDate,@CheckerUserID,@CheckerDate)");
            // SCOPE_IDENTITY is sent in the same command text as the insert, so it reads the
            // identity that insert generated. In a separate command it would be in a different
            // scope and return NULL.
            strSQL.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(strSQL.ToString(), param, dt);

            if (dt.Rows.Count > 0)
            {
                // The first cell of the returned row holds the identity value, converted with
                // CNullToInt64.
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rs;
        }

        /// <summary>
        /// Status 2 resets the row to before any audit by clearing both first-stage and end-stage
        /// fields. Status 3 clears only the end-stage fields, so the first-stage result stays. Only
        /// these two values produce an UPDATE; any other value leaves the command text empty.
        /// </summary>
        public ReturnCode  CancelAudit(long id,int status)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID",SqlDbType.BigInt,8,id);
            param.addParameter("@status",SqlDbType.TinyInt,1,status);

            StringBuilder strSQL = new StringBuilder();
            if (status == 2)
            {
                strSQL.AppendLine("Update Register_WebResourceActivity set status=@status, CheckerUserID=NULL,CheckerDate=NULL,AuditRemark=NULL, EndCheckerUserID=NULL,EndCheckerDate=NULL,EndAuditRemark=NULL ");
                strSQL.AppendLine("where ID=@ID");
            }
            else if (status == 3)
            {
                strSQL.AppendLine("Update Register_WebResourceActivity set status=@status, EndCheckerUserID=NULL,EndCheckerDate=NULL,EndAuditRemark=NULL");
                strSQL.AppendLine("where ID=@ID");
            }

            ReturnCode rs = DataSource.Execute (strSQL.ToString(),param);
            return rs;
        }

        /// <summary>
        /// Unlike CancelAudit, every status builds an update. Status 2 clears both audit stages,
        /// status 1 sets IsPublicity to 0, and any other value sets IsPublicity to 1. The last two
        /// also clear the end-stage fields.
        /// </summary>
        public ReturnCode CancelGdwy(long id, int status)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, id);
            param.addParameter("@status", SqlDbType.TinyInt, 1, status);

            StringBuilder strSQL = new StringBuilder();
            if (status == 2)
            {
                strSQL.AppendLine("Update Register_WebResourceActivity set status=@status, CheckerUserID=NULL,CheckerDate=NULL,AuditRemark=NULL, EndCheckerUserID=NULL,EndCheckerDate=NULL,EndAuditRemark=NULL ");
                strSQL.AppendLine("where ID=@ID");
            }
            else if (status == 1)
            {
                strSQL.AppendLine("Update Register_WebResourceActivity set status=@status,IsPublicity=0, EndCheckerUserID=NULL,EndCheckerDate=NULL,EndAuditRemark=NULL");
                strSQL.AppendLine("where ID=@ID");
            }
            else
            {
                strSQL.AppendLine("Update Register_WebResourceActivity set status=@status,IsPublicity=1, EndCheckerUserID=NULL,EndCheckerDate=NULL,EndAuditRemark=NULL");
                strSQL.AppendLine("where ID=@ID");
            }

            ReturnCode rs = DataSource.Execute(strSQL.ToString(), param);
            return rs;
        }

        /// <summary>
        /// Overwrites the six entity columns of row ID with the entity's values as they stand, so a
        /// default date or id on the entity is written too. Remarks, end-stage fields and publicity
        /// fields are not touched.
        /// </summary>
        public ReturnCode  Update(WebResourceActivityEntity  webResourceActivity)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID"  ,  SqlDbType.BigInt , 8 ,webResourceActivity.ID);
            param.addParameter("@ResourceID"  ,  SqlDbType.BigInt , 8 ,webResourceActivity.ResourceID);
            param.addParameter("@MemberID"  ,  SqlDbType.BigInt , 8 ,webResourceActivity.MemberID);
            param.addParameter("@status"  ,  SqlDbType.TinyInt , 1 ,webResourceActivity.status);
            param.addParameter("@CreateDate"  ,  SqlDbType.DateTime , 8 ,webResourceActivity.CreateDate);
            param.addParameter("@CheckerUserID"  ,  SqlDbType.BigInt , 8 ,webResourceActivity.CheckerUserID);
            param.addParameter("@CheckerDate"  ,  SqlDbType.DateTime , 8 ,webResourceActivity.CheckerDate);

            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Update Register_WebResourceActivity set ResourceID=@ResourceID,MemberID=@MemberID,status=@status,CreateDate=@CreateDate,CheckerUserID=@CheckerUserID,CheckerDate=@CheckerDate");
            strSQL.AppendLine("where ID=@ID");

            ReturnCode rs = DataSource.Execute (strSQL.ToString(),param);
            return rs;
        }


        /// <summary>
        /// Records a first-stage result on every listed row: the status, the checker, the server
        /// time from Getdate() and the remark. ToIdList turns "5, 9,x" into "5,9", and turns input
        /// with no numeric token into "0", so the IN list matches only an ID of 0.
        /// </summary>
        public ReturnCode Audit(string ids, int status, string AuditRemark, long userID)
        {
            ids = ToIdList(ids);
            ParameterList param = new ParameterList();
            param.addParameter("@status", SqlDbType.TinyInt, 8, status);
            param.addParameter("@AuditRemark", SqlDbType.NVarChar, 2000, AuditRemark);
            param.addParameter("@CheckerUserID",SqlDbType.BigInt,8,userID);
            
            
            // Only the id list is spliced into the text; the status, remark and user are bound as
            // parameters.
            ReturnCode rs = DataSource.Execute("Update Register_WebResourceActivity set status=@status,CheckerUserID=@CheckerUserID,CheckerDate=Getdate(),AuditRemark=@AuditRemark where id in(" + ids+")", param);

            return rs;
        }

        /// <summary>
        /// 审核资质类活动
        /// </summary>
        public ReturnCode AuditGdwy(string ids, int status, string AuditRemark, long userID, string PublicityRemark, string AcceptNo, string BatchNo)
        {
            // The statement is chosen by status. Status 3, 4, 5 and 6 write the end-stage fields
            // and set IsPublicity to 1, 0, 2 and 3; status 3 also stores PublicityRemark and
            // AcceptNo. Status 7 writes the first-stage fields plus BatchNo. Any other value, such
            // as 2, writes the first-stage fields only.
            ids = ToIdList(ids);
            ParameterList param = new ParameterList();
            param.addParameter("@status", SqlDbType.TinyInt, 8, status);
            param.addParameter("@AuditRemark", SqlDbType.NVarChar, 2000, AuditRemark);
            param.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, userID);
            param.addParameter("@PublicityRemark", SqlDbType.NVarChar, 2000, PublicityRemark);
            param.addParameter("@AcceptNo", SqlDbType.NVarChar, 50, AcceptNo);
            // All six parameters are bound whatever the status, even when the chosen statement
            // does not use PublicityRemark, AcceptNo or BatchNo.
            param.addParameter("@BatchNo", SqlDbType.NVarChar, 50, BatchNo);

            // This default statement is kept for every status that none of the branches below
            // replace.
            string strSql = "Update Register_WebResourceActivity set status=@status,CheckerUserID=@CheckerUserID,CheckerDate=Getdate(),AuditRemark=@AuditRemark  where id in(" + ids + ")";
            if (status == 3)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=1,PublicityRemark=@PublicityRemark,AcceptNo=@AcceptNo  where id in(" + ids + ")";
            }
            else if (status == 4)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=0  where id in(" + ids + ")";
            }
            else if (status == 5)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=2  where id in(" + ids + ")";
            }
            else if (status == 6)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=3  where id in(" + ids + ")";
            }
            else if (status == 7)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,CheckerUserID=@CheckerUserID,CheckerDate=Getdate(),AuditRemark=@AuditRemark,BatchNo=@BatchNo  where id in(" + ids + ")";
            }

            ReturnCode rs = DataSource.Execute(strSql, param);
            return rs;
        }

        /// <summary>
        /// Adds one Register_Credit_CheckList row per token in ids, which is split directly rather
        /// than passed through ToIdList. Tokens that are blank, or that CNullToInt does not turn
        /// into a positive number, are skipped. rs is reassigned on every insert, so the caller
        /// sees only the last insert's result, or a new ReturnCode when no token qualified.
        /// </summary>
        public ReturnCode AuditCheckList(string ids, int statusLevel, int status, long userID, string userName, string auditRemark, int isPublicity, string publicityRemark)
        {
            ReturnCode rs = new ReturnCode();
            string[] activityArr = ids.Split(',');
            foreach (string activityid in activityArr)
            {
                // A fresh list is built on each pass so that every insert carries exactly one
                // @WebResourceActivityID for its own id.
                ParameterList param = new ParameterList();
                param.addParameter("@CheckStatus", SqlDbType.TinyInt, 8, status);
                param.addParameter("@CheckUserID", SqlDbType.BigInt, 8, userID);
                param.addParameter("@CheckUserName", SqlDbType.NVarChar, 50, userName);
                param.addParameter("@CheckRemark", SqlDbType.NVarChar, 2000, auditRemark);
                param.addParameter("@IsPublicity", SqlDbType.BigInt, 8, isPublicity);
                param.addParameter("@PublicityRemark", SqlDbType.NVarChar, 2000, publicityRemark);
                param.addParameter("@StatusLevel", SqlDbType.BigInt, 8, statusLevel);

                if(activityid.Trim() != "" && PublicFuction.CNullToInt(activityid) > 0)
                {
                    param.addParameter("@WebResourceActivityID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt(activityid));
                    // Only status 5 and 6 store IsPublicity and PublicityRemark. For other
                    // statuses those two parameters are bound but left out of the insert, so the
                    // columns take their defaults.
                    if (status == 5 || status == 6)
                    {
                        rs = DataSource.Execute(@"insert into Register_Credit_CheckList(WebResourceActivityID,StatusLevel,CheckStatus,CheckUserID,CheckUserName,CheckRemark,IsPublicity,PublicityRemark)
                                                                 values(@WebResourceActivityID,@StatusLevel,@CheckStatus,@CheckUserID,@CheckUserName,@CheckRemark,@IsPublicity,@PublicityRemark)", param);
                    }
                    else
                    {
                        rs = DataSource.Execute(@"insert into Register_Credit_CheckList(WebResourceActivityID,StatusLevel,CheckStatus,CheckUserID,CheckUserName,CheckRemark)
                                                                 values(@WebResourceActivityID,@StatusLevel,@CheckStatus,@CheckUserID,@CheckUserName,@CheckRemark)", param);
                    }
                }
            }

            return rs;
        }

        /// <summary>
        /// A batch variant of AuditGdwy with empty remarks. Only status 4, 5 and 6 get end-stage
        /// statements, which set IsPublicity to 0, 2 and 3. Status 3 and 7, which AuditGdwy treats
        /// specially, fall through here to the plain first-stage update.
        /// </summary>
        public ReturnCode AuditBathGdwy(string ids, int status, long userID)
        {
            ids = ToIdList(ids);
            ParameterList param = new ParameterList();
            param.addParameter("@status", SqlDbType.TinyInt, 8, status);
            // The empty remark is still bound because every statement below writes @AuditRemark.
            // @PublicityRemark is bound but not used by any of them.
            param.addParameter("@AuditRemark", SqlDbType.NVarChar, 2000, "");
            param.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, userID);
            param.addParameter("@PublicityRemark", SqlDbType.NVarChar, 2000, "");

            string strSql = "Update Register_WebResourceActivity set status=@status,CheckerUserID=@CheckerUserID,CheckerDate=Getdate(),AuditRemark=@AuditRemark  where id in(" + ids + ")";
             if (status == 4)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=0  where id in(" + ids + ")";
            }
            else if (status == 5)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=2  where id in(" + ids + ")";
            }
            else if (status == 6)
            {
                strSql = "Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@CheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@AuditRemark,IsPublicity=3  where id in(" + ids + ")";
            }

            ReturnCode rs = DataSource.Execute(strSql, param);
            return rs;
        }

        /// <summary>
        /// Sets the bulletin flag and remark on one row; status and audit fields stay as they are.
        /// </summary>
        public ReturnCode SaveCertificate(string ID, int IsBulletin, string BulletinRemark)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            param.addParameter("@IsBulletin", SqlDbType.TinyInt, 8, IsBulletin);
            param.addParameter("@BulletinRemark", SqlDbType.NVarChar, 2000, BulletinRemark);


            ReturnCode rs = DataSource.Execute("update Register_WebResourceActivity set IsBulletin=@IsBulletin,BulletinRemark=@BulletinRemark where ID=@ID ", param);

            return rs;
        }

        /// <summary>
        /// Works out the next acceptance number as today's date in style 112 (yyyymmdd) followed by
        /// a three-digit counter. For a prefix P with no matching rows, ISNULL gives P+'000' and
        /// the result is P001; if the highest stored value is P007, the result is P008. Nothing is
        /// written here, so the number is taken only once a row is saved with it, for example by
        /// AuditGdwy with status 3.
        /// </summary>
        public string GetNewAcceptNo()
        {
            string strSql = @"select  CONVERT(bigint,ISNULL(MAX(AcceptNo),CONVERT(char(8),GETDATE(),112)+'000'))+1
                                  from Register_WebResourceActivity where AcceptNo like CONVERT(char(8),GETDATE(),112)+'%'";

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(),null,dt);

            // An aggregate query with no GROUP BY always yields one row, which makes Rows[0]
            // available when the query succeeds.
            return PublicFuction.CNullToStr (dt.Rows [0][0]);
        }


        /// <summary>
        /// Records the end-stage result (status, EndChecker fields, server time and EndAuditRemark)
        /// for the listed ids. Unlike AuditGdwy, it leaves IsPublicity unchanged.
        /// </summary>
        public ReturnCode AuditEnd(string ids, int status, string AuditRemark, long userID)
        {
            ids = ToIdList(ids);
            ParameterList param = new ParameterList();
            param.addParameter("@status", SqlDbType.TinyInt, 8, status);
            param.addParameter("@EndAuditRemark", SqlDbType.NVarChar, 2000, AuditRemark);
            param.addParameter("@EndCheckerUserID", SqlDbType.BigInt, 8, userID);

            ReturnCode rs = DataSource.Execute("Update Register_WebResourceActivity set status=@status,EndCheckerUserID=@EndCheckerUserID,EndCheckerDate=Getdate(),EndAuditRemark=@EndAuditRemark where id in(" + ids + ")", param);

            return rs;
        }

        /// <summary>
        /// Copies the company profile from each listed activity's developer-info row into the
        /// Register_CompanyMember row of that activity's member. Note that ManagerMobile takes
        /// a.MobilePhone. If more than one developer-info row reaches the same member, SQL Server's
        /// UPDATE ... FROM does not define which row supplies the values.
        /// </summary>
        public ReturnCode AuditMemberInfo(string ids)
        {
            ids = ToIdList(ids);
            string strSql = @"update c set 
                            c.CompanyName=a.CompanyName,c.CompanyProvince=a.CompanyProvince,c.CompanyCity=a.CompanyCity,c.ContactAddress=a.ContactAddress,
                            c.PostCode=a.PostCode,c.Fax=a.Fax,c.WebSite=a.WebSite,c.CorporationCode=a.CorporationCode,
                            c.RegisterType=a.RegisterType,c.ConstructionQuality=a.ConstructionQuality,c.FoundDate=a.FoundDate,c.Corporation=a.Corporation,
                            c.Telephone=a.Telephone,c.GeneralManager=a.GeneralManager,c.ManagerPhone=a.ManagerPhone,c.ManagerMobile=a.MobilePhone,
                            c.ManagerMail=a.ManagerMail,c.CompanyRange=a.CompanyRange,c.ContactTelephone=a.ContactTelephone,c.ContactMobile=a.ContactMobile,
                            c.ContactMail=a.ContactMail,c.Relation=a.Relation,c.EmployeeNum=a.EmployeeNum,c.PropertyManagerNum=a.PropertyManagerNum,
                            c.RunManagerNum=a.RunManagerNum,c.OperatorNum=a.OperatorNum,c.RegisteredCapital=a.RegisteredCapital,c.YearCapital=a.YearCapital,
                            c.TotalCapital=a.TotalCapital,c.ManageCapital=a.ManageCapital,c.RunCost=a.RunCost,c.RunCapital=a.RunCapital,
                            c.TotalProfit=a.TotalProfit,c.MaintainCapital=a.MaintainCapital,c.YearProfit=a.YearProfit,c.OtherCapital=a.OtherCapital,
                            c.YearTaxation=a.YearTaxation ,c.Honor=a.Honor
                            from Register_CompanyDeveloperInfo a
                            inner join Register_WebResourceActivity b on a.WebResourceActivityID = b.ID 
                            inner join Register_CompanyMember c on b.MemberID=c.MemberID
                            where b.ID in (" + ids + ")";

            // No parameters: the only variable text is the filtered id list.
            ReturnCode rs = DataSource.Execute(strSql, null);
            return rs;
        }

        /// <summary>
        /// 资质申报公示类修改后台添加的数量
        /// </summary>
        public ReturnCode AuditRalvarioInfo(string ids)
        {
            // ids goes to the procedure as given, without ToIdList; NVarChar with size -1 binds it
            // as nvarchar(max).
            ParameterList param = new ParameterList();
            param.addParameter("@ActivityIDs", SqlDbType.NVarChar, -1, ids);
            
            DataSet ds = new DataSet();
            // The DataSet the procedure fills is not read; only its ReturnCode is returned.
            ReturnCode rs = DataSource.RunProc("Register_WebResourceActivity_UpRalvarioInfo", param, ds);
            return rs;
        }

        /// <summary>
        /// Removes the listed activities together with their dependents, all in one command. The
        /// order matters: projects are found through developer-info rows, so if developer info were
        /// deleted first, the project subquery would match nothing and those projects would remain.
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ids = ToIdList(ids);
            ReturnCode rs = new ReturnCode();
            rs = DataSource.Execute("Delete from Register_CompanyProject where developId in(select Id from Register_CompanyDeveloperInfo where WebResourceActivityID in(" + ids + "))\r\n                Delete from Register_CompanyDeveloperInfo where WebResourceActivityID in(" + ids + ")\r\n                Delete from Register_WebResourceActivity where id in(" + ids + ")", null);
            return rs;
        }

        /// <summary>
        /// A long always formats as a single number, which ToIdList then keeps unchanged.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            return Delete(id.ToString());
        }
            
        /// <summary>
        /// Get filters on one id, but the left join to Register_CompanyMember can repeat the row,
        /// and only the first copy is used. If the id does not exist, Rows[0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public WebResourceActivityEntity GetEntity(long id)
        {

            DataTable dt = Get(id);

            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// Each row from the paged procedure goes through ConvertEntity. The procedure's result set
        /// must therefore contain every column that ConvertEntity reads without a Columns.Contains
        /// check, otherwise the DataRow indexer throws ArgumentException.
        /// </summary>
        public List<WebResourceActivityEntity> GetListByQuery(int pageSize,  int currentPage, string condition,string orderby, out int totalCount )
        {
            
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<WebResourceActivityEntity> list = new List<WebResourceActivityEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                WebResourceActivityEntity webResourceActivity = ConvertEntity(dr);
                list.Add(webResourceActivity);
            }

            return list;
        }

        /// <summary>
        /// Builds an INSERT from a Hashtable of column name to value. Column names have spaces
        /// removed and are wrapped in brackets, values are quoted after CStrToSqlStr, and an empty
        /// string becomes NULL. A null value makes ToString throw NullReferenceException.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            StringBuilder strSQL = new StringBuilder();
            StringBuilder strSQLCol = new StringBuilder();
            StringBuilder strSQLVal = new StringBuilder();
            // Columns and values are appended in the same pass over the enumerator, so they stay
            // paired whatever order the Hashtable yields them in.
            while ( myEnumerator.MoveNext() )
            {
                strSQLCol.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    strSQLVal.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    strSQLVal.Append("Null,");
                }
            }

            // With an empty Hashtable this block is skipped, the command text stays empty, and id
            // ends as 0 because no row comes back.
            if (strSQLCol.Length > 0)
            {
                strSQL.AppendLine("Insert into Register_WebResourceActivity ");
                strSQL.AppendLine("(");
                // Substring removes the trailing comma left by the loop; the same is done for the
                // values below.
                strSQL.AppendLine(strSQLCol.ToString().Substring(0, strSQLCol.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("values");
                strSQL.AppendLine("(");
                strSQL.AppendLine(strSQLVal.ToString().Substring(0, strSQLVal.ToString().Length - 1));
                strSQL.AppendLine(")");
                strSQL.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rs = DataSource.Query(strSQL.ToString(), null, dt);
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return rs;
        }


        /// <summary>
        /// Builds "Update ... Set [k]='v',..." from the Hashtable for row id. Unlike Insert, keys
        /// are used exactly as given, values made only of whitespace become NULL, and quotes are
        /// escaped here by doubling them.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSQL = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();
            strSQL.AppendLine("Update Register_WebResourceActivity Set");
            // i only tells the first pair from the rest, so that a comma goes before every pair
            // except the first.
            int i = 1;
            while ( myEnumerator.MoveNext() )
            {
                if (i > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    i++;
                }
                strSQL.Append("[" + myEnumerator.Key.ToString() + "]=");
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }
            }
            // The header line is always present, so this is always true and the where clause is
            // always appended, even when the Hashtable is empty.
            if (strSQL.Length > 0)
            {
	            strSQL.AppendLine(" where ID=" + id);
            }
            ReturnCode rs = DataSource.Execute(strSQL.ToString(), null);
            return rs;
        }


        /// <summary>
        /// Returns the activity together with the checker and end-checker user names, the member
        /// name, the resource title and type, and the company name. Left joins keep the activity
        /// when any related row is missing, leaving those columns NULL. id is a long, so the
        /// concatenated filter can hold only a number.
        /// </summary>
        public DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.*,com.companyname,a5.UserName as CheckerUserName,a6.UserName as EndCheckerUserName,c.Title ResourceTitle,c.TypeID,b.MemberName");
            strSql.AppendLine("     from Register_WebResourceActivity a ");
            strSql.AppendLine(@"          left join System_Users a5 on a.CheckerUserID=a5.UserID                             
                                      left join Register_Member b on A.MemberID=b.ID
                                      left join WEB_Resource c on a.ResourceID=c.id
                                      left join System_Users a6 on a.EndCheckerUserID=a6.UserID 
left join Register_CompanyMember com on com.memberid=b.id
                                      ");
            strSql.AppendLine("where a.Id=" +  id);


            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;

        }

        /// <summary>
        /// Columns read without a Columns.Contains guard must be present in the row, otherwise the
        /// indexer throws ArgumentException: ID, CompanyName, ResourceID, MemberID, status,
        /// CreateDate, the checker and end-checker columns, the remarks and TypeID.
        /// DBNull.ToString() returns "", so the != "" tests leave the entity's default value for
        /// NULL columns.
        /// </summary>
        private WebResourceActivityEntity  ConvertEntity(DataRow dr)
        {
            WebResourceActivityEntity webResourceActivity=new  WebResourceActivityEntity();

            if (dr["ID"].ToString() != "")
            {
                webResourceActivity.ID = long.Parse ( dr["ID"].ToString());
            }
            if (dr["CompanyName"].ToString() != "")
            {
                webResourceActivity.CompanyName =   dr["CompanyName"].ToString() ;
            }
            if (dr["ResourceID"].ToString() != "")
            {
                webResourceActivity.ResourceID = long.Parse (  dr["ResourceID"].ToString());
            }
            if (dr.Table.Columns.Contains("ResourceTitle") && dr["ResourceTitle"].ToString() != "")
            {
                webResourceActivity.ResourceTitle = dr["ResourceTitle"].ToString();
            }
            if (dr["MemberID"].ToString() != "")
            {
                webResourceActivity.MemberID = long.Parse (  dr["MemberID"].ToString());
            }
            if (dr.Table.Columns.Contains("MemberName") && dr["MemberName"].ToString() != "")
            {
                webResourceActivity.MemberName = dr["MemberName"].ToString();
            }
            if (dr["status"].ToString() != "")
            {
                webResourceActivity.status = byte.Parse (  dr["status"].ToString());
            }
            if (dr["CreateDate"].ToString() != "")
            {
                // The date is formatted with ToString and then parsed back, so both steps use the
                // current culture's date format.
                webResourceActivity.CreateDate = DateTime.Parse (  dr["CreateDate"].ToString());
            }
            if (dr["CheckerUserID"].ToString() != "")
            {
                webResourceActivity.CheckerUserID = long.Parse (  dr["CheckerUserID"].ToString());
            }
                // Unlike its neighbours, this assignment has no empty check, so a NULL name
                // becomes "" rather than the property's default.
                webResourceActivity.CheckerUserName =  dr["CheckerUserName"].ToString() ;
            if (dr["CheckerDate"].ToString() != "")
            {
                webResourceActivity.CheckerDate = DateTime.Parse (  dr["CheckerDate"].ToString());
            }
            if (dr["AuditRemark"].ToString() != "")
            {
                webResourceActivity.AuditRemark =   dr["AuditRemark"].ToString() ;
            }
            if (dr["EndAuditRemark"].ToString() != "")
            {
                webResourceActivity.EndAuditRemark =   dr["EndAuditRemark"].ToString() ;
            }
            if (dr["EndCheckerUserID"].ToString() != "")
            {
                webResourceActivity.EndCheckerUserID = long.Parse (  dr["EndCheckerUserID"].ToString());
            }
            if (dr["EndCheckerDate"].ToString() != "")
            {
                webResourceActivity.EndCheckerDate = DateTime.Parse (  dr["EndCheckerDate"].ToString());
            }
            if (dr["EndCheckerUserName"].ToString() != "")
            {
                webResourceActivity.EndCheckerUserName =   dr["EndCheckerUserName"].ToString() ;
            }
            if (dr["TypeID"].ToString() != "")
            {
                webResourceActivity.TypeID = int.Parse(dr["TypeID"].ToString());
            }
            if (dr.Table.Columns.Contains("EntName") && dr["EntName"].ToString() != "")
            {
                webResourceActivity.EntName = dr["EntName"].ToString() ;
            }
            if (dr.Table.Columns.Contains("EntOrgCode") && dr["EntOrgCode"].ToString() != "")
            {
                webResourceActivity.EntOrgCode = dr["EntOrgCode"].ToString(); 
            }
            if (dr.Table.Columns.Contains("ProjectName") && dr["ProjectName"].ToString() != "")
            {
                webResourceActivity.ProjectName = dr["ProjectName"].ToString() ;
            }
            // From here on the columns are optional: each is read only when the row's table has
            // it, so narrower queries can still be converted.
            if (dr.Table.Columns.Contains("IsPublicity"))
            {
                webResourceActivity.IsPublicity =PublicFuction.CNullToInt(dr["IsPublicity"]);
            }
            if (dr.Table.Columns.Contains("IsBulletin"))
            {
                webResourceActivity.IsBulletin = PublicFuction.CNullToInt(dr["IsBulletin"]);
            }
            if (dr.Table.Columns.Contains("PublicityRemark"))
            {
                webResourceActivity.PublicityRemark = dr["PublicityRemark"].ToString();
            }
            if (dr.Table.Columns.Contains("BulletinRemark"))
            {
                webResourceActivity.BulletinRemark = dr["BulletinRemark"].ToString();
            }
            if (dr.Table.Columns.Contains("StatusLevel"))
            {
                webResourceActivity.StatusLevel = PublicFuction.CNullToInt(dr["StatusLevel"]);
            }
            if (dr.Table.Columns.Contains("ActivityTerm"))
            {
                webResourceActivity.ActivityTerm = PublicFuction.CNullToInt(dr["ActivityTerm"]);
            }
            if (dr.Table.Columns.Contains("AcceptNo"))
            {
                webResourceActivity.AcceptNo = PublicFuction.CNullToStr(dr["AcceptNo"]);
            }
            if (dr.Table.Columns.Contains("BatchNo"))
            {
                webResourceActivity.BatchNo = PublicFuction.CNullToStr(dr["BatchNo"]);
            }
            return webResourceActivity;
        }

        /// <summary>
        /// The procedure must return two result sets: the requested page of rows first, then a
        /// single-cell total row count. condition and orderby are passed as parameters, and how the
        /// procedure applies them is decided inside it.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@PageIndex",SqlDbType.Int , 4 , currentPage);
            param.addParameter("@PageSize",SqlDbType.Int , 4 , pageSize);
            param.addParameter("@Condition",SqlDbType.NVarChar , 1000 , condition);
            param.addParameter("@OrderBy",SqlDbType.NVarChar , 250 , orderby);

            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Register_WebResourceActivity_GetByQuery", param, ds);

            // The total is read from the second table's first cell; without that table,
            // ds.Tables[1] throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }
        /// <summary>
        /// Runs the same procedure and discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize,  int currentPage, string condition, string orderby)
        {
            int totalCount=0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// Returns only the count from the count procedure's first cell.
        /// </summary>
        private int GetByQueryCount( string condition)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@Condition",SqlDbType.NVarChar , 1000 , condition);

            DataSet ds = new DataSet();
            ReturnCode rs = DataSource.RunProc("Register_WebResourceActivity_GetByQueryCount", param, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);

        }

        /// <summary>
        /// Keeps only the tokens that long.TryParse accepts after trimming, and re-formats each
        /// one. For example, "12, 007,abc,,3" becomes "12,7,3". Null, empty or entirely non-numeric
        /// input gives "0", so the IN (...) list it is spliced into is never empty.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string item in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(item.Trim(), out value))
                    {
                        list.Add(value.ToString());
                    }
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }


    }
}
