/*
 * Reads and maintains training classes attached to published web resources: procedure lookups, a
 * listing with per-class registration and hotel counts, batch insert/update, deletes, and hotel
 * lookups for a resource's classes. Queries build SQL text, run it through COSystemLib.DataSource
 * and return a DataTable. Write operations return a ReturnCode or its "code#summary" text.
 * Deleting a resource removes its classes, files and print mappings in one SQL transaction.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    public class Meeting_TrainingClass
    {
        /// <summary>
        /// 社会人报名选择培训班时用到的方法
        /// </summary>
        public System.Data.DataTable GetByResourceID(long resourceID, long memberID, string condition)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@ResourceID", System.Data.SqlDbType.BigInt, 8, resourceID);
            ps.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, memberID);
            ps.addParameter("@Condition", System.Data.SqlDbType.NVarChar, 800, condition);//注意：传入的字符串中不能有单引号，单引号用@代替(@@1)
            System.Data.DataTable dt = new System.Data.DataTable();
            // The ReturnCode is not inspected; callers get only the table the procedure filled.
            ReturnCode code = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClass_GetByResourceID", ps, dt);
            return dt;
        }

        /// <summary>
        /// 培训班信息管理
        /// </summary>
        public System.Data.DataTable Query(string Conditon)
        {
            // studentamount sums Amount over each class's registration links and is 0 when there
            // are none. RegisterAmount counts student rows per class, and RegisterHotelAmount
            // counts only students whose registration has IsHotel = 1. Status 0 is shown as '正常'
            // and any other value as '停止'.
            string sql = @"Select A.ID,A.TrainingClassName,A.OrderID,
				RegisterBeginDate,RegisterEndDate,OutsideRegisterBeginDate,OutsideRegisterEndDate,RegisterEndDateContent,TrainingBeginDate,TrainingEndDate,TrainingEndDateContent,StudyDate,StudyDateEnd,StudyPlace,StudyLink,ClassHour,Price,DiscountPrice,HotelPrice,HotelMealsPrice,LunchPrice,
				Case When Status = 0 then '正常' else '停止' end  as StatusExpress,Status,Remark,A.ResourceID,CreateUserID,CreateTime,UpdateUserID,
				TrainingClassType,StudentCount,HotelCount,HotelPrice,LunchPrice,isnull(b.amount,0) studentamount,
				UpdateTime ,R.RegisterAmount,R1.RegisterHotelAmount,A2.PublicDate,A2.title,A2.content 
from Register_Meeting_TrainingClass A 
  left join WEB_Resource A2 on A.ResourceID=A2.ID 
 Left  join  (
     select TrainingClassID,SUM(amount) amount  from Register_Meeting_MemberRegisterTrainingClass  
     group by TrainingClassID 
  ) b on a.ID=b.TrainingClassID 
 Left Join ( 
       Select B.TrainingClassID,Count(*) RegisterAmount from Register_Meeting_TrainingClassStudent A 
       Left Join Register_Meeting_MemberRegisterTrainingClass B On A.MemberRegisterTrainingClassID=B.ID 
       Group By B.TrainingClassID 
   ) R On A.ID=R.TrainingClassID  Left Join ( 
       Select B.TrainingClassID,Count(*) RegisterHotelAmount from Register_Meeting_TrainingClassStudent A 
       Left Join Register_Meeting_MemberRegisterTrainingClass B On A.MemberRegisterTrainingClassID=B.ID 
       Left Join Register_Meeting_MemberRegister C On B.MemberRegisterID=C.ID Where C.IsHotel IN(1) 
       Group By B.TrainingClassID 
   ) R1 On A.ID=R1.TrainingClassID  where  1=1   
";
            // The condition lands between "where 1=1" and the ORDER BY added next, so it must
            // start with " and ..." and must not contain its own ORDER BY.
            if (Conditon != null)
            {
                sql += Conditon;
            }
            sql += " Order By A.ResourceID Desc, A.OrderID, A.ID  ";
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        /// <summary>
        /// 培训班信息
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable mQuery(string Conditon)
        {
            // Concatenating a null Conditon adds nothing in C#, so null yields every class. The
            // report print map is matched through the web resource's ResourceId, not through the
            // class's own ResourceID.
            string sql = @"select a.*,C.IsShowVisit,C.IsShowMeals,C.IsShowHotel,C.IsAddTax,C.IsMeetSite,C.IsInvoice,C.IsWMeal,C.IsThrough,C.IsWechat
                                from Register_Meeting_TrainingClass a 
                                left join WEB_Resource b on b.id=a.ResourceID
                                left join Register_ReportPrintMap c on b.ResourceID=c.ResourceId 
                                where 1=1 " + Conditon;
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        public string DeleteMore(string IDList)
        {
            // Each comma-separated piece goes through PublicFuction.CNullToInt64 and back to text
            // before it is placed in the IN list; for example "3,5" gives "... Where ID in (3,5)".
            // Null input is treated as an empty string.
            string sql = " Delete From Register_Meeting_TrainingClass Where ID in (" + string.Join(",", Array.ConvertAll((IDList ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ")";
            ReturnCode code = COSystemLib.DataSource.Execute(sql, null);
            return code.Code.ToString() + "#" + code.Summary;
        }

        /// <summary>
        /// 培训班批量新增修改
        /// </summary>
        /// <param name="trainingClasses"></param>
        /// <returns></returns>
        public ReturnCode InsertUpdateMore(string trainingClasses)
        {
            ReturnCode result = new ReturnCode();
            // TrainingClass builds the whole batch of INSERT/UPDATE statements for the target
            // table from the serialized input.
            string sql = (new TrainingClass()).ConvertToAllInsertUpdateSql(trainingClasses, "Register_Meeting_TrainingClass");
            try
            {
                // When there is nothing to run, the freshly constructed ReturnCode is returned
                // unchanged.
                if (string.IsNullOrEmpty(sql))
                {
                    return result;
                }
                result = COSystemLib.DataSource.Execute(sql.ToString(), null);

            }
            catch (Exception ex)
            {
                // -99 marks an exception thrown while executing the batch, and the summary carries
                // its message.
                result.Code = -99;
                result.Summary = ex.Message;
            }
            return result;
        }

        public string DeleteResourceAndTraining(string web_resourceIdList)
        {
            ReturnCode result = new ReturnCode();
            // The list is normalized the same way as in DeleteMore: each piece is replaced by the
            // text of CNullToInt64's result before it is placed in the statements below.
            web_resourceIdList = string.Join(",", Array.ConvertAll((web_resourceIdList ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("Begin Transaction ");
            // Order matters here. Class rows, files and print maps are removed first because the
            // last two find their rows through web_resource subqueries. Deleting web_resource
            // earlier would leave those subqueries matching nothing.
            sql.AppendLine("Delete  from Register_Meeting_TrainingClass where resourceId in (" + web_resourceIdList + " ) ");
            sql.AppendLine("Delete  from system_file where fileID in");
            sql.AppendLine("(select fileID from web_resource where id in (" + web_resourceIdList + ") )");
            sql.AppendLine("Delete  from Register_ReportPrintMap where resourceId in ");
            sql.AppendLine("( select resourceId from web_resource where id in (" + web_resourceIdList + ") )");
            sql.AppendLine("Delete From web_resource Where ID in (" + web_resourceIdList + ")");
            sql.Append("Commit Transaction");

            try
            {
                result = COSystemLib.DataSource.Execute(sql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Only the summary is replaced here; the code keeps whatever the new ReturnCode
                // started with.
                result.Summary = ex.Message;
            }
            return result.Code.ToString() + "#" + result.Summary;
        }

        /// <summary>
        /// 获取培训酒店
        /// </summary>
        /// <param name="ResourceID"></param>
        /// <returns></returns>
        public DataTable GetMeetHotel(string ResourceID)
        {
            // The WHERE on b.ResourceID drops hotel rows whose class doesn't match, so the left
            // join behaves as an inner join. ResourceID is passed as a BigInt parameter.
            string ssql = @"select a.TrainingClassID,a.ID,a.HotelName,a.StandRoomSum,a.SingRoomSum 
                               From  Register_Resource_MeetPlaces a
                               left join Register_Meeting_TrainingClass b on b.ID=a.TrainingClassID
                               where b.ResourceID=@ResourceID  ";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ResourceID", System.Data.SqlDbType.BigInt, 8, ResourceID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(ssql.ToString(), ps, dt);
            return dt;
        }
        /// <summary>
        /// 获取培训酒店
        /// </summary>
        /// <param name="ResourceID"></param>
        /// <param name="TrainingClassID"></param>
        /// <returns></returns>
        public DataTable GetMeetHotel(string ResourceID, string TrainingClassID)
        {
            // This is the same lookup narrowed to one training class of that resource.
            string ssql = @"select a.TrainingClassID,a.ID,a.HotelName,a.StandRoomSum,a.SingRoomSum 
                               From  Register_Resource_MeetPlaces a
                               left join Register_Meeting_TrainingClass b on b.ID=a.TrainingClassID
                               where b.ResourceID=@ResourceID  and a.TrainingClassID=@TrainingClassID ";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ResourceID", System.Data.SqlDbType.BigInt, 8, ResourceID);
            ps.addParameter("@TrainingClassID", System.Data.SqlDbType.BigInt, 8, TrainingClassID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(ssql.ToString(), ps, dt);
            return dt;
        }
    }
}
