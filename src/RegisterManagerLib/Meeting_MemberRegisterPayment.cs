/*
 * Records, cancels and re-applies payments against meeting registrations, and lists payments
 * together with member, settlement-type, subject, operator and registration details. Pay, Cancel
 * and RePay each pass their arguments and the current session's UserID to a stored procedure. They
 * return the resulting ReturnCode as a "code#text" string for the caller to split. Query instead
 * builds SQL text and returns the rows in a DataTable.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using System.Web;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会议报名缴费
    /// </summary>
    public class Meeting_MemberRegisterPayment
    {
        #region 基本
        public Meeting_MemberRegisterPayment()
        {
        }

        #region 查询相关
   
        /// <summary>
        /// The caller's condition is appended as it stands after "Where 1=1", so it must begin with
        /// a connector such as " and a.MemberID = 5". A null condition returns every payment row.
        /// </summary>
        public DataTable Query(string Conditon)
        {
            // The left joins keep each payment row even when its member, parameter value, subject,
            // user or registration is missing, and those columns then come back as DBNull. The
            // settlement type name is taken only from parameter values of one fixed parameter
            // type.
            string sql = @"Select a.*,b.MemberName,c.ParamValueName SquareTypeName,d.SubjectName,f.RegisterID,e.UserName 
 from Register_Meeting_MemberRegisterPayment a 
 left join Register_Member b on a.MemberID = b.ID 
 Left Join System_ParamValue c on a.SquareType = c.ParamValueID and c.ParamTypeID = '30350002'
 Left Join wygl_charge_syssubject d on a.SubjectCode = d.SubjectCode 
 Left Join System_Users e on a.UserID = e.UserID 
 Left Join Register_Meeting_MemberRegister f on a.MemberRegisterTrainingClassID = f.ID 
 Where 1=1 
";
            if (Conditon != null)
            {
                sql += Conditon;
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;

        }
        #endregion

        #region 缴费，撤消

        /** 缴费调用  */
        public string Pay(string MemberRegisterID, string TrainingClassID, string PaidBalance, string BookBalance, string SquareType, string BillNo, string OccurDate, string Remark, string OrderID)
        {
            // This overload has no discount argument and forwards everything else with
            // DiscountBalance fixed at "0".
            return Pay(MemberRegisterID, TrainingClassID, PaidBalance.ToString(), "0", BookBalance, SquareType, BillNo, OccurDate, Remark, OrderID);
        }
        public string Pay(string MemberRegisterID, string TrainingClassID, string PaidBalance, string DiscountBalance, string BookBalance, string SquareType, string BillNo, string OccurDate, string Remark, string OrderID)
        {
            ParameterList ps = new ParameterList();
            // @ErrMsg is added first so that it sits at index 0, which is where the code below
            // reads the procedure's error text back from.
            ps.addParameter("@ErrMsg", System.Data.SqlDbType.NVarChar, 50);
            ps.addParameter("@MemberRegisterID", System.Data.SqlDbType.BigInt, 0, MemberRegisterID);
            ps.addParameter("@TrainingClassID", System.Data.SqlDbType.VarChar, 0, TrainingClassID);
            ps.addParameter("@PaidBalance", System.Data.SqlDbType.Decimal, 0, PaidBalance);
            ps.addParameter("@DiscountBalance", System.Data.SqlDbType.Decimal, 0, DiscountBalance);
            ps.addParameter("@BookBalance", System.Data.SqlDbType.Decimal, 0, BookBalance);
            ps.addParameter("@SquareType", System.Data.SqlDbType.Int, 0, SquareType);
            ps.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 0, BillNo);
            ps.addParameter("@OccurDate", System.Data.SqlDbType.SmallDateTime, 0, OccurDate);
            ps.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, Remark);
            ps.addParameter("@OrderID", System.Data.SqlDbType.VarChar, 0, OrderID);
            // This needs an HTTP request whose session holds UserID; without it the ToString call
            // throws before any procedure runs.
            ps.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = COSystemLib.DataSource.RunProc("Register_Meeting_MemberRegisterPaymentAdd", ps);
            // For codes of -9010 and below, the procedure's @ErrMsg output replaces the summary;
            // codes above -9010 keep the summary RunProc returned.
            if (!(code.Code > -9010))
                code.Summary = ps.getParameter(0).Value.ToString();
            ps.clareParameters();
            // The result has the shape "code#summary", for example "-9011#" followed by the
            // @ErrMsg text.
            return code.Code.ToString() + "#" + code.Summary;
        }

        public string Cancel(string MemberRegisterPaymentID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@MemberRegisterPaymentID", System.Data.SqlDbType.BigInt, 0, MemberRegisterPaymentID);
            ps.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = COSystemLib.DataSource.RunProc("Register_Meeting_MemberRegisterPaymentCancel", ps);
            ps.clareParameters();
            return code.Code.ToString() + "#" + code.Summary;
        }

        public string RePay(string ID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
            ps.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            ReturnCode code = COSystemLib.DataSource.RunProc("Register_Meeting_MemberRegisterPaymentRePay", ps);
            ps.clareParameters();
            // Unlike Pay and Cancel, this joins the code with ReturnCode.Message rather than
            // Summary.
            return code.Code.ToString() + "#" + code.Message;
        }
        #endregion
    }
        #endregion
}
