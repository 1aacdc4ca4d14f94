/*
 * Reads payment records for member registrations and records, reverses or re-collects payments.
 * The two query methods run a fixed joined SELECT and append the caller's SQL fragment after
 * "Where 1=1", so a null fragment returns every payment row. The three write methods share one
 * pattern: build a ParameterList, add the current session's UserID, run a stored procedure through
 * DataSource.RunProc, clear the parameters, and return "code#message". The write methods read
 * HttpContext.Current.Session["UserID"], so they can only be called inside a web request whose
 * session holds that key.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using System.Web;
using ReportManagerLib;
using ReportManagerLib.ReportPrint;


namespace RegisterManagerLib
{
   /// <summary>
   /// Has no state of its own. Every method builds its SQL or parameter list from scratch, so
   /// instances can be reused freely.
   /// </summary>
   public class MemberRegisterPayment
    {
       public MemberRegisterPayment()
       { 
       
       }

       /// <summary>
        /// 报名缴费查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns></returns>
        public DataTable QueryForshenzhen(string Conditon)
        {
         // Same columns as Query, except MemberName comes from subquery i, which joins all
         // students of a class registration into one comma-separated string. BillType 0 and 1 map
         // to invoice-type labels, and any other value gives NULL. The joins to h, train, r and m
         // add no selected columns. They make those aliases usable in the caller's condition, and
         // they repeat a payment row when several rows match.
         string strSQL = @"Select case g.BillType when 0 then'增值税普通发票' when 1 then '增值税专用发票'end BillTypeName,
                    a.*,
                    i.MemberName,b.mobile,b.WorkCompany,
                    c.ParamValueName SquareTypeName,
                    d.SubjectName,g.*,
                    e.UserName 
                    from Register_MemberRegisterPayment a 
                    left join Register_Member b on a.MemberID = b.ID 
                    Left Join System_ParamValue c on a.SquareType = c.ParamValueID and c.ParamTypeID = '30350002'
                    Left Join wygl_charge_syssubject d on a.SubjectCode = d.SubjectCode 
                    Left Join System_Users e on a.UserID = e.UserID  
					left join Register_MemberRegister g on   a.MemberRegisterTrainingClassID=g.id
					left join Register_MemberRegisterTrainingClass f on f.MemberRegisterID=g.id
					left join Register_TrainingTerm h on  h.TrainingClassID=f.TrainingClassID
	 Left Join Register_TrainingClass train on f.TrainingClassID=train.ID  
	 left join web_resource r on train.resourceid=r.id
	 left join Register_ReportPrintMap m on r.resourceId=m.resourceId      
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
                  ) i  on f.ID = i.MemberRegistertrainingclassid 
                    Where 1=1 ";

            // The fragment is appended verbatim, so it must begin with a connective such as " and
            // ...". When it is null, the 1=1 filter keeps every row.
            if(Conditon!= null)  strSQL += Conditon;

            DataTable dtResult = new DataTable();
            // The SELECT's rows are loaded into dtResult, which is returned as is.
            DataSource.Query(strSQL, null, dtResult);

            return dtResult;
        }


        public DataTable Query(string Conditon)
        {
            // Here MemberName is the paying member's own name (b.MemberName) instead of the joined
            // student list. The lookup joins are the same, with the class table aliased i.
            string strSQL = @"Select case g.BillType when 0 then'增值税普通发票' when 1 then '增值税专用发票'end BillTypeName,
                    a.*,
                    b.MemberName,b.mobile,b.WorkCompany,
                    c.ParamValueName SquareTypeName,
                    d.SubjectName,g.*,
                    e.UserName 
                    from Register_MemberRegisterPayment a 
                    left join Register_Member b on a.MemberID = b.ID 
                    Left Join System_ParamValue c on a.SquareType = c.ParamValueID and c.ParamTypeID = '30350002'
                    Left Join wygl_charge_syssubject d on a.SubjectCode = d.SubjectCode 
                    Left Join System_Users e on a.UserID = e.UserID  
					left join Register_MemberRegister g on   a.MemberRegisterTrainingClassID=g.id
					left join Register_MemberRegisterTrainingClass f on f.MemberRegisterID=g.id
					left join Register_TrainingTerm h on  h.TrainingClassID=f.TrainingClassID    
                    Left Join Register_TrainingClass i on f.TrainingClassID=i.ID  
	                left join web_resource r on i.resourceid=r.id
	                left join Register_ReportPrintMap m on r.resourceid=m.resourceId
                    Where 1=1 ";
            if(Conditon!= null)  strSQL += Conditon;

            DataTable dtResult = new DataTable();
            DataSource.Query(strSQL, null, dtResult);

            return dtResult;
        }

        /// <summary>
        /// 报名缴费
        /// </summary>
        /// <param name="MemberRegisterID">报名表ID</param>
        /// <param name="TrainingClassID">培训班次ID</param>
        /// <param name="PaidBalance">实收学费</param>
        /// <param name="BookBalance">应收学费</param>
        /// <param name="SquareType">收费方式</param>
        /// <param name="BillNo">票据号</param>
        /// <param name="OccurDate">发生日期</param>
        /// <param name="Remark">备注</param>
        /// <returns>返回码#消息</returns>
        public string Pay(
                          string MemberRegisterID,
                          string TrainingClassID,
                          string PaidBalance, 
                          string BookBalance,
                          string SquareType,
                          string BillNo,
                          string OccurDate,
                          string Remark)
        {
            ParameterList arPara = new ParameterList();
            arPara.addParameter("@MemberRegisterID", System.Data.SqlDbType.BigInt, 0, MemberRegisterID);
            arPara.addParameter("@TrainingClassID", System.Data.SqlDbType.VarChar, 0, TrainingClassID);
            arPara.addParameter("@PaidBalance", System.Data.SqlDbType.Decimal, 0, PaidBalance);
            arPara.addParameter("@BookBalance", System.Data.SqlDbType.Decimal, 0, BookBalance);
            arPara.addParameter("@SquareType", System.Data.SqlDbType.Int, 0, SquareType);
            arPara.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 0, BillNo);
            arPara.addParameter("@OccurDate", System.Data.SqlDbType.SmallDateTime, 0, OccurDate);

            arPara.addParameter("@Remark", System.Data.SqlDbType.VarChar, 0, Remark);
            // The session value is converted with ToString, so a missing session or missing UserID
            // key throws before the procedure runs.
            arPara.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            // The procedure gets all the values as strings, each tagged with its SQL type.
            // Checking and conversion are left to ParameterList and the procedure.
            ReturnCode rc = DataSource.RunProc("Register_MemberRegisterPaymentAdd", arPara);

            arPara.clareParameters();

            // A result code of 0 with message "OK" would be returned as "0#OK". Callers split on
            // '#' to get the code back.
            return rc.Code + "#" + rc.Message;

        }

        /// <summary>
        /// 报名缴费冲帐
        /// </summary>
        /// <param name="MemberRegisterPaymentID">缴费记录ID</param>
        /// <returns>返回码#消息</returns>
        public string Cancel(string MemberRegisterPaymentID)
        {
            ParameterList arPara = new ParameterList();

            // Only the ID of the payment record to reverse and the operator are passed. The
            // reversal itself happens inside Register_MemberRegisterPaymentCancel.
            arPara.addParameter("@MemberRegisterPaymentID", System.Data.SqlDbType.BigInt, 0, MemberRegisterPaymentID);
            
            arPara.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            ReturnCode rc = DataSource.RunProc("Register_MemberRegisterPaymentCancel", arPara);

            arPara.clareParameters();

            return rc.Code + "#" + rc.Message;

        }

        /// <summary>
        /// 红冲再收
        /// </summary>
        /// <param name="ID">缴费记录ID</param>
        /// <returns>返回码#消息</returns>
        public string RePay(string ID)
        {
            ParameterList arPara = new ParameterList();

            // ID is the payment record to reverse and collect again. Like Pay and Cancel, the
            // procedure also receives the operator's UserID.
            arPara.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);

            arPara.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());

            ReturnCode rc = DataSource.RunProc("Register_MemberRegisterPaymentRePay", arPara);

            arPara.clareParameters();

            return rc.Code + "#" + rc.Message;

        }
    }
}
