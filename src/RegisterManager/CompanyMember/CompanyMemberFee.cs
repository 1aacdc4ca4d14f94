/*
 * Reads and writes yearly fee records for company members in the Register_CompanyMemberFee table
 * through COSystemLib.DataSource, and CompanyMemberFeeEntity carries one record's values between
 * callers and the database. Writes go through parameterised SQL (Insert, Update, SendFeeExp),
 * through stored procedures (Save, AddSave, CreateFeeYear and the two-argument Delete), or through
 * SQL text built from hashtable key/value pairs. Reads return DataTables, and ConvertEntity turns
 * their rows into entities; it copes with the different column sets returned by the single-row
 * lookup and the paged query procedure. CompanyMemberFee has no fields, so each data method builds
 * its own parameter list and statement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// One fee row plus display columns from joined tables. Several properties (MemberName,
    /// MemberNo, CompanyName, StatusID, MemberType, MemberDate) are filled only when the query that
    /// produced the row returns those columns.
    /// </summary>
    public class CompanyMemberFeeEntity
    {
        public CompanyMemberFeeEntity()
        { }
        /// <summary>
        /// Sets only the twelve values stored directly in the fee row. FeePrice, FeeYearEnd,
        /// FeeType and the joined display values keep their defaults (0, null or empty) until they
        /// are set separately.
        /// </summary>
        public CompanyMemberFeeEntity(long iD, long memberID, int feeYear, decimal cost
			,string expressID,string payType,DateTime payDate,string remark
			,byte status,long updateUserID,string updateUserName,DateTime updateUserDate
            )
        {
            this._ID = iD;
            this._MemberID = memberID;
            this._FeeYear = feeYear;
            this._Cost = cost;
            this._ExpressID = expressID;
            this._PayType = payType;
            this._PayDate = payDate;
            this._Remark = remark;
            this._status = status;
            this._UpdateUserID = updateUserID;
            this._UpdateUserName = updateUserName;
            this._UpdateUserDate = updateUserDate;
        }

        private long _ID;
        public  string MemberName { get; set; }
        public int FeeYearEnd { get; set; }
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        /// <summary>
        /// Filled by ConvertEntity only when the source row has a non-empty StatusID column;
        /// otherwise it stays 0.
        /// </summary>
        public long StatusID { get; set; }

        public string CompanyName { get; set; }
        private long _MemberID;
        public long MemberID
        {
            set { _MemberID = value; }
            get { return _MemberID; }
        }
        public string MemberNo { get; set; }
        private int _FeeYear;
        public int FeeYear
        {
            set { _FeeYear = value; }
            get { return _FeeYear; }
        }


        /// <summary>
        ///会员类型0:单位会员   1：团体会员  2：个人会员  4：名誉会员
        /// </summary>
        public byte MemberType { get; set; }
        /// <summary>
        ///入会日期
        /// </summary>
        public string MemberDate { get; set; }
        /// <summary>
        ///缴费类别
        /// </summary>
        public int FeeType { get; set; }
        private decimal _Cost;
        /// <summary>
        /// 单位会员费
        /// </summary>
        public decimal Cost
        {
            set { _Cost = value; }
            get { return _Cost; }
        }
        /// <summary>
        /// 单位成员费
        /// </summary>
        public decimal FeePrice { get; set; }
        private string _ExpressID;
        /// <summary>
        /// 快递单号
        /// </summary>
        public string ExpressID
        {
            set { _ExpressID = value; }
            get { return _ExpressID; }
        }
        private string _PayType;
        /// <summary>
        /// 缴费类型 0 会费，1 汇款 ， 2 支票
        /// </summary>
        public string PayType
        {
            set { _PayType = value; }
            get { return _PayType; }
        }
        private DateTime _PayDate;
        /// <summary>
        /// 缴费日期
        /// </summary>
        public DateTime PayDate
        {
            set { _PayDate = value; }
            get { return _PayDate; }
        }
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }
        private byte _status;
        /// <summary>
        /// 当前会员状态： 0为新会员，1为正常会员，2为无效会员,3为已退会
        /// </summary>
        public byte status
        {
            set { _status = value; }
            get { return _status; }
        }
        private long _UpdateUserID;
        /// <summary>
        /// 更新者ID
        /// </summary>
        public long UpdateUserID
        {
            set { _UpdateUserID = value; }
            get { return _UpdateUserID; }
        }
        private string _UpdateUserName;
        /// <summary>
        /// 更新者姓名
        /// </summary>
        public string UpdateUserName
        {
            set { _UpdateUserName = value; }
            get { return _UpdateUserName; }
        }
        private DateTime _UpdateUserDate;
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateUserDate
        {
            set { _UpdateUserDate = value; }
            get { return _UpdateUserDate; }
        }
    }
}

namespace RegisterManager.CompanyMember
{
    public class CompanyMemberFee
    {
        /// <summary>
        /// Maps a fee-type code to a fixed label. Codes 2 through 8 each have their own label, and
        /// any other code, including 0, 1 and negatives, falls through to the default, which is the
        /// same label as code 2.
        /// </summary>
        public static string GetFeeType(int feeType)
        {
            switch (feeType)
            {
                case 2:
                    return "会员收费";
                case 5:
                    return "理事收费";
                case 6:
                    return "常务理事收费";
                case 3:
                    return "副会长收费";
                case 4:
                    return "副秘书长收费";
                case 7:
                    return "理事增补收费";
                case 8:
                    return "常务理事增补收费";
                default:
                    return "会员收费";
            }
        }

        /// <summary>
        /// The member id is bound as text, not as a number. The result is ordered newest fee year
        /// first, and within a year by the latest pay date. An unknown member gives an empty table,
        /// not null.
        /// </summary>
        public DataTable GetFeeListByMemberID(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", SqlDbType.NVarChar, 50, memberID);
            string sql = @"select *  from Register_CompanyMemberFee where MemberId=@MemberID order by FeeYear desc,PayDate desc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// Inserts the row and reads its new identity in the same batch, so SCOPE_IDENTITY returns
        /// this insert's key. The ID and UpdateUserName properties are not written.
        /// </summary>
        public ReturnCode Insert(CompanyMemberFeeEntity companyMemberFee, out long id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, companyMemberFee.MemberID);
            pl.addParameter("@FeeYear", SqlDbType.NVarChar, 10, companyMemberFee.FeeYear);
            pl.addParameter("@Cost", SqlDbType.Decimal, 9, companyMemberFee.Cost);
            pl.addParameter("@FeePrice", SqlDbType.Decimal, 9, companyMemberFee.FeePrice);
            pl.addParameter("@ExpressID", SqlDbType.NVarChar, 50, companyMemberFee.ExpressID);
            pl.addParameter("@PayType", SqlDbType.NVarChar, 20, companyMemberFee.PayType);
            pl.addParameter("@PayDate", SqlDbType.DateTime, 8, companyMemberFee.PayDate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, companyMemberFee.Remark);
            pl.addParameter("@status", SqlDbType.TinyInt, 1, companyMemberFee.status);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, companyMemberFee.UpdateUserID);
            pl.addParameter("@UpdateUserDate", SqlDbType.DateTime, 8, companyMemberFee.UpdateUserDate);

            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendLine("Insert into  Register_CompanyMemberFee(MemberID,FeeYear,FeePrice,Cost,ExpressID,PayType,PayDate,Remark,status,UpdateUserID,UpdateUserDate)");
            sqlStr.AppendLine("     values(@MemberID,@FeeYear,@FeePrice,@Cost,@ExpressID,@PayType,@PayDate,@Remark,@status,@UpdateUserID,@UpdateUserDate)");
            sqlStr.AppendLine("select SCOPE_IDENTITY()");


            DataTable dt = new DataTable();
            ReturnCode result = COSystemLib.DataSource.Query(sqlStr.ToString(), pl, dt);
            // If the batch returns no row, id is set to 0. Callers should treat 0 as "no row
            // created" and also check the returned code.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return result;
        }
        /// <summary>
        /// Overwrites every stored column of the row whose key equals the entity's ID. The whole
        /// entity must be filled in first, because properties left at their defaults replace the
        /// stored values.
        /// </summary>
        public ReturnCode Update(CompanyMemberFeeEntity companyMemberFee)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, companyMemberFee.ID);
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, companyMemberFee.MemberID);
            pl.addParameter("@FeeYear", SqlDbType.Int, 10, companyMemberFee.FeeYear);
            pl.addParameter("@Cost", SqlDbType.Decimal, 9, companyMemberFee.Cost);
            pl.addParameter("@FeePrice", SqlDbType.Decimal, 9, companyMemberFee.FeePrice);
            pl.addParameter("@ExpressID", SqlDbType.NVarChar, 50, companyMemberFee.ExpressID);
            pl.addParameter("@PayType", SqlDbType.NVarChar, 20, companyMemberFee.PayType);
            pl.addParameter("@PayDate", SqlDbType.DateTime, 8, companyMemberFee.PayDate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, companyMemberFee.Remark);
            pl.addParameter("@status", SqlDbType.TinyInt, 1, companyMemberFee.status);
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, companyMemberFee.UpdateUserID);
            pl.addParameter("@UpdateUserDate", SqlDbType.DateTime, 8, companyMemberFee.UpdateUserDate);

            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendLine("Update Register_CompanyMemberFee set MemberID=@MemberID,FeeYear=@FeeYear,FeePrice=@FeePrice,Cost=@Cost,ExpressID=@ExpressID,PayType=@PayType,PayDate=@PayDate,Remark=@Remark,status=@status,UpdateUserID=@UpdateUserID,UpdateUserDate=@UpdateUserDate");
            sqlStr.AppendLine("where ID=@ID");
            ReturnCode result = COSystemLib.DataSource.Execute(sqlStr.ToString(), pl);


            return result;
        }

        public ReturnCode Save(CompanyMemberFeeEntity companyMemberFee)
        {
            ParameterList pl = new ParameterList();
            // @ErrMsg has no value and must stay first: the code below reads it back by index 0
            // after the procedure runs.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 80);
            pl.addParameter("@ID", SqlDbType.BigInt, 8, companyMemberFee.ID);
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, companyMemberFee.MemberID);
            pl.addParameter("@FeeYear", SqlDbType.Int, 10, companyMemberFee.FeeYear);
            pl.addParameter("@FeeYearEnd", SqlDbType.Int, 10, companyMemberFee.FeeYearEnd);
            pl.addParameter("@FeePrice", SqlDbType.Decimal, 9, companyMemberFee.FeePrice);
            pl.addParameter("@Cost", SqlDbType.Decimal, 9, companyMemberFee.Cost);
            pl.addParameter("@PayType", SqlDbType.NVarChar, 20, companyMemberFee.PayType);
            pl.addParameter("@PayDate", SqlDbType.DateTime, 8, companyMemberFee.PayDate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, companyMemberFee.Remark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, companyMemberFee.UpdateUserID);



            ReturnCode result = COSystemLib.DataSource.RunProc("Register_CompanyMemberFee_Save", pl);

            // Only codes at or below -9010 replace Summary with the procedure's message. For
            // example, -9011 takes the text from @ErrMsg, while -1 keeps the Summary that
            // DataSource set.
            if (result.Code <= -9010)
            {
                result.Summary = pl.getParameter(0).Value.ToString();
            }


            return result;
        }

        public ReturnCode AddSave(CompanyMemberFeeEntity companyMemberFee, int RecommondID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 80);
            pl.addParameter("@ID", SqlDbType.BigInt, 8, companyMemberFee.ID);
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, companyMemberFee.MemberID);
            pl.addParameter("@RecommendID", SqlDbType.BigInt, 8, RecommondID);
            pl.addParameter("@FeeYear", SqlDbType.Int, 10, companyMemberFee.FeeYear);
            pl.addParameter("@FeeYearEnd", SqlDbType.Int, 10, companyMemberFee.FeeYearEnd);
            pl.addParameter("@FeePrice", SqlDbType.Decimal, 9, companyMemberFee.FeePrice);
            pl.addParameter("@Cost", SqlDbType.Decimal, 9, companyMemberFee.Cost);
            pl.addParameter("@PayType", SqlDbType.NVarChar, 20, companyMemberFee.PayType);
            pl.addParameter("@PayDate", SqlDbType.DateTime, 8, companyMemberFee.PayDate);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, companyMemberFee.Remark);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, companyMemberFee.UpdateUserID);



            ReturnCode result = COSystemLib.DataSource.RunProc("Register_CompanyMemberFeeAdd_Save", pl);

            // Same rule as in Save. @ErrMsg is parameter 0, and its text becomes Summary only for
            // codes at or below -9010.
            if (result.Code <= -9010)
            {
                result.Summary = pl.getParameter(0).Value.ToString();
            }


            return result;
        }


        public ReturnCode CreateFeeYear(decimal value2, decimal value3, decimal value4, decimal value5,
            decimal value6, decimal value7, decimal value8, decimal value9, decimal value10, decimal value11,
            decimal value12, decimal value13, decimal value14, decimal value15, int year)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Value2", SqlDbType.Decimal, 10, value2);
            pl.addParameter("@Value3", SqlDbType.Decimal, 10, value3);
            pl.addParameter("@Value4", SqlDbType.Decimal, 10, value4);
            pl.addParameter("@Value5", SqlDbType.Decimal, 10, value5);
            pl.addParameter("@Value6", SqlDbType.Decimal, 10, value6);
            pl.addParameter("@Value7", SqlDbType.Decimal, 10, value7);
            pl.addParameter("@Value8", SqlDbType.Decimal, 10, value8);
            pl.addParameter("@Value9", SqlDbType.Decimal, 10, value9);
            pl.addParameter("@Value10", SqlDbType.Decimal, 10, value10);
            pl.addParameter("@Value11", SqlDbType.Decimal, 10, value11);
            pl.addParameter("@Value12", SqlDbType.Decimal, 10, value12);
            pl.addParameter("@Value13", SqlDbType.Decimal, 10, value13);
            pl.addParameter("@Value14", SqlDbType.Decimal, 10, value14);
            pl.addParameter("@Value15", SqlDbType.Decimal, 10, value15);
            pl.addParameter("@FeeYear", SqlDbType.Int, 10, year);
            // The user id comes from the current HTTP session. This method therefore needs a live
            // request whose session holds "UserID", and it fails when no HttpContext is available,
            // for example on a background thread.
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, HttpContext.Current.Session["UserID"]);



            ReturnCode result = COSystemLib.DataSource.RunProc("Register_CompanyMemberFee_Create", pl);



            return result;
        }


        /// <summary>
        /// 删除收费
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode result = new ReturnCode();
            // Keeps only digits and commas, so an input like "12, 15;x" becomes "12,15" before it
            // is placed inside the IN lists.
            ids = Regex.Replace(ids ?? string.Empty, "[^0-9,]", "");
            // The order of the batch matters. It first collects the distinct MemberIDs of the fees
            // being deleted into a comma list, then deletes the fees, then points each affected
            // member's Register_CompanyMember_Status.FeeID at that member's remaining fee with the
            // highest FeeYear. If the members were collected after the delete, they would be gone.
            // A member with no fee left gets a NULL FeeID.
            string strSql = string.Format(@"declare @IDS varchar(3000)  ;
                            select @IDS=stuff((select ',' +convert(varchar(3000),MemberID) from Register_CompanyMemberFee 
                            where  ID in({0})  group by MemberID for xml path('') ),1,1,'' )  ;
                            Delete from Register_CompanyMemberFee where ID in({0})  ;
                            declare @sql varchar(3000) ='update Register_CompanyMember_Status 
                            set FeeID=(select top 1 ID from Register_CompanyMemberFee b where b.MemberID=Register_CompanyMember_Status.MemberID order by FeeYear desc) 
                            where MemberID in('+@IDS+')'
                            exec( @sql)", ids);
            result = COSystemLib.DataSource.Execute(strSql.ToString(), null);
            return result;
        }
        /// <summary>
        /// Deletes one fee through Register_CompanyMemberFee_Delete, passing the acting user, and
        /// returns the procedure's ReturnCode directly.
        /// </summary>
        public ReturnCode Delete(long id, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            return COSystemLib.DataSource.RunProc("Register_CompanyMemberFee_Delete", pl);

        }

        /// <summary>
        /// Joins through the fee's ExpressID column, so the table is empty when the fee has no
        /// linked express record or the fee id does not exist.
        /// </summary>
        public DataTable GetExpressByFeeID(long feeID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, feeID);

            DataTable dt = new DataTable();
            ReturnCode result = COSystemLib.DataSource.Query("select A.* from Register_ExpressRecord A inner join Register_CompanyMemberFee B on A.ID= B.ExpressID where B.ID=@ID", pl, dt);

            return dt;
        }

        /// <summary>
        /// Creates or edits the express (shipping) record tied to one fee. Every parameter is added
        /// up front because both branches below use the same list.
        /// </summary>
        public ReturnCode SendFeeExp(long feeID, long expressID, string title,
            long memberID, string expressNo,
            string expressCompany, DateTime expressDate,
            string acceptName, string acceptAddress,
            long userID)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, memberID);
            pl.addParameter("@ExpressID", SqlDbType.BigInt, 8, expressID);
            pl.addParameter("@ExpressNo", SqlDbType.NVarChar, 50, expressNo);
            pl.addParameter("@Title", SqlDbType.NVarChar, 50, title);
            pl.addParameter("@ExpressCompany", SqlDbType.NVarChar, 50, expressCompany);
            pl.addParameter("@ExpressDate", SqlDbType.DateTime, 8, expressDate);
            pl.addParameter("@AcceptName", SqlDbType.NVarChar, 50, acceptName);
            pl.addParameter("@AcceptAddress", SqlDbType.NVarChar, 1000, acceptAddress);
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 8, userID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, userID);

            pl.addParameter("@FeeID", SqlDbType.BigInt, 8, feeID);


            ReturnCode result = new ReturnCode();
            // A positive expressID means the record already exists and only its fields are
            // updated. Otherwise a new record is inserted, and its identity is written into the
            // fee row's ExpressID in the same batch, which links the fee to the new record.
            if (expressID > 0)
                result = COSystemLib.DataSource.Execute("update Register_ExpressRecord set Title=@Title,ExpressNo=@ExpressNo,ExpressCompany=@ExpressCompany,ExpressDate=@ExpressDate,AcceptName=@AcceptName,AcceptAddress=@AcceptAddress where ID=@ExpressID", pl);
            else
                result = COSystemLib.DataSource.Execute("insert into Register_ExpressRecord(Title,ExpressNo,ExpressCompany,ExpressDate,AcceptName,AcceptAddress,MemberID,CreateUserID,CreateDate) values(@Title,@ExpressNo,@ExpressCompany,@ExpressDate,@AcceptName,@AcceptAddress,@MemberID,@CreateUserID,getdate()); update Register_CompanyMemberFee set ExpressID = SCOPE_IDENTITY() where ID=@FeeID"
                    , pl);
            return result;
        }


        /// <summary>
        /// Returns null when no row matches. Otherwise the single row from Get, including the
        /// UpdateUserName from the users join, goes through ConvertEntity.
        /// </summary>
        public CompanyMemberFeeEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                return ConvertEntity(dt.Rows[0]);
            }
        }

        /// <summary>
        /// Returns null, with totalCount 0, when the paging procedure does not return both of its
        /// tables. Otherwise it returns one entity per row of the current page, which can be an
        /// empty list.
        /// </summary>
        public List<CompanyMemberFeeEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            if (dt == null) return null;

            List<CompanyMemberFeeEntity> list = new List<CompanyMemberFeeEntity>();
            CompanyMemberFeeEntity entity;
            foreach (DataRow dr in dt.Rows)
            {
                entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Builds the column list and the value list from one pass over the same enumerator, so
        /// each value stays in the same position as its key even though hashtable order is not
        /// defined.
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {

            IDictionaryEnumerator iht = ht.GetEnumerator();
            StringBuilder sqlStr = new StringBuilder();
            StringBuilder sqlStr1 = new StringBuilder();
            StringBuilder sqlStr2 = new StringBuilder();
            while (iht.MoveNext())
            {
                // Spaces are removed from the key and any closing bracket is doubled, so the name
                // stays a single bracketed identifier.
                sqlStr1.Append("[" + PublicFuction.CStrToSqlStr(iht.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty string becomes SQL Null. Any other value is quoted as text and left for
                // the database to convert to the column's type.
                if (!iht.Value.ToString().Equals(""))
                {
                    sqlStr2.Append("'" + PublicFuction.CStrToSqlStr(iht.Value.ToString()) + "',");
                }
                else
                {
                    sqlStr2.Append("Null,");
                }
            }
            // The statement is built only when there is at least one pair. Substring then drops
            // the trailing comma from both lists; for example "[A],[B]," becomes "[A],[B]".
            if (sqlStr1.Length > 0)
            {
                sqlStr.AppendLine("Insert into Register_CompanyMemberFee ");
                sqlStr.AppendLine("(");
                sqlStr.AppendLine(sqlStr1.ToString().Substring(0, sqlStr1.ToString().Length - 1));
                sqlStr.AppendLine(")");
                sqlStr.AppendLine("values");
                sqlStr.AppendLine("(");
                sqlStr.AppendLine(sqlStr2.ToString().Substring(0, sqlStr2.ToString().Length - 1));
                sqlStr.AppendLine(")");
                sqlStr.AppendLine("select SCOPE_IDENTITY()");
            }


            DataTable dt = new DataTable();
            ReturnCode result = COSystemLib.DataSource.Query(sqlStr.ToString(), null, dt);
            // The identity of the new row comes from the SCOPE_IDENTITY select appended above, and
            // id is 0 when no row comes back.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;

            return result;
        }

        /// <summary>
        /// Sets only the columns named in the hashtable on the row with the given ID, and leaves
        /// other columns unchanged.
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlStr = new StringBuilder();
            IDictionaryEnumerator iht = ht.GetEnumerator();
            sqlStr.AppendLine("Update Register_CompanyMemberFee Set");
            // i marks the first pair. The first assignment gets no leading comma, and every later
            // one is preceded by a comma.
            int i = 1;
            while (iht.MoveNext())
            {
                if (i > 1)
                {
                    sqlStr.Append(",");
                }
                else
                {
                    i++;
                }
                sqlStr.Append("[" + iht.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Insert(Hashtable), the value is trimmed before the check, so
                // whitespace-only values are also stored as Null. Single quotes are doubled in the
                // quoted value.
                if (!iht.Value.ToString().Trim().Equals(""))
                {
                    sqlStr.Append("'" + iht.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sqlStr.Append("Null");
                }
            }
            if (sqlStr.Length > 0)
            {
                sqlStr.AppendLine(" where ID=" + id);
            }
            ReturnCode result = COSystemLib.DataSource.Execute(sqlStr.ToString(), null);
            return result;
        }

        /// <summary>
        /// Selects every fee column plus the updating user's name from System_Users. The left join
        /// keeps the fee row even when no matching user exists, and then UpdateUserName is empty.
        /// </summary>
        private DataTable Get(long id)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select a.*,a9.UserName as UpdateUserName from Register_CompanyMemberFee a " +
            "          left join System_Users a9 on a.UpdateUserID=a9.UserID ");
            sql.AppendLine("where a.Id=" + id);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Columns that only some queries return are checked with Columns.Contains. ID, MemberID,
        /// FeeYear, FeeType, Cost, FeePrice, ExpressID, PayType, PayDate, Remark, UpdateUserID,
        /// UpdateUserName and UpdateUserDate are read directly, so a source row without any of them
        /// throws. Database NULLs turn into "" through ToString, so the empty checks skip them and
        /// the entity keeps 0 or DateTime.MinValue.
        /// </summary>
        private CompanyMemberFeeEntity ConvertEntity(DataRow dr)
        {
            CompanyMemberFeeEntity entity = new CompanyMemberFeeEntity();
            if (dr.Table.Columns.Contains("MemberName"))
            {
                entity.MemberName = dr["MemberName"].ToString();
            }
            if (dr.Table.Columns.Contains("MemberNo"))
            {
                entity.MemberNo = dr["MemberNo"].ToString();
            }
            if (dr.Table.Columns.Contains("StatusID") && dr["StatusID"].ToString() != "")
            {
                entity.StatusID = long.Parse(dr["StatusID"].ToString());
            }

            if (dr.Table.Columns.Contains("MemberDate"))
            {
                entity.MemberDate = PublicFuction.CNullToDateString(dr["MemberDate"]);
            }

            if (dr.Table.Columns.Contains("CompanyName"))
            {
                entity.CompanyName = dr["CompanyName"].ToString();
            }

            if (dr.Table.Columns.Contains("MemberType") && dr["MemberType"].ToString() != "")
            {
                entity.MemberType = byte.Parse(dr["MemberType"].ToString());
            }

            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["MemberID"].ToString() != "")
            {
                entity.MemberID = long.Parse(dr["MemberID"].ToString());
            }
            if (dr["FeeYear"].ToString() != "")
            {
                entity.FeeYear = int.Parse(dr["FeeYear"].ToString());
            }
            if (dr["FeeType"].ToString() != "")
            {
                entity.FeeType = PublicFuction.CNullToInt(dr["FeeType"]);
            }

            if (dr["Cost"].ToString() != "")
            {
                entity.Cost = decimal.Parse(dr["Cost"].ToString());
            }
            if (dr["FeePrice"].ToString() != "")
            {
                entity.FeePrice = decimal.Parse(dr["FeePrice"].ToString());
            }
            entity.ExpressID = dr["ExpressID"].ToString();
            entity.PayType = dr["PayType"].ToString();
            if (dr["PayDate"].ToString() != "")
            {
                entity.PayDate = DateTime.Parse(dr["PayDate"].ToString());
            }
            entity.Remark = dr["Remark"].ToString();
            // DataColumnCollection.Contains ignores case, so this check finds the lowercase status
            // column that is read on the next line.
            if (dr.Table.Columns.Contains("Status") && dr["Status"].ToString() != "")
            {
                entity.status = byte.Parse(dr["status"].ToString());
            }
            if (dr["UpdateUserID"].ToString() != "")
            {
                entity.UpdateUserID = long.Parse(dr["UpdateUserID"].ToString());
            }
            entity.UpdateUserName = dr["UpdateUserName"].ToString();
            if (dr["UpdateUserDate"].ToString() != "")
            {
                entity.UpdateUserDate = DateTime.Parse(dr["UpdateUserDate"].ToString());
            }

            return entity;
        }

        /// <summary>
        /// Calls the paging procedure, which must return the page rows as its first table and the
        /// total row count in the first cell of its second table.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);


            DataSet ds = new DataSet();
            ReturnCode result = COSystemLib.DataSource.RunProc("Register_CompanyMemberFee_GetByQuery", pl, ds);
            // Fewer than two tables (for example, when the procedure fails) gives a null table and
            // totalCount 0, never an exception here.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];

        }
        /// <summary>
        /// Convenience overload that discards the total count.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        /// <summary>
        /// Returns the first cell of the first table from
        /// Register_CompanyMemberFee_GetByQueryCount.
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode result = COSystemLib.DataSource.RunProc("Register_CompanyMemberFee_GetByQueryCount", pl, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


    }
}
