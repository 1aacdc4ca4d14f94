/*
 * Manages Register_MemberClassPermit rows, which tie a member to a training class and classroom,
 * with a generated student code and a QR image file name. The Query overloads join member, class
 * and classroom details onto each permit and append caller-supplied condition text after "Where
 * 1=1". InsertMore creates several permits in one command. Update rewrites one permit and fills in
 * a missing image name. DeleteMore asks InAttendance first and refuses the whole batch when any
 * permit already has attendance records.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using COSystemLib.Base;
using System.Web.UI;
using COSystemLib;
namespace RegisterManagerLib
{
    public class MemberClassPermit
    {
        public DataTable Query(string Conditon)
        {
            // The join on Register_ClassSystemUser adds no columns, but one permit can match
            // several of its rows, and distinct folds those repeats back into one. Ordering by
            // newest ID is appended only with a non-null condition.
            string queryString = "Select distinct a.*,b.MemberName,b.MemberID as B_MemberID,B.CardID,B.EntName, c.TrainingEndDate,c.TrainingBeginDate, c.TrainingClassName ,c.StudyDate,c.StudyPlace,c.TrainingEndDateContent,f.ClassRoomName,f.ClassRoomPlace,f.CooperatePartner \n  from Register_MemberClassPermit a \n left join Register_Member b on a.MemberID = b.ID \n Left Join Register_TrainingClass c on a.TrainingClassID = c.ID \n left join Register_ClassSystemUser e on a.TrainingClassID = e.ClassID \n Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID \n Where 1=1 \n";
            if (Conditon != null)
                queryString = queryString + Conditon + "  order by a.id desc";
            DataTable retTable=new DataTable();
            DataSource.Query(queryString, null, retTable);
            return retTable;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>查询结果</returns>
        public DataTable Query(string Conditon, string orderBy)
        {
            // Unlike the one-argument overload, EntName falls back to the member's WorkCompany
            // when it is null, and sex, address and phone fields are included.
            string queryString = "Select distinct a.*,b.MemberName,b.MemberID as B_MemberID,B.CardID,Isnull(B.EntName,B.WorkCompany) EntName,b.Sex,b.Address,b.PostCode,b.Phone,b.Mobile, c.TrainingEndDate,c.TrainingBeginDate, c.TrainingClassName ,c.StudyDate,c.StudyPlace,c.TrainingEndDateContent ,f.ClassRoomName,f.ClassRoomPlace,f.CooperatePartner  \n  from Register_MemberClassPermit a \n left join Register_Member b on a.MemberID = b.ID \n Left Join Register_TrainingClass c on a.TrainingClassID = c.ID \n left join Register_ClassSystemUser e on a.TrainingClassID = e.ClassID \n Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID \n Where 1=1 \n";
            if (Conditon != null)
                queryString += Conditon;
            if (!string.IsNullOrEmpty(orderBy))
                queryString += " order By " + orderBy;

            DataTable retTable = new DataTable();
            DataSource.Query(queryString, null, retTable);
            return retTable;
        }

        /// <summary>
        /// MemberIDList is comma-separated. Each piece that parses as a long gets one insert and
        /// the rest are skipped, so "4,x,9" yields two permits. If no piece parses, the builder
        /// stays empty and nothing is executed.
        /// </summary>
        public ReturnCode InsertMore(string MemberIDList,  string TrainingClassID, long TrainingClassRoomID, string Remark)
        {
            StringBuilder strSql = new StringBuilder();
           
            string[] ids = MemberIDList.Split(',');
            foreach (string str in ids)
            {
                long MemberID=0;
                // A role code is fetched and confirmed for every piece, before the parse check, so
                // a skipped piece still makes both calls. The fetched text must contain at least
                // two '&' separators, or reading Codes[2] throws outside the try.
                string maxCode = COSystemLib.Base.PublicFuction.GetRoleCode("10602501");
                string[] Codes = maxCode.Split('&');

                // The confirmed code, with its '&' characters removed, is stored as the permit's
                // StudentID.
                string fixCode = COSystemLib.Base.PublicFuction.ConfirmRoleCode("10602501", Codes[0], Codes[1], Codes[2]).Replace("&","");
                if (long.TryParse(str,out MemberID))
                {
                    strSql.AppendLine("insert into Register_MemberClassPermit (MemberID,TrainingClassID,StudentID,TrainingClassRoomID,Remark,QRCodeImageName)");
                    // Each permit gets its own GUID-based .jpg name in QRCodeImageName. MemberID
                    // and the classroom ID are written as digits, while the class ID and remark
                    // stay parameters.
                    strSql.AppendLine("values (" + MemberID + ",@TrainingClassID,'" + fixCode + "'," + TrainingClassRoomID + ",@Remark,'"+Guid.NewGuid().ToString()+".jpg')");
                } 
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@TrainingClassID", TrainingClassID);
            pList.addParameter("@Remark", Remark);
            ReturnCode returnCode = new ReturnCode();

            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), pList);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }


            return returnCode;
        }

        public ReturnCode DeleteMore(string IDCollection)
        {
            ReturnCode returnCode = new ReturnCode();
            // The check covers all IDs together: one permit with attendance makes the method
            // return -10 and delete none. The message says attendance records exist, so the
            // student cannot be deleted. Neither this path nor Execute below is wrapped in try, so
            // their exceptions reach the caller.
            if (InAttendance(IDCollection))
            {
                returnCode.Code = -10;
                returnCode.Summary = "学员已经存在考勤信息，不能删除";
            }
            else
            {
                string strSql = "delete from Register_MemberClassPermit where ID in (" + string.Join(",", Array.ConvertAll(IDCollection.Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ")";

                returnCode = COSystemLib.DataSource.Execute(strSql.ToString(), null);
               
            }
            return returnCode;
        }

        public bool InAttendance(string ids)
        {
            // IDs go through CNullToInt64 just as in DeleteMore, so both statements see the same
            // list; the answer is read from the single row that count(*) returns.
            string sql = " select count(*) from  Register_StudentAttendance a where a.MemberClassPermitID in(" + string.Join(",", Array.ConvertAll(ids.Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ")";
            DataTable retTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, retTable);

            return COSystemLib.Base.PublicFuction.CNullToInt(retTable.Rows[0][0])>0;
        }
        public ReturnCode Update(string Id,string  MemberID,string  TrainingClassID,long TrainingClassRoomID,string  Remark)
        {
            ReturnCode returnCode=new ReturnCode();
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Update Register_MemberClassPermit set ");
            strSql.AppendLine("MemberID=@MemberID,TrainingClassID=@TrainingClassID,TrainingClassRoomID=" + TrainingClassRoomID + ",Remark=@Remark");
            strSql.AppendLine("where Id=@Id");
            // Runs in the same batch after the main update and assigns a newid-based .jpg name
            // only when QRCodeImageName is null or empty, so an existing image name is kept.
            strSql.AppendLine("Update Register_MemberClassPermit Set QRCodeImageName=convert(varchar(100),newid())+'.jpg' where id=@Id and isnull(QRCodeImageName,'')='' and isnull(CHARINDEX('.jpg', QRCodeImageName),0)<=0");
            ParameterList pList = new ParameterList();
            pList.addParameter("@MemberID", MemberID);
            pList.addParameter("@TrainingClassID", TrainingClassID);
            pList.addParameter("@Remark", Remark);
            pList.addParameter("@Id", Id);
            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), pList);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }
            return returnCode;

        }
    }
}
