/*
 * Manages the attendees listed under a registration's training-class link: listing them, deleting
 * one, and saving a batch of member or invoice-unit records sent as one delimited string. The save
 * path splits the string into records and fields and turns each record into a parameterized INSERT
 * or UPDATE. All statements are wrapped in one T-SQL transaction, so a failing record rolls back
 * the whole batch. Student deletes and member inserts recompute the link's Amount as the number of
 * student rows it has.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    public class Meeting_TrainingClassStudent
    {
        /** 用于查看是否已存在该名听课代表  */
        public System.Data.DataTable Query(string condition)
        {
            // The inner joins to the registration link, registration and class drop student rows
            // whose chain is incomplete. The caller's condition is appended after "where 1=1" and
            // needs a leading " and".
            string sql = @"select a.* ,b.memberName,c.MemberRegisterID,c.TrainingClassId,e.trainingClassName 
from Register_Meeting_TrainingClassStudent a 
left join register_member b on a.memberID=b.ID 
join Register_Meeting_MemberRegisterTrainingClass c on a.MemberRegisterTrainingClassId=c.ID 
join Register_Meeting_MemberRegister d on c.MemberRegisterID =d.id 
join Register_Meeting_TrainingClass e on c.TrainingClassId=e.id 
where 1=1 ";
            if (condition != null)
            {
                sql += condition;
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /** 保存学生名单  */
        public ReturnCode SaveStudents(string MemberRegisterTrainingClassID, string students)
        {
            ReturnCode result = new ReturnCode();
            ParameterList ps = new ParameterList();
            // The batch is built before the try, so an exception here reaches the caller instead
            // of becoming -999; a null students string, for example, throws when it is split.
            string sql = GetAllStudentUpdateInsert(MemberRegisterTrainingClassID, students, "Register_Member", ps);
            try
            {
                result = COSystemLib.DataSource.Execute(sql, ps);

            }
            catch (Exception ex)
            {
                result.Code = -999;
                result.Summary = ex.Message;
            }
            return result;
        }
        /** 保存开票单位名单  */
        public ReturnCode SaveInvoices(string MemberRegisterTrainingClassID, string students)
        {
            ReturnCode result = new ReturnCode();
            ParameterList ps = new ParameterList();
            // This uses the same batch builder aimed at Register_Invoice; unlike member inserts,
            // inserts here add no student link and leave Amount unchanged.
            string sql = GetAllStudentUpdateInsert(MemberRegisterTrainingClassID, students, "Register_Invoice", ps);
            try
            {
                result = COSystemLib.DataSource.Execute(sql, ps);

            }
            catch (Exception ex)
            {
                result.Code = -999;
                result.Summary = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 删除某个学生
        /// </summary>
        /// <param name="MemberID"></param>
        /// <param name="MemberRegisterTrainingClassID"></param>
        /// <returns></returns>
        public ReturnCode Delete(string MemberID, string MemberRegisterTrainingClassID)
        {
            ReturnCode result = new ReturnCode();
            // Removing the link row and then recounting keeps Amount equal to the number of
            // students still linked; for example, 3 students minus one leaves Amount = 2.
            string sql = @"delete from  Register_Meeting_TrainingClassStudent where MemberID = @MemberID and MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID
 update Register_Meeting_MemberRegisterTrainingClass set Amount = (select count(*) from Register_Meeting_TrainingClassStudent where MemberRegisterTrainingClassID=@MemberRegisterTrainingClassID)  where ID=@MemberRegisterTrainingClassID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, MemberID);
            ps.addParameter("@MemberRegisterTrainingClassID", System.Data.SqlDbType.BigInt, 8, MemberRegisterTrainingClassID);
            try
            { result = COSystemLib.DataSource.Execute(sql, ps); }
            catch (Exception ex)
            {
                result.Code = -999;
                result.Summary = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 删除某个学生
        /// </summary>
        /// <param name="trainingClassStudentID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long trainingClassStudentID)
        {
            ReturnCode result = new ReturnCode();
            ParameterList ps = new ParameterList();
            ps.addParameter("@TrainingClassStudentID", System.Data.SqlDbType.BigInt, 8, trainingClassStudentID);
            try
            { result = COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_Delete", ps); }
            catch (Exception ex)
            {
                result.Code = -999;
                result.Summary = ex.Message;
            }
            return result;
        }
        private string GetAllStudentUpdateInsert(string MemberRegisterTrainingClassID, string students, string dbTableName, ParameterList ps)
        {
            string sqlResult = string.Empty;
            // This parameter is added first and shared by every statement in the batch, so the
            // value parameters are numbered after it.
            ps.addParameter("@MemberRegisterTrainingClassID", MemberRegisterTrainingClassID);
            // Records are separated by '№'. A trailing separator yields an empty record, which the
            // insert builder turns into no SQL.
            string[] studentArray = students.Split('№');
            foreach (string student in studentArray)
            {
                sqlResult += GetOneStudentUpdateInsert(student, dbTableName, ps);
            }
            // The TRY/CATCH wraps every record's statements in one transaction. On error it rolls
            // back and re-raises the message with severity 16, so Execute sees the failure.
            return "begin try begin tran \n " + sqlResult + " commit tran end try begin catch rollback tran; declare @mess nvarchar(2000); set @mess = error_message(); raiserror(@mess,16,1) end catch";
        }
        private string GetOneStudentUpdateInsert(string student, string dbTableName, ParameterList ps)
        {
            // A record whose text begins with "id∝", in any letter case, updates an existing row,
            // and anything else is inserted; for example "ID∝7§MemberName∝A" updates while
            // "MemberName∝A" inserts.
            if (student.ToLower().IndexOf("id∝") == 0)
            {
                return ConvertToOneUpdateSql(student, dbTableName, ps);
            }
            else
            {
                return ConvertToOneInsertSql(student, dbTableName, ps);
            }
        }

        private string ConvertToOneInsertSql(string student, string dbTableName, ParameterList ps)
        {
            // Fields are separated by '§', and each key is separated from its value by '∝'. Pieces
            // that don't split into exactly two parts are skipped.
            string[] kvArray = student.Split('§');
            string sqlFields = string.Empty;
            string sqlFieldValues = string.Empty;
            int i = 0;
            foreach (string kv in kvArray)
            {
                string[] kvSimpleArray = kv.Split('∝');
                if (kvSimpleArray.Length == 2)
                {
                    if (i == 0)
                    {
                        // Column names are wrapped in brackets, with any ']' doubled.
                        sqlFields += "[" + kvSimpleArray[0].Replace("]", "]]") + "]";
                        // The placeholder name is taken from ParametersCount before the matching
                        // addParameter call, so the SQL and the added parameter agree. For
                        // example, with a count of 1, "MemberName∝A§Phone∝B" yields
                        // ([MemberName],[Phone]) values(@v1,@v2).
                        sqlFieldValues += "@v" + ps.ParametersCount;
                        i++;
                    }
                    else
                    {
                        sqlFields += ",[" + kvSimpleArray[0].Replace("]", "]]") + "]";
                        sqlFieldValues += ",@v" + ps.ParametersCount;
                    }
                    ps.addParameter("@v" + ps.ParametersCount, kvSimpleArray[1]);
                }
            }
            if (!string.IsNullOrEmpty(sqlFields))
            {
                // For Register_Member, the new member's identity from SCOPE_IDENTITY() is linked
                // to the registration class and Amount is recounted; other tables get only the
                // insert.
                return "insert into " + dbTableName + " (" + sqlFields + ") values(" + sqlFieldValues + ")  \n" + (dbTableName != "Register_Member" ? "" : @"
insert into Register_Meeting_TrainingClassStudent(MemberRegisterTrainingClassID,MemberID) values( @MemberRegisterTrainingClassID,SCOPE_IDENTITY()) 

 update Register_Meeting_MemberRegisterTrainingClass set Amount = (select count(*) from Register_Meeting_TrainingClassStudent where MemberRegisterTrainingClassID=@MemberRegisterTrainingClassID)  where ID=@MemberRegisterTrainingClassID ");
            }
            else { return ""; }

        }
        private string ConvertToOneUpdateSql(string student, string dbTableName, ParameterList ps)
        {
            string[] kvArray = student.Split('§');
            StringBuilder updateFields = new StringBuilder("Update " + dbTableName + " set ");
            StringBuilder updateFieldValues = new StringBuilder();
            StringBuilder whereCondition = new StringBuilder();
            int i = 0;
            foreach (string kv in kvArray)
            {
                string[] kvSimpleArray = kv.Split('∝');
                if (kvSimpleArray.Length == 2)
                {
                    // The id pair supplies the WHERE clause instead of a SET entry, but its value
                    // still becomes its own @v parameter.
                    if (kvSimpleArray[0].ToLower() == "id")
                    {
                        whereCondition.Append(" id= @v" + ps.ParametersCount + " \n");
                    }
                    else
                    {
                        if (i == 0)
                        {
                            updateFieldValues.Append("[" + kvSimpleArray[0].Replace("]", "]]") + "] = @v" + ps.ParametersCount);
                            i++;
                        }
                        else
                        {
                            updateFieldValues.Append(",[" + kvSimpleArray[0].Replace("]", "]]") + "] = @v" + ps.ParametersCount);
                        }
                    }
                    ps.addParameter("@v" + ps.ParametersCount, kvSimpleArray[1]);
                }
            }
            // For example, with a count of 1, "id∝7§MemberName∝A" gives "Update Register_Member
            // set [MemberName] = @v2 where  id= @v1". Updates never touch the student link or
            // Amount.
            updateFields.Append(updateFieldValues.ToString() + " where " + whereCondition.ToString());
            return updateFields.ToString();
        }
    }
}
