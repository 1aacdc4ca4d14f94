/*
 * Reads, saves and removes the students placed in one training class arrangement. Query joins
 * student rows to member, registration and class names. SaveStudents takes one packed string of
 * students: GetAllStudentUpdateInsert splits it per student, GetOneStudentUpdateInsert chooses an
 * UPDATE or an INSERT for each piece, and all the pieces are wrapped in a single T-SQL
 * transaction. That transaction runs with one @MemberRegisterTrainingClassID parameter, so a
 * failing statement rolls back every student in the batch. Delete passes removal to a stored
 * procedure.
 */
using System;
using System.Data;
using System.Text;


namespace RegisterManagerLib
{
    /// <summary>
    /// Register_TrainingClassStudent 的摘要说明
    /// </summary>
    public class TrainingClassStudent
    {
        public DataTable Query(string condition)
        {
            // The inner joins drop students whose arrangement, registration or class row is
            // missing, while the left join to register_member keeps students with no member row
            // and leaves memberName null; "where 1=1" lets the caller's condition start with AND.
            string selectSql = @"select a.* ,b.memberName,c.MemberRegisterID,c.TrainingClassId,e.trainingClassName 
from Register_TrainingClassStudent a 
left join register_member b on a.memberID=b.ID 
join Register_MemberRegisterTrainingClass c on a.MemberRegisterTrainingClassId=c.ID 
join Register_MemberRegister d on c.MemberRegisterID =d.id 
join Register_TrainingClass e on c.TrainingClassId=e.id 
where 1=1 ";
            // A null condition adds nothing; any other text, including "", is appended exactly as
            // given.
            if (condition != null)
            {
                selectSql += condition;
            }
            DataTable toReturn = new DataTable();
            COSystemLib.DataSource.Query(selectSql, null, toReturn);
            return toReturn;
        }
        ///思路：前端传过来一个student集合（包含memberid incertsql  updatesql）。如何保证整体有一个失败都不会导致脏数据？
        /// 思路：拼接所有student为大字符串---> 转为插入和更新sql ---->用sql事务执行
        public COSystemLib.Base.ReturnCode SaveStudents(string MemberRegisterTrainingClassID, string students)
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            //1. 行 = 分隔后的每个学员
            //2. 列 = [字段名][∝][值]
            string sqlTexts = GetAllStudentUpdateInsert(students, "Register_Member");
            try
            {
                COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
                // Every INSERT block in the batch refers to this bigint parameter, both for the
                // link row and for the Amount recount; the UPDATE statements do not use it.
                parameterList.addParameter("@MemberRegisterTrainingClassID", System.Data.SqlDbType.BigInt, 8, MemberRegisterTrainingClassID);
                rc = COSystemLib.DataSource.Execute(sqlTexts, parameterList);
            }
            catch (Exception ex)
            {
                // Any exception thrown during execution becomes Code -999 with its message in
                // Summary, so callers read the ReturnCode instead of catching.
                rc.Code = -999;
                rc.Summary = ex.Message;

            }
            return rc;
        }
        /// <summary>
        /// 删除学员安排
        /// </summary>
        /// <param name="memberRegisterTrainingClassID">每一次开班有唯一性</param>
        public COSystemLib.Base.ReturnCode Delete(string memberID, string memberRegisterTrainingClassID)
        {
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, memberID);
            parameterList.addParameter("@MemberRegisterTrainingClassID", System.Data.SqlDbType.BigInt, 8, memberRegisterTrainingClassID);
            // The procedure receives both ids as bigint, so the student is removed only from that
            // single class arrangement.
            COSystemLib.Base.ReturnCode toReturn = COSystemLib.DataSource.RunProc("Register_TrainingClassStudent_Delete", parameterList);
            return toReturn;
        }

        /// <summary>
        /// 学员Ajax提交 的解析方案
        /// </summary>
        private string GetAllStudentUpdateInsert(string students, string dbTableName)
        {
            string toReturn = string.Empty;
            // '№' separates students, and each piece is converted and concatenated in order; for
            // example, "Name∝A§Tel∝1№id∝5§Name∝B" yields one insert block followed by one update.
            string[] studentSets = students.Split('№');
            foreach (string student in studentSets)
            {
                toReturn += GetOneStudentUpdateInsert(student, dbTableName);
            }
            // All statements run inside one transaction; on any error the catch block rolls
            // everything back and re-raises the message at severity 16, so no partial set of
            // students is kept.
            return "begin try begin tran \n " + toReturn + " commit tran end try begin catch rollback tran declare @mess nvarchar(4000) set @mess = error_message() raiserror(@mess,16,1) end catch";
        }

        private string GetOneStudentUpdateInsert(string student, string dbTableName)
        {
            // A piece is an update only when its first field is named id (in any case).
            // "ID∝5§Name∝B" becomes an UPDATE, while "Name∝B§id∝5" becomes an INSERT that includes
            // the id as an ordinary column.
            if (student.ToLower().IndexOf("id∝") == 0) return ConvertToOneUpdateSql(student, dbTableName);
            else return ConvertToOneInsertSql(student, dbTableName);
        }
        /// <summary>
        /// 集合转为行
        /// </summary>
        private string ConvertToOneInsertSql(string student, string dbTableName)
        {

            // '§' separates fields and '∝' separates a name from its value; a field with no '∝',
            // or with more than one, is skipped.
            string[] columns = student.Split('§');
            string toReturnFields = string.Empty;
            string toReturnValues = string.Empty;
            int loopCount = 0;
            foreach (string column in columns)
            {
                string[] fieldValue = column.Split('∝');
                if (fieldValue.Length == 2)
                {
                    // loopCount only decides whether a comma goes before the next column and
                    // value.
                    if (loopCount == 0)
                    {
                        // Doubling ']' in names and ''' in values keeps each one inside its
                        // delimiters; every value is written as a string literal, and SQL Server
                        // converts it to the column type.
                        toReturnFields += "[" + fieldValue[0].Replace("]", "]]") + "]";
                        toReturnValues += "'" + fieldValue[1].Replace("'", "''") + "'";
                        loopCount++;
                    }
                    else
                    {
                        toReturnFields += ",[" + fieldValue[0].Replace("]", "]]") + "]";
                        toReturnValues += ",'" + fieldValue[1].Replace("'", "''") + "'";
                    }
                }
            }
            if (!string.IsNullOrEmpty(toReturnFields))
            {
                // Three statements per new student. The first inserts the member. The second links
                // the member to the arrangement, using SCOPE_IDENTITY(), the identity just created
                // by that insert. The third recounts Amount from the link table, so an arrangement
                // holding 3 students reads 4 afterwards. A piece with no valid field, such as the
                // empty one after a trailing '№', adds nothing.
                return "insert into " + dbTableName + " (" + toReturnFields + ") " +
                        "values(" + toReturnValues + ")  \n" +
                        "insert into Register_TrainingClassStudent(MemberRegisterTrainingClassID,MemberID) values( @MemberRegisterTrainingClassID,SCOPE_IDENTITY()) \n" +
                        "\n update Register_MemberRegisterTrainingClass set Amount = (select count(*) from Register_TrainingClassStudent where MemberRegisterTrainingClassID=@MemberRegisterTrainingClassID)  where ID=@MemberRegisterTrainingClassID ";

            }
            else
                return "";
        }

        private string ConvertToOneUpdateSql(string student, string dbTableName)
        {

            string[] columns = student.Split('§');
            StringBuilder toReturnFieldValue = new StringBuilder("Update " + dbTableName + " set ");
            StringBuilder toReturnSetClause = new StringBuilder();
            StringBuilder toReturnIDWhere = new StringBuilder();
            int loopCount = 0;
            foreach (string column in columns)
            {
                string[] fieldValue = column.Split('∝');
                if (fieldValue.Length == 2)
                {
                    // The id field goes to the WHERE clause as a number parsed by CNullToInt64
                    // rather than into the SET list.
                    if (fieldValue[0].ToLower() == "id")
                    {
                        toReturnIDWhere.Append(" id= " + COSystemLib.Base.PublicFuction.CNullToInt64(fieldValue[1]));
                        continue;
                    }
                    if (loopCount == 0)
                    {
                        toReturnSetClause.Append("[" + fieldValue[0].Replace("]", "]]") + "] = '" + fieldValue[1].Replace("'", "''") + "'");
                        loopCount++;
                    }
                    else
                    {
                        toReturnSetClause.Append(",[" + fieldValue[0].Replace("]", "]]") + "] = '" + fieldValue[1].Replace("'", "''") + "'");
                    }
                }
            }

            // A piece that holds only an id leaves the SET list empty. Its statement then fails,
            // and the transaction rolls back the whole batch. Updates do not recount Amount.
            toReturnFieldValue.Append(toReturnSetClause.ToString() + " where " + toReturnIDWhere.ToString());
            return toReturnFieldValue.ToString();
        }
    }
}
