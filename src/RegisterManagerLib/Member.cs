/*
 * Reads and writes member records in Register_Member and its related tables through DataSource,
 * returning DataTables or ReturnCode results. Most queries end in "Where 1=1" and then append a
 * caller-supplied fragment, so callers pass text that begins with " And" and uses that query's
 * table aliases. Add, Edit, Edit2 and AddOrEdit turn a Hashtable of column/value pairs into INSERT
 * or UPDATE statements wrapped in Begin/Commit Transaction. Add, Edit and Edit2 first set IsMember
 * when exactly one matching Register_MemberCompany row exists. Many methods read the session or
 * request through HttpContext.Current, so they need a live web request.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Web;
using System.Security.Cryptography;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Tools;
using COSystemLib.Ado;
namespace RegisterManagerLib
{
    /// <summary>
    /// Holds no fields, so each method works only from its arguments, the database and the current
    /// HTTP context, and any instance behaves like any other.
    /// </summary>
    public class Member
    {
        public Member()
        {
        }

        #region 获取会员信息
        /// <summary>
        /// 根据ID号获取会员信息，不存在则不返回任何信息
        /// </summary>
        /// <returns>DataTable table</returns>
        public DataTable GetMemberById(string ID)
        {
            string sql = "select * from Register_Member where ID=@ID";
            ParameterList pl = new ParameterList();
            // The ID is bound as a parameter rather than concatenated into the SQL; when no row
            // matches, the caller gets an empty table, not null.
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            DataTable table = new DataTable();
            DataSource.Query(sql, pl, table);
            return table;
        }
        #endregion

        /// <summary>
        /// 根据条件获取会员类型
        /// </summary>
        /// <returns>int memberType</returns>
        public int GetMemberType(string Conditon)
        {
            // LEFT JOINs keep members that have no company-membership rows; for them C.status is
            // NULL, which passes the status filter, and ISNULL turns the missing MemberType into
            // 1. The caller's condition is appended raw after the status clause and must start
            // with " and".
            string sql = "select ISNULL(C.MemberType,1) from Register_Member A\r\n" +

                                "                                left join Register_CompanyMember B on B.MemberID=A.ID\r\n" +
                                "                                left join Register_CompanyMember_Status C on C.ID=B.StatusID where 1=1 and (C.status=6 or C.status is NULL ) " + Conditon;

            // Starts at 0 and stays 0 when no row survives the filter. For example, a member whose
            // only status row has a status other than 6 yields 0, while a member with no status
            // row at all yields 1.
            int memberType = 0;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table != null && table.Rows.Count > 0)
            {
                // Only the first row is read. A member with several company rows can match more
                // than once, and with no ORDER BY, which row comes first is up to the database.
                memberType = PublicFuction.CNullToInt(table.Rows[0][0]);
            }
            return memberType;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <returns>DataTable table</returns>
        public DataTable Query(string Conditon)
        {
            // Adds readable label columns next to a.*. Style 102 in convert formats
            // CertificateDate as yyyy.mm.dd. The four System_ParamValue joins each pick one
            // parameter type. For Major and JobTitle, a value of 0 takes the free-text otherMajor
            // or otherjobTitle instead of the parameter name.
            string sql = "Select a.*,convert(varchar(10),a.CertificateDate,102) CertificateDateYYMMDD," +
                "		Case When IsMember = 1 then '会员单位' else '非会员单位' end IsMemberName," +
                "Case When MemberType = 1 then '企业' else '个人' end MemberTypeName," +
                "case a.QualificationLevel when 1 then '一级' when 2 then '二级' when 3 then '三级' end QualificationLevelName," +//资质等级
                "case a.Major when  0 then a.otherMajor else d.ParamValueName end as MajorName,"+//专业
                "b.ParamValueName EducationName ," +
                "e.ParamValueName CertificateName, " +
                "case a.JobTitle when  0 then a.otherjobTitle else c.ParamValueName end as JobTitleName " +//职务
                "From Register_Member A \n" +
                " Left Join System_ParamValue b on a.Education = b.ParamValueID and b.ParamTypeID = '5'\n" +
                " Left Join System_ParamValue c on a.JobTitle = c.ParamValueID and c.ParamTypeID = '10400501'\n" +
                " Left Join System_ParamValue d on a.Major = d.ParamValueID and d.ParamTypeID = '10400562'\n" +
                " Left Join System_ParamValue e on a.Certificate = e.ParamValueID and e.ParamTypeID = '10601503'\n" +
                " Where 1=1 \n";
            // A null condition leaves "Where 1=1" on its own, so every member is returned. Any
            // other text is appended unchanged and should use alias A.
            if (Conditon != null)
                sql += Conditon;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }


        public DataTable QueryComPanyInfo(string Conditon)
        {
            // Covers three register types of Register_CompanyMember. For the personal-member type,
            // the personal output columns are taken from company-member columns (CompanyName as
            // MemberName, ContactName as Sex, ManagerMail as Email and so on), and WorkCompany
            // comes from the linked Register_Member row. For the other two types, the company name
            // and city are used and the personal columns are blank.
            string sql = @"select 
                                 case when A.RegisterType='武汉协会个人会员' then B.WorkCompany else A.CompanyName end WorkCompany--工作单位
                                ,case when A.RegisterType='武汉协会个人会员' then '' else A.CompanyCity end District            --所属委员会
                                ,case when A.RegisterType='武汉协会个人会员' then A.CompanyName else '' end MemberName          --个人姓名
                                ,case when A.RegisterType='武汉协会个人会员' then A.ContactName else '' end Sex                 --个人性别
                                ,case when A.RegisterType='武汉协会个人会员' then A.ManagerMail else '' end Email               --个人文化程度
                                ,case when A.RegisterType='武汉协会个人会员' then A.ContactMobile else '' end Mobile            --个人手机
                                ,case when A.RegisterType='武汉协会个人会员' then A.ContactOtherJobTitle else '' end RegisterID --个人身份证
                                ,case when A.RegisterType='武汉协会个人会员' then A.ContactJob else '' end JobTitle             --个人职务
                                from Register_CompanyMember A
                                Left join Register_Member B on B.ID=A.MemberID
                                where A.RegisterType in('武汉协会个人会员','武汉协会物业企业','武汉协会关联单位')";
            // Appended without a null check. A null string concatenates as nothing in C#, so null
            // gives the unfiltered query. Non-null text must start with " and", because a WHERE
            // clause is already in place.
            sql += Conditon;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// 培训班查询用，查询条件需要包含表前缀，否则会有歧义。
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable QueryTrainingMember(string Conditon)
        {
            // Matches Query, plus a left join to Register_TrainingClassStudent, so a member
            // appears once per student row, or once with null F columns when there are none.
            // Register_Member has its own MealsStr column (Edit2 writes it), so the student-row
            // values are renamed with a 2 suffix to keep both in the result.
            string sql = "Select a.*,convert(varchar(10),a.CertificateDate,102) CertificateDateYYMMDD," +
                "		Case When IsMember = 1 then '会员单位' else '非会员单位' end IsMemberName," +
                "Case When MemberType = 1 then '企业' else '个人' end MemberTypeName," +
                "case a.QualificationLevel when 1 then '一级' when 2 then '二级' when 3 then '三级' end QualificationLevelName," +//资质等级
                "case a.Major when  0 then a.otherMajor else d.ParamValueName end as MajorName," +//专业
                "b.ParamValueName EducationName ," +
                "e.ParamValueName CertificateName,"+
                "F.TrainingAddress as TrainingAddress2,"+
                "F.MealsStr as MealsStr2, "+
                "case a.JobTitle when  0 then a.otherjobTitle else c.ParamValueName end as JobTitleName " +//职务
                "From Register_Member A \n"+
                "left join  Register_TrainingClassStudent F on A.ID = F.MemberID \n"+
                " Left Join System_ParamValue b on a.Education = b.ParamValueID and b.ParamTypeID = '5'\n" +
                " Left Join System_ParamValue c on a.JobTitle = c.ParamValueID and c.ParamTypeID = '10400501'\n" +
                " Left Join System_ParamValue d on a.Major = d.ParamValueID and d.ParamTypeID = '10400562'\n" +
                " Left Join System_ParamValue e on a.Certificate = e.ParamValueID and e.ParamTypeID = '10601503'\n" +
                " Where 1=1 \n";
            // The condition should name its table prefix, as the summary says, because columns
            // such as MemberID or ID can exist on both A and F.
            if (Conditon != null)
                sql += Conditon;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        /// <summary>
        /// 高级查询
        /// </summary>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="condition">查询条件(不包含Where)</param>
        /// <param name="orderBy">排序(如Title desc)</param>
        /// <param name="count">总页数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageIndex, int pageSize, string condition,string orderBy, out int count)
        {
            // The paging and filtering happen inside the stored procedure. Condition and OrderBy
            // are passed as NVarChar values declared with lengths 1000 and 250.
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderBy);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_Member_GetByQuery", pl, ds);
            // The procedure is expected to return the page rows as the first table and a total as
            // the second. With fewer than two tables, the method returns null rather than an empty
            // table and sets count to 0, so callers must null-check.
            if (ds.Tables.Count < 2) { count = 0; return null; }
            // The total is read from the first cell of the second table's first row. The method
            // assumes that table has at least one row.
            count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据培训班本次注册ID查询与其相关的学员
        /// </summary>
        /// <param name="MemberRegisterID">本次注册ID</param>
        /// <returns></returns>
        public DataTable QueryByMemberRegisterID(string MemberRegisterID)
        {
            ParameterList pl = new ParameterList();
            // The ID arrives as a string but is declared BigInt, so it must be numeric text for
            // the procedure call to succeed.
            pl.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, MemberRegisterID);
            DataTable dt = new DataTable(); 
            DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", pl, dt);
            return dt;
        }

        public DataTable QueryTaxRegistByMRID(string MemberRegisterID)
        {
            DataTable dt = new DataTable();
            // string.Format has no arguments here and only yields the literal. The inner joins
            // keep just members that have a student row in a training-class registration belonging
            // to the given MemberRegisterID. IsTaxRegist=1 is labelled as a VAT invoice and
            // anything else as an ordinary invoice.
            string sql = string.Format(@"Select A.MemberName,A.EntPhone,A.TaxRegistNo,A.TaxRegistBank,A.TaxRegistBankAccount,A2.*
                                                        ,case when A2.IsTaxRegist=1 then '增值税发票' else '普通发票' end TaxRegistName
                                                        From Register_Member A 
                                                        join Register_TrainingClassStudent A2 on a.ID=A2.MemberID
                                                        join Register_MemberRegisterTrainingClass A3 on A2.MemberRegisterTrainingClassID=A3.ID	 
                                                        Where 1=1  and A3.MemberRegisterID=@MemberRegisterID   ");
            ParameterList pl = new ParameterList();
            // Bound as a string parameter, not concatenated, unlike most other queries in this
            // class.
            pl.addParameter("@MemberRegisterID", PublicFuction.CNullToStr(MemberRegisterID));
            DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取会员对象
        /// </summary>
        /// <returns>DataRow</returns>
        public DataRow GetMember()
        {
            // Uses the logged-in member ID from session key WEBUserID and goes through Query, so
            // the row carries all of Query's label columns. It returns the first row, or null when
            // nothing matches.
            DataTable dt = Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"]);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0];
            else
                return null;
        }
        /// <summary>
        /// 检验用户名是否重复  -1：不存在 >0：存在MemberID
        /// </summary>
        /// <param name="RegisterID"></param>
        /// <returns></returns>
        public int ChkMember(string RegisterID)
        {
            // An empty account name short-circuits to -1 without touching the database, so Add
            // treats it as not yet taken.
            if (RegisterID == "")//如果已经注册过，则不应该再次生成用户名 即为不存在
                return -1;
            // The account name is passed through CStrToSqlStr and then placed inside single
            // quotes.
            string sql = "Select ID From Register_Member Where RegisterID='" + PublicFuction.CStrToSqlStr(RegisterID) + "'";
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            if (table.Rows.Count > 0)//如果存在此用户名，则返回其ID
            {
                // Returns the ID of the first matching row. Callers test for a value greater than
                // 0 to detect an existing account.
                return int.Parse(table.Rows[0]["ID"].ToString());
            }
            else
            {
                return -1;//不存在
            }
        }
        /// <summary>
        /// 查询机构会员情况
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable QueryMemberCompany(string Condition)
        {
            // Used by Add, Edit and Edit2 with conditions on A.MemberCompanyName and
            // A.MemberCompanyID. A null condition returns every row.
            string sql = "Select A.* From Register_MemberCompany A Where 1=1 \n";
            if (Condition != null)
            {
                sql += Condition;
            }
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns>string rString</returns>
        public string Del(string ID)
        {
            // Normalises the comma-separated IDs to integers. For example, "3,8" stays "3,8",
            // while an empty item becomes 0. The result can then be placed directly inside both IN
            // (...) lists.
            ID = IdList(ID);
            string sql1 = "select count(1) from Register_CompanyMember_Status where memberid in (" + ID + ")";
            DataTable check = new DataTable();
            DataSource.Query(sql1, null, check);
            // Any Register_CompanyMember_Status row for these members blocks the whole deletion,
            // including members in the list that have no such row. The caller gets "-100#" plus a
            // message asking for membership withdrawal first.
            if (check.Rows[0][0].ToString() != "0")
            {
                return "-100#存在入会申请，请先退会并删除入会申请";
            }
            StringBuilder sql = new StringBuilder();
            // Feedback rows go before the member rows, and both deletes run as one batch through a
            // single Execute call.
            sql.Append(" Delete From Register_Feedback Where MemberID IN ( " + ID + ") ;");//删除机构反馈
            sql.Append(" Delete From Register_Member Where ID IN ( " + ID + ") ;");//删除机构读者证件信息
            ReturnCode rc=DataSource.Execute(sql.ToString(), null);//获取执行代码
            // Uses the same Code#Summary shape as the -100 message above, so callers can split
            // every result of Del on '#'.
            return rc.Code+"#"+rc.Summary;
        }
        /// <summary>
        /// 获取MAC地址（固定返回占位值）
        /// </summary>
        /// <returns></returns>
        public string GetMAC()
        {   
            return "AAA";
        }
		/// <summary>
        /// 发送忘记密码
        /// </summary>
        /// <returns>Code>0：发送成功，Summary为邮箱 否则：发送失败 </returns>
        public ReturnCode SendPass(string RegisterID)
        {
            ReturnCode rc = new ReturnCode();
            // Requires exactly one member with this account name. Zero rows and duplicates both
            // return -10 before any mail is built.
            DataTable dt = Query(" And A.RegisterID='" + PublicFuction.CStrToSqlStr(RegisterID) + "' \n");//查询会员信息
            if (dt.Rows.Count != 1)
            {
                rc.Summary = "系统中不存在此用户名";
                rc.Code = -10;
                return rc;
            }
            string Email = dt.Rows[0]["Email"].ToString();//获取Eamil
            string Password = PublicFuction.Decrypt(dt.Rows[0]["PassWord"].ToString());//获取密码
            // The decrypted password is added as an extra DePassWord column so that the mail
            // template rendered through ReportView can reference it, just as the default body
            // below does.
            dt.Columns.Add("DePassWord");
            dt.Rows[0]["DePassWord"] = Password;//获取解密之后的密码
            DataTable item =new ReportManagerLib.Report().findDefinitionByCondition(" Where 1=1 And MenuID='10100005' \n");//查询发送邮件的模板
            // This default HTML body links to the host of the current request. It is kept only
            // when no template exists for the menu ID below.
            string Body = "<p>" + dt.Rows[0]["MemberName"].ToString() + "，您好：<br>&nbsp;&nbsp;&nbsp;&nbsp;您在报名系统的登录名为：" + dt.Rows[0]["RegisterID"].ToString() + "，密码：" + dt.Rows[0]["DePassWord"].ToString() + "。<br>&nbsp;&nbsp;&nbsp;&nbsp;请用此密码重新登录<a href=\"http://" + HttpContext.Current.Request.Url.Authority + "/default.aspx\" target=\"_blank\" >" + HttpContext.Current.Request.Url.Authority + "</a></p> <br><p><font color=\"red\">提示：建议您立即删除本邮件，以免密码泄漏。</font><br></p>";//组织邮件主体
            if (item.Rows.Count > 0)//表示有发邮件模板，用模板替换信息
            {
                // When a template definition exists, its rendered output replaces the default body
                // entirely.
                Body = new ReportManagerLib.Report().ReportView(item.Rows[0]["ID"].ToString(), dt);
            }
            rc=new Mail().SendMail(Email, "忘记密码", Body);
            if (rc.Code > 0)
            {
                // On success, Summary is overwritten with the address the mail went to, so the
                // caller can tell the user where to look. On failure, SendMail's own Summary is
                // kept.
                rc.Summary = Email;
            }
            return rc;
        }
        public ReturnCode SendPassMobile(string RegisterID)
        {
            ReturnCode rc = new ReturnCode();
            // Code starts at 1, and nothing after the checks below changes it. A request that
            // passes the checks therefore reports success whatever the insert into CRM_MessageSend
            // returns.
            rc.Code = 1;
            DataTable dt = Query(" And A.RegisterID='" + PublicFuction.CStrToSqlStr(RegisterID) + "' \n");//查询会员信息
            if (dt.Rows.Count != 1)
            {
                rc.Summary = "操作失败。原因：系统中不存在此用户名";
                rc.Code = -10;
                return rc;
            }
            string Password = PublicFuction.Decrypt(dt.Rows[0]["PassWord"].ToString());//获取密码
            dt.Columns.Add("DePassWord");
            dt.Rows[0]["DePassWord"] = Password;//获取解密之后的密码
            string Mobile = dt.Rows[0]["Mobile"].ToString();//获取手机号码
            // Rejects numbers whose trimmed length is 10 or less. An 11-digit number passes, and a
            // 10-digit one returns -10 with the number in the message.
            if (Mobile.Trim().Length <= 10)
            {
                rc.Summary = "操作失败。原因：手机号码有误："+Mobile;
                rc.Code = -10;
                return rc;
            }

            DataTable dt_change = new DataTable();
            // Counts every message queued to this number, not only password ones, where DATEDIFF
            // in hours is below 24. DATEDIFF counts hour boundaries crossed, so a message from
            // 10:59 already counts as 1 hour at 11:00.
            DataSource.Query("select count(*) from CRM_MessageSend where Destination='"+Mobile.Replace("'", "''")+"' and DATEDIFF(HH,SendTime,getdate())<24  ", null, dt_change);
            // Two or more recent messages refuse the request, which allows at most two sends to a
            // number within the window.
            if (dt_change.Rows.Count > 0 && int.Parse(dt_change.Rows[0][0].ToString()) >= 2)
            {
                rc.Summary = "操作失败。原因：手机短信找回密码，24小时内最多发送2次";
                rc.Code = -10;
                return rc;
            }
            string Body = "";
            // The SMS text comes only from the template for this menu ID, rendered against the row
            // that now carries DePassWord. No default text is built here.
            DataTable item = new ReportManagerLib.Report().findDefinitionByCondition(" Where 1=1 And MenuID='10100005' \n");//查询发送的模板
            if (item.Rows.Count > 0)//表示有模板，用模板替换信息
            {
                Body = new ReportManagerLib.Report().ReportView(item.Rows[0]["ID"].ToString(), dt);
            }
  
            //立即发送,每次找回时，都瞬间发送，不等待系统发送（每5分钟一次发送）
            string sql = "insert into CRM_MessageSend(MessageID,Destination,MessageContent,SendTime) select 0,'{0}','{1}',getdate() ";
            // Single quotes in the number and the body are doubled before they are formatted into
            // the quoted SQL literals.
            sql = string.Format(sql, Mobile.Replace("'", "''"), Body.Replace("'", "''"));//组织短信内容
            DataSource.Execute(sql, null);

            if (rc.Code > 0)
            {
                // On success, Summary carries the mobile number the message was queued for.
                rc.Summary = Mobile;
            }
            return rc;
        }
        /// <summary>
        /// 根据账号、法定代表人、或总经理发送忘记密码
        /// </summary>
        /// <param name="RegisterID">账号       /* 绑定字段 */</param>
        /// <param name="corporation">法定代表人 /* 绑定字段 */</param> 
        /// <param name="generalManager">总经理  /* 绑定字段 */</param>
        /// <returns>系统业务代码表-9010，输入的账号和管理人员姓名不匹配；-9011，账号和邮箱不匹配。</returns>
        public ReturnCode SendPassQuestion(string RegisterID, string corporation, string generalManager)
        {
            ParameterList pl = new ParameterList();
            // The first parameter gets no value and is read back by index 0 below, so it must stay
            // first in the list. Its lengths and the 20-character limit on generalManager are
            // fixed here.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 500);
            pl.addParameter("@RegisterID", SqlDbType.VarChar, 50, RegisterID);
            pl.addParameter("@corporation", SqlDbType.VarChar, 50, corporation);
            pl.addParameter("@generalManager", SqlDbType.VarChar, 20, generalManager);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Register_Member_RetakePwd", pl, dt);
            // On success, the procedure's first row carries the stored password, and Summary
            // returns it decrypted.
            if (rc.Code > 0)
                rc.Summary = PublicFuction.Decrypt(dt.Rows[0]["Password"].ToString());
            // Codes of -9010 and below take their message from the first parameter. Codes between
            // -9009 and 0 keep whatever Summary the procedure call produced.
            if (rc.Code <= -9010)
                rc.Summary = pl.getParameter(0).Value.ToString();
            return rc;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns>ReturnCode rc</returns>
        public ReturnCode Add(Hashtable ht)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // An account name that already exists stops the insert with -10. A missing
                // RegisterID key, or an empty one, skips this check.
                if (ht["RegisterID"] != null && ChkMember(ht["RegisterID"].ToString()) > 0)
                {
                    rc.Code = -10;
                    rc.Summary = "已经存在账号" + ht["RegisterID"].ToString();
                    return rc;
                }
                if (ht["PassWord"] != null)
                {
                    // The password is stored encrypted. PassWord later checks an old password by
                    // encrypting it and comparing the results.
                    ht["PassWord"] = PublicFuction.Encrypt(ht["PassWord"].ToString());
                }
                // For MemberType "2", which Query labels as personal, CardID defaults to the
                // account name when the caller did not supply one.
                if (ht["MemberType"] != null && ht["MemberType"].ToString().Equals("2"))
                {
                    if (ht["CardID"] == null && ht["RegisterID"] != null)
                    {
                        ht.Add("CardID", ht["RegisterID"].ToString());
                    }
                }
                // Builds an OR list from whichever of MemberName, MemberID, EntName and
                // WorkCompany are non-empty. For example, MemberName X and WorkCompany Y give
                // "A.MemberCompanyName='X' OR A.MemberCompanyName='Y'".
                string str = !(ht["MemberName"] == null || ht["MemberName"].ToString().Equals("")) ? " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["MemberName"].ToString()) + "' " : ""; 
                str += !(ht["MemberID"] == null || ht["MemberID"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyID='" + PublicFuction.CStrToSqlStr(ht["MemberID"].ToString()) + "' " : "";
                str += !(ht["EntName"] == null || ht["EntName"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["EntName"].ToString()) + "' " : "";
                str += !(ht["WorkCompany"] == null || ht["WorkCompany"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["WorkCompany"].ToString()) + "' " : "";
                if (!str.Equals(""))
                {
                    // IsMember is forced to 1 only when exactly one Register_MemberCompany row
                    // matches. With zero or several matches, the caller's IsMember value, if any,
                    // is left untouched.
                    if (QueryMemberCompany(" And (" + str + ") \n").Rows.Count == 1)
                    {
                        if (ht["IsMember"] != null)
                        {
                            ht["IsMember"] = 1;
                        }
                        else 
                        {
                            ht.Add("IsMember", 1);
                        }
                    }
                }

                StringBuilder sbField = new StringBuilder();
                StringBuilder sbValue = new StringBuilder();
                StringBuilder sb = new StringBuilder();
                sb.Append("Begin Transaction \nInsert Into Register_Member\n(");
                // Hashtable.Add throws when the key already exists. A caller that passes IP or MAC
                // therefore ends up in the catch block with -99.
                ht.Add("IP",HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString());
                ht.Add("MAC",GetMAC());
                // Field names and values are appended in the same pass, so the column list and the
                // value list stay aligned even though Hashtable order is arbitrary.
                IDictionaryEnumerator enumerator = ht.GetEnumerator();//转化成可枚举接口
                while (enumerator.MoveNext())
                {
                    // Each key becomes a bracketed column name. Spaces are removed and ']' is
                    // doubled so that the key cannot close the bracket.
                    sbField.Append("[" + PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                    // Every value is converted with ToString, so values must be non-null. Empty
                    // strings are stored as '' rather than NULL, unlike in Edit.
                    if (!enumerator.Value.ToString().Equals(""))
                    {
                        sbValue.Append("'" + PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                    }
                    else
                    {
                        sbValue.Append("'',");
                    }
                }
                if (!sbField.ToString().Equals(""))
                {
                    // Cuts the trailing comma off both lists. SCOPE_IDENTITY then returns the new
                    // row's ID as the query's result set.
                    sb.Append(sbField.ToString().Substring(0, sbField.ToString().Length - 1) + "\n)Values(\n" + sbValue.ToString().Substring(0, sbValue.ToString().Length - 1) + ")\nSelect SCOPE_IDENTITY() \n");
                }
                sb.Append("Commit Transaction");
                DataTable table = new DataTable();
                rc = DataSource.Query(sb.ToString(), null,table);
                // On success, Code becomes the new member ID, which is greater than 0. With no
                // result row, Code is -20; with any exception, it is -99 with the exception
                // message.
                if (table.Rows.Count > 0)
                {
                    rc.Code = PublicFuction.CNullToInt(table.Rows[0][0]);
                }
                else
                {
                    rc.Code = -20;
                }
            }
            catch (Exception ex)
            {
                rc.Code = -99;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <returns>ReturnCode rc</returns>
        public ReturnCode Edit(Hashtable ht, string ID)
        {
            // Uses the same company-match rule as Add. Here a match also copies IsMember into the
            // session, so the current user's member flag follows the edit.
            string str = !(ht["MemberName"] == null || ht["MemberName"].ToString().Equals("")) ? " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["MemberName"].ToString()) + "' " : "";
            str += !(ht["MemberID"] == null || ht["MemberID"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyID='" + PublicFuction.CStrToSqlStr(ht["MemberID"].ToString()) + "' " : "";
            str += !(ht["EntName"] == null || ht["EntName"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["EntName"].ToString()) + "' " : "";
            str += !(ht["WorkCompany"] == null || ht["WorkCompany"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["WorkCompany"].ToString()) + "' " : "";
            if (!str.Equals(""))
            {
                if (QueryMemberCompany(" And (" + str + ") \n").Rows.Count == 1)
                {
                        if (ht["IsMember"] != null)
                        {
                            ht["IsMember"] = 1;
                        }
                        else 
                        {
                            ht.Add("IsMember", 1);
                        }
                        HttpContext.Current.Session["IsMember"] = ht["IsMember"].ToString();
                }
            }

            StringBuilder sbField = new StringBuilder();
            string sql = "Begin Transaction \nUpdate Register_Member Set ";
            IDictionaryEnumerator enumerator= ht.GetEnumerator();//转化成可枚举接口
            while (enumerator.MoveNext())
            {
                // Unlike Add, keys are not passed through CStrToSqlStr and spaces are kept. Only
                // ']' is doubled.
                sbField.Append("\n [" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                // Blank or whitespace-only values write NULL, whereas Add writes ''.
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    sbField.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sbField.Append("Null,");
                }
            }
            if (!sbField.ToString().Equals(""))
            {
                // The trailing comma is removed and the update is limited to the row bound to @ID.
                sql += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + " \n Where ID=@ID \n";
            }
            sql += "Commit Transaction";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            ReturnCode rc = DataSource.Execute(sql, pl);
            // The operation log is written only after a successful update that included
            // MemberName, and only while a back-office UserID is in the session. PassWord's call,
            // for example, is not logged.
            if (rc.Code > 0 && ht["MemberName"] != null && HttpContext.Current.Session["UserID"] != null)
                new SystemOperationLog().add("修改会员注册信息:" + ht["MemberName"].ToString() + ",学习班编号:" + ID); //记录操作日志
            return rc;
        }

        /// <summary>
        /// Works like Edit except for the meal flags. IsLunch and IsDinner are never written as
        /// columns of their own but are folded into one MealsStr value.
        /// </summary>
        public ReturnCode Edit2(Hashtable ht, string ID)
        {
            string str = !(ht["MemberName"] == null || ht["MemberName"].ToString().Equals("")) ? " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["MemberName"].ToString()) + "' " : "";
            str += !(ht["MemberID"] == null || ht["MemberID"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyID='" + PublicFuction.CStrToSqlStr(ht["MemberID"].ToString()) + "' " : "";
            str += !(ht["EntName"] == null || ht["EntName"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["EntName"].ToString()) + "' " : "";
            str += !(ht["WorkCompany"] == null || ht["WorkCompany"].ToString().Equals("")) ? (str.Equals("") ? "" : " OR ") + " A.MemberCompanyName='" + PublicFuction.CStrToSqlStr(ht["WorkCompany"].ToString()) + "' " : "";
            if (!str.Equals(""))
            {
                if (QueryMemberCompany(" And (" + str + ") \n").Rows.Count == 1)
                {
                    if (ht["IsMember"] != null)
                    {
                        ht["IsMember"] = 1;
                    }
                    else
                    {
                        ht.Add("IsMember", 1);
                    }
                    HttpContext.Current.Session["IsMember"] = ht["IsMember"].ToString();
                }
            }

            StringBuilder sbField = new StringBuilder();
            string sql = "Begin Transaction \nUpdate Register_Member Set ";
            IDictionaryEnumerator enumerator = ht.GetEnumerator();//转化成可枚举接口
            while (enumerator.MoveNext())
            {
                if (enumerator.Key.ToString() == "IsLunch" || enumerator.Key.ToString() == "IsDinner")
                {
                    // Both flags trigger this branch, and the Contains check keeps MealsStr from
                    // being written twice. For example, IsLunch 1 and IsDinner 0 write MealsStr
                    // '10'.
                    if (!sbField.ToString().Contains("[MealsStr]")) sbField.Append("\n [MealsStr]='" + PublicFuction.CNullToInt(ht["IsLunch"]).ToString() + PublicFuction.CNullToInt(ht["IsDinner"]).ToString() + "',"); //暂时中餐只针对培训班
                }
                else
                {
                    sbField.Append("\n [" + enumerator.Key.ToString().Replace("]", "]]") + "]=");
                    if (!enumerator.Value.ToString().Trim().Equals(""))
                    {
                        sbField.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "',");
                    }
                    else
                    {
                        sbField.Append("Null,");
                    }
                }
                
            }
            if (!sbField.ToString().Equals(""))
            {
                sql += sbField.ToString().Substring(0, sbField.ToString().Length - 1) + " \n Where ID=@ID \n";
            }
            sql += "Commit Transaction";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            ReturnCode rc = DataSource.Execute(sql, pl);
            if (rc.Code > 0 && ht["MemberName"] != null && HttpContext.Current.Session["UserID"] != null)
                new SystemOperationLog().add("修改会员注册信息:" + ht["MemberName"].ToString() + ",学习班编号:" + ID); //记录操作日志
            return rc;
        }

        /// <summary>
        /// 添加或修改
        /// </summary>
        /// <returns>ReturnCode rc</returns>
        public ReturnCode AddOrEdit(Hashtable ht, int ID)
        {
            // The duplicate match requires every supplied field to be equal, because the clauses
            // are joined with "and". Mobile and MemberName always take part when present.
            string strWhere = "";
            if (PublicFuction.CNullToStr(ht["Mobile"]) != "")
                strWhere += " and Mobile='" + ht["Mobile"].ToString().Replace("'", "''") +"'";
            if (PublicFuction.CNullToStr(ht["MemberName"]) != "")
                strWhere += " and MemberName='" + ht["MemberName"].ToString().Replace("'", "''") + "'";
            // When GetRegType returns 4, CardID and FatherMemberID are left out of the match, so
            // only Mobile and MemberName decide whether a member already exists.
            if (this.GetRegType() != 4)
            {
                if (PublicFuction.CNullToStr(ht["CardID"]) != "")
                    strWhere += " and CardID='" + ht["CardID"].ToString().Replace("'", "''") + "'";
                if (PublicFuction.CNullToStr(ht["FatherMemberID"]) != "")
                    strWhere += " and FatherMemberID='" + ht["FatherMemberID"].ToString().Replace("'", "''") + "'";
            }

            StringBuilder sbField = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();//转化成可枚举接口
            string sql = "";
            // A positive ID means a direct update of that row. The ID key itself is never written
            // as a column, and values are written as quoted strings, so empty values become ''
            // rather than NULL.
            if (ID > 0)
            {
                sql = "Begin Transaction \nUpdate Register_Member Set ";
                while (enumerator.MoveNext())
                {
                    if (enumerator.Key.ToString() != "ID")
                        sql += " [" + enumerator.Key.ToString().Replace("]", "]]") + "]='" + enumerator.Value.ToString().Replace("'", "''") + "',";
                }
                sql = sql.TrimEnd(',') + " Where ID=" + ID + " \n";
                sql += "Commit Transaction";
                // Assigned only after the enumeration finishes. Changing the Hashtable while the
                // enumerator is still being used would invalidate it.
                ht["ID"] = ID;
            }
            else
            {
                // Without an ID, the method looks for an existing member that matches the strWhere
                // fields. The first match is updated; otherwise a new row is inserted.
                string cSql = "select ID from Register_Member where 1=1 " +  strWhere ;
                DataTable cTable = new DataTable();
                DataSource.Query(cSql, null, cTable);
                if (cTable != null && cTable.Rows.Count > 0)
                {
                    sql = "Begin Transaction \nUpdate Register_Member Set ";
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Key.ToString() != "ID")
                            sql += " [" + enumerator.Key.ToString().Replace("]", "]]") + "]='" + enumerator.Value.ToString().Replace("'", "''") + "',";
                    }
                    sql = sql.TrimEnd(',') + " Where ID=" + PublicFuction.CNullToInt(cTable.Rows[0]["ID"]) + " \n";
                    sql += "Commit Transaction";
                    ht["ID"] = PublicFuction.CNullToInt(cTable.Rows[0]["ID"]);
                }
                else
                {
                    string fieldStr = "", valStr = "";
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Key.ToString() != "ID")
                        {
                            fieldStr += " [" + enumerator.Key.ToString().Replace("]", "]]") + "],";
                            valStr += "'" + enumerator.Value.ToString().Replace("'", "''") + "',";
                        }
                    }
                    // The insert uses INSERT ... SELECT, followed by SCOPE_IDENTITY, so only this
                    // branch produces a result row.
                    sql = "Begin Transaction \n insert into Register_Member(" + fieldStr.TrimEnd(',') + ")  \n select " + valStr.TrimEnd(',') + " Select SCOPE_IDENTITY() \n Commit Transaction";
                }
            }
            DataTable table = new DataTable();
            ReturnCode rc = DataSource.Query(sql.ToString(), null, table);
            // After an insert, ht["ID"] receives the new identity. Updates produce no result set,
            // so ht["ID"] keeps the ID assigned in that branch. Callers read the member ID back
            // from ht.
            if (table != null && table.Rows.Count > 0)
                ht["ID"] = PublicFuction.CNullToInt(table.Rows[0][0]);  

            return rc;
        }

        
        /// <summary>
        /// 密码修改
        /// </summary>
        /// <param name="oldpassword">旧密码</param>
        /// <param name="password">新密码</param>
        /// <returns></returns>
        public ReturnCode PassWord(string oldpassword, string password)
        {
            ReturnCode rc = new ReturnCode();
            // Loads the logged-in member through Query, using the session's WEBUserID converted to
            // a number.
            DataTable dt = Query(" And A.ID=" + PublicFuction.CNullToInt64(HttpContext.Current.Session["WEBUserID"]));
            if (dt.Rows.Count <= 0)
            {
                rc.Code = -10;
                rc.Summary = "用户已超时,请重新登录!";
                return rc;
            }
            // Encrypt must give the same output for the same input, because the old password is
            // checked by encrypting it and comparing text with the stored value. A mismatch
            // returns -20.
            if (!dt.Rows[0]["PassWord"].ToString().Equals(PublicFuction.Encrypt(oldpassword)))
            {
                rc.Code = -20;
                rc.Summary = "旧密码不正确!";
                return rc;
            }
            Hashtable ht = new Hashtable();
            ht.Add("PassWord", PublicFuction.Encrypt(password));//新密码加密
            // Edit does not encrypt, so the new password is encrypted here first. The update goes
            // to the session member's row.
            return Edit(ht, HttpContext.Current.Session["WEBUserID"].ToString());
        }
        #region 注册信息
        /// <summary>
        /// 获取注册信息
        /// </summary>
        /// <returns>DataTable Table</returns>
        public DataTable GetRegisterMember(string Content,string EntAddress,string BeginRegisterDate, string EndRegisterDate, string TrainingClassIDs, string Status, string memberTypes, string isHotels,string orderby,string ViewDept)
        {
            string Condition = string.Empty;
            // Every string argument except orderby is used with Trim or compared directly, so
            // callers must pass empty strings rather than null. The conditions use the aliases
            // map, e, b, d, a2 and a of the stored procedure's query.
            if (!string.IsNullOrEmpty(ViewDept.Trim()))
                Condition += "  and map.ViewDept = " + PublicFuction.CNullToInt64(ViewDept) + " \n";
            if (!string.IsNullOrEmpty(Content.Trim()))
                Condition += "  and e.Content like '%" + Content.Trim().Replace("'", "''") + "%' \n";
            if (!string.IsNullOrEmpty(EntAddress.Trim()))
                Condition += "  and b.EntAddress like '%" + EntAddress.Trim().Replace("'", "''") + "%' \n";
            if (BeginRegisterDate != "")
                Condition += " and e.RegisterDate >='" + BeginRegisterDate.Replace("'", "''") + "' \n";
            if (EndRegisterDate != "")
                Condition += " and e.RegisterDate <='" + EndRegisterDate.ToString().Replace("'", "''") + " 23:59:59' \n";
            if (TrainingClassIDs != "")
                Condition += " and d.ID in (" + IdList(TrainingClassIDs) + " ) \n";
            if (Status != "")
                Condition += " and e.Status in (" + IdList(Status) + ")\n";
            if (memberTypes != "")
            {
                // A missing a2.memberType counts as 1. Value "1" therefore selects members with a
                // type above 1, and "2" selects type 1 or none. Any other value adds no filter.
                if (memberTypes == "1")
                {

                    Condition += "and  isnull( a2.memberType ,1) >1\n";
                }
                else if (memberTypes == "2")
                {
                    Condition += "and  isnull( a2.memberType ,1) =1\n";
                }
            }
            if (isHotels != "")
                Condition += " and a.IsHotel in(" + IdList(isHotels) + ") \n";
             
            string orderByStr=string.Empty;
            if (!string.IsNullOrEmpty(orderby))
            {
                orderByStr += " Order by " + orderby;
            }
            else
            {
                orderByStr += " Order by e.RegisterID";
            }
            ParameterList pl = new ParameterList();
            // The assembled condition and the ORDER BY clause are handed to the procedure as text,
            // limited to 2000 and 800 characters by their declared lengths.
            pl.addParameter("@Condition", SqlDbType.NVarChar, 2000, Condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 800, orderByStr);
            DataTable Table = new DataTable();
            DataSource.RunProc("Register_MemberRegister_QueryForReport", pl, Table);
            return Table;
        }

        /// <summary>
        /// 根据条件，查询会员联系人手机
        /// </summary>
        /// <param name="QueryCondition"></param>
        /// <returns></returns>
        public DataTable GetMemberMobile(string QueryCondition)
        {
            // Returns each distinct mobile of members who have training-class student rows. The
            // caller's condition may use aliases a through e as joined here.
            string sql = "Select distinct b.Mobile Mobile \n" +
                " From Register_TrainingClassStudent a \n" +
                " left join Register_Member b on a.MemberID = b.ID \n" +
                " left join Register_MemberRegisterTrainingClass c on a.MemberRegisterTrainingClassID = c.ID \n" +
                " left join Register_TrainingClass d on c.TrainingClassID = d.ID \n" +
                " left join Register_MemberRegister e on c.MemberRegisterID = e.ID \n" +
                " where 1=1 \n";
            // A null condition compares unequal to "" but concatenates as nothing, so it behaves
            // like an empty one.
            if (QueryCondition != "")
                sql += QueryCondition ;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 通用，根据条件，查询会员中的手机号（短信通知）
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable QueryMobile(string Conditon)
        {
            // Returns distinct mobiles straight from Register_Member under alias b. A null
            // condition returns every member's number.
            string sql = "Select distinct b.Mobile Mobile \r\n" +
                " From Register_Member b \n" +
                " Where 1=1 \n";
            if (Conditon != null)
                sql += Conditon;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }
       #endregion

        #region 统计
        /// <summary>
        /// 年龄统计
        /// </summary>
        /// <returns>DataTable item</returns>
        public DataTable StatAge(string Condition)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" declare @amountAll int" );
            // The condition is inserted twice, for the total and for the grouped rows, under alias
            // z both times. The rates therefore refer to the same filtered set.
            sql.AppendLine(" select @amountAll=Count(*) from Register_Member z where 1=1" + Condition);
            // Rate is the bucket's share of the total as a percentage with two decimals. For
            // example, 30 of 120 members gives 25.00. When nothing matches, there are no groups,
            // so the division never runs.
            sql.AppendLine(" select count(*) as amount,b.Age,cast(100.00* Count(*)/@amountAll as decimal(5,2))  as rate,@amountAll as AmountAll from");
            sql.AppendLine("( ");
            sql.AppendLine("     select case	when yearsOld< 0 or yearsOld is null or yearsOld > 100 then '未知' ");
            sql.AppendLine("                 when yearsOld<=15 then '0-15'   when yearsOld<=20 then '16-20' when yearsOld<=25 then '21-25'");
            sql.AppendLine("                 when yearsOld<=30 then '26-30'  when yearsOld<=35 then '31-35' when yearsOld<=40 then '36-40'");
            sql.AppendLine("                 when yearsOld<=45 then '41-45'  when yearsOld<=50 then '46-50' when yearsOld<=55 then '51-55'");
            sql.AppendLine("                 when yearsOld<=60 then '55-60'  when yearsOld<=65 then '61-65' when yearsOld<=70 then '66-70'");
            sql.AppendLine("                 when yearsold >70 and yearsold<=100 then '71-100'");
            sql.AppendLine("             end as Age,* ");
            // DATEDIFF(year) counts calendar-year boundaries, so a member born in December counts
            // a year older from January onward. Ages below 0, above 100 or missing fall into the
            // unknown bucket.
            sql.AppendLine("     from ( select  datediff(year,BirthDay,getdate()) as yearsOld,* from register_member z where 1=1 " + Condition + " ) a");
            sql.AppendLine(")b");
            // Rows are ordered by the bucket label text, not numerically.
            sql.AppendLine("group by b.Age order by b.Age ");
            DataTable item = new DataTable();
            DataSource.Query(sql.ToString(), null, item);
            return item;
        }
        /// <summary>
        /// 性别统计
        /// </summary>
        /// <returns>DataTable item</returns>
        public DataTable StatSex(string Condition)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" declare @amountAll int");
            // Uses the same total-then-share pattern as StatAge, with the condition under alias z
            // in both statements.
            sql.AppendLine(" select @amountAll=Count(*) from Register_Member z  where 1=1 " + Condition);
            sql.AppendLine(" select a.SexName as sex,count(*) as amount,cast(count(*)*100.00/@amountAll as decimal(5,2)) as rate");
            // Null and empty sex values are grouped together under one unknown label.
            sql.AppendLine(" from (	select case when sex is null or sex ='' then '未知' else sex end as sexName ,* from Register_Member z where 1=1 " + Condition + " )a");
            sql.AppendLine(" group by a.SexName order by a.SexName ");
            sql.AppendLine("");
            sql.AppendLine("");
            DataTable item = new DataTable();
            DataSource.Query(sql.ToString(), null, item);
            return item;
        }
        /// <summary>
        /// 职称统计
        /// </summary>
        /// <returns>DataTable item</returns>
        public DataTable StatJobTitle(string Condition)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("declare @amountAll int");
            // The total counts the filtered members. Each job title's count is then divided by it,
            // so the rates of all rows together cover the filtered set.
            sql.AppendLine("select @amountAll=Count(*) from Register_Member z  where 1=1 " + Condition);
            sql.AppendLine("select a.jobTitle,a.amount, cast(a.amount*100.00/@amountAll as decimal(5,2)) as rate,");
            // JobTitle 0 is labelled as other. Titles with no matching parameter row get a null
            // name but still appear with their count.
            sql.AppendLine("       case a.JobTitle when  0 then '其他' else c.ParamValueName end as JobTitleName");
            sql.AppendLine("from ");
            sql.AppendLine(" ( ");
            sql.AppendLine("     select jobTitle,count(*) as amount");
            sql.AppendLine("     from  ( select * from Register_Member z where 1=1 " + Condition + " ) as b	");
            sql.AppendLine("     group by  jobTitle");
            sql.AppendLine(" ) as a ");
            sql.AppendLine("Left Join System_ParamValue c on a.JobTitle = c.ParamValueID and c.ParamTypeID = '10400501'");
            // Rows whose parameter orderid is numeric come first and are then sorted by orderid.
            // Titles without a parameter row sort with the non-numeric ones.
            sql.AppendLine("order by isnumeric(c.orderid) desc,c.orderid ");
            DataTable item = new DataTable();
            DataSource.Query(sql.ToString(), null, item);
            return item;
        }
        /// <summary>
        /// 学历统计
        /// </summary>
        /// <returns>DataTable item</returns>
        public DataTable StatEducation(string Condition)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" declare @amountAll int");
            // Uses the same total-then-share pattern as StatJobTitle, but with education
            // parameters and no special label for value 0.
            sql.AppendLine(" select @amountAll=Count(*) from Register_Member z  where 1=1 " + Condition);
            sql.AppendLine(" ");
            sql.AppendLine(" select a.Education, a.amount, cast(a.amount*100.00/@amountAll as decimal(5,2)) as rate,c.ParamValueName as EducationName");
            sql.AppendLine(" from ");
            sql.AppendLine("   (  ");
            sql.AppendLine("         select Education,count(*) as amount");
            sql.AppendLine("         from (	select * from Register_Member z  where 1=1 " + Condition + " ) b	");
            sql.AppendLine("         group by  Education");
            sql.AppendLine("   ) as a ");
            sql.AppendLine(" Left Join System_ParamValue c on a.Education = c.ParamValueID and c.ParamTypeID = '5'");
            sql.AppendLine(" order by   isnumeric(c.orderid) desc,c.orderid ");
            sql.AppendLine("");
            DataTable item = new DataTable();
            DataSource.Query(sql.ToString(), null, item);
            return item;
        }
        #endregion
        /// <summary>
        /// 查询会员
        /// </summary>
        /// <returns>DataTable table</returns>
        public DataTable GetMemberInfo(string Condition)
        {
            // No alias is given to Register_Member, so the condition must use bare column names.
            string sql = "select * from Register_Member where 1=1 " + Condition;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table;
        }

        public ReturnCode UpPhoneMember(ParameterList pl)
        {
            // The caller builds the whole parameter list. This method only runs the procedure and
            // passes its ReturnCode through.
            ReturnCode rc = DataSource.RunProc("Register_Member_ByPhoneUp", pl);
            return rc;
        }

        /// <summary>
        /// 获取注册类型 0表示企业在这个系统代表企业类型：一级注册建筑师  1表示企业在这个系统代表企业类 型：注册建造师  2表示企业在这个系统代表企业类型：二级注册建筑师 3表示企业在这个系统代表企业类型：注册公用设备工程师4表示企业在这个系统代表企业类型：注册电气工程师（供配电）  5表示企业在这个系统代表企业类型：BIM认证工程师  9表示原来的框架 默认为0
        /// </summary>
        /// <returns></returns>
        public int GetRegType()
        {
            // Reads the rows of one parameter type. A row with ParamValueID 9 forces 0. Otherwise,
            // the ParamValue of the ParamValueID 0 row, converted to int, is returned. With
            // neither row, the result is 0. AddOrEdit relies on the value 4.
            SystemParamValue spv = new SystemParamValue();
            DataTable  dt = spv.queryParam(10403015);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                DataRow[] Rows = dt.Select(" ParamValueID=9");
                if (Rows.Length > 0)
                    return 0;
                else
                {
                    Rows = dt.Select(" ParamValueID=0");
                    if (Rows.Length > 0)
                        return PublicFuction.CNullToInt(Rows[0]["ParamValue"]);
                }
            }
            return 0;
        }

        /// <summary>逗号分隔的编号逐个转成数字（空为 0）</summary>
        private static string IdList(string ids)
        {
            // Null becomes "", which splits into one empty item, so the result is "0". For
            // example, "3,,7" gives "3,0,7". Each item is rebuilt from an Int64, so the list holds
            // only numbers and commas.
            return string.Join(",", Array.ConvertAll((ids ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
        }
    }
}
