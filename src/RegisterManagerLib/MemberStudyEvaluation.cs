using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Web;

namespace RegisterManagerLib
{
   /// <summary>
   /// Data access for member study evaluations: a filtered query, delete by ID list, single and
   /// per-member batch insert, and update.
   /// </summary>
   public  class MemberStudyEvaluation
    {
       #region 查询学习评价
       public DataTable Query(string Conditon)
       {
           // Alias e is never selected, so it can only be used from Conditon. A class with several
           // system users repeats each evaluation once per user, and distinct collapses those
           // copies.
           string strSQL = 
        @"Select distinct a.*,b.MemberName,b.RegisterID,b.MemberID as B_MemberID,c.TrainingClassName ,c.StudyDate,c.StudyPlace 
  from Register_MemberStudyEvaluation a 
 left join Register_Member b on a.MemberID = b.ID 
 Left Join Register_TrainingClass c on a.TrainingClassID = c.ID 
 left join Register_ClassSystemUser e on a.TrainingClassID = e.ClassID 
 Where 1=1 
";
            // The descending order is added only together with a condition. A null condition
            // returns all rows in no stated order.
            if (Conditon != null)
            {
                strSQL = strSQL + Conditon+" order by a.id desc";
            }

           DataTable dtResult = new DataTable();
           DataSource.Query(strSQL, null, dtResult);

           return dtResult;
       }
       #endregion

       #region  删除
       public ReturnCode DeleteMore(string IDCollection)
       {
           ParameterList arPara = new ParameterList();
           List<string> idParams = new List<string>();
           // Each comma-separated item becomes its own parameter, with spaces and single quotes
           // trimmed. "'5', 7" binds @ID0="5" and @ID1="7" into "in (@ID0,@ID1)". Null or empty
           // input yields a single @ID0 bound to "".
           string[] ids = (IDCollection ?? "").Split(',');
           for (int index = 0; index < ids.Length; index++)
           {
               idParams.Add("@ID" + index);
               arPara.addParameter("@ID" + index, ids[index].Trim(' ', '\''));
           }
           string sqlStr = "delete from Register_MemberStudyEvaluation where ID in ("+ string.Join(",", idParams) +")";

           ReturnCode rc = new ReturnCode();
           try
           {
               if (string.IsNullOrEmpty(sqlStr.ToString())) { return rc; }
               rc = DataSource.Execute(sqlStr.ToString(), arPara);
           }
           catch (Exception ex)
           {
               // Any exception is turned into Code -99 with its message in Summary, so callers get
               // a ReturnCode instead of an exception.
               rc.Code = -99;
               rc.Summary = ex.Message;
           }

           return rc;
       }
       #endregion

       #region 新增
       /// <summary>
       ///  新增
       /// </summary>
       /// <param name="MemberID">会员ID</param>
       /// <param name="TrainingClassID">培训班次ID</param>
       /// <param name="StudyEvaluation">学习评价</param>
       /// <param name="StudyTimes">培训学时</param>
       /// <param name="IsExam">是否考核</param>
       /// <param name="UserID">操作用户ID</param>
       /// <param name="Remark">备注</param>
       /// <returns></returns>
       public ReturnCode Insert(string MemberID, string TrainingClassID,string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
       {
           string sqlStr = "insert into Register_MemberStudyEvaluation "+
                           "(MemberID,TrainingClassID,StudyEvaluation,StudyTimes,IsExam,UserID,Remark)"+
                            "values"+
                            "(@MemberID,@TrainingClassID,@StudyEvaluation,@StudyTimes,@IsExam,@UserID,@Remark)";

           ParameterList arPara = new ParameterList();
           arPara.addParameter("@MemberID", MemberID);
           arPara.addParameter("@TrainingClassID", TrainingClassID);
           // Null text fields are stored as empty strings. MemberID, TrainingClassID, StudyTimes
           // and IsExam are bound exactly as given.
           arPara.addParameter("@StudyEvaluation", StudyEvaluation ?? "");
           arPara.addParameter("@StudyTimes", StudyTimes);
           arPara.addParameter("@IsExam", IsExam);
           arPara.addParameter("@UserID", UserID ?? "");
           arPara.addParameter("@Remark", Remark ?? "");

           ReturnCode rc = new ReturnCode();
           try
           {
               if (string.IsNullOrEmpty(sqlStr.ToString())) { return rc; }
               rc =  DataSource.Execute(sqlStr.ToString(), arPara);
           }
           catch (Exception ex)
           {
               rc.Code = -99;
               rc.Summary = ex.Message;
           }

           return rc;
       }
       #endregion

       #region 选择多个会员批量新增 学习评价
       /// <summary>
       ///  选择多个会员批量新增
       /// </summary>
       /// <param name="MemberIDCollection">批量会员ID集合</param>
       /// <param name="TrainingClassID">培训班次ID</param>
       /// <param name="StudyEvaluation">学习评价</param>
       /// <param name="StudyTimes">培训学时</param>
       /// <param name="IsExam">是否考核</param>
       /// <param name="UserID">操作用户ID</param>
       /// <param name="Remark">备注</param>
       /// <returns></returns>
       public ReturnCode insertMore(Int64[] MemberIDCollection, string TrainingClassID, string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
       {
           StringBuilder sql = new StringBuilder();
           string sqlStr = "insert into Register_MemberStudyEvaluation (MemberID,TrainingClassID,StudyEvaluation,StudyTimes,IsExam,UserID,Remark)";

           // The batch holds one INSERT ... values pair per member, and all of them share the same
           // parameters. memberID is an Int64, so it is written into the text as a number.
           foreach (Int64 memberID in MemberIDCollection)
           {
               sql.AppendLine(sqlStr);
               sql.AppendLine("values("+ memberID + ",@TrainingClassID,@StudyEvaluation,@StudyTimes,@IsExam,@UserID,@Remark)");
           }

           ParameterList arPara = new ParameterList();
           arPara.addParameter("@TrainingClassID", TrainingClassID);
           arPara.addParameter("@StudyEvaluation", StudyEvaluation ?? "");
           arPara.addParameter("@StudyTimes", StudyTimes);
           arPara.addParameter("@IsExam", IsExam);
           arPara.addParameter("@UserID", UserID ?? "");
           arPara.addParameter("@Remark", Remark ?? "");

           ReturnCode rc = new ReturnCode();
           try
           {
               // An empty MemberIDCollection leaves the batch empty, so the default ReturnCode is
               // returned without touching the database.
               if (string.IsNullOrEmpty(sql.ToString())) { return rc; }
               rc = DataSource.Execute(sql.ToString(), arPara);
           }
           catch (Exception ex)
           {
               rc.Code = -99;
               rc.Summary = ex.Message;
           }

           return rc;
       }
       #endregion

       #region 更新学习评价
       /// <summary>
       /// 更新
       /// </summary>
       /// <param name="ID">ID</param>
       /// <param name="MemberID">会员ID</param>
       /// <param name="TrainingClassID">培训班次ID</param>
       /// <param name="StudyEvaluation">学习评价</param>
       /// <param name="StudyTimes">培训学时</param>
       /// <param name="IsExam">是否考核</param>
       /// <param name="UserID">操作用户ID</param>
       /// <param name="Remark">备注</param>
       /// <returns></returns>
       public ReturnCode Update(string ID, string MemberID, string TrainingClassID, string StudyEvaluation, string StudyTimes, string IsExam, string UserID, string Remark)
       {
           string sqlStr = "Update  Register_MemberStudyEvaluation "+
                           "set MemberID=@MemberID,TrainingClassID=@TrainingClassID,StudyEvaluation=@StudyEvaluation"+
                           ",StudyTimes=@StudyTimes,IsExam=@IsExam,UserID=@UserID,Remark=@Remark"+
                           " where ID=@ID";

           ParameterList arPara = new ParameterList();
           arPara.addParameter("@MemberID", MemberID);
           arPara.addParameter("@TrainingClassID", TrainingClassID);
           arPara.addParameter("@StudyEvaluation", StudyEvaluation ?? "");
           arPara.addParameter("@StudyTimes", StudyTimes);
           arPara.addParameter("@IsExam", IsExam);
           // UserID is bound as given here, without the "" default that Insert applies.
           arPara.addParameter("@UserID", UserID);
           arPara.addParameter("@Remark", Remark ?? "");
           arPara.addParameter("@ID", ID);

           ReturnCode rc = new ReturnCode();
           try
           {
               if (string.IsNullOrEmpty(sqlStr.ToString())) { return rc; }
               rc = DataSource.Execute(sqlStr.ToString(), arPara);
           }
           catch (Exception ex)
           {
               rc.Code = -99;
               rc.Summary = ex.Message;
           }

           return rc;
       }
       #endregion
    }
}
