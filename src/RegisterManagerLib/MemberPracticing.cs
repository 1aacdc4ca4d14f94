/*
 * Writes and reads practitioner records: a Register_Member row with a linked Register_Practicing
 * row, their training, contest, honor and bad-news child rows, and staged entries in
 * Register_Practicing_Temp. InsertTemp stages an entry; AddAudit later edits it and, on approval,
 * copies it into the matching child table in the same batch. Most write methods turn the
 * DataSource result into a JSON string: code 200 when DataSource reports 100, and code 100
 * otherwise. InsertTemp returns the raw code instead. Reads use stored procedures or plain queries
 * and return a DataSet or DataTable.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Ado;
using Newtonsoft.Json;

namespace RegisterManagerLib
{
    public class MemberPracticing
    {
        public MemberPracticing()
        {

        }

        /// <summary>
        /// 添加登记人员
        /// </summary>
        public string AddPracticing(string practicingType, string userIdent, string account, string userName, string passWord, string name, string postTitle,string mobilePhone)
        {
            string strSql = string.Empty;
            // The member insert and "Select @@IDENTITY" run as one batch, so the query's single
            // result cell is the ID just generated for Register_Member.
            strSql = @"Insert Into Register_Member(MemberType,RegisterID,MemberName,PassWord,CardID,Mobile) 
                    Values(@MemberType,@RegisterID,@MemberName,@PassWord,@CardID,@Mobile);Select @@IDENTITY ";

            ParameterList memberParas = new ParameterList();
            memberParas.addParameter("@MemberType", PublicFuction.CNullToStr(practicingType));
            memberParas.addParameter("@RegisterID", PublicFuction.CNullToStr(account));
            memberParas.addParameter("@MemberName", PublicFuction.CNullToStr(userName));
            memberParas.addParameter("@PassWord", PublicFuction.CNullToStr(passWord));
            // postTitle is stored in the CardID column. userName fills MemberName, while name goes
            // to the practicing row below.
            memberParas.addParameter("@CardID", PublicFuction.CNullToStr(postTitle));
            memberParas.addParameter("@Mobile", PublicFuction.CNullToStr(mobilePhone));

            DataTable dtMemberID = new DataTable();
            DataSource.Query(strSql,memberParas,dtMemberID);

            // This member ID links the practicing row, so the member insert must run first. The
            // batch must return at least one row, or Rows[0] fails.
            long memberID = PublicFuction.CNullToInt64(dtMemberID.Rows[0][0]);

            strSql = @"Insert Into Register_Practicing(MemberID,UserIdent,Name,CreateUserID) 
                    Values(@MemberID,@UserIdent,@Name,@CreateUserID)";

            ParameterList practParas = new ParameterList();
            practParas.addParameter("@MemberID", memberID.ToString());
            practParas.addParameter("@UserIdent", PublicFuction.CNullToStr(userIdent));
            practParas.addParameter("@Name", PublicFuction.CNullToStr(name));
            // The creator recorded is the current SystemUsers.UserID.
            practParas.addParameter("@CreateUserID", PublicFuction.CNullToStr(SystemUsers.UserID));

            ReturnCode returncode = DataSource.Execute(strSql, practParas);

            // Only the practicing insert decides the JSON result; the outcome of the member insert
            // is not examined.
            if (returncode.Code == 100)
            {
                return JsonConvert.SerializeObject(new { code = 200, msg = "操作成功！" });
            }
            else
            {
                return JsonConvert.SerializeObject(new { code = 100, msg = "操作失败！" });
            }


        }
        /// <summary>
        /// 添加从业人员所有数据
        /// </summary>
        public string AddPracticingAll(string HeadFileID,string UserIdent,string Name, string CompanyName, string Sex, string PostTitle, 
            string EmployeeID, string PractID, string Train, string Contest, string Honor, string BadNews)
        {
            string strSql = string.Empty;
            // PractID names an existing practicing row, and its MemberID picks the member row to
            // update. Rows[0] requires that the row exists.
            strSql = @"Select MemberID From Register_Practicing Where ID = @PractID";

            ParameterList practIdParas = new ParameterList();
            practIdParas.addParameter("@PractID", PublicFuction.CNullToStr(PractID));

            DataTable dtMemberID = new DataTable();
            DataSource.Query(strSql, practIdParas, dtMemberID);

            long memberID = PublicFuction.CNullToInt64(dtMemberID.Rows[0][0]);

            // memberID is a long, so only digits are concatenated here. PostTitle goes to CardID,
            // as in AddPracticing.
            strSql = @"Update Register_Member Set Sex=@Sex,CardID=@CardID Where ID = "+ memberID;

            ParameterList memberParas = new ParameterList();
            memberParas.addParameter("@Sex", PublicFuction.CNullToStr(Sex));
            memberParas.addParameter("@CardID", PublicFuction.CNullToStr(PostTitle));

            DataSource.Query(strSql, memberParas, dtMemberID);

            //添加从业人员数据        
            strSql = @"Update Register_Practicing Set HeadFileID=@HeadFileID,UserIdent=@UserIdent
                        ,Name=@Name,CompanyName=@CompanyName,EmployeeID=@EmployeeID Where ID = @PractID";

            ParameterList practParas = new ParameterList();
            practParas.addParameter("@HeadFileID", PublicFuction.CNullToStr(HeadFileID));
            practParas.addParameter("@UserIdent", PublicFuction.CNullToStr(UserIdent));
            practParas.addParameter("@Name", PublicFuction.CNullToStr(Name));
            practParas.addParameter("@CompanyName", PublicFuction.CNullToStr(CompanyName));
            practParas.addParameter("@EmployeeID", PublicFuction.CNullToStr(EmployeeID));
            practParas.addParameter("@PractID", PublicFuction.CNullToStr(PractID));

            DataSource.Query(strSql, practParas, dtMemberID);

            // A null argument becomes "", which Json.NET deserializes to null. The ?? then
            // supplies an empty array, so a missing list adds no rows.
            Train[] allTrain = JsonConvert.DeserializeObject<Train[]>(Train ?? "") ?? new Train[0];
            Contest[] allContest = JsonConvert.DeserializeObject<Contest[]>(Contest ?? "") ?? new Contest[0];
            Honor[] allHonor = JsonConvert.DeserializeObject<Honor[]>(Honor ?? "") ?? new Honor[0];
            BadNews[] allBadNews = JsonConvert.DeserializeObject<BadNews[]>(BadNews ?? "") ?? new BadNews[0];

            ParameterList insertParas = new ParameterList();
            insertParas.addParameter("@PractID", PublicFuction.CNullToStr(PractID));
            // index runs across all four loops and never restarts, so every parameter name in the
            // shared batch is unique. For example, two trainings and one contest give @TrainDate0,
            // @TrainDate1 and @ContestDate2. All inserts reuse the one @PractID.
            int index = 0;

            //添加培训数据
            strSql = string.Empty;
            foreach (Train train in allTrain)
            {
                strSql += @"Insert Into Register_Practicing_Train(PractID,TrainDate,TrainName,TrainCompanyName) Values(@PractID,@TrainDate" +
                          index + @",@TrainName" + index + @",@TrainCompanyName" + index + @")";
                insertParas.addParameter("@TrainDate" + index, PublicFuction.CNullToStr(train.TrainDate));
                insertParas.addParameter("@TrainName" + index, PublicFuction.CNullToStr(train.TrainName));
                insertParas.addParameter("@TrainCompanyName" + index, PublicFuction.CNullToStr(train.TrainCompanyName));
                index++;
            }

            //添加考核数据
            foreach (Contest contest in allContest)
            {
                strSql += @"Insert Into Register_Practicing_Contest(PractID,ContestDate,ContestName,ContestCompanyName) Values(@PractID,@ContestDate" +
                          index + @",@ContestName" + index + @",@ContestCompanyName" + index + @")";
                insertParas.addParameter("@ContestDate" + index, PublicFuction.CNullToStr(contest.ContestDate));
                insertParas.addParameter("@ContestName" + index, PublicFuction.CNullToStr(contest.ContestName));
                insertParas.addParameter("@ContestCompanyName" + index, PublicFuction.CNullToStr(contest.ContestCompanyName));
                index++;
            }

            //添加荣誉数据
            foreach (Honor honor in allHonor)
            {
                strSql += @"Insert Into Register_Practicing_Honor(PractID,HonorDate,HonorName,HonorCompanyName) Values(@PractID,@HonorDate" +
                          index + @",@HonorName" + index + @",@HonorCompanyName" + index + @")";
                insertParas.addParameter("@HonorDate" + index, PublicFuction.CNullToStr(honor.HonorDate));
                insertParas.addParameter("@HonorName" + index, PublicFuction.CNullToStr(honor.HonorName));
                insertParas.addParameter("@HonorCompanyName" + index, PublicFuction.CNullToStr(honor.HonorCompanyName));
                index++;
            }

            //添加不良记录数据
            foreach (BadNews badnews in allBadNews)
            {
                strSql += @"Insert Into Register_Practicing_BadNews(PractID,BadNewsDate,BadNewsRemark) Values(@PractID,@BadNewsDate" +
                          index + @",@BadNewsRemark" + index + @")";
                insertParas.addParameter("@BadNewsDate" + index, PublicFuction.CNullToStr(badnews.BadNewsDate));
                insertParas.addParameter("@BadNewsRemark" + index, PublicFuction.CNullToStr(badnews.BadNewsRemark));
                index++;
            }

            // All child inserts go to the database as one batch. When every list is empty there is
            // nothing to run, and success is reported without a database call.
            if (!string.IsNullOrEmpty(strSql))
            {
                ReturnCode returncode = DataSource.Execute(strSql, insertParas);

                if (returncode.Code == 100)
                {
                    return JsonConvert.SerializeObject(new { code = 200, msg = "操作成功！" });
                }
                else
                {
                    return JsonConvert.SerializeObject(new { code = 100, msg = "操作失败！" });
                }
            }
            else
            {
                return JsonConvert.SerializeObject(new { code = 200, msg = "操作成功！" });
            }
        }

        /// <summary>
        /// Shape of each element of the Train JSON array given to AddPracticingAll; JSON keys are
        /// mapped onto these property names.
        /// </summary>
        class Train
        {
            public string TrainDate { get; set; }
            public string TrainName { get; set; }
            public string TrainCompanyName { get; set; }
        }

        /// <summary>
        /// Shape of each element of the Contest JSON array given to AddPracticingAll.
        /// </summary>
        class Contest
        {
            public string ContestDate { get; set; }
            public string ContestName { get; set; }
            public string ContestCompanyName { get; set; }
        }

        /// <summary>
        /// Shape of each element of the Honor JSON array given to AddPracticingAll.
        /// </summary>
        class Honor
        {
            public string HonorDate { get; set; }
            public string HonorName { get; set; }
            public string HonorCompanyName { get; set; }
        }

        /// <summary>
        /// Shape of each element of the BadNews JSON array given to AddPracticingAll.
        /// </summary>
        class BadNews
        {
            public string BadNewsDate { get; set; }
            public string BadNewsRemark { get; set; }
        }

        /// <summary>
        /// 删除人员
        /// </summary>
        public string DeletePract(string ID,string practType)
        {
            string strSql = string.Empty;

            ParameterList paralist = new ParameterList();
            // ID is a comma-separated list. Each item is trimmed and bound as its own parameter,
            // so "5, 7" yields "@ID0,@ID1" with the values 5 and 7. A null or empty ID produces no
            // parameters.
            string[] ids = string.IsNullOrEmpty(ID) ? new string[0] : ID.Split(',');
            string idList = string.Empty;
            for (int i = 0; i < ids.Length; i++)
            {
                idList += (i == 0 ? "@ID" : ",@ID") + i;
                paralist.addParameter("@ID" + i, SqlDbType.NVarChar, 50, ids[i].Trim());
            }

            // practType picks the child table to delete from. A value other than the four names
            // leaves strSql empty.
            switch(practType)
            {
                case "Train":
                    strSql = @"Delete From Register_Practicing_Train Where ID in ("+idList+")";
                    break;
                case "Contest":
                    strSql = @"Delete From Register_Practicing_Contest Where ID in (" + idList + ")";
                    break;
                case "Honor":
                    strSql = @"Delete From Register_Practicing_Honor Where ID in (" + idList + ")";
                    break;
                case "BadNews":
                    strSql = @"Delete From Register_Practicing_BadNews Where ID in (" + idList + ")";
                    break;
            }

            ReturnCode returncode = DataSource.Execute(strSql, paralist);

            if (returncode.Code == 100)
            {
                return JsonConvert.SerializeObject(new { code = 200, msg = "操作成功！" });
            }
            else
            {
                return JsonConvert.SerializeObject(new { code = 100, msg = "操作失败！" });
            }

        }

        /// <summary>
        /// 根据ID获得从业人员
        /// </summary>
        public DataSet GetPracticingById(string ID)
        {
            ParameterList paralist = new ParameterList();
            paralist.addParameter("@ID",SqlDbType.NVarChar, 50, ID);

            DataSet ds = new DataSet();
            // Every result table the procedure returns is kept in the DataSet handed back to the
            // caller.
            ReturnCode returnCode = DataSource.RunProc("Practicing_GetListByID", paralist, ds);
            return ds;
        }

        /// <summary>
        /// 根据条件获得从业人员
        /// </summary>
        public DataSet GetPracticingByCondition(string Condition)
        {
            // The condition string is turned into named procedure parameters by CreateParameter,
            // which documents its format.
            ParameterList paralist = CreateParameter(Condition);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Practicing_GetListByCondition", paralist, ds);
            return ds;
        }

        /// <summary>
        /// 将审核记录暂存
        /// </summary>
        public int InsertTemp(Hashtable hashtable)
        {
            // Each value comes from the Hashtable key of the same name; a missing key reads as
            // null before conversion.
            string strSql = @"Insert Into Register_Practicing_Temp(PractID,InfoType,InfoDate,InfoName,InfoCompanyName,InfoMobile,InfoRemark,InfoFileID) Values(@PractID,@InfoType,@InfoDate,@InfoName,@InfoCompanyName,@InfoMobile,@InfoRemark,@InfoFileID)";

            ParameterList paralist = new ParameterList();
            paralist.addParameter("@PractID", PublicFuction.CNullToStr(hashtable["PractID"]));
            paralist.addParameter("@InfoType", PublicFuction.CNullToStr(hashtable["InfoType"]));
            paralist.addParameter("@InfoDate", PublicFuction.CNullToStr(hashtable["InfoDate"]));
            paralist.addParameter("@InfoName", PublicFuction.CNullToStr(hashtable["InfoName"]));
            paralist.addParameter("@InfoCompanyName", PublicFuction.CNullToStr(hashtable["InfoCompanyName"]));
            paralist.addParameter("@InfoMobile", PublicFuction.CNullToStr(hashtable["InfoMobile"]));
            paralist.addParameter("@InfoRemark", PublicFuction.CNullToStr(hashtable["InfoRemark"]));
            paralist.addParameter("@InfoFileID", PublicFuction.CNullToStr(hashtable["InfoFileID"]));

            ReturnCode returnCode = DataSource.Execute(strSql, paralist);
            // Returns the raw DataSource code rather than JSON. Elsewhere in this class, 100 is
            // the value treated as success.
            return returnCode.Code;
        }

        /// <summary>
        /// 根据ID获得记录的审核信息
        /// </summary>
        public DataTable GetPracticingAuditById(long ID)
        {
            string strSql = string.Empty;

            // ID is a long, so only digits reach the SQL text, and no parameter list is passed.
            strSql = @"Select * from Register_Practicing_Temp Where ID = " + ID;

            DataTable dataTable = new DataTable();
            DataSource.Query(strSql, null, dataTable);

            return dataTable;
        }

        #region 私有方法

        private static ParameterList CreateParameter(string condition)
        {
            // A null condition is treated as empty and yields an empty parameter list.
            if (string.IsNullOrEmpty(condition)) condition = "";

            ParameterList paralist = new ParameterList();
            if (condition.Length == 0) return paralist;

            string[] condis = condition.Split('§');
            for (int i = 0; i < condis.Length; i++)
            {
                if (!string.IsNullOrEmpty(condis[i]))
                {
                    string str = condis[i].ToString();
                    string[] strs = str.Split('_');
                    paralist.addParameter("@" + strs[0], SqlDbType.NVarChar, 50, strs[1]);
                }
            }

            return paralist;
        }

        /// <summary>
        /// 审核时对Temp表修改数据
        /// </summary>
        public string AddAudit(string type,string PractID,string infoType, string infoDate,
            string infoName, string infoCompanyName,string Status,string Remark,string ID)
        {
            string strSql = string.Empty;

            ParameterList paralist = new ParameterList();
            // These five parameters are used by both branches; the rest are added only in the
            // audit branch.
            paralist.addParameter("@InfoType", PublicFuction.CNullToStr(infoType));
            paralist.addParameter("@InfoDate", PublicFuction.CNullToStr(infoDate));
            paralist.addParameter("@InfoName", PublicFuction.CNullToStr(infoName));
            paralist.addParameter("@InfoCompanyName", PublicFuction.CNullToStr(infoCompanyName));
            paralist.addParameter("@ID", PublicFuction.CNullToStr(ID));

            // Type "0" saves edits to the staged entry, and type "1" also records Status and
            // Remark. Any other type leaves strSql empty.
            if (type == "0")//暂存
            {
                strSql = @"Update Register_Practicing_Temp Set infoType=@InfoType,infoDate=@InfoDate" +
                 ",infoName=@InfoName,infoCompanyName=@InfoCompanyName Where ID = @ID";
            }
            if (type == "1")//审核
            {
                strSql = @"Update Register_Practicing_Temp Set infoType=@InfoType,infoDate=@InfoDate" +
                 ",infoName=@InfoName,infoCompanyName=@InfoCompanyName,Status=@Status"
                 + ",Remark=@Remark Where ID = @ID; ";
                paralist.addParameter("@Status", PublicFuction.CNullToStr(Status));
                paralist.addParameter("@Remark", PublicFuction.CNullToStr(Remark));
                paralist.addParameter("@PractID", PublicFuction.CNullToStr(PractID));
                // Status "1" appends an insert that copies the edited date, name and company into
                // the child table for infoType 1 (training), 2 (contest) or 3 (honor), in the same
                // batch as the update. Any other infoType or Status only updates the staged row.
                if (Status == "1")
                {
                    switch(infoType)
                    {
                        case "1":
                            strSql += @"Insert Into Register_Practicing_Train(PractID,TrainDate,TrainName,TrainCompanyName) Values(" +
                             @"@PractID,@InfoDate,@InfoName,@InfoCompanyName)";
                            break;
                        case "2":
                            strSql += @"Insert Into Register_Practicing_Contest(PractID,ContestDate,ContestName,ContestCompanyName) Values(" +
                             @"@PractID,@InfoDate,@InfoName,@InfoCompanyName)";
                            break;
                        case "3":
                            strSql += @"Insert Into Register_Practicing_Honor(PractID,HonorDate,HonorName,HonorCompanyName) Values(" +
                             @"@PractID,@InfoDate,@InfoName,@InfoCompanyName)";
                            break;
                    }
                }
            }

            ReturnCode returncode = DataSource.Execute(strSql, paralist);

            // Uses the same mapping as the other write methods: DataSource code 100 becomes JSON
            // code 200.
            if (returncode.Code == 100)
            {
                return JsonConvert.SerializeObject(new { code = 200, msg = "操作成功！" });
            }
            else
            {
                return JsonConvert.SerializeObject(new { code = 100, msg = "操作失败！" });
            }
        }



        #endregion
    }
}
