/*
 * Turns numeric member status and member-type codes into display names, and reads and writes rows
 * of the Register_CompanyMember_Status table. The workflow methods Audit, Submit, Delete, SendExp,
 * Quit and General fill a ParameterList and call one stored procedure each; Audit, Submit and
 * General copy the message in the first parameter, @ErrMsg, into ReturnCode.Summary when the code
 * shows failure. Batch Audit and QuitMember instead send an inline UPDATE followed by a call to
 * Register_CompanyMember_StatusLog_Save in the same text. Inserts and updates accept either a
 * StatusEntity bound through parameters or a Hashtable whose keys become column names and whose
 * values become quoted literals. Reads go through Get or paged procedures that return the page in
 * the first table and the total in the second, and ConvertEntity maps each DataRow into a
 * StatusEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using COSystemLib.Base;
using COSystemLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 会员管理的状态改变的条件 
    /// </summary>
    public class CompanyMember_Status
    {
        /// <summary>
        /// 根据状态值得到相应的名称
        /// </summary>
        /// <param name="status">状态值</param>
        /// <returns>状态名称</returns>
        public static string GetStatusName(byte status)
        {
            // Codes 0 to 7 cover the stages from awaiting submission, through the online first
            // review and the document review, to fee collection, joined and quit; any other byte
            // value falls to the default branch.
            switch (status)
            {
                case 0:
                    return "待提交";
                case 1:
                    return "已提交待网上初审";
                case 2:
                    return "网上初审未通过";
                case 3:
                    return "初审通过待资料审核";
                case 4:
                    return "资料审核未通过";
                case 5:
                    return "资料审核通过待收会费";
                case 6:
                    return "已入会";
                case 7:
                    return "已退会";
                default:
                    // The default gives the same text as code 0, so an unknown status reads as
                    // "awaiting submission" and cannot be told apart from a real 0.
                    return "待提交";

            }
        }

         /// <summary>
        /// 根据状态值得到相应的名称
        /// </summary>
        /// <param name="status">状态值</param>
        /// <returns>状态名称</returns>
        public static string GetStatusName(int status)
        {
            // Same table as the byte overload; edit both together or the two overloads will label
            // the same code differently. Negative ints and ints above 7 fall to the default.
            switch (status)
            {
                case 0:
                    return "待提交";
                case 1:
                    return "已提交待网上初审";
                case 2:
                    return "网上初审未通过";
                case 3:
                    return "初审通过待资料审核";
                case 4:
                    return "资料审核未通过";
                case 5:
                    return "资料审核通过待收会费";
                case 6:
                    return "已入会";
                case 7:
                    return "已退会";
                default:
                    return "待提交";

            }
        }

        /// <summary>
        /// Codes 1 to 9 run from non-member unit and member unit up through the council and
        /// supervisory ranks to the president unit; 0 and any value above 9 return the same text as
        /// code 1.
        /// </summary>
        public static string GetMemberTypeName(byte memberType)
        {
            switch (memberType)
            {
                case 1:
                    return "非会员单位";
                case 2:
                    return "会员单位";
                case 3:
                    return "副会长单位";
                case 4:
                    return "副秘书长单位";
                case 5:
                    return "理事单位";
                case 6:
                    return "常务理事单位";
                case 7:
                    return "监事会监事单位";
                case 8:
                    return "监事会主席单位";
                case 9:
                    return "会长单位";
                default:
                    return "非会员单位";

            }
        }

        /// <summary>
        /// Uses the same codes as GetMemberTypeName, but codes 1 and 2 and the default use
        /// co-organiser wording instead of member wording; codes 3 to 9 return identical text in
        /// both methods.
        /// </summary>
        public static string GetZzsMTypeName(byte memberType)
        {
            switch (memberType)
            {
                case 1:
                    return "非协办单位";
                case 2:
                    return "协办单位";
                case 3:
                    return "副会长单位";
                case 4:
                    return "副秘书长单位";
                case 5:
                    return "理事单位";
                case 6:
                    return "常务理事单位";
                case 7:
                    return "监事会监事单位";
                case 8:
                    return "监事会主席单位";
                case 9:
                    return "会长单位";
                default:
                    return "非协办单位";

            }
        }
        #region 业务函数

        /// <summary>
        /// 审核单条信息
        /// </summary>
        /// <param name="statusID">会员状态表的记录ID</param>
        /// <param name="stepID">状态步骤</param>
        /// <param name="status">要更改成的状态值</param>
        /// <param name="auditRemark">审核备注</param>
        /// <param name="userID">审核人</param>
        /// <param name="checkerDate">审核日期</param>
        public ReturnCode Audit(long statusID, int stepID, int status, string auditRemark, long userID,string checkerDate)
        {
            // @ErrMsg must stay the first parameter added, because the failure branch below reads
            // it back by position with getParameter(0).
            ParameterList pl = new ParameterList();


            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@statusID", SqlDbType.BigInt, 8, statusID);
            // stepID goes to the procedure as @stepID, alongside the status value it is to set.
            pl.addParameter("@stepID", SqlDbType.Int, 8, stepID);
            pl.addParameter("@Status", SqlDbType.Int, 8, status);
            pl.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, auditRemark);
            // checkerDate arrives as a string but is bound under the DateTime type, so its text
            // has to be a date the parameter can take.
            pl.addParameter("@checkerDate", SqlDbType.DateTime, 8, checkerDate);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_Audit", pl);
            // The test is true when Code is -9010 or lower, e.g. -9010 or -9500 copy the
            // procedure's message into Summary, while -1 or 0 leave Summary as RunProc set it.
            if (!(Rc.Code > -9010))
                Rc.Summary = pl.getParameter(0).Value.ToString();
            return Rc;
        }


        /// <summary>
        /// 批量审核信息
        /// </summary>
        /// <param name="ids">ID_集合</param>
        /// <param name="status">当前状态</param>
        /// <param name="AuditRemark">审核备注</param>
        /// <param name="userID">审核人id</param>
        public ReturnCode Audit(string ids, int status, string AuditRemark, long userID)
        {
            // Removes every character except digits, commas and whitespace, and turns null into an
            // empty string; e.g. "12, 15;x" becomes "12, 15". An empty result leaves nothing
            // inside the IN parentheses.
            ids = Regex.Replace(ids ?? string.Empty, @"[^0-9,\s]", "");

            ParameterList pl = new ParameterList();
            // status is bound as TinyInt, so it must fit 0 to 255; the codes GetStatusName knows
            // are 0 to 7.
            pl.addParameter("@status", SqlDbType.TinyInt, 8, status);
            pl.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, AuditRemark);
            pl.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, userID);

            // The cleaned ids are spliced both into the IN list and into the quoted @StatusIDs
            // literal, and the UPDATE and the log procedure go out as one Execute call sharing
            // @status and @CheckerUserID. CheckerDate is taken from the server clock, not from the
            // caller.
            ReturnCode rc = DataSource.Execute(@"Update Register_CompanyMember_Status set status=@status,CheckerUserID=@CheckerUserID,CheckerDate=Getdate(),AuditRemark=@AuditRemark where id in(" + ids + @")
            exec Register_CompanyMember_StatusLog_Save @StatusIDs='" + ids + "',@StatusType=1,@Status=@status,@CheckUserID=@CheckerUserID", pl);

            return rc;
        }

        /// <summary>
        /// 状态提交
        /// </summary>
        public ReturnCode Submit(string ids, int status, long userID, int type)
        {
            // @ErrMsg is added first so getParameter(0) below can read it; ids is passed as one
            // string without the character filtering that batch Audit applies.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@StatusIDs", SqlDbType.NVarChar, -1, ids);
            pl.addParameter("@status", SqlDbType.TinyInt, 8, status);
            pl.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@Type", SqlDbType.TinyInt, 8, type);

            ReturnCode rc = DataSource.RunProc("Register_CompanyMember_Status_Submit", pl);
            // Any negative code copies the message here, a looser test than the -9010 threshold
            // used by Audit and General.
            if (rc.Code < 0)
                rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }

        /// <summary>
        /// 退会
        /// </summary>
        /// <param name="id">会员状态ID</param>
        /// <param name="QuitRematk">退会理由</param>
        public ReturnCode QuitMember(string id, string QuitRematk)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@QuitMemberReason", SqlDbType.NVarChar, 500, QuitRematk);
            // id is a string bound as BigInt, so it must hold a single whole number.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);

            // Sets status 7, which GetStatusName shows as quit, stores the reason and a
            // server-time QuitDate, then calls the log procedure with the same ID and @CheckUserID
            // fixed at 0.
            ReturnCode Rc = DataSource.Execute(@"Update Register_CompanyMember_Status set status=7, QuitMemberReason=@QuitMemberReason,QuitDate = getdate() where ID =@ID
            exec Register_CompanyMember_StatusLog_Save @StatusIDs=@ID,@StatusType=1,@Status=7,@CheckUserID=0", pl);
            return Rc;
        }

        /// <summary>
        /// 插入会员状态
        /// </summary>
        /// <param name="status">实体类</param>
        /// <returns>是否插入成功</returns>
        public ReturnCode Insert(StatusEntity status, out long id)
        {
            // The twelve parameters match the twelve columns of the INSERT one for one; CouncilID
            // and EexCouncilID are not written here, although the entity Update writes them.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberType", SqlDbType.TinyInt, 1, status.MemberType);
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, status.MemberID);
            pl.addParameter("@status", SqlDbType.TinyInt, 1, status.status);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, status.CreateDate);
            pl.addParameter("@SubmitDate", SqlDbType.DateTime, 8, status.SubmitDate);
            pl.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, status.CheckerUserID);
            pl.addParameter("@CheckerDate", SqlDbType.DateTime, 8, status.CheckerDate);
            pl.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, status.AuditRemark);
            pl.addParameter("@FeeID", SqlDbType.BigInt, 8, status.FeeID);
            pl.addParameter("@IsSend", SqlDbType.TinyInt, 1, status.IsSend);
            // ExpressID is bound as BigInt with a size of 1, the same as in Update.
            pl.addParameter("@ExpressID", SqlDbType.BigInt, 1, status.ExpressID);
            pl.addParameter("@MemberNo", SqlDbType.NVarChar, 50, status.MemberNo);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Register_CompanyMember_Status(MemberType,MemberID,status,CreateDate,SubmitDate,CheckerUserID,CheckerDate,AuditRemark,FeeID,IsSend,ExpressID,MemberNo)");
            sbSql.AppendLine("     values(@MemberType,@MemberID,@status,@CreateDate,@SubmitDate,@CheckerUserID,@CheckerDate,@AuditRemark,@FeeID,@IsSend,@ExpressID,@MemberNo)");
            // SCOPE_IDENTITY returns the identity created by this INSERT in the same batch, so
            // Query receives the new ID as the single cell of the result.
            sbSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode Rc = DataSource.Query(sbSql.ToString(), pl, dt);
            // With no result row, id is set to 0, so callers can test id against 0 besides
            // checking the ReturnCode.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return Rc;
        }

        /// <summary>
        /// 更新会员状态
        /// </summary>
        /// <param name="status">实体类</param>
        /// <returns>是否插入成功</returns>
        public ReturnCode Update(StatusEntity status)
        {
            // Every listed column is overwritten from the entity, including fields the caller
            // never set, so an entity loaded through GetEntity and then changed keeps the other
            // stored values.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, status.ID);
            pl.addParameter("@MemberType", SqlDbType.TinyInt, 1, status.MemberType);
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, status.MemberID);
            pl.addParameter("@status", SqlDbType.TinyInt, 1, status.status);
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, status.CreateDate);
            pl.addParameter("@SubmitDate", SqlDbType.DateTime, 8, status.SubmitDate);
            pl.addParameter("@CheckerUserID", SqlDbType.BigInt, 8, status.CheckerUserID);
            pl.addParameter("@CheckerDate", SqlDbType.DateTime, 8, status.CheckerDate);
            pl.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, status.AuditRemark);
            pl.addParameter("@FeeID", SqlDbType.BigInt, 8, status.FeeID);
            pl.addParameter("@IsSend", SqlDbType.TinyInt, 1, status.IsSend);
            pl.addParameter("@ExpressID", SqlDbType.BigInt, 1, status.ExpressID);
            pl.addParameter("@MemberNo", SqlDbType.NVarChar, 50, status.MemberNo);
            pl.addParameter("@CouncilID", SqlDbType.BigInt, 8, status.CouncilID);
            pl.addParameter("@EexCouncilID", SqlDbType.BigInt, 8, status.EexCouncilID);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Register_CompanyMember_Status set MemberType=@MemberType,MemberID=@MemberID,status=@status,CreateDate=@CreateDate,SubmitDate=@SubmitDate,CheckerUserID=@CheckerUserID,CheckerDate=@CheckerDate,AuditRemark=@AuditRemark,FeeID=@FeeID,IsSend=@IsSend,ExpressID=@ExpressID,MemberNo=@MemberNo,CouncilID=@CouncilID,EexCouncilID=@EexCouncilID");
            sbSql.AppendLine("where ID=@ID");

            ReturnCode Rc = DataSource.Execute(sbSql.ToString(), pl);
            return Rc;
        }


        /// <summary>
        /// 删除会员状态
        /// </summary>
        /// <param name="ids">会员状态ID</param>
        public ReturnCode Delete(string ids, long userID)
        {
            // The initial ReturnCode is replaced by the result of RunProc.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            // ids is passed to the procedure as one string of up to 2000 characters; the long
            // overload below sends a single ID this way.
            pl.addParameter("@IDs", SqlDbType.NVarChar, 2000, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            rc = DataSource.RunProc("Register_CompanyMember_Status_Delete", pl);

            return rc;
        }

        /// <summary>
        /// 删除会员状态
        /// </summary>
        /// <param name="id">会员状态ID</param>
        public ReturnCode Delete(long id, long userID)
        {
            // A single ID travels as its decimal text, e.g. 42 becomes "42".
            return this.Delete(id.ToString(), userID);
            
        }

        /// <summary>
        /// 得到会员状态实体类
        /// </summary>
        /// <param name="id">会员状态ID</param>
        public StatusEntity GetEntity(long id)
        {
            // Get filters on one ID, and Rows[0] throws IndexOutOfRangeException when no row
            // matches, so the ID must exist.
            DataTable dt = this.Get(id);
            return ConvertEntity(dt.Rows[0]);
        }

        /// <summary>
        /// 根据条件获取会员状态实体类list
        /// </summary>
        public List<StatusEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row on the requested page is mapped by ConvertEntity, which indexes core
            // columns such as ID, status, LiMemberDate and CheckerUserName directly; the
            // procedure's result must contain them or DataRow throws ArgumentException.
            DataTable dt = this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<StatusEntity> list = new List<StatusEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                StatusEntity entity = this.ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 插入会员状态
        /// </summary>
        /// <param name="ht">会员状态的hashtable</param>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is not defined, but column names and values are appended in the same
            // loop, so the n-th column always lines up with the n-th value.
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            while (myEnumerator.MoveNext())
            {
                // Each key is passed through CStrToSqlStr, stripped of spaces and wrapped in
                // square brackets to form a column name.
                sbField.Append("[" + PublicFuction.CStrToSqlStr(myEnumerator.Key.ToString()).Replace(" ", "") + "],");

                // An exactly empty value becomes SQL Null; every other value, numbers and dates
                // included, is sent as a quoted string literal for the server to convert.
                if (!myEnumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + PublicFuction.CStrToSqlStr(myEnumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }

            // Substring drops the trailing comma left by the loop, e.g. "[A],[B]," becomes
            // "[A],[B]". With an empty table no INSERT text is built and an empty string goes to
            // Query.
            if (sbField.Length > 0)
            {
                sbSql.AppendLine("Insert into Register_CompanyMember_Status ");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbField.ToString().Substring(0, sbField.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("values");
                sbSql.AppendLine("(");
                sbSql.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sbSql.AppendLine(")");
                sbSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode Rc = DataSource.Query(sbSql.ToString(), null, dt);
            // The first cell of the first row holds the SCOPE_IDENTITY value selected after the
            // INSERT.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return Rc;
        }

        /// <summary>
        /// 更新会员状态
        /// </summary>
        /// <param name="ht">会员状态的hashtable</param>
        /// <param name="id">会员状态ID</param>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sbSql = new StringBuilder();
            IDictionaryEnumerator myEnumerator = ht.GetEnumerator();

            sbSql.AppendLine("Update Register_CompanyMember_Status Set");

            // i marks the first pair: the first pass only raises i to 2, and every later pass
            // writes a comma first, e.g. keys A and B give "[A]='x',[B]=Null".
            int i = 1;
            while (myEnumerator.MoveNext())
            {
                if (i > 1)
                {
                    sbSql.Append(",");
                }
                else
                {
                    i++;
                }

                // Unlike the Hashtable Insert, the key is bracketed as given, without CStrToSqlStr
                // and without removing spaces.
                sbSql.Append("[" + myEnumerator.Key.ToString() + "]=");

                // Values that are empty after Trim become Null, so whitespace-only text clears the
                // column, whereas Insert turns only an exactly empty string into Null; single
                // quotes inside values are doubled.
                if (!myEnumerator.Value.ToString().Trim().Equals(""))
                {
                    sbSql.Append("'" + myEnumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sbSql.Append("Null");
                }
            }

            // sbSql already holds the UPDATE header at this point, so the length test is always
            // true and the WHERE clause is always added.
            if (sbSql.Length > 0)
            {
                sbSql.AppendLine(" where ID=" + id);
            }
            ReturnCode Rc = DataSource.Execute(sbSql.ToString(), null);

            return Rc;
        }

        /// <summary>
        /// 录入快递信息
        /// </summary>
        /// <param name="statusID">会员状态ID</param>
        /// <param name="isSend">是否发送证书</param>
        /// <param name="isExpress">是否采取快递方式</param>
        /// <param name="expressNo">快递单号</param>
        /// <param name="expressCompany">快递公司</param>
        /// <param name="expressDate">快递日期</param>
        /// <param name="acceptName">收件人姓名</param>
        /// <param name="acceptAddress">收件人地址</param>
        /// <param name="userID">操作人</param>
        /// <param name="remark">登记备注</param>
        public ReturnCode SendExp(long statusID, string memberNo, int isSend, int isExpress, long expressID, string expressNo, string expressCompany, DateTime expressDate, string acceptName, string acceptAddress, long userID, string remark)
        {
            // Every argument goes to Register_CompanyMember_SendExp as a parameter; no @ErrMsg is
            // declared, so Summary holds only what RunProc sets.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatusID", SqlDbType.BigInt, 8, statusID);
            pl.addParameter("@MemberNo", SqlDbType.NVarChar, 50, memberNo);
            pl.addParameter("@IsSend", SqlDbType.Int, 4, isSend);
            pl.addParameter("@IsExpress", SqlDbType.Int, 4, isExpress);
            pl.addParameter("@ExpressID", SqlDbType.BigInt, 8, expressID);
            pl.addParameter("@ExpressNo", SqlDbType.NVarChar, 50, expressNo);
            pl.addParameter("@ExpressCompany", SqlDbType.NVarChar, 50, expressCompany);
            pl.addParameter("@ExpressDate", SqlDbType.DateTime, 8, expressDate);
            pl.addParameter("@AcceptName", SqlDbType.NVarChar, 50, acceptName);
            pl.addParameter("@AcceptAddress", SqlDbType.NVarChar, 1000, acceptAddress);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@ExpressRemark", SqlDbType.NVarChar, 500, remark);

            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_SendExp", pl);
            return Rc;

        }

        /// <summary>
        /// 退会
        /// </summary>
        /// <param name="statusID">会员状态ID</param>
        /// <param name="auditRemark">退会原因</param>
        /// <param name="userID">操作人</param>
        public ReturnCode Quit(long statusID, byte status, string auditRemark, long userID)
        {
            // Unlike QuitMember, the status value and the acting user come from the caller, and
            // the work is done by a stored procedure rather than inline SQL.
            ParameterList pl = new ParameterList();
            pl.addParameter("@StatusID", SqlDbType.BigInt, 8, statusID);
            pl.addParameter("@Status", SqlDbType.TinyInt, 1, status);
            pl.addParameter("@AuditRemark", SqlDbType.NVarChar, 500, auditRemark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_Quit", pl);
            return Rc;

        }

        /// <summary>
        /// 总会定级
        /// </summary>
        /// <param name="statusIDs">推荐表ID</param>
        /// <param name="userID">操作人</param>
        public ReturnCode General(string statusIDs, long userID)
        {
            // @ErrMsg is first so getParameter(0) reads it, and its text is copied to Summary for
            // codes of -9010 or lower, the same threshold Audit uses.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@StatusIDs", SqlDbType.NVarChar, -1, statusIDs);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            ReturnCode Rc = DataSource.RunProc("Register_CompanyMemberRecommen_General", pl);
            if (!(Rc.Code > -9010))
                Rc.Summary = pl.getParameter(0).Value.ToString();
            return Rc;

        }
        #endregion

        #region "私有函数"


        /// <summary>
        /// 得到会员状态
        /// </summary>
        /// <param name="id">会员状态ID</param>
        private System.Data.DataTable Get(long id)
        {
            // Joins the company record by StatusID, the member name, and three System_Users rows
            // for the first checker, second checker and quitting user. FeePrice comes from
            // System_ParamValue matched on MemberType and becomes 0 through ISNULL when no match
            // exists.
            StringBuilder sbSql = new StringBuilder();
            // The aliases CompanyMemberID, CheckerUserName, Checker2UserName, QuitUserName and
            // FeePrice are the names ConvertEntity looks for.
            sbSql.AppendLine("select a.*,a1.ID CompanyMemberID,b.MemberName,a1.CompanyName,a6.UserName as CheckerUserName,a7.UserName as Checker2UserName,a8.UserName as QuitUserName,ISNULL(p.ParamValue,0) FeePrice ");
            sbSql.AppendLine(" from Register_CompanyMember_Status a ");
            sbSql.AppendLine(@"        left join Register_CompanyMember a1 on a.ID= a1.StatusID
                                    left join Register_Member b on b.ID=a.MemberID
                                    left join Register_CompanyMemberFee c on a.FeeID=c.ID
                                    left join System_Users a6 on a.CheckerUserID=a6.UserID 
                                    left join System_Users a7 on a.Checker2UserID=a7.UserID 
                                    left join System_Users a8 on a.QuitUserID=a8.UserID 
                                    left join System_ParamValue p on p.ParamTypeID='105511' and p.ParamValueID=a.MemberType
                                    ");
            // id is a long, so only its digits are concatenated into the filter.
            sbSql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            // The ReturnCode from Query is not kept; when no row matches, an empty table is
            // returned.
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;

        }


        /// <summary>
        /// condition is appended after "where 1=1 ", so it has to start with a connective such as "
        /// and ..."; an empty string returns every status row. ParamValueName is the label matched
        /// from the company's ConstructionQuality value.
        /// </summary>
        public DataTable GetCompanyMemberInfo(string condtion)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select b.*,a.MemberType,a.status,a.MemberNo,a.MemberDate,c.ParamValueName  ");
            sbSql.AppendLine(" from Register_CompanyMember_Status a ");
            sbSql.AppendLine(" left join Register_CompanyMember b on a.ID= b.StatusID ");
            sbSql.AppendLine(" left join System_ParamValue c on c.ParamValueID= b.ConstructionQuality and ParamTypeID='10400568' ");
            sbSql.AppendLine("where 1=1 "+condtion);

            DataTable dt = new DataTable();
            DataSource.Query(sbSql.ToString(), null, dt);
            return dt;

        }

        /// <summary>
        /// 将dataTable转换为实体对象
        /// </summary>
        /// <param name="dr">dataRow</param>
        /// <returns>会员实体类</returns>
        private StatusEntity ConvertEntity(DataRow dr)
        {

            // Optional columns are guarded with Columns.Contains, while ID through ExpressRemark
            // are indexed directly and must be present. A DBNull cell gives an empty string from
            // ToString, which the checks treat as absent and leave the property at its default.
            StatusEntity entity = new StatusEntity();
            if (dr.Table.Columns.Contains("MemberName"))
            {
                entity.MemberName = dr["MemberName"].ToString();
            }           
            if (dr.Table.Columns.Contains("CompanyMemberID") && dr["CompanyMemberID"].ToString() != "")
            {
                entity.CompanyMemberID =long.Parse( dr["CompanyMemberID"].ToString());
            }

            if (dr.Table.Columns.Contains("Cost") && dr["Cost"].ToString() != "")
            {
                entity.Cost = Decimal.Parse(dr["Cost"].ToString());
            }
            if (dr.Table.Columns.Contains("FeeYear") && dr["FeeYear"].ToString() != "")
            {
                entity.FeeYear = int.Parse(dr["FeeYear"].ToString());
            }
            // MemberDate is read here when the column exists and read again further down without a
            // column check, so rows without a MemberDate column throw there.
            if (dr.Table.Columns.Contains("MemberDate") && dr["MemberDate"].ToString() != "")
            {
                entity.MemberDate = DateTime.Parse(dr["MemberDate"].ToString());
            }


            if (dr.Table.Columns.Contains("Checker2UserID") && dr["Checker2UserID"].ToString() != "")
            {
                entity.Checker2UserID = long.Parse(dr["Checker2UserID"].ToString());
            }
            if (dr.Table.Columns.Contains("Checker2UserName"))
            {
                entity.Checker2UserName = dr["Checker2UserName"].ToString();
            }
            if (dr.Table.Columns.Contains("Checker2Date") && dr["Checker2Date"].ToString() != "")
            {
                entity.Checker2Date = DateTime.Parse(dr["Checker2Date"].ToString());
            }

            if (dr.Table.Columns.Contains("QuitUserID") && dr["QuitUserID"].ToString() != "")
            {
                entity.QuitUserID = long.Parse(dr["QuitUserID"].ToString());
            }
            if (dr.Table.Columns.Contains("QuitUserName"))
            {
                entity.QuitUserName = dr["QuitUserName"].ToString();
            }
            if (dr.Table.Columns.Contains("QuitDate") && dr["QuitDate"].ToString() != "")
            {
                entity.QuitDate = DateTime.Parse(dr["QuitDate"].ToString());
            }


            
            if (dr.Table.Columns.Contains("CompanyName"))
            {
                entity.CompanyName = dr["CompanyName"].ToString();
            }
            if (dr.Table.Columns.Contains("GeneralStatus") && dr["GeneralStatus"].ToString() != "")
            {
                entity.GeneralStatus = int.Parse(dr["GeneralStatus"].ToString());
            }

            // From here on most columns are read without checking that they exist; Get supplies
            // them through a.* and its aliases.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["MemberType"].ToString() != "")
            {
                entity.MemberType = byte.Parse(dr["MemberType"].ToString());
            }
            if (dr["MemberID"].ToString() != "")
            {
                entity.MemberID = long.Parse(dr["MemberID"].ToString());
            }
            if (dr["status"].ToString() != "")
            {
                entity.status = byte.Parse(dr["status"].ToString());
            }
            if (dr["CreateDate"].ToString() != "")
            {
                entity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["SubmitDate"].ToString() != "")
            {
                entity.SubmitDate = DateTime.Parse(dr["SubmitDate"].ToString());
            }
            if (dr["LiMemberDate"].ToString() != "")
            {
                entity.LiMemberDate = DateTime.Parse(dr["LiMemberDate"].ToString());
            }
            if (dr["CLiMemberDate"].ToString() != "")
            {
                entity.CLiMemberDate = DateTime.Parse(dr["CLiMemberDate"].ToString());
            }
            if (dr["CheckerUserID"].ToString() != "")
            {
                entity.CheckerUserID = long.Parse(dr["CheckerUserID"].ToString());
            }
            // CheckerUserName is taken as is, so a null join yields an empty string rather than
            // leaving the field unset.
            entity.CheckerUserName = dr["CheckerUserName"].ToString();
            if (dr["CheckerDate"].ToString() != "")
            {
                entity.CheckerDate = DateTime.Parse(dr["CheckerDate"].ToString());
            }
            entity.AuditRemark = dr["AuditRemark"].ToString();
            // FeeID is the one core field guarded by Columns.Contains, so rows without that column
            // still convert.
            if (dr.Table.Columns.Contains("FeeID"))
            {
                if (dr["FeeID"].ToString() != "")
                {
                    entity.FeeID = long.Parse(dr["FeeID"].ToString());
                }
            }
                      
            if (dr["IsSend"].ToString() != "")
            {
                entity.IsSend = byte.Parse(dr["IsSend"].ToString());
            }
            if (dr["ExpressID"].ToString() != "")
            {
                entity.ExpressID = long.Parse(dr["ExpressID"].ToString());
            }
            if (dr["MemberDate"].ToString() != "")
            {
                entity.MemberDate = DateTime.Parse(dr["MemberDate"].ToString());
            }
            entity.MemberNo = dr["MemberNo"].ToString();

            if (dr["CouncilID"].ToString() != "")
            {
                entity.CouncilID = long.Parse(dr["CouncilID"].ToString());
            }
            if (dr["EexCouncilID"].ToString() != "")
            {
                entity.EexCouncilID = long.Parse(dr["EexCouncilID"].ToString());
            }
            // An empty ExpressRemark leaves the property at its default instead of assigning an
            // empty string.
            if(dr["ExpressRemark"].ToString()!="")
            {
                entity.ExpressRemark=dr["ExpressRemark"].ToString();
            }
            if (dr.Table.Columns.Contains("RegisterType"))
            {
                entity.RegisterType = dr["RegisterType"].ToString();
            }
            if (dr.Table.Columns.Contains("FillType") && dr["FillType"].ToString() != "")
            {
                entity.FillType = int.Parse(dr["FillType"].ToString());
            }
            if (dr.Table.Columns.Contains("FeePrice"))
            {
                // Get fills FeePrice through ISNULL with 0, so rows from Get always carry a number
                // here.
                entity.FeePrice = PublicFuction.CNullToDec(dr["FeePrice"]);
            }
            return entity;

        }

        /// <summary>
        /// 根据查询条件返回会员状态表value
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">返回记录总数</param>
        /// <returns>会员状态表value</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();

            // currentPage is sent as @PageIndex; condition is limited to 1000 characters and
            // orderby to 250 by the parameter sizes.
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_Status_GetByQuery", pl, ds);
            // The procedure's second result table holds the total count in its first cell, and the
            // page rows come from the first table; the ReturnCode is not checked before these
            // reads.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件返回会员状态表value
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <returns>会员状态表value</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // The count is read and discarded, so this overload still needs the second result
            // table.
            return this.GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_Status_GetByQueryCount", pl, ds);
            // The count procedure returns a single table whose first cell is the number of
            // matching rows.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


        #endregion

        #region
        /// <summary>
        /// 获取湖北会员列表
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">自定义条件</param>
        /// <param name="orderby">排序</param>
        /// <returns>湖北会员信息</returns>
        public DataTable GetWuhQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            // Discards the total count but depends on the same two-table result as the
            // five-argument overload.
            return this.GetWuhQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 获取湖北会员列表
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">自定义条件</param>
        /// <param name="orderby">排序</param>
        /// <param name="totalCount">返回记录总数</param>
        /// <returns>湖北会员信息</returns>
        public DataTable GetWuhQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_Status_GetWuhQuery", pl, ds);
            // Same result shape as GetByQuery: page rows in the first table, total count in the
            // second.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion
    }
}
