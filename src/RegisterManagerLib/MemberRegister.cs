/*
 * Reads, changes and prints training-class registration forms against SQL Server tables through
 * the DataSource helper. Read methods build SELECT text and append a caller-supplied condition
 * fragment after "Where 1=1". Writes either run stored procedures with a ParameterList or execute
 * inline SQL batches. The signed-in member comes from the ASP.NET session key "WEBUserID", and
 * Import uses "UserID" instead, so any method that reads the session needs a live HttpContext with
 * session state. Print methods fetch a register's data sets through procedures, look up report
 * definitions by name with Report, and join the HTML that each ReportView call returns.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Web;
using ReportManagerLib;

namespace RegisterManagerLib
{
    /// <summary>
    /// Has no fields. Every method works only from its arguments, the current session and the
    /// database, so an instance can be created per call, as PrintPersonalDataFormat does when it
    /// calls QueryTrainingClass.
    /// </summary>
    public class MemberRegister
    {

        public MemberRegister()
        {

        }

        /// <summary>
        /// A missing "IsLocal" session value counts as local, so the result is false only when the
        /// key is set to text other than "1". Neither HttpContext.Current nor Session is checked
        /// first, so both must be present.
        /// </summary>
        public static bool IsLocal
        {
            get
            {
                return HttpContext.Current.Session["IsLocal"] == null || HttpContext.Current.Session["IsLocal"].ToString().Equals("1");
            }
        }

        /// <summary>
        /// 是否要付款
        /// </summary>
        /// <returns>true：要付款 false：不要付款</returns>
        public bool IsPay()
        {
            // Finds registers with Status 3 that the session member either owns or appears on as a
            // student of one of its class rows; the UNION merges those two ID sets. With no
            // "WEBUserID" in the session, 0 is spliced in, so only rows whose MemberID is 0 can
            // match.
            string sql = @" select ID from  Register_MemberRegister  
Where Status IN(3) And ID IN( 
Select MemberRegisterID From Register_MemberRegisterTrainingClass
Where ID IN(
	select MemberRegisterTrainingClassID from Register_TrainingClassStudent 
		Where MemberID=" + (HttpContext.Current.Session["WEBUserID"] != null ? HttpContext.Current.Session["WEBUserID"].ToString() : "0") + @"
) 
union 
 Select ID From Register_MemberRegister Where MemberID=" + (HttpContext.Current.Session["WEBUserID"] != null ? HttpContext.Current.Session["WEBUserID"].ToString() : "0") + @"
)  
";

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);


            // One or more matching rows gives true; the actual count plays no further part.
            if (table.Rows.Count > 0)
            {
                return true; ;
            }
            return false;

        }
        ///<summary>
        ///报名信息查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>查询结果</returns>
        public DataTable Query(string Conditon)
        {
            // Joins each register to its member, class rows, classes, agency and several
            // System_ParamValue rows, one join per ParamTypeID, so that codes come back with
            // display names. DISTINCT over the class join yields one row per register and class
            // pair. A ReceiveBookWay name of 6 or more characters is wrapped in label markup with
            // the full name as the title. SUBSTRING starting at 0 keeps only its first 4
            // characters, so a 7-character name shows as 4 characters plus "...".
            string sql = @"Select distinct f.id TID, case a.BillType  when 0 then'增值税普通发票' when 1 then '增值税专用发票' end BillTypeName, case a.CertificateSendType when 0 then'自取' when 1 then'快递'else CertificateSendType end CertificateSendTypeName,
                       case a.InvoiceSendType when 0 then'自取' when 1 then'快递'else InvoiceSendType end InvoiceSendTypeName,
                   A.* ,f.*,g.ID as MemberRegisterTrainingClassID,Case When a.PayMode = 1 then '现金' When a.PayMode = 2 then '支票' When a.PayMode = 3 then '汇款' When a.PayMode = 4 then '银行转账'  end PayModeName, 
Case When a.BuyBook = 1 then '是' When a.BuyBook = 2 then '否'  end BuyBookName, 
case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,convert(varchar(10),b.CertificateDate,102) CertificateDate ,b.*,
b2.ParamValueName CertificateName,c.ParamValueName StatusName ,  
Case when len(d.ParamValueName)<6 then d.ParamValueName else '<label title=""'+ d.ParamValueName + '"" >'+ SUBSTRING(d.ParamValueName, 0, 5)+'...</lable>' end as  ReceiveBookWayName , 
e.ParamValueName ReceiveReceiptWayName ,H.AgencyName 
  from Register_MemberRegister a 
 left join Register_Member b on a.MemberID = b.ID 
 left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = '10601503' 
 Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'
 Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
 Left Join System_ParamValue d on a.ReceiveBookWay = d.ParamValueID and d.ParamTypeID = '10601501'
 Left Join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = '10601502'
 left join Register_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID 
 Left Join Register_TrainingClass f on g.TrainingClassID=f.ID  
 left join Register_Agency H on a.agencyId=H.id  Where 1=1 
";

            // The condition is appended verbatim after "Where 1=1". It must therefore begin with "
            // And" and may use the aliases a, b, f, g and H. Null adds no filter.
            if (Conditon != null)
            {
                sql = sql + Conditon;
            }
            // ORDER BY is appended after the condition, so the condition must not bring its own
            // ordering.
            sql = sql + @" Order By A.ID Desc 
";

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            return table;
        }



        /// <summary>
        /// Filtering and paging happen in the procedure. It must return two result sets: the page
        /// rows in table 0 and a single-cell total in table 1, or the Tables[1] access throws. The
        /// returned ReturnCode is not inspected.
        /// </summary>
        public DataTable GetByQuery(int pageIndex, int pageSize, string condition, string orderBy, out int count)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderBy);
            DataSet ds = new DataSet();

            ReturnCode returncode = DataSource.RunProc("Register_MemberRegister_GetByQuery", list, ds);

            // The total row count is read from the first cell of the second result set.
            count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Same contract as GetByQuery, run against the procedure for register class rows: page
        /// rows in table 0 and the total in table 1.
        /// </summary>
        public DataTable GetByQuery_TrainingClass(int pageIndex, int pageSize, string condition, string orderBy, out int count)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderBy);
            DataSet ds = new DataSet();
            ReturnCode returncode = DataSource.RunProc("Register_MemberRegisterTrainingClass_GetByQuery", list, ds);

            count = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }


        /// <summary>
        ///报名详细信息查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>查询结果</returns>
        public DataTable QueryMoreDetail(string Conditon)
        {
            // Returns register fee and status columns plus every member column. QualificationLevel
            // 1, 2 and 3 are mapped to level text, and a JobTitle or Major code of 0 is replaced
            // by the member's free-text "other" value. Condition rules are the same as in Query.
            string sql = @"Select a.ID,a.RegisterID,a.Content, a.RegisterDate,a.Status,a.ShouldBalance,a.HotelFee,a.LunchFee,a.RegisterFee,A.PayMode,a.ActuralBalance,a.Remark,a.QRCodeImageName, b.*,case b.QualificationLevel when 1 then '一级' when 2 then '二级' when 3 then '三级' end QualificationLevelName,c.ParamValueName StatusName ,l.ParamValueName EducationName ,case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,case b.Major when  0 then b.otherMajor else n.ParamValueName end as MajorName 
  from Register_MemberRegister a 
 left join Register_Member b on a.MemberID = b.ID 
 Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
 Left Join System_ParamValue l on b.Education = l.ParamValueID and l.ParamTypeID = '5'
 Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'
 Left Join System_ParamValue n on b.Major = n.ParamValueID and n.ParamTypeID = '10400562'
 Where 1=1 
";

            if (Conditon != null)
            {
                sql = sql + Conditon;
            }
            sql = sql + @" Order By A.ID Desc 
";

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            return table;
        }

        /// <summary>
        /// Numbers the filtered registers newest first with ROW_NUMBER inside a derived table, then
        /// keeps RowIDs between the two bounds inclusive. For example, BeginRowID 11 and EndRowID
        /// 20 return the second page of ten. Because the condition sits inside the derived table,
        /// filtering happens before numbering.
        /// </summary>
        public DataTable Query(string Conditon, int BeginRowID, int EndRowID)
        {
            string sql = @"Select * From (Select Row_Number() OVER(ORDER BY A.ID DESC) As RowID,a.ID,a.MemberID,b.MemberName,a.RegisterID,a.Content, a.RegisterDate,a.Status,c.ParamValueName StatusName,a.ShouldBalance,a.ActuralBalance,a.Remark 
 From Register_MemberRegister a 
 Left join Register_Member b on a.MemberID = b.ID 
 Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
 Where 1=1 
";

            if (Conditon != null)
            {
                sql = sql + Conditon;
            }
            // The derived table is closed right after the condition, so the condition must not
            // leave a bracket open.
            sql = sql + @" ) A Where A.RowID Between " + BeginRowID + " And " + EndRowID;

            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            return table;
        }
        /// <summary>
        ///报名情况查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>查询结果</returns>
        public DataTable QueryTrainingClass(string Conditon) 
        {
            // Returns each register class row with its class and labels class Status 0 as normal
            // and any other value as stopped. It also builds a comma-separated list of student
            // names per class row. FOR XML AUTO emits each name as <c value="name"/>. Replacing
            // the opening part with a comma and the closing part with nothing gives ",A,B", and
            // STUFF removes the first character to leave "A,B". Class rows without students get a
            // NULL name list.
            string sql = @"Select a.*,b.* ,Case When b.Status=0 Then '正常' Else '停止' End As StatusName, 
 c.MemberName  from Register_MemberRegisterTrainingClass a 
 left join Register_TrainingClass b on a.TrainingClassID = b.ID 
 left join ( SELECT * 
 FROM( 
 SELECT DISTINCT  
 MemberRegistertrainingclassid 
 FROM Register_TrainingClassStudent 
 )A 
 OUTER APPLY( 
 SELECT  
 MemberName= STUFF(REPLACE(REPLACE( 
 ( 
 SELECT MemberName value FROM Register_TrainingClassStudent N 
 left join Register_Member c on  N.MemberID = c.ID 
 WHERE MemberRegistertrainingclassid = A.MemberRegistertrainingclassid 
 FOR XML AUTO 
 ), '<c value=""', ','), '""/>', ''), 1, 1, '') 
 )N 
 ) c  on a.ID = c.MemberRegistertrainingclassid 
 Where 1=1 
";


            // Same raw condition rule as Query. No ORDER BY is added here, so the row order is
            // left to the server.
            if (Conditon != null)
            {
                sql = sql + Conditon;
            }


            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);

            return table;
        }
        /// <summary>
        /// 会员报名
        /// </summary>
        public ReturnCode Register(string TrainingClassID, string StudentID, string MemberRegisterID)
        {
            // Registers the session member for a class through Register_TrainingClassRegister.
            // When MemberRegisterID converts to 0, a new RegisterID is built from the code rule
            // "10601501"; otherwise @RegisterID is left out and the existing number stays. Any
            // exception, including a missing session value, is returned as Code -999 with the
            // message as Summary.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                // The fetched code rule must split on '&' into at least three parts, or s[2]
                // throws and the call ends as -999. The rule is fetched even when an existing
                // register makes it unnecessary.
                string [] s= PublicFuction.GetRoleCode("10601501").Split('&');
                
                ParameterList list = new ParameterList();
                list.addParameter("@MemberID", SqlDbType.BigInt,  0, HttpContext.Current.Session["WEBUserID"].ToString());
                list.addParameter("@StudentID", SqlDbType.VarChar,  0, StudentID);
                list.addParameter("@MemberRegisterID", SqlDbType.VarChar, 0, MemberRegisterID);

                if (PublicFuction.CNullToInt(MemberRegisterID) == 0)
                {
                    // ConfirmRoleCode receives the rule's three parts, and every '&' is stripped
                    // from its result before it is used as the register number.
                    list.addParameter("@RegisterID", SqlDbType.VarChar, 0, PublicFuction.ConfirmRoleCode("10601501",s[0],s[1],s[2]).Replace("&",""));
                }
                list.addParameter("@TrainingClassID", SqlDbType.VarChar, 0, TrainingClassID);
                returnCode = DataSource.RunProc("Register_TrainingClassRegister", list);
                list.clareParameters();
            }
            catch (Exception ex)
            {
                returnCode.Code = -999;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// 判断一个报名单是否该会员
        /// </summary>
        public bool IsMyTrainingClass(long memberRegisterID)
        {
            // A "WEBUserID" that is not a whole number gives false. A missing session value throws
            // instead, because ToString runs before TryParse.
            long memberID = 0;
            if (long.TryParse(HttpContext.Current.Session["WEBUserID"].ToString(), out memberID))
            {
                return IsMyTrainingClass(memberRegisterID, memberID);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断一个报名单是否该会员
        /// </summary>
        public bool IsMyTrainingClass(long memberRegisterID, long userID)
        {
            // Counts registers with this ID owned by the user, and any non-zero count gives true.
            // Both values are longs, so only digits and a sign reach the SQL text.
            string sql = @"select count(*) from Register_MemberRegister a where a.ID =" + memberRegisterID + " and a.MemberID=" + userID;
            DataTable table = new DataTable();
            DataSource.Query(sql, null, table);
            return table.Rows[0][0].ToString() != "0";
        }

        /// <summary>
        /// 报名
        /// </summary>
        /// <returns>返回错误信息</returns>
        public ReturnCode Register(Hashtable ht, out DataTable dt)
        {
            // Sends every hashtable entry to the registration procedure as a VarChar parameter,
            // with the name taken from the key after CStrToSqlStr and space removal. Keys must
            // therefore match the procedure's parameter names. Hashtable enumeration order is
            // unspecified. A null key or value throws at ToString, and the call then returns -999
            // with dt still empty.
            ReturnCode returnCode = new ReturnCode();
            dt = new DataTable();
            try
            {
                ParameterList list = new ParameterList();

                IDictionaryEnumerator enu = ht.GetEnumerator();
                while (enu.MoveNext())
                {

                    list.addParameter(PublicFuction.CStrToSqlStr(enu.Key.ToString()).Replace(" ", ""), SqlDbType.VarChar, 0, enu.Value.ToString());
                }
                // The procedure's result rows are loaded into dt, which the caller reads through
                // the out parameter.
                returnCode = DataSource.RunProc("Register_TrainingClassRegister", list, dt);
                list.clareParameters();
            }
            catch (Exception ex)
            {
                returnCode.Code = -999;
                returnCode.Summary = ex.Message;

            }
            return returnCode;

        }








        /// <summary>
        /// 删除报名单
        /// </summary>
        public ReturnCode Del(long MemberRegisterID)
        {
            // Deletes one register of the session member in child-to-parent order: first the
            // students of its class rows, then the class rows, then the register. Each step
            // filters on both the register ID and the session MemberID, so a register owned by
            // someone else matches nothing and nothing is deleted. Reversing the order would empty
            // the subqueries that the later steps use to find the child rows.
            ReturnCode returnCode = new ReturnCode();
            try
            {

                // The register ID and the session member ID are spliced into the batch as text. A
                // missing session value throws before the batch is built and is reported as -999.
                string sql = @" Declare @MemberRegisterID bigint ,@MemberID bigint
 Select @MemberRegisterID=" + MemberRegisterID + ",@MemberID=" + HttpContext.Current.Session["WEBUserID"].ToString() + @" 
 Delete Register_TrainingClassStudent Where MemberRegisterTrainingClassID IN( 
 Select ID From  Register_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
      )
 )
 Delete Register_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
 )
 Delete Register_MemberRegister Where ID IN( 
      Select ID From Register_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
 )
";
                returnCode = DataSource.Execute(sql, null);
            }
            catch (Exception ex)
            {
                returnCode.Code = -999;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        } 
        /// <summary>
        /// 删除报名单
        /// </summary>
        public ReturnCode Delete(long memberRegisterID)
        {
            // Passes only the register ID to Register_MemberRegister_Delete. Unlike Del, no
            // session member is involved and exceptions are not caught here.
            ParameterList list = new ParameterList();

            list.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, memberRegisterID);
            ReturnCode returnCode = DataSource.RunProc("Register_MemberRegister_Delete", list);

            return returnCode;
        }
        /// <summary>
        /// 删除报名单
        /// </summary>
        public ReturnCode DeleteRegisterTrainingClass(string MemberRegisterTrainingClassID)
        {
            // Removes one class row and its students, then resets the parent register's
            // ShouldBalance to the sum of the class rows that remain. For example, if rows of 300
            // and 500 remain, the new value is 800. The parent ID is captured first because the
            // row that holds it is deleted next. Removing the last class row makes SUM run over no
            // rows, which sets ShouldBalance to NULL.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                string sql = @" Declare @MemberRegisterID bigint 
 select @MemberRegisterID= MemberRegisterID from Register_MemberRegisterTrainingClass where  ID =@MemberRegisterTrainingClassID
delete from  Register_TrainingClassStudent where MemberRegisterTrainingClassID =@MemberRegisterTrainingClassID
delete from Register_MemberRegisterTrainingClass where ID =@MemberRegisterTrainingClassID
update Register_MemberRegister set ShouldBalance = (select sum(ShouldBalance) from Register_MemberRegisterTrainingClass where  MemberRegisterID =@MemberRegisterID) where ID =@MemberRegisterID";
                ParameterList list = new ParameterList();
                list.addParameter("@MemberRegisterTrainingClassID", SqlDbType.BigInt, 8, MemberRegisterTrainingClassID);
                returnCode = DataSource.Execute(sql, list);
            }
            catch (Exception ex)
            {
                returnCode.Code = -999;
                returnCode.Summary = ex.Message;
            }
            return returnCode;
        }

        /// <summary>
        ///报名单审核
        /// </summary>
        public ReturnCode AuditMemberRegister(string id, string status, string remark, string remarkForAdmin, string registerID, string buyBook,
            string receiveBookWay, string isHotel, string inDate, string outDate, int isMeal, int payMode, string receiveReceiptWay, long agencyID ,int studentType,string billHead,string RegisterTrainingClassIDAndShouldBalance,string CerMailAddr,string ContactName,string ContactMobile)
        {
            // Converts the packed per-class fee string into SQL update text and passes it,
            // together with every audit field, to Register_MemberRegister_Audit as
            // @ShouldBalanceSql. @ErrMsg is added first and so sits at index 0, which is where its
            // text is read back after the call.
            string ShouldBalanceSql = GetRetTrainClassUpdate(RegisterTrainingClassIDAndShouldBalance);
            
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            list.addParameter("@ID", SqlDbType.BigInt, 8, id);
            list.addParameter("@Status", SqlDbType.Int, 4, status);
            list.addParameter("@Remark", SqlDbType.NVarChar, 800, remark);
            list.addParameter("@RemarkForAdmin", SqlDbType.NVarChar, 800, remarkForAdmin);
            list.addParameter("@RegisterID", SqlDbType.NVarChar, 50, registerID);
            list.addParameter("@BuyBook", SqlDbType.Int, 4, buyBook);
            list.addParameter("@ReceiveBookWay", SqlDbType.Int, 4, receiveBookWay);
            list.addParameter("@IsHotel", SqlDbType.TinyInt, 1, isHotel);
            // An empty in or out date is sent as 1900-01-01 rather than null, so the DateTime
            // parameter always carries a value.
            list.addParameter("@InDate", SqlDbType.DateTime, 8, string.IsNullOrEmpty(inDate) ? "1900-01-01" : inDate);
            list.addParameter("@OutDate", SqlDbType.DateTime, 8, string.IsNullOrEmpty(outDate) ? "1900-01-01" : outDate);
            list.addParameter("@IsMeal", SqlDbType.TinyInt, 1, isMeal);
            list.addParameter("@PayMode", SqlDbType.Int, 4, payMode);
            list.addParameter("@ReceiveReceiptWay", SqlDbType.Int, 4, receiveReceiptWay);
            list.addParameter("@AgencyID", SqlDbType.BigInt, 8, agencyID);
            list.addParameter("@StudentType", SqlDbType.Int, 4, studentType);
            list.addParameter("@BillHead", SqlDbType.NVarChar, 100, billHead);
            list.addParameter("@ShouldBalanceSql", SqlDbType.NVarChar, 4000, ShouldBalanceSql);
            list.addParameter("@CerMailAddr", SqlDbType.NVarChar, 4000, CerMailAddr);
            list.addParameter("@ContactName", SqlDbType.NVarChar, 4000, ContactName);
            list.addParameter("@ContactMobile", SqlDbType.NVarChar, 4000, ContactMobile);
            ReturnCode returnCode = new ReturnCode();
            returnCode = DataSource.RunProc("Register_MemberRegister_Audit", list);
            // For codes of -9010 and below, the Summary is replaced with the text the procedure
            // left in @ErrMsg. Other codes keep whatever Summary DataSource set.
            if (returnCode.Code <= -9010)
            {
                returnCode.Summary = list.getParameter(0).Value.ToString();//提取最终内容
            }
            return returnCode;
        }

        /// <summary>
        /// 判断报名编号是否存在;
        /// </summary>
        /// <returns></returns>
        public int ExistRegisterID(string Id ,string RegisterID)
        {
            // Counts other registers (with a different Id) that already use this RegisterID, so a
            // register being edited does not clash with itself. Example: Id 5 with number "A1"
            // returns 1 only if some register other than 5 holds "A1". A null RegisterID throws at
            // Trim, after the query has already run.
            string sql = "select count(*) from Register_MemberRegister where RegisterID=@RegisterID and Id <> @Id";
            ParameterList list = new ParameterList();
            list.addParameter("@RegisterID", SqlDbType.NVarChar, 50, RegisterID);
            list.addParameter("@Id", SqlDbType.BigInt, 8, Id);
            DataTable table = new DataTable();
            DataSource.Query(sql, list, table);


            int result = int.Parse(table.Rows[0][0].ToString());

            // A blank or whitespace-only RegisterID always reports 0, whatever the query counted.
            if (RegisterID.Trim() == "")
                result = 0;
            return result;
        }


        /// <summary>
        /// 导入到会员
        /// </summary>
        public ReturnCode Import(long ID)
        {
            // Runs the transfer procedure for the given ID with the back-office session "UserID",
            // not "WEBUserID". Failures, including a missing session value, are returned as Code
            // -999.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                ParameterList list = new ParameterList();
                list.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                list.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                returnCode = DataSource.RunProc("Wygl_System_TransDataForMember", list);
                list.clareParameters();
            }
            catch (Exception ex)
            {
                returnCode.Code = -999;
                returnCode.Summary = ex.Message;

            }
            return returnCode;
        }


        /// <summary>
        /// Returns every result set of the print procedure. GetPrintContent2 relies on table 0
        /// being the register header with report-name columns, and on tables 1 and 2 feeding the
        /// company and personal report views. The ReturnCode is discarded, so a failed call shows
        /// up only as missing tables.
        /// </summary>
        public DataSet MemberRegisterPrint(long memberRegisterID)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, memberRegisterID);
            DataSet ds = new DataSet();
            ReturnCode rtCode = DataSource.RunProc("Register_MemberRegisterPrint", paramList, ds);
            return ds;
        }


        /// <summary>
        /// The register IDs arrive as one string in whatever list format the procedure parses.
        /// GetPrintContent_Students renders table 1 of the result.
        /// </summary>
        public DataSet MemberRegisterPrintByMemberRegisterIDs(string memberRegisterIDs)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@MemberRegisterIDs", SqlDbType.NVarChar, 4000, memberRegisterIDs);
            DataSet ds = new DataSet();
            ReturnCode rtCode = DataSource.RunProc("Register_MemberRegisterPrint_Students", paramList, ds);
            return ds;

        }

        /// <summary>
        /// GetPrintContent_TermStudentIDs renders table 0, which must carry a FileCard column in
        /// its first row.
        /// </summary>
        public DataSet MemberRegisterPrintByTermStudentIDs(string termStudentIDs)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TermStudentIDs", SqlDbType.NVarChar, 4000, termStudentIDs);
            DataSet ds = new DataSet();
            ReturnCode rtCode = DataSource.RunProc("Register_MemberRegisterPrint_Members", paramList, ds);
            return ds;

        }


        /// <summary>
        /// 格式化报名单明细
        /// </summary>
        /// <returns></returns>
        private DataTable PrintPersonalDataFormat(DataTable dt, DataRow Member, DataRow Register)
        {
            dt.Columns.Add("ShouldBalance");
            dt.Columns.Add("HotelFee");
            dt.Columns.Add("LunchFee");
            dt.Columns.Add("RegisterFee");
            dt.Columns.Add("PayMode");
            dt.Columns.Add("RegisterRemark");
            dt.Columns.Add("QRCodeImageName");

            dt.Columns.Add("TrainingClassOrderID");
            dt.Columns.Add("TrainingClassName");

            DataTable tempDT = new MemberRegister().QueryTrainingClass(" And A.MemberRegisterID=" + Register["ID"].ToString());
            int termNum = 1;
            // The class number is taken from the first class name: a name containing "三" gives 3
            // and a name containing "二" gives 2. The "二" check runs second, so a name containing
            // both gives 2, and a name with neither keeps 1.
            termNum = tempDT.Rows[0]["TrainingClassName"].ToString().IndexOf("三") >= 0 ? 3 : termNum;
            termNum = tempDT.Rows[0]["TrainingClassName"].ToString().IndexOf("二") >= 0 ? 2 : termNum;
            termNum = termNum >= 0 ? termNum : 1;
            string beginDate = PublicFuction.CNullToDate(tempDT.Rows[0]["TrainingBeginDate"], "yyyy年MM月dd日");
            //上课时间
            string strClassBeginDate = beginDate.Equals(string.Empty) ? string.Empty : PublicFuction.CNullToDate(tempDT.Rows[0]["TrainingBeginDate"]).AddDays(-1).ToString("yyyy年MM月dd日");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // MemberType "1" uses the member's own name as the entity name; every other type
                // uses WorkCompany.
                dr["EntName"] = Member["MemberType"].ToString().Equals("1") ? Member["MemberName"] : Member["WorkCompany"];
                dr["EntAddress"] = Member["Address"].ToString();
                dr["EntPhone"] = Member["Phone"].ToString();
                dr["EntPhone"] = Member["Phone"].ToString();
                dr["EntPhone"] = Member["Phone"].ToString();
                dr["ShouldBalance"] = Register["ShouldBalance"].ToString();
                dr["HotelFee"] = Register["HotelFee"].ToString();
                dr["LunchFee"] = Register["LunchFee"].ToString();
                dr["RegisterFee"] = Register["RegisterFee"].ToString();
                dr["PayMode"] = Register["PayMode"].ToString();
                dr["RegisterID"] = Register["RegisterID"].ToString();
                dr["QRCodeImageName"] = Register["QRCodeImageName"].ToString();
                dr["TrainingClassOrderID"] = tempDT.Rows[0]["OrderID"].ToString();
                dr["TrainingClassName"] = tempDT.Rows[0]["TrainingClassName"].ToString();
                string payRemark = string.Empty;
                // PayMode "1" chooses the text by class number and by whether the session is
                // local. "2", "3" and "4" choose by class number only. Any other pay mode leaves
                // the text empty apart from the note appended after the switch.
                switch (Register["PayMode"].ToString())
                {
                    //现金净付
                    case "1":
                        bool Local = true;
                        // Same rule as IsLocal: an absent session value counts as local.
                        if (HttpContext.Current.Session["IsLocal"] != null)
                        {
                            Local = HttpContext.Current.Session["IsLocal"].ToString().Equals("1");
                        }

                        switch (termNum)
                        {
                            case 1:
                                if (Local)
                                {
                                    payRemark = @"<div><span class=""B"">1、</span><span>请于<u>2010年7月1日</u>携带本回执、身份证复印件2张和红底彩色一寸报名照3张、现金至上海教育会堂办理培训注册手续，领取培训教材和发票。地址：岳阳路1号。</span></div>" +
                           @"<div><span class=""B"">2、</span><span>上课时间：2010年7月2日上午8:30；上课地址：岳阳路1号（上海教育会堂）3楼演讲厅。</span></div>" +
                            @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";

                                }
                                else
                                {
                                    payRemark = @"<div><span class=""B"">1、</span><span>请携带身份证复印件2张和红底彩色一寸报名照3张、现金于<u>2010年7月1日</u>至上海教育会堂（地址：上海市徐汇区岳阳路1号1楼大堂）办理培训注册和入住手续，领取培训教材和发票。</span></div>" +
                            @"<div><span class=""B"">2、</span><span>上课时间：2010年7月2日上午8:30；上课地址：岳阳路1号（上海教育会堂）3楼演讲厅。</span></div>" +
                            @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                }
                                break;
                            case 2:
                                if (Local)
                                {

                                    payRemark = @"<div><span class=""B"">1、</span><span>请于<u>2010年7月9日</u>携带本回执、身份证复印件2张和红底彩色一寸报名照3张、现金至上海教育会堂办理培训注册手续，领取培训教材和发票。地址：岳阳路1号。</span></div>" +
                            @"<div><span class=""B"">2、</span><span>上课时间：2010年7月10日上午8:30；上课地址：岳阳路1号（上海教育会堂）3楼演讲厅。</span></div>" +
                            @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";

                                }
                                else
                                {
                                    payRemark = @"<div><span class=""B"">1、</span><span>请携带身份证复印件2张和红底彩色一寸报名照3张、现金于<u>2010年7月9日</u>至上海教育会堂（地址：上海市徐汇区岳阳路1号1楼大堂）办理培训注册和入住手续，领取培训教材和发票。</span></div>" +
                            @"<div><span class=""B"">2、</span><span>上课时间：2010年7月10日上午8:30；上课地址：岳阳路1号（上海教育会堂）3楼演讲厅。</span></div>" +
                            @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                }
                                break;
                            case 3:
                                // Class number 3 gets the same text whether or not the session is
                                // local.
                                payRemark = @"<div><span class=""B"">1、</span>上课时间和地点、住宿安排待定。届时，我们将以手机短信息形式通知。</span></div>" +
                           @"<div><span class=""B"">2、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                break;
                        }

                        break;
                    case "2":
                    case "3":
                    case "4":
                        // The non-cash modes share one text per class number, with no local or
                        // non-local split.
                        switch (termNum)
                        {
                            case 1:
                                payRemark = @"<div><span class=""B"">1、</span><span>请于<u>2010年6月10日</u>前将培训费用从银行转账至示例培训中心（开户名：示例培训中心，账号：00000000000000000，开户行：上海银行淮海支行），并将转账凭证传真至协会，传真电话：021-00000000。7月1日报到当日带好身份证复印件2张和红底彩色一寸报名照3张，领取培训教材和发票。</span></div>" +
                                @"<div><span class=""B"">2、</span><span>上课时间：2010年7月2日上午8:30；上课地址：上海教育会堂（上海市徐汇区岳阳路1号）3楼演讲厅。</span></div> " +
                                @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                break;
                            case 2:
                                payRemark = @"<div><span class=""B"">1、</span><span>请于<u>2010年6月10日</u>前将培训费用从银行转账至示例培训中心（开户名：示例培训中心，账号：00000000000000000，开户行：上海银行淮海支行），并将转账凭证传真至协会，传真电话：021-00000000。7月9日报到当日带好身份证复印件2张和红底彩色一寸报名照3张，领取培训教材和发票。</span></div>" +
                                @"<div><span class=""B"">2、</span><span>上课时间：2010年7月10日上午8:30；上课地址：上海教育会堂（上海市徐汇区岳阳路1号）3楼演讲厅。</span></div> " +
                                @"<div><span class=""B"">3、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                break;
                            case 3:
                                payRemark = @"<div><span class=""B"">1、</span>上课时间和地点、住宿安排待定。届时，我们将以手机短信息形式通知。</span></div>" +
                           @"<div><span class=""B"">2、</span><span>协会联系人：王晓明、李丽华；联系电话：13800000000、021-00000000。</span></div>";
                                break;
                        }
                        break;

                }
                // The closing note is appended to every row whatever the pay mode, so
                // RegisterRemark is never empty.
                payRemark += @"<div><span class=""B"">注：</span><span>由于地处市中心，请驾车学员自行安排停车。</span></div>";
                dr["RegisterRemark"] = payRemark;
            }

            return dt;
        }

        /// <summary>
        ///通过报名单ID 学员查询
        /// </summary>
        /// <returns></returns>
        public DataTable QueryByMemberRegisterID(string MemberRegisterID)
        {

            // Lists the students of one register through the procedure. The string ID is bound as
            // a BigInt parameter.
            ParameterList list = new ParameterList();
            list.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, MemberRegisterID);
            DataTable table = new DataTable();

            DataSource.RunProc("Register_TrainingClassStudent_GetByMemberRegisterID", list, table);


            return table;
        }



        /// <summary>
        /// 获得报名单打印内容
        /// </summary>
        /// <returns>返回报名单打印内容</returns>
        public string GetPrintContent2(string id, string type)
        {

            // Builds the print HTML for one register. The company report name is chosen when the
            // first header row has MemberType "1", and the personal name otherwise. Definitions
            // under MenuID 1060 matching any of the three names are fetched in one query. Nothing
            // is produced unless the chosen register report exists. id must parse as a long, or
            // long.Parse throws. With no header row, the result is an empty string.
            Report report = new Report();
            string result = string.Empty;
            DataSet dsRegister = MemberRegisterPrint(long.Parse(id));
            DataTable dtRegister = dsRegister.Tables[0];

            if (dtRegister.Rows.Count > 0)
            {
                string personalReportName = dtRegister.Rows[0]["PersonalReportName"].ToString();
                string companyReportName = dtRegister.Rows[0]["CompanyReportName"].ToString();
                string filecard = dtRegister.Rows[0]["FileCard"].ToString();
                string registerReportName = dtRegister.Rows[0]["MemberType"].ToString() == "1" ? companyReportName : personalReportName;

                // Each name has its quotes doubled before being placed inside the SQL literal.
                DataTable dtReportList = report.findDefinitionByCondition(" where  MenuID='1060' and (ReportName='" + filecard.Replace("'", "''") + "' or ReportName='" + companyReportName.Replace("'", "''") + "' or ReportName='" + personalReportName.Replace("'", "''") + @"' ) 
");

                // Select filters the definitions already fetched in memory. Each lookup can find
                // zero or more rows, and only the first one is used.
                DataRow[] drFindRegisterR = dtReportList.Select("ReportName='" + registerReportName + "'");
                DataRow[] drFindPersonalR = dtReportList.Select("ReportName='" + dtRegister.Rows[0]["PersonalReportName"].ToString() + "'");
                DataRow[] drFindfilecardR = dtReportList.Select("ReportName='" + filecard + "'");
                if (drFindRegisterR.Length > 0)
                {
                    // Type "2" prints the file card from table 2; any other type prints the
                    // registration form.
                    if (type == "2")
                    {
                        if (drFindfilecardR.Length > 0)
                        {
                            result = report.ReportView(drFindfilecardR[0]["ID"].ToString(), dsRegister.Tables[2]);
                        }
                        else
                        {
                            // When the file card report is missing, a message is returned in place
                            // of HTML.
                            result = "档案卡未设置，请到班别管理中设置档案卡！";
                        }
                    }
                    else
                    {
                        // PrintPaged "0" renders the chosen report over table 2 in one piece. Any
                        // other value, including an empty one, takes the paged branch.
                        if (dtRegister.Rows[0]["PrintPaged"].ToString() == "0")
                        {
                            result = report.ReportView(drFindRegisterR[0]["ID"].ToString(), dsRegister.Tables[2]);
                        }
                        else
                        {
                            // In paged mode, a company register renders its company form from
                            // table 1 and then appends the personal form rendered from table 2, if
                            // that report exists. Other members render the chosen report from
                            // table 2 only.
                            if (dtRegister.Rows[0]["MemberType"].ToString() == "1")
                            {
                                result = report.ReportView(drFindRegisterR[0]["ID"].ToString(), dsRegister.Tables[1]);
                                if (drFindPersonalR.Length > 0)
                                {
                                    result += new Report().ReportView(drFindPersonalR[0]["ID"].ToString(), dsRegister.Tables[2]);
                                }
                            }
                            else
                            {
                                result = report.ReportView(drFindRegisterR[0]["ID"].ToString(), dsRegister.Tables[2]);
                            }
                            
                        }
                       

                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 获得报名单打印内容
        /// </summary>
        /// <returns>返回报名单打印内容</returns>
        public string GetPrintContent2(string id)
        {
            // Defaults the type to "1", so this overload prints the registration form and not the
            // file card.
            return GetPrintContent2(id, "1");
        }

        public string GetPrintContent_Students(string ids)
        {

            // Renders table 1 of the multi-register print data with one report found by a fixed
            // name under MenuID 1060. Returns an empty string when no such definition exists.
            Report report = new Report();
            string result = string.Empty;
            DataSet dsRegister = MemberRegisterPrintByMemberRegisterIDs(ids);
            DataTable dtReportList = report.findDefinitionByCondition(@" where  MenuID='1060' and (ReportName='2013年承接查验与设施设备学员档案卡' ) 
");
            if (dtReportList.Rows.Count > 0)
            {
                result = report.ReportView(dtReportList.Rows[0]["ID"].ToString(), dsRegister.Tables[1]);
            }
            return result;
        }

        public string GetPrintContent_TermStudentIDs(string termStudentIDs)
        {

            // Returns a no-data message when the procedure yields no table or no rows. When the
            // file card report is missing, it returns a message naming the file card. Otherwise it
            // renders table 0 with the file card named in that table's first row.
            Report report = new Report();
            string result = string.Empty;
            DataSet dsRegister = MemberRegisterPrintByTermStudentIDs(termStudentIDs);
            if (dsRegister.Tables.Count <= 0 || dsRegister.Tables[0].Rows.Count <= 0)
            {
                return "无数据！";
            }
            string filecard = dsRegister.Tables[0].Rows[0]["FileCard"].ToString();

            DataTable dtReportList = report.findDefinitionByCondition(" where  MenuID='1060' and (ReportName='"+filecard.Replace("'", "''")+@"' ) 
");
            if (!(dtReportList.Rows.Count > 0))
            {
                return filecard + @"报表未设置！";
            }
            result = report.ReportView(dtReportList.Rows[0]["ID"].ToString(), dsRegister.Tables[0]);


            return result;
        }






        /// <summary>
        /// 获取企业代报名表的单独打印代码,主体为2个报名表组合
        /// </summary>
        /// <returns></returns>
        private string GetCompanyPrintContent(DataTable MemberRegister, string TrainingClassType)
        {

            // Renders the fixed company form under MenuID 106015 for the register, then appends
            // the personal form for every student on any of its class rows. If the company form is
            // missing, nothing is returned, not even the personal part.
            Report report = new Report();
            string PrintContent = string.Empty;

            //企业报名表(前)
            DataTable dtReportList = report.findDefinitionByCondition(@" where  MenuID='106015' and ReportName='企业报名表' 
");
            if (dtReportList.Rows.Count > 0)
            {


                // The register table must have at least one row; its first ID is spliced into a
                // nested IN subquery that Member.Query receives as part of its filter.
                string strSQL = @"Select MemberID From Register_TrainingClassStudent Where MemberRegisterTrainingClassID IN( 
 select ID from  Register_MemberRegisterTrainingClass 
  where MemberRegisterID =" + MemberRegister.Rows[0]["ID"] + " ) ";

                DataTable Members = new Member().Query(" And A.ID IN(" + strSQL + @") 
");

                PrintContent = report.ReportView(dtReportList.Rows[0]["ID"].ToString(), MemberRegister);

                PrintContent += GetPersonalPrintContent(Members, TrainingClassType);
            }

            return PrintContent;
        }

        /// <summary>
        /// 获取企业代报名表的单独打印代码,主体为2个报名表组合
        /// </summary>
        /// <returns></returns>
        private string GetCompanyPrintContent2(DataTable MemberRegister, string reportNameCompany, string reportNamePersonal)
        {

            // Works like GetCompanyPrintContent, but the two report names are supplied by the
            // caller. A null company name is treated as empty, and quotes are doubled before the
            // lookup.
            Report report = new Report();
            string PrintContent = string.Empty;

            //企业报名表(前)
            DataTable dtReportList = report.findDefinitionByCondition(" where  MenuID='106015' and ReportName='" + (reportNameCompany ?? string.Empty).Replace("'", "''") + @"' 
");
            if (dtReportList.Rows.Count > 0)
            {

                string strSQL = @"Select MemberID From Register_TrainingClassStudent Where MemberRegisterTrainingClassID IN( 
 select ID from  Register_MemberRegisterTrainingClass 
  where MemberRegisterID =" + MemberRegister.Rows[0]["ID"] + " ) ";

                DataTable Members = new Member().Query(" And A.ID IN(" + strSQL + @") 
");

                // Every student row is given the first register row's QRCodeImageName, so the
                // personal form can print the same code.
                Members.Columns.Add("QRCodeImageName");
                foreach (DataRow dr in Members.Rows)
                {
                    dr["QRCodeImageName"] = MemberRegister.Rows[0]["QRCodeImageName"];
                }

                PrintContent = report.ReportView(dtReportList.Rows[0]["ID"].ToString(), MemberRegister);

                PrintContent += GetPersonalPrintContent2(Members, reportNamePersonal);

            }

            return PrintContent;
        }

        /// <summary>
        /// 获取个人报名表的打印代码
        /// </summary>
        /// <returns>打印代码</returns>
        private string GetPersonalPrintContent(DataTable MemberRegister, string TrainingClassType)
        {
            // Adds formatted date columns to the passed table in place, then picks the personal
            // form by class type. "3" selects a dedicated report name and any other value selects
            // the generic personal form. Returns an empty string when the definition is missing.
            MemberRegister = ChangeDateFormat(MemberRegister);
            //个人报名表(后)
            DataTable dtReportList = new DataTable();

            #region 更改：根据班别类型取相应的个人报名表



            switch (TrainingClassType)
            {
                case "3"://第三期物业设施设备专业岗位师资培训班
                    dtReportList = new Report().findDefinitionByCondition(@" where  MenuID='106015' and ReportName='第三期物业设施设备专业岗位师资培训班报名表(个人)' 
");
                    break;
                default:
                    dtReportList = new Report().findDefinitionByCondition(@" where  MenuID='106015' and ReportName='个人报名表' 
");
                    break;
            }
            #endregion

            if (dtReportList.Rows.Count > 0)
            {
                return new Report().ReportView(dtReportList.Rows[0]["ID"].ToString(), MemberRegister);
            }
            else
                return "";
        }

        /// <summary>
        /// 获取个人报名表的打印代码
        /// </summary>
        /// <returns>打印代码</returns>
        private string GetPersonalPrintContent2(DataTable MemberRegister, string reportName)
        {

            DataTable dtReportList = new DataTable();

            // A null report name is looked up as an empty name after quote doubling. Any number of
            // definitions may match, and only the first is rendered.
            dtReportList = new Report().findDefinitionByCondition(" where  MenuID='106015' and ReportName='" + (reportName ?? string.Empty).Replace("'", "''") + @"' 
");

            if (dtReportList.Rows.Count > 0)
            {
                return new Report().ReportView(dtReportList.Rows[0]["ID"].ToString(), MemberRegister);
            }
            else
                return "";
        }
        /// <summary>
        /// 转换日期格式
        /// </summary>
        /// <param name="Members"></param>
        /// <returns></returns>
        private DataTable ChangeDateFormat(DataTable Members)
        {
            // Adds the string columns strBirthDay and strBeginWorkDate holding year and month; for
            // example, a BirthDay of 1985-03-20 becomes "1985-03". A database null prints as an
            // empty string, so the IsNullOrEmpty test is what skips missing dates and leaves those
            // cells empty. Calling this twice on one table throws, because the columns already
            // exist. The same table instance is returned.
            Members.Columns.Add("strBirthDay");
            Members.Columns.Add("strBeginWorkDate");

            foreach (DataRow dr in Members.Rows)
            {
                if (dr["BirthDay"] != null && !string.IsNullOrEmpty(dr["BirthDay"].ToString()))
                {
                    dr["strBirthDay"] = PublicFuction.CNullToDate(dr["BirthDay"], "yyyy-MM");
                }
                if (dr["BeginWorkDate"] != null && !string.IsNullOrEmpty(dr["BeginWorkDate"].ToString()))
                {
                    dr["strBeginWorkDate"] = PublicFuction.CNullToDate(dr["BeginWorkDate"], "yyyy-MM");
                }
            }
            return Members;
        }

        /// <summary>
        /// Splits the input on '§' into entries of five '∝'-separated numbers: class row ID,
        /// register fee, hotel fee, hotel meals fee and lunch fee. Each valid entry produces two
        /// UPDATE lines. For example, "12∝300∝200∝50∝30" sets row 12's fees and then its
        /// ShouldBalance to 580. Entries with the wrong count or any non-number are skipped. Empty
        /// input yields an empty string, and null throws at Split.
        /// </summary>
        private string GetRetTrainClassUpdate(string RegisterTrainingClassIDAndShouldBalance)
        {
            string ret = string.Empty;

            string[] classFees = RegisterTrainingClassIDAndShouldBalance.Split('§');
            

            foreach (string classFee in classFees)
            {

                string[] fees = classFee.Split('∝');
                // Every part must parse under IsSqlNumber, and the text is then spliced into the
                // SQL exactly as written.
                if (fees.Length == 5 && fees.All(IsSqlNumber))
                {
                    ret += @"update Register_MemberRegisterTrainingClass set RegisterFee = " + fees[1] + ", HotelFee = " + fees[2] + ",HotelMealsFee=" + fees[3] + ",LunchFee=" + fees[4] + " where ID = " + fees[0] + "\n";
                    // This statement runs after the fee update so that it sums the values just
                    // written; in the reverse order it would use the old fees.
                    ret += @"update Register_MemberRegisterTrainingClass set ShouldBalance=RegisterFee+HotelFee+HotelMealsFee+LunchFee  where ID = " + fees[0] + "\n";
                }
                
            }
          
            return ret;
        }

        /// <summary>
        /// Uses NumberStyles.Float with the invariant culture, which accepts a sign, a dot, an
        /// exponent and surrounding white space. "12.50" passes, while "12,50" and "" fail.
        /// </summary>
        private static bool IsSqlNumber(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
        
        /// <summary>
        /// Returns true when the member's company status row has MemberType 2 to 9 and status 6.
        /// Without a status row, the left join yields NULLs and therefore 0. An unknown member ID
        /// returns no rows, so Rows[0] throws. With several status rows, only the first is read.
        /// </summary>
        public bool HasDiscountPriceWuh(string MemberID)
        {
            System.Text.StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("select case when b.MemberType in(2,3,4,5,6,7,8,9) and b.status=6 then 1 else 0 end ");
            sqlCommand.AppendLine("from Register_Member a ");
            sqlCommand.AppendLine("left join Register_CompanyMember_Status b on b.MemberID=a.ID "); 
            sqlCommand.AppendLine("where 1=1 and a.ID=@MemberID");
            ParameterList list = new ParameterList();
            list.addParameter("@MemberID", SqlDbType.BigInt, 8, MemberID);
            DataTable dtResult = new DataTable();
            DataSource.Query(sqlCommand.ToString(), list, dtResult);
            return PublicFuction.CNullToInt(dtResult.Rows[0][0]) > 0;
            
        }

        /// <summary>
        /// Counts Status 3 registers of members with this CardID whose class type is '1' and whose
        /// RegisterDate is at least one year old by DATEDIFF(YEAR). DATEDIFF counts calendar-year
        /// boundaries, so a register from December already counts the following January. A null
        /// cardId is sent as an empty string.
        /// </summary>
        public bool HasDiscountPrice(string cardId)
        {
            System.Text.StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("select COUNT(*) from Register_MemberRegister a");
            sqlCommand.AppendLine("     left join Register_Member b on a.MemberID=b.ID");
            sqlCommand.AppendLine("     left join Register_MemberRegisterTrainingClass c1 on a.ID=c1.MemberRegisterID");
            sqlCommand.AppendLine("     left join Register_TrainingClass c2 on c1.TrainingClassID=c2.ID");
            sqlCommand.AppendLine("where  a.Status=3  and DATEDIFF(YEAR,a.RegisterDate,GETDATE())>=1  and c2.TrainingClassType = '1' and b.CardID=@CardID ");
            ParameterList list = new ParameterList();
            list.addParameter("@CardID", SqlDbType.NVarChar, 100, cardId ?? string.Empty);
            DataTable dtResult = new DataTable();
            DataSource.Query(sqlCommand.ToString(), list, dtResult);
            return PublicFuction.CNullToInt(dtResult.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 获取班别类型
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        public string GetTrainClassType(string MemberRegisterID)
        {
            string result = "";

            // TOP 1 has no ORDER BY, so when a register's class rows have different types, the
            // server chooses which row supplies the type.
            string sql = @"        select top 1 c.TrainingClassType from Register_MemberRegisterTrainingClass a 
left join Register_TrainingClass c on a.TrainingClassID=c.ID 
 where a.MemberRegisterID = @MemberRegisterID";
            ParameterList list = new ParameterList();
            list.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, MemberRegisterID);
            DataTable dtTrainClass = new DataTable();
            DataSource.Query(sql, list, dtTrainClass);
            // With no class rows, the result stays an empty string.
            if (dtTrainClass != null && dtTrainClass.Rows.Count > 0)
            {
                result = dtTrainClass.Rows[0]["TrainingClassType"].ToString();
            }


            return result;
        }




        public DataTable GetChangeClass(string condition)
        {
            // Returns one row per student per class row; the inner join drops class rows without
            // students. Each row carries the student's name, the register owner's name as
            // MemberName and the class capacity columns.
            System.Text.StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine(@" select f.ID as TrainingClassStudentId,f2.MemberName AS StudentName, a.ID,a.Amount,a.TrainingClassID,a.MemberRegisterID,a.Amount,e.resourceId,");
            sqlCommand.AppendLine("         b.Content,c.ID as MId,c.RegisterID,c.MemberName,e.TrainingClassName,e.StudentCount,e.HotelCount");
            sqlCommand.AppendLine(" from  Register_MemberRegisterTrainingClass a");
             sqlCommand.AppendLine(" join  Register_TrainingClassStudent f on f.MemberRegisterTrainingClassID= a.ID");
            sqlCommand.AppendLine(" left join  Register_Member f2 on f.MemberID = f2.id ");
            sqlCommand.AppendLine(" left join  Register_MemberRegister b on a.MemberRegisterID=b.ID");
            sqlCommand.AppendLine(" left join  Register_Member c on b.MemberID = c.id");
            sqlCommand.AppendLine(" left join  Register_TrainingClass e on a.TrainingClassID =e.ID");
            sqlCommand.AppendLine("");
            sqlCommand.AppendLine("");
            sqlCommand.AppendLine("where 1=1 ");
            
            // The condition goes on its own line after "where 1=1", so it must begin with "and";
            // results are ordered by register ID, newest first.
            sqlCommand.AppendLine(condition);
            sqlCommand.AppendLine("order by b.ID Desc ");
            sqlCommand.AppendLine("");
            sqlCommand.AppendLine("");

            DataTable dtResult = new DataTable();
            DataSource.Query(sqlCommand.ToString(), null, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Moves one student to another class through the procedure and maps its known negative
        /// codes to messages. Codes not listed keep the Summary that DataSource set.
        /// </summary>
        public ReturnCode ChangeClass(long menberId,long trainingClassStudentId, long newTrainingClassId)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@MemberId", SqlDbType.BigInt, 8, menberId);
            list.addParameter("@trainingClassStudentId", SqlDbType.BigInt, 8, trainingClassStudentId);
            list.addParameter("@newTrainingClassId", SqlDbType.BigInt, 8, newTrainingClassId);
            ReturnCode returnCode = DataSource.RunProc("Register_ChangeTrainingClass", list);
            if (returnCode.Code == -9000)
                returnCode.Summary = "新培训班与原培训班相同";
            if (returnCode.Code == -9001)
                returnCode.Summary = "新培训班与原培训班不在同一个发布信息";
            if (returnCode.Code == -9002)
                returnCode.Summary = "新培训班非会员价与原培训班非会员价不相同";
            if (returnCode.Code == -9003)
                returnCode.Summary = "新培训班会员价与原培训班会员价不相同";
            if (returnCode.Code == -9004)
                returnCode.Summary = "超出了新培训班的报名人数";
            if (returnCode.Code == -9005)
                returnCode.Summary = "超出了新培训班的住宿人数";
            if (returnCode.Code == -9006)
                returnCode.Summary = "已经报名过新培训班，不能对相同的培训班重复报名";
            if (returnCode.Code == -9100)
                returnCode.Summary = "新培训班会员价与原培训班住宿费不相同";
            if (returnCode.Code == -9200)
                returnCode.Summary = "新培训班会员价与原培训班午餐费不相同";

            return returnCode;
        }

        public DataTable GetMemberRigister(long memberRegisterID)
        {
            // Returns one row per class of the register, with register, owner, class, resource and
            // print-map columns. The memberRegisterID is a long, so only a number reaches the SQL.
            System.Text.StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("select  distinct d.id tid, a.*,b.ID as MemberID,b.MemberName,b.MemberType,e.Title ,");
            // isnull gives PrintPaged 1 when the resource has no print-map row.
            sqlCommand.AppendLine("e.ResourceId,isnull(f.PrintPaged,1) PrintPaged,f.*,d.id as tid,d.* ");
            sqlCommand.AppendLine("from Register_MemberRegister a");
            sqlCommand.AppendLine("     left join Register_Member b on b.ID=a.MemberID");
            sqlCommand.AppendLine("     left join Register_MemberRegisterTrainingClass c on a.ID=c.MemberRegisterID");
            sqlCommand.AppendLine("     left join Register_TrainingClass  d on d.ID=c.TrainingClassID");
            sqlCommand.AppendLine("     left join WEB_Resource e on e.id=d.ResourceID");
            sqlCommand.AppendLine("     left join Register_ReportPrintMap f on e.ResourceID=f.ResourceId");
            sqlCommand.AppendLine("     where a.ID=" + memberRegisterID);

            DataTable dtResult = new DataTable();
            DataSource.Query(sqlCommand.ToString(), null, dtResult);
            return dtResult;
        }
        public DataTable GetOldRigister(string condtion)
        {
            // Returns up to five member detail rows from Status 3 registers, highest RegisterID
            // first. The condition follows the status filter and must begin with "and". Because of
            // the left joins, a register without students yields a row of NULL columns.
            System.Text.StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("  select top 5 e.WorkCompany,e.District,e.OfficeProjectName,e.OfficeProjectAddress,e.TaxRegistNo,e.EntPhone,e.TaxRegistBankAccount,e.TaxRegistBank,e.HomeAddress  ");
            sqlCommand.AppendLine("  from Register_MemberRegister a");
            sqlCommand.AppendLine("  left join Register_MemberRegisterTrainingClass c on a.ID=c.MemberRegisterID");
            sqlCommand.AppendLine("  left join Register_TrainingClassStudent d on d.MemberRegisterTrainingClassID=c.ID");
            sqlCommand.AppendLine("  left join Register_Member e on e.ID=d.MemberID");
            sqlCommand.AppendLine("  where a.Status=3  "+condtion);
            sqlCommand.AppendLine("  order by a.RegisterID desc ");

            DataTable dtResult = new DataTable();
            DataSource.Query(sqlCommand.ToString(), null, dtResult);
            return dtResult;
        }
        /// <summary>
        /// 新增微代码报名打印格式
        /// </summary>
        public ReturnCode UpdateReportPrint(long resourceId
            , int isRadioTrainingClass
            , string companyReportName
            , string personalReportName
            , int printPaged
            , int isShowHotel
            , int hotelDateModify
            , int isHotelFeeUnion
            , string warmTips
            , string payModeShow
            , int studentType
            , string agencyIds
            , string agencyNames
            , int memberType
            ,string ViewDept
            ,string IsShowCerMailAddr
            )
        {
            // Sets IsRadioTrainingClass on the resource, then deletes and reinserts its
            // Register_ReportPrintMap row, so only these values remain afterward. All three
            // statements run in a single Execute call.
            ParameterList list = new ParameterList();
            list.addParameter("@resourceId", SqlDbType.BigInt, 8, resourceId);

            list.addParameter("@IsRadioTrainingClass", SqlDbType.Int, 8, isRadioTrainingClass);
            list.addParameter("@companyReportName", SqlDbType.VarChar, 255, companyReportName);
            list.addParameter("@personalReportName", SqlDbType.VarChar, 255, personalReportName);
            list.addParameter("@printPaged", SqlDbType.Int, 8, printPaged);
            list.addParameter("@isShowHotel", SqlDbType.Int, 8, isShowHotel);
            list.addParameter("@hotelDateModify", SqlDbType.Int, 8, hotelDateModify);
            list.addParameter("@isHotelFeeUnion", SqlDbType.Int, 8, isHotelFeeUnion);
            list.addParameter("@warmTips", SqlDbType.VarChar, 800, warmTips);
            list.addParameter("@payModeShow", SqlDbType.VarChar, 800, payModeShow);
            list.addParameter("@studentType", SqlDbType.Int, 8, studentType);
            list.addParameter("@AgencyIds", SqlDbType.VarChar, 800, agencyIds);
            list.addParameter("@AgencyNames", SqlDbType.VarChar, 800, agencyNames);
            list.addParameter("@MemberType", SqlDbType.Int, 8, memberType);
            list.addParameter("@ViewDept", SqlDbType.VarChar, 20, ViewDept);
            list.addParameter("@IsShowCerMailAddr", SqlDbType.VarChar, 20, IsShowCerMailAddr);
            // Because the row is replaced rather than updated, values in columns this insert does
            // not list, such as registerKind, isShowVisit and isShowMeals, are not carried over
            // from the earlier row.
            string commandText = @"update WEB_Resource set IsRadioTrainingClass=@IsRadioTrainingClass where ResourceId=@resourceId 
delete from Register_ReportPrintMap where resourceId=@resourceId  
insert into Register_ReportPrintMap(ResourceId,CompanyReportName,PersonalReportName,PrintPaged,isShowHotel,hotelDateModify,
                isHotelFeeUnion,warmTips,payModeShow,studentType,AgencyIds,AgencyNames,MemberType,ViewDept,IsShowCerMailAddr) values(@resourceId,@companyReportName,@personalReportName,@PrintPaged,@isShowHotel,@hotelDateModify,
                @isHotelFeeUnion,@warmTips,@payModeShow,@studentType,@AgencyIds,@AgencyNames,@MemberType,@ViewDept,@IsShowCerMailAddr) ";
            return DataSource.Execute(commandText, list);
        }

        /// <summary>
        /// 新增微代码报名打印格式
        /// </summary>
        public ReturnCode UpdateReportPrint(long resourceId
            , int isRadioTrainingClass
            , string companyReportName
            , string personalReportName
            , int printPaged
            , int hotelDateModify
            , int isHotelFeeUnion
            , string warmTips
            , string payModeShow
            , int studentType
            , string agencyIds
            , string agencyNames
            , int registerKind
            ,int isShowVisit
            ,int isShowMeals
            )
        {
            // Uses the same replace pattern with a different column set. isShowHotel, MemberType,
            // ViewDept and IsShowCerMailAddr, which the other overload writes, are not carried
            // over.
            ParameterList list = new ParameterList();
            list.addParameter("@resourceId", SqlDbType.BigInt, 8, resourceId);

            list.addParameter("@IsRadioTrainingClass", SqlDbType.Int, 8, isRadioTrainingClass);
            list.addParameter("@companyReportName", SqlDbType.VarChar, 255, companyReportName);
            list.addParameter("@personalReportName", SqlDbType.VarChar, 255, personalReportName);
            list.addParameter("@printPaged", SqlDbType.Int, 8, printPaged);
            
            list.addParameter("@hotelDateModify", SqlDbType.Int, 8, hotelDateModify);
            list.addParameter("@isHotelFeeUnion", SqlDbType.Int, 8, isHotelFeeUnion);
            list.addParameter("@warmTips", SqlDbType.VarChar, 800, warmTips);
            list.addParameter("@payModeShow", SqlDbType.VarChar, 800, payModeShow);
            list.addParameter("@studentType", SqlDbType.Int, 8, studentType);
            list.addParameter("@AgencyIds", SqlDbType.VarChar, 800, agencyIds);
            list.addParameter("@AgencyNames", SqlDbType.VarChar, 800, agencyNames);
            list.addParameter("@registerKind", SqlDbType.Int, 8, registerKind);
            list.addParameter("@isShowVisit", SqlDbType.Int, 8, isShowVisit);
            list.addParameter("@isShowMeals", SqlDbType.Int, 8, isShowMeals);

            string commandText = @"update WEB_Resource set IsRadioTrainingClass=@IsRadioTrainingClass where ResourceId=@resourceId 
delete from Register_ReportPrintMap where resourceId=@resourceId  
insert into Register_ReportPrintMap(ResourceId,CompanyReportName,PersonalReportName,PrintPaged,hotelDateModify,isHotelFeeUnion,warmTips,payModeShow,studentType,AgencyIds,AgencyNames,registerKind,isShowVisit,isShowMeals) 
values(@resourceId,@companyReportName,@personalReportName,@PrintPaged,@hotelDateModify,@isHotelFeeUnion,@warmTips,@payModeShow,@studentType,@AgencyIds,@AgencyNames,@registerKind,@isShowVisit,@isShowMeals) 
";
            return DataSource.Execute(commandText, list);
        }

        /// <summary>
        /// 新增微代码报名打印格式
        /// </summary>
        public DataTable GetReportPrint(long resourceId)
        {
            // Returns the map rows for one resource, or an empty table when there are none.
            ParameterList list = new ParameterList();
            list.addParameter("@resourceId", SqlDbType.BigInt, 8, resourceId);

            DataTable dtResult = new DataTable();
            DataSource.Query("select * from Register_ReportPrintMap where resourceId=@resourceId", list, dtResult);

            return dtResult;
        }


        public DataTable GetReportPrintMap(string where)
        {
            DataTable dtResult = new DataTable();
            // Joins every print-map row to its resource. The where fragment is appended verbatim
            // after "where 1=1" and must begin with "and".
            DataSource.Query(@"select * from Register_ReportPrintMap a left join WEB_Resource b on a.ResourceId=b.ResourceId where 1=1 " + where,null, dtResult);

            return dtResult;
        }

        public DataRow GetQuestionUser(string name)
        {
            // Returns the first customer row with exactly this name, or null when none matches. A
            // null name searches for an empty name.
            ParameterList list = new ParameterList();
            list.addParameter("@CustomerName", SqlDbType.NVarChar, 100, name ?? string.Empty);
            DataTable dtResult = new DataTable();
            DataSource.Query("select * from question_Customer where CustomerName=@CustomerName", list, dtResult);
            if (dtResult.Rows.Count > 0)
                return dtResult.Rows[0];
            return null;
        }
    }
}
