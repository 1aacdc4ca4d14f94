/*
 * Reads and writes subscription materials (Register_MaterialOrder), members' bookings of them
 * (Register_MaterialOrderBook), their express mail records and payment trade records, all through
 * the static DataSource helper with ParameterList parameters. Most read methods return a
 * DataTable; the paged ones number rows with row_number() and run a second count statement in the
 * same batch, handing the count back through an out parameter. Many methods take a condition or
 * orderby string that is spliced verbatim into the SQL after an existing where clause, so such a
 * fragment must begin with 'and' and use that query's table aliases. A booking moves through
 * PayStatus values: SetThrou writes 2, SetCancel 3 and PayMaterialOrderBook 1, and
 * GetPayStatusName turns these into labels. AddIdParameters is shared by the bulk deletes and
 * state changes to turn a comma list into numbered parameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;
using COSystemLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// Keeps no fields, so each call builds its own SQL text and ParameterList and nothing is
    /// shared between calls.
    /// </summary>
    public class MaterialOrder
    {
        /// <summary>
        /// Lists each material once with the count of bookings by the given member. The member
        /// filter sits inside the left-joined subquery, so a material this member never booked
        /// still appears, and count(B.ID) skips the null join rows to give BookNum 0. Grouping is
        /// by A.ID only, hence min() around the other columns.
        /// </summary>
        public DataTable GetMaterials(string MemberID)
        {
            string sql = @"select A.ID,min(A.MaterialTitle) MaterialTitle,min(A.MaterialName) MaterialName,min(A.CreateDate) CreateDate,min(A.LimitDate) LimitDate,count(B.ID) BookNum  from Register_MaterialOrder A left join 
            (select * from Register_MaterialOrderBook  where MemberID=@MemberID) B  on A.ID = B.MaterialOrderID  group by A.ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToStr(MemberID));

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// Returns every column of the Register_MaterialOrder rows whose ID equals the given value.
        /// </summary>
        public DataTable GetMaterialByID(string ID)
        {
            string sql = "select *  from Register_MaterialOrder where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, pl, dt);
            return dt;
        }
        /// <summary>
        /// condition is raw SQL appended after where 1=1, so it must start with 'and' and may use
        /// aliases A (booking), B (material) and C (member). The inner join to Register_Member also
        /// drops bookings whose MemberID has no member row. Results come highest ID first.
        /// </summary>
        public DataTable GetMaterialInfo(string condition)
        {
            string sql = @"select  A.*,B.MaterialName  from Register_MaterialOrderBook A 
                                  inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID 
                                  inner join Register_Member C on A.MemberID = C.ID 
                                  where 1=1 " + condition + " order by A.ID desc";
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Loads one booking with its material's price fields, the name of the user who accepted
        /// payment (null through the left join when AcceptPayUserID matches no user), and ExpSum,
        /// the number of Register_ExpressRecordZzs rows for this booking whose ExpressState is 1.
        /// </summary>
        public DataTable GetMaterialOrderBookByID(string ID)
        {
            string sql = @"select A.*,B.MaterialName,B.UnitPrice,B.Postage,B.PostType,C.UserName as CheckerUserName  
                                  ,(select COUNT(1) from Register_ExpressRecordZzs where OrderBookID=A.ID and ExpressState=1)ExpSum
                                  from Register_MaterialOrderBook A 
                                  inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID 
                                  left join System_Users C on A.AcceptPayUserID=C.UserID 
                                  where A.ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Loads one booking with its payment record; the left join keeps the booking when no
        /// Register_TradePay row shares its TradeNo, leaving the columns taken from P null. The
        /// scalar subquery for SCompanyName needs System_Company to hold at most one row, or SQL
        /// Server raises an error.
        /// </summary>
        public DataTable GetMaterialOrderBook(string ID)
        {
            string sql = @"select A.*,B.MaterialName,P.TradeNo,P.TransactionNo,P.Status,(select CompanyName from System_Company)SCompanyName
                                 from Register_MaterialOrderBook A 
                                 inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID 
                                 left join Register_TradePay P on P.TradeNo=A.TradeNo
                                 where A.ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Besides the booking and material columns, sums the MailPrice and EachPrice values of
        /// every /Root/Items element in the BookList XML column; for two Items with MailPrice 5 and
        /// 8 the MailPrice column is 13. query() returns an xml value, so these sums arrive as text
        /// rather than numbers.
        /// </summary>
        public DataTable GetMaterialOrderBookInfo(string ID)
        {
            string sql = @"select A.*,B.MaterialName,B.UnitPrice,B.Postage,B.PostType,B.MaterialYear,C.UserName as CheckerUserName  
                                 ,BookList.query('sum(data(/Root/Items/MailPrice))') as MailPrice
                                 ,BookList.query('sum(data(/Root/Items/EachPrice))') as EachPrice
                                 from Register_MaterialOrderBook A 
                                 inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID
                                 left join System_Users C on A.AcceptPayUserID=C.UserID where A.ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Lists the bookings of one material, optionally only those of one member; a null or empty
        /// memberId skips that filter. Since both A.* and B.* are selected, the booking's ExpressID
        /// is also returned under the alias CID.
        /// </summary>
        public DataTable GetMaterialOrderBooks(string MaterialOrderID, string memberId)
        {
            string sql = @"select A.*,B.*,A.ExpressID as CID  from Register_MaterialOrderBook A inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID  where B.ID=@MaterialOrderID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialOrderID", PublicFuction.CNullToStr(MaterialOrderID));

            if (!String.IsNullOrEmpty(memberId))
            {
                // The member filter has to be appended before the order by clause below, which
                // must stay last in the statement.
                sql = sql + " and A.MemberId=@MemberId";
                pl.addParameter("@MemberId", memberId);
            }
            sql += " order by A.SendDate desc";

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, pl, dt);
            return dt;
        }

        /// <summary>
        /// Pages materials: orderby (default CreateDate desc) goes into row_number(), and the
        /// second statement counts all matching rows for totalCount. currentPage is zero-based.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sql = new StringBuilder();
            if (String.IsNullOrEmpty(orderby)) orderby = "CreateDate desc";

            // {0} becomes 'where 1 = 1 ' plus condition only when a condition is given, so the
            // fragment must begin with 'and'; {1} is the orderby text.
            sql.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.ID,A.MaterialTitle,A.MaterialName,A.UnitPrice,A.Postage,A.CreateDate,A.LimitDate from Register_MaterialOrder A 
           {0}) list", (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition), orderby);
            // With pageSize 10 and currentPage 2 this keeps rowIndex 21 through 30; currentPage 0
            // gives 1 through 10.
            sql.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sql.AppendFormat(" ;select count(A.ID) from Register_MaterialOrder A  {0} ", (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition));

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.Query(sql.ToString(), ds);
            // If the batch did not return both result sets, totalCount is 0 and null is returned
            // instead of a table, so callers must handle null.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            // Table 1 holds the single count row produced by the second statement.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Pages bookings joined to their material with the same zero-based paging and count
        /// statement as GetByQuery, defaulting to B.CreateDate desc; condition may use A for the
        /// material and B for the booking.
        /// </summary>
        public DataTable GetOrderBookByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sql = new StringBuilder();
            if (String.IsNullOrEmpty(orderby)) orderby = "B.CreateDate desc";

            // MaterialTypeName is one label when B.MaterialType is 1 and the other for any other
            // value. CID depends on one System_ParamValue row: when its ParamValue is '4', CID is
            // the booking ID converted to text, otherwise ExpressID with null turned into an empty
            // string.
            sql.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.MaterialTitle,A.MaterialName,B.*,case(b.MaterialType)when 1then'赠阅'else '订阅'end MaterialTypeName
           ,case when (select ParamValue from System_ParamValue where ParamTypeID=10403015 and ParamValueID=0)='4' then CONVERT(varchar(10),B.ID) else ISNULL(B.ExpressID,'') end CID
           from Register_MaterialOrder A 
           inner join Register_MaterialOrderBook B on A.ID = B.MaterialOrderID 
           {0}) list", (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition), orderby);
            sql.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            // The count repeats the same join and condition so totalCount matches the rows being
            // paged.
            sql.AppendFormat(" ;select count(A.ID) from Register_MaterialOrder A  inner join Register_MaterialOrderBook B on A.ID = B.MaterialOrderID   {0} ", (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition));

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.Query(sql.ToString(), ds);
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Returns one page of bookings with no count statement; unlike the other paged methods,
        /// currentPage is one-based here, and CID is always the raw ExpressID.
        /// </summary>
        public DataTable GetOrderBookExcel(int pageSize, int currentPage, string condition, string orderby)
        {
            StringBuilder sql = new StringBuilder();
            if (String.IsNullOrEmpty(orderby)) orderby = "B.CreateDate desc";

            sql.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.MaterialTitle,A.MaterialName,B.*,B.ExpressID CID   from Register_MaterialOrder A 
                                           inner join Register_MaterialOrderBook B on A.ID = B.MaterialOrderID 
                                           {0}) list", (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition), orderby);
            // With pageSize 50 and currentPage 1 this keeps rowIndex 1 through 50; currentPage 2
            // gives 51 through 100.
            sql.AppendFormat(" where list.rowIndex between " + (pageSize * (currentPage - 1) + 1) + " and  " + pageSize * currentPage);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// Returns the largest number of /Root/Items elements found in the BookList of any matching
        /// booking; condition follows where 1=1 and must start with 'and'. A result table with no
        /// rows gives 0.
        /// </summary>
        public int GetMaxBookSum(string condition)
        {
            string sql = @"select MAX(CONVERT(varchar(10),BookList.query('count(/Root/Items)')))  from Register_MaterialOrder A 
                                  inner join Register_MaterialOrderBook B on A.ID = B.MaterialOrderID where 1=1 " + condition;

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
                return 0;
        }
        /// <summary>
        /// Does the same as GetMaxBookSum but counts the Items in the BillList XML column instead.
        /// </summary>
        public int GetMaxBillkSum(string condition)
        {
            string sql = @"select MAX(CONVERT(varchar(10),BillList.query('count(/Root/Items)')))  from Register_MaterialOrder A 
                                  inner join Register_MaterialOrderBook B on A.ID = B.MaterialOrderID where 1=1 " + condition;

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
                return 0;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode SaveMaterialOrder(Hashtable ht)
        {
            object oid = ht["ID"];

            // A missing ID key or an empty ID value means insert; anything else updates the row
            // with that ID.
            bool isInsert = oid == null || String.IsNullOrEmpty(oid.ToString()) ? true : false;

            ParameterList pl = new ParameterList();
            StringBuilder sql = new StringBuilder();

            StringBuilder sqlValues = new StringBuilder();
            if (isInsert)
            {
                sql.Append("insert into Register_MaterialOrder(");
                // Every other key of ht becomes a column, so keys must be Register_MaterialOrder
                // column names and ht must hold at least one key besides ID.
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;
                    // The key is wrapped in brackets with any ']' doubled, so it is read as one
                    // quoted identifier.
                    sql.Append("[" + key.ToString().Replace("]", "]]") + "],");
                    // The placeholder name is taken from ParametersCount before addParameter
                    // raises it, so the column and value lists line up: keys MaterialTitle and
                    // MaterialName give [MaterialTitle],[MaterialName] and @p0,@p1.
                    sqlValues.Append("@p" + pl.ParametersCount + ",");
                    pl.addParameter("@p" + pl.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }

                // Removes the trailing comma from both lists before closing them into the insert
                // statement.
                sql.Remove(sql.Length - 1, 1).Append(") values(").Append(sqlValues.Remove(sqlValues.Length - 1, 1)).Append(")");
            }
            else
            {
                sql.Append("update Register_MaterialOrder set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;
                    sql.Append("[" + key.ToString().Replace("]", "]]") + "]=@p" + pl.ParametersCount + ",");
                    // Remark alone is bound as NVarChar sized to its trimmed length plus 10; every
                    // other value goes through the untyped overload as trimmed text.
                    if (key.ToString() == "Remark")
                    {
                        string v = PublicFuction.CNullToStr(ht[key]).Trim();
                        pl.addParameter("@p" + pl.ParametersCount, SqlDbType.NVarChar, v.Length + 10, v);
                    }
                    else
                    {
                        pl.addParameter("@p" + pl.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                    }
                }

                // Drops the last comma of the set list; @ID is added after the loop, so its name
                // never collides with the @p parameters.
                sql.Remove(sql.Length - 1, 1).Append(" where ID= @ID");

                pl.addParameter("@ID", oid.ToString());
            }

            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result;
        }
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode SaveMaterialOrderBook(Hashtable ht)
        {
            object oid = ht["ID"];

            // Here the ID must convert to a positive number to mean update; null, or any value
            // CNullToInt maps to 0 or below, leads to an insert.
            bool isInsert = oid == null || PublicFuction.CNullToInt(oid) <= 0 ? true : false;

            ParameterList pl = new ParameterList();
            StringBuilder sql = new StringBuilder();

            StringBuilder sqlValues = new StringBuilder();
            if (isInsert)
            {
                //取TradeNo
                sql.Append("declare @TradeNo nvarchar(100)  select @TradeNo=case when MAX(TradeNo) IS NULL then CONVERT(varchar(6),GETDATE(),112)+'000001' else CONVERT(Bigint,MAX(TradeNo))+1 end from Register_MaterialOrderBook  where  LEN(TradeNo)>6 and SUBSTRING(TradeNo,1,6)= CONVERT(varchar(6),GETDATE(),112) ; ");

                // The declare batch just added computes @TradeNo before the insert: CONVERT to
                // varchar(6) with style 112 keeps year and month as yyyymm, and among existing
                // TradeNo values with that prefix it takes MAX plus one, else the prefix followed
                // by 000001. So the first booking of a month gets yyyymm000001 and the next
                // yyyymm000002.
                sql.Append("insert into Register_MaterialOrderBook(");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;

                    sql.Append("[" + key.ToString().Replace("]", "]]") + "],");
                    sqlValues.Append("@p" + pl.ParametersCount + ",");

                    // BookList and BillList carry XML text and are bound as VarChar with size
                    // 100000; other values are trimmed text.
                    if (key.ToString() == "BookList" || key.ToString() == "BillList")
                        pl.addParameter("@p" + pl.ParametersCount, SqlDbType.VarChar, 100000, PublicFuction.CNullToStr(ht[key]).Trim());
                    else
                        pl.addParameter("@p" + pl.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }

                // TradeNo is appended after the loop from the declared variable rather than taken
                // from ht.
                sql.Append("TradeNo,");
                sqlValues.Append("@TradeNo,");

                // SCOPE_IDENTITY() returns the identity generated by this insert, so the new
                // booking ID comes back as the first result set.
                sql.Remove(sql.Length - 1, 1).Append(") values(").Append(sqlValues.Remove(sqlValues.Length - 1, 1)).Append(");select SCOPE_IDENTITY() as ID;");
            }
            else
            {
                // Unlike the insert, the update writes TradeNo only if ht holds that key.
                sql.Append("update Register_MaterialOrderBook set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;

                    sql.Append("[" + key.ToString().Replace("]", "]]") + "]=@p" + pl.ParametersCount + ",");

                    if (key.ToString() == "BookList" || key.ToString() == "BillList")
                        pl.addParameter("@p" + pl.ParametersCount, SqlDbType.VarChar, 100000, PublicFuction.CNullToStr(ht[key]).Trim());
                    else
                        pl.addParameter("@p" + pl.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }

                sql.Remove(sql.Length - 1, 1).Append(" where ID= @ID");

                pl.addParameter("@ID", oid.ToString());
            }

            DataSet ds = new DataSet();
            // Query is used instead of Execute so the ID selected after an insert can be read.
            ReturnCode result = DataSource.Query(sql.ToString(), pl, ds);

            // When an insert returns a positive Code, the new ID is written back into the caller's
            // ht, so passing the same Hashtable again updates that row.
            if (isInsert && result.Code > 0)
            {
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    ht["ID"] = ds.Tables[0].Rows[0]["ID"];
                }
 
            }
            return result;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public ReturnCode Del(string ID)
        {
            ParameterList pl = new ParameterList();
            // ID is bound as BigInt, so it must be numeric text.
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ReturnCode result = DataSource.Execute("delete from Register_MaterialOrder where ID = @ID", pl);
            return result;
        }
        public ReturnCode DelBook(string ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // The linked Register_ExpressRecord row is deleted first because it is found through
            // the booking's ExpressID; deleting the booking first would leave that subquery empty.
            ReturnCode result = DataSource.Execute("delete from Register_ExpressRecord where ID in(select  ExpressID from Register_MaterialOrderBook where ID=@ID)  ;delete from Register_MaterialOrderBook where ID = @ID;", pl);
            return result;
        }
        public ReturnCode DelBooks(string IDs)
        {
            ParameterList pl = new ParameterList();
            // The same @ID0,@ID1... list serves both statements, so express records are removed
            // before their bookings as in DelBook.
            string ids = AddIdParameters(IDs, pl);
            ReturnCode result = DataSource.Execute("delete from Register_ExpressRecord where ID in(select  ExpressID from Register_MaterialOrderBook where ID in(" + ids + "))  ;delete from Register_MaterialOrderBook where ID in(" + ids + ");", pl);
            return result;
        }

        /// <summary>
        /// Finds members whose Mobile equals the given value exactly.
        /// </summary>
        public DataTable FindByMemberInfo(string moble)
        {
            string sql = @"select MemberName,Sex,CardID,Mobile,Phone,WorkCompany,WeChatID,JobTitle,JobTitleYears,Email,PostCode,Address from Register_Member where  Mobile=@Mobile";

            ParameterList pl = new ParameterList();
            pl.addParameter("@Mobile", PublicFuction.CNullToStr(moble));

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// Returns the same member columns plus ID, filtered by a raw fragment after where 1=1 that
        /// must start with 'and'.
        /// </summary>
        public DataTable FindMemberInfo(string contion)
        {
            string sql = string.Format(@"select ID,MemberName,Sex,CardID,Mobile,Phone,WorkCompany,WeChatID,JobTitle,JobTitleYears,Email,PostCode,Address from Register_Member where  1=1 {0}", contion);

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        #region//财务审核 
        /// <summary>
        /// Marks a booking paid (PayStatus 1) and records the paid amount, discount, acceptance
        /// date, accepting user ID and remark; MaterialOrderID is bound to the booking's ID, not to
        /// a material. Returns the ReturnCode's Code.
        /// </summary>
        public int PayMaterialOrderBook(string MaterialOrderID, string PaidBalance, string discountBalance, string OccurUID, string OccurDate,string Remark)
        {
            string sql = @"update Register_MaterialOrderBook set  PayStatus=1,ActuralPrice=@ActuralPrice,DiscountPrice=@DiscountPrice,AcceptPayDate=@AcceptPayDate,AcceptPayUserID=@AcceptPayUserID,Remark=@Remark where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(MaterialOrderID));
            pl.addParameter("@ActuralPrice", PublicFuction.CNullToStr(PaidBalance));
            pl.addParameter("@DiscountPrice", PublicFuction.CNullToStr(discountBalance));
            pl.addParameter("@AcceptPayDate", PublicFuction.CNullToStr(OccurDate));
            pl.addParameter("@AcceptPayUserID", PublicFuction.CNullToStr(OccurUID));
            pl.addParameter("@Remark", PublicFuction.CNullToStr(Remark));
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result.Code;
        }

        /// <summary>
        /// Moves a booking back to PayStatus 2, sets ActuralPrice, and clears the acceptance date,
        /// user and remark that PayMaterialOrderBook writes.
        /// </summary>
        public int NoPayMaterialOrderBook(string MaterialOrderID,string PaidBalance)
        {
            string sql = @"update Register_MaterialOrderBook set  PayStatus=2,ActuralPrice=@ActuralPrice,AcceptPayDate=NULL,AcceptPayUserID=NULL,Remark=NULL  where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(MaterialOrderID));
            pl.addParameter("@ActuralPrice", PublicFuction.CNullToStr(PaidBalance));
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result.Code;
        }
        #endregion

        #region //征订人员确认
        /// <summary>
        /// 确认审核-折扣
        /// </summary>
        public int SetThrou(string MaterialOrderID, string DiscountPrice,string CheckRemark,string CheckTime,string CheckName)
        {
            string sql = @"update Register_MaterialOrderBook set  PayStatus=2,DiscountPrice=@DiscountPrice,CheckRemark=@CheckRemark
                                                      ,CheckTime=@CheckTime,CheckName=@CheckName  where ID=@ID";
            // AddCheckParameters supplies exactly the five parameters this statement uses; the
            // booking ends in PayStatus 2.
            ParameterList pl = AddCheckParameters(MaterialOrderID, DiscountPrice, CheckRemark, CheckTime, CheckName);
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result.Code;
        }
        /// <summary>
        /// 确认审核-折扣,所订报刊数量，
        /// </summary>
        public int SetThrou(string MaterialOrderID, string DiscountPrice, string CheckRemark, string CheckTime, string CheckName,string BillList,string BookList,string PayPrice,string BookNum)
        {
            string sql = "";
            ParameterList pl = AddCheckParameters(MaterialOrderID, DiscountPrice, CheckRemark, CheckTime, CheckName);
            // BillList is written only when a non-empty value is given, so an empty argument
            // leaves the stored BillList unchanged, while BookList, PayPrice and BookNum are
            // always overwritten.
            if (!string.IsNullOrEmpty(BillList))
            {
                sql = @"update Register_MaterialOrderBook set  PayStatus=2,DiscountPrice=@DiscountPrice,CheckRemark=@CheckRemark
                                                      ,CheckTime=@CheckTime,CheckName=@CheckName,BillList=@BillList,BookList=@BookList,PayPrice=@PayPrice,BookNum=@BookNum  where ID=@ID";
                pl.addParameter("@BillList", SqlDbType.VarChar, 100000, BillList);
            }
            else
            {
                sql = @"update Register_MaterialOrderBook set  PayStatus=2,DiscountPrice=@DiscountPrice,CheckRemark=@CheckRemark
                                                      ,CheckTime=@CheckTime,CheckName=@CheckName,BookList=@BookList,PayPrice=@PayPrice,BookNum=@BookNum  where ID=@ID";
            }
            // Added after the branch because both statements use @BookList, @PayPrice and
            // @BookNum.
            pl.addParameter("@BookList", SqlDbType.VarChar, 100000, PublicFuction.CNullToStr(BookList));
            pl.addParameter("@PayPrice", PublicFuction.CNullToStr(PayPrice));
            pl.addParameter("@BookNum", PublicFuction.CNullToStr(BookNum));
            
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result.Code;
        }
        /// <summary>
        /// 确认审核-不通过，所订报刊数量，
        /// </summary>
        public int SetCancel(string MaterialOrderID, string DiscountPrice, string CheckRemark, string CheckTime, string CheckName, string BillList, string BookList, string PayPrice,string BookNum)
        {
            string sql = "";
            // Mirrors the second SetThrou overload, including the optional BillList, but writes
            // PayStatus 3.
            ParameterList pl = AddCheckParameters(MaterialOrderID, DiscountPrice, CheckRemark, CheckTime, CheckName);
            if (!string.IsNullOrEmpty(BillList))
            {
                sql = @"update Register_MaterialOrderBook set  PayStatus=3,DiscountPrice=@DiscountPrice,CheckRemark=@CheckRemark
                                                      ,CheckTime=@CheckTime,CheckName=@CheckName,BillList=@BillList,BookList=@BookList,PayPrice=@PayPrice,BookNum=@BookNum  where ID=@ID";
                pl.addParameter("@BillList", SqlDbType.VarChar, 100000, BillList);
            }
            else
            {
                sql = @"update Register_MaterialOrderBook set  PayStatus=3,DiscountPrice=@DiscountPrice,CheckRemark=@CheckRemark
                                                      ,CheckTime=@CheckTime,CheckName=@CheckName,BookList=@BookList,PayPrice=@PayPrice,BookNum=@BookNum   where ID=@ID";
            }
            pl.addParameter("@BookList", SqlDbType.VarChar, 100000, PublicFuction.CNullToStr(BookList));
            pl.addParameter("@PayPrice", PublicFuction.CNullToStr(PayPrice));
            pl.addParameter("@BookNum", PublicFuction.CNullToStr(BookNum));

            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result.Code;
        }

        /// <summary>
        /// Builds the five parameters common to SetThrou and SetCancel, each passed through
        /// CNullToStr; callers add the remaining ones to the returned list.
        /// </summary>
        private static ParameterList AddCheckParameters(string MaterialOrderID, string DiscountPrice, string CheckRemark, string CheckTime, string CheckName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(MaterialOrderID));
            pl.addParameter("@DiscountPrice", PublicFuction.CNullToStr(DiscountPrice));
            pl.addParameter("@CheckRemark", PublicFuction.CNullToStr(CheckRemark));
            pl.addParameter("@CheckTime", PublicFuction.CNullToStr(CheckTime));
            pl.addParameter("@CheckName", PublicFuction.CNullToStr(CheckName));
            return pl;
        }
        #endregion
        /// <summary>
        /// 用户选择订阅入会
        /// </summary>
        public bool SetService(int serviceIndex, int memberId)
        {
            ParameterList pl = new ParameterList();
            // memberId and serviceIndex are bound as BigInt and SmallInt for the
            // Register_MemberSetService procedure.
            pl.addParameter("@MemberID", SqlDbType.BigInt, 8, memberId);
            pl.addParameter("@ServiceIndex", SqlDbType.SmallInt, 4, serviceIndex);
            // The method returns true whatever ReturnCode the procedure gives.
            ReturnCode result = DataSource.RunProc("Register_MemberSetService", pl);
            return true;
        }

        /// <summary>
        /// Maps PayStatus 1, 2 and 3 to their labels, matching the values written by
        /// PayMaterialOrderBook, SetThrou and SetCancel; any other number, including 0, gets the
        /// default label.
        /// </summary>
        public string GetPayStatusName(object obj)
        {
            int statusId = PublicFuction.CNullToInt(obj);
            switch (statusId)
            {
                case 1:
                    return "已完成";
                case 2:
                    return "待缴费";
                case 3:
                    return "不通过";
                default:
                    return "待审核";
            }
        }

        #region //征订管理-快递邮寄管理 

        public ReturnCode AddExpressRZzs(ParameterList pl)
        {
            string sql = @"insert into Register_ExpressRecordZzs(MemberID,OrderBookID,ExpressType,ExpressState,SendName,AcceptName,AcceptMobile,AcceptAddress,MailCode,MailType,ExpressMark,Title,CreateName,Content) values(@MemberID, @OrderBookID, @ExpressType, @ExpressState, @SendName, @AcceptName, @AcceptMobile, @AcceptAddress, @MailCode, @MailType, @ExpressMark, @Title, @CreateName,@Content)";

            ReturnCode result = DataSource.Execute(sql, pl);
            return result;
        }
        public ReturnCode DelExpressRZzs(string contion)
        {
            // Deletes rows matching contion, a fragment starting with 'and'; an empty contion
            // leaves only 1=1 and so removes every row.
            string sql = "delete Register_ExpressRecordZzs where 1=1 " + contion;

            ReturnCode result = DataSource.Execute(sql, null);
            return result;
        }

        /// <summary>
        /// Pages express records not in ExpressState 2, the state DelExpressRecordZzs sets, joined
        /// to their booking and material; the default order is by booking, then ExpressMark.
        /// </summary>
        public DataTable GetExpressRecordZzsInfo(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sql = new StringBuilder();
            if (String.IsNullOrEmpty(orderby)) orderby = "a.OrderBookID asc,a.ExpressMark asc";

            // Here {0} is orderby and {1} the condition, appended after ExpressState!=2 so it must
            // start with 'and'; {2} and {3} are zero-based page bounds, so pageSize 20 and
            // currentPage 1 give 21 and 40. The count statement reuses the same filter.
            sql.AppendFormat(@"select * from (
                                            select row_number() over(order by {0}) rowIndex,a.*,b.CompanyName,c.MaterialName,c.PostType 
                                            from Register_ExpressRecordZzs a
                                            inner join Register_MaterialOrderBook b on b.ID=a.OrderBookID
                                            inner join Register_MaterialOrder c on c.ID=b.MaterialOrderID  where a.ExpressState!=2  {1} )   list 
                                            where list.rowIndex between {2} and  {3} ;  
                                            select count(a.ID) from Register_ExpressRecordZzs a
                                            inner join Register_MaterialOrderBook b on b.ID=a.OrderBookID
                                            inner join Register_MaterialOrder c on c.ID=b.MaterialOrderID
                                            where a.ExpressState!=2  {1}   ", orderby, condition, pageSize * currentPage + 1, pageSize * (currentPage + 1));

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.Query(sql.ToString(), ds);
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// Sets ExpressState 2 on the listed records instead of deleting them, which hides them
        /// from the paged listing above.
        /// </summary>
        public ReturnCode DelExpressRecordZzs(string IDs)
        {
            ParameterList pl = new ParameterList();
            ReturnCode result = DataSource.Execute("update Register_ExpressRecordZzs set ExpressState=2  where ID in(" + AddIdParameters(IDs, pl) + ")  ;", pl);
            return result;
        }

        /// <summary>
        /// Resets the listed records to ExpressState 0; ExpSum in GetMaterialOrderBookByID counts
        /// only state 1.
        /// </summary>
        public ReturnCode CancelExpressRecordZzs(string IDs)
        {
            ParameterList pl = new ParameterList();
            ReturnCode result = DataSource.Execute("update Register_ExpressRecordZzs set ExpressState=0  where ID in(" + AddIdParameters(IDs, pl) + ")  ;", pl);
            return result;
        }

        /// <summary>
        /// Loads one express record with its material's price fields and the booking's company,
        /// contact, payment and invoice columns.
        /// </summary>
        public DataTable GetExpressRecordZzsInfo(string ID)
        {
            string sql = @"select a.*,c.MaterialName,c.UnitPrice,c.Postage,c.PostType
                                  ,b.CompanyName,b.Phone,b.EMail,b.PayDate,b.TransName,b.TransWay,b.BillTitle,b.IsBill,b.BookNum,b.PayPrice
                                  from Register_ExpressRecordZzs a
                                  inner join Register_MaterialOrderBook b on b.ID=a.OrderBookID
                                  inner join Register_MaterialOrder c on c.ID=b.MaterialOrderID  
                                  where a.ID=@ID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(ID));

            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), pl, dt);
            return dt;
        }

        #endregion

        /// <summary>
        /// Same columns and joins as GetMaterialOrderBook, but filtered by a raw fragment after
        /// where 1=1, so it can return many bookings.
        /// </summary>
        public DataTable GetMaterialBookInfo(string condition)
        {
            string sql = @"select A.*,B.MaterialName,P.TradeNo,P.TransactionNo,P.Status,(select CompanyName from System_Company)SCompanyName
                                 from Register_MaterialOrderBook A 
                                 inner join Register_MaterialOrder B on A.MaterialOrderID = B.ID 
                                 left join Register_TradePay P on P.TradeNo=A.TradeNo
                                 where 1=1 " + condition;
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql.ToString(), null, dt);
            return dt;
        }

        #region//征订缴费

        /// <summary>
        /// 更新征订缴费out_trade_no
        /// </summary>
        public ReturnCode UpMTradeNo(object bid, object out_trade_no)
        {
            // Stores out_trade_no as the booking's TradeNo, the key GetMaterialOrderBook and
            // GetMaterialBookInfo use to join Register_TradePay.
            string sql = @"update Register_MaterialOrderBook set TradeNo=@TradeNo where ID=@ID ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(bid));
            pl.addParameter("@TradeNo", PublicFuction.CNullToStr(out_trade_no));
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result;
        }
        /// <summary>
        /// 修改征订缴费缴费状态
        /// </summary>
        public ReturnCode UpMaterialPhone(object bid, int status, object out_trade_no)
        {
            // ActuralPrice is computed from the stored columns, so PayPrice 120 with DiscountPrice
            // 20 gives 100; status is bound as Int into PayStatus, and TradeNo is overwritten as
            // well.
            string sql = @"update Register_MaterialOrderBook set ActuralPrice=PayPrice-DiscountPrice,PayStatus=@PayStatus,TradeNo=@TradeNo  where ID=@ID  ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToStr(bid));
            pl.addParameter("@PayStatus", SqlDbType.Int, 4, status);
            pl.addParameter("@TradeNo", PublicFuction.CNullToStr(out_trade_no));
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result;
        }
        /// <summary>
        /// 缴费交易记录修改
        /// </summary>
        public ReturnCode AddTradePay(int status, object out_trade_no, object transaction_id, object goods_tag,object paytype)
        {
            // Upserts by TradeNo: an existing row gets new TransactionNo, GoodName and Status but
            // keeps its PayType; otherwise a row with all five values is inserted.
            string sql = @"if exists(select 1 from  Register_TradePay where TradeNo=@TradeNo)
                                                     BEGIN
                                                        update Register_TradePay set TransactionNo=@TransactionNo,GoodName=@GoodName,Status=@Status  where TradeNo=@TradeNo 
                                                     END
                                                     ELSE
                                                     BEGIN
                                                        insert into Register_TradePay(TradeNo,TransactionNo,GoodName,Status,PayType)  
                                                        select @TradeNo,@TransactionNo,@GoodName,@Status,@PayType
                                                     END";
            ParameterList pl = new ParameterList();
            pl.addParameter("@TradeNo", PublicFuction.CNullToStr(out_trade_no));
            pl.addParameter("@Status", SqlDbType.Int, 4, status);
            pl.addParameter("@TransactionNo", PublicFuction.CNullToStr(transaction_id));
            pl.addParameter("@GoodName", PublicFuction.CNullToStr(goods_tag));
            pl.addParameter("@PayType", PublicFuction.CNullToStr(paytype));
            ReturnCode result = DataSource.Execute(sql.ToString(), pl);
            return result;
        }
        #endregion

        private static string AddIdParameters(string IDs, ParameterList pl)
        {
            StringBuilder names = new StringBuilder();
            string[] parts = (IDs ?? "").Split(',');
            for (int n = 0; n < parts.Length; n++)
            {
                string id = parts[n].Trim(' ', '\'');
                if (id.Length == 0) continue;
                // The index n counts skipped pieces too, so '5,,7' yields @ID0 and @ID2; the names
                // stay unique either way.
                names.Append("@ID" + n + ",");
                pl.addParameter("@ID" + n, id);
            }
            if (names.Length > 0) names.Remove(names.Length - 1, 1);
            return names.ToString();
        }

    }
}
