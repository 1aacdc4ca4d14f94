/*
 * Reads and writes express-delivery rows in Register_ExpressRecord and Register_ExpressRecordZzs
 * through DataSource, either by member, by source record, by ID list or page by page. Paged reads
 * send one batch with two statements: a row_number window for the page and a count over the same
 * filter. They then read both result tables. ID-list arguments pass through IdList before being
 * spliced into IN clauses, while single values go through ParameterList. Save inserts or updates
 * from a Hashtable keyed by column name and writes a new identity back into that Hashtable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    public class ExpressRecord
    {
        /// <summary>
        /// Returns every column of one member's records, newest ExpressDate first with CreateDate
        /// breaking ties; memberId is bound as a parameter after CNullToStr.
        /// </summary>
        public DataTable GetExpressRecords(string memberId)
        {
            string sql = "select *  from Register_ExpressRecord where MemberId=@MemberId order by ExpressDate desc,CreateDate desc";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@MemberId", PublicFuction.CNullToStr(memberId));

            DataTable dc = new DataTable();
            DataSource.Query(sql, parameterList, dc);
            return dc;
        }
        /// <summary>
        /// Rows must match both FromId and RecordType; no order by is given, so row order is left
        /// to the database.
        /// </summary>
        public DataTable GetExpressRecordByFrom(string FromId,string RecordType)
        {
            string sql = "select *  from Register_ExpressRecord where FromId=@FromId and RecordType=@RecordType";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@FromId", PublicFuction.CNullToStr(FromId));
            parameterList.addParameter("@RecordType", PublicFuction.CNullToStr(RecordType));
            DataTable dc = new DataTable();
            DataSource.Query(sql, parameterList, dc);
            return dc;
        }
        /// <summary>
        /// 寄件查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetOrderExpressRecords(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Builds one two-statement batch: the first selects the requested page and the second
            // counts all matching rows, and DataSource.Query fills one DataSet table per
            // statement.
            StringBuilder sbSql = new StringBuilder();
            // An empty sort falls back to newest ExpressDate then CreateDate; this order also
            // drives row_number, so it decides which rows land on each page.
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "ExpressDate desc,CreateDate desc";
            }
            // condition is appended after "where 1 = 1 ", so a non-empty condition must begin with
            // its own connector such as " and ..." and may refer to the table as alias A; orderby
            // fills {1} inside over(...).
            sbSql.AppendFormat(@"select * from (select row_number() over(order by {1}) rowIndex,A.* 
            from Register_ExpressRecord A {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);


            // currentPage is zero-based: pageSize 20 and currentPage 2 give rowIndex between 41
            // and 60, while currentPage 0 gives 1 to 20.
            sbSql.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));

            // The count uses the same filter without paging, so totalCount covers every matching
            // row, not just the page.
            sbSql.AppendFormat(" ;select count(ID) from Register_ExpressRecord A {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            ReturnCode rc= DataSource.Query(sbSql.ToString(), ds);
            // With fewer than two result tables the method returns null with totalCount 0, so
            // callers must check for null as well as for an empty table.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            // The total is the first cell of the second result table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// Joins with commas every non-empty value of field from table, limited to rows whose
        /// ExpressID is not '0', so table must have an ExpressID column; rows holding "5" and "7"
        /// give "5,7", and no rows give "".
        /// </summary>
        public string GetExpressIDs(string table,string field)
        {
            string sql = "select " +field+ "  from " + table + " where ISNULL(" + field + ",'')!='' and ExpressID <>'0'";
            DataTable dc = new DataTable();
            DataSource.Query(sql, null, dc);
            string ids = "";
            foreach(DataRow dr in dc.Rows)
            {
                ids = ids + dr[0].ToString() + ",";
            }
            // TrimEnd drops the comma added after the last value.
            return ids.TrimEnd(',');
        }

        /// <summary>
        /// Returns the IDs of records whose RecordType is in the comma-separated type list, joined
        /// by commas in query order; type "1,3" selects RecordType 1 or 3.
        /// </summary>
        public string GetExpressIDs(string type)
        {
            // IdList reduces type to numeric text before it enters the IN clause.
            string sql = "select id  from Register_ExpressRecord where RecordType in(" + IdList(type) + ")";
            DataTable dc = new DataTable();
            DataSource.Query(sql, null, dc);
            string ids = "";
            foreach (DataRow dr in dc.Rows)
            {
                ids = ids + dr[0].ToString() + ",";
            }
            return ids.TrimEnd(',');
        }

        /// <summary>
        /// 按查询条件查询寄送记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetOrderBookRecordByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Uses the same two-statement paging as GetOrderExpressRecords. Here each express row
            // is joined to every order-book row whose comma-separated ExpressID contains its ID,
            // then to that book's order. As a result, one express record appears once for each
            // book that lists it.
            StringBuilder sbSql = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "A.CreateDate desc";
            }
            // patindex wraps both sides in commas, so A.ID 12 matches ExpressID "5,12,30" but not
            // "112"; condition may use aliases A, B and C, and each row also carries BID,
            // MaterialOrderID and PostType.
            sbSql.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.*, B.ID as BID,B.MaterialOrderID,C.PostType
                                           from Register_ExpressRecord A 
                                           inner join Register_MaterialOrderBook B on patindex('%,'+CONVERT(varchar(20),A.ID)+',%',','+CONVERT(varchar(200),B.ExpressID)+',') > 0
                                           inner join Register_MaterialOrder C on C.ID=B.MaterialOrderID
                                           {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);


            sbSql.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));

            // The count repeats the same joins, so totalCount counts joined rows rather than
            // distinct express records.
            sbSql.AppendFormat(" ;select count(A.ID) from Register_ExpressRecord A inner join Register_MaterialOrderBook B on patindex('%,'+CONVERT(varchar(20),A.ID)+',%',','+CONVERT(varchar(200),B.ExpressID)+',') > 0 inner join Register_MaterialOrder C on C.ID=B.MaterialOrderID   {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sbSql.ToString(), ds);
            // As in GetOrderExpressRecords, a batch yielding fewer than two tables returns null
            // with totalCount 0.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public DataTable GetExpressRecordDetail(string id)
        {
            // Returns records whose ID is in the list, newest CreateDate first.
            string sql = "select *  from Register_ExpressRecord where id in (" + IdList(id) + ")  order by CreateDate desc";

            DataTable dc = new DataTable();
            DataSource.Query(sql, null, dc);
            return dc;
        } 

        public DataTable GetExRecordDetailZzs(string id)
        {
            // Reads Register_ExpressRecordZzs rows by OrderBookID list, keeping only ExpressState
            // 1, latest SendDate first.
            string sql = "select *  from Register_ExpressRecordZzs where OrderBookID in (" + IdList(id) + ") and ExpressState=1 order by SendDate desc";

            DataTable dc = new DataTable();
            DataSource.Query(sql, null, dc);
            return dc;
        }

        public DataTable GetExpressRecordDetails(string id)
        {
            // Same lookup as GetExpressRecordDetail but with no ordering.
            string sql = "select *  from Register_ExpressRecord where id in(" + IdList(id) + ")";

            DataTable dc = new DataTable();
            DataSource.Query(sql, null, dc);
            return dc;
        }

        /// <summary>
        /// Finds the PostType of a material order whose book lists id among its comma-separated
        /// ExpressID values, using the same comma wrapping as the paged join; with several matches
        /// the first returned row wins, and no match gives 0.
        /// </summary>
        public int GetERDPostType(string id)
        {
            string sql = @"select A.PostType from Register_MaterialOrder A
                                inner join Register_MaterialOrderBook B on B.MaterialOrderID=A.ID
                                where  ','+B.ExpressID+',' like '%,'+@ID+',%' ";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ID", PublicFuction.CNullToStr(id));
            DataTable dc = new DataTable();
            DataSource.Query(sql, parameterList, dc);
            if (dc != null && dc.Rows.Count > 0) return PublicFuction.CNullToInt(dc.Rows[0]["PostType"]); else return 0;
        }

        /// <summary>
        /// ht["ID"] picks the mode: a missing ID, or one CNullToInt reads as 0 or less, inserts; a
        /// positive ID updates that row. Every other key becomes a bracketed column name and every
        /// value is sent as trimmed text.
        /// </summary>
        public ReturnCode Save(System.Collections.Hashtable ht)
        {
            object id = ht["ID"];
            string tag = id != null && PublicFuction.CNullToInt(id) > 0 ? "update" : "insert";
            ParameterList parameterList = new COSystemLib.Base.ParameterList();
            StringBuilder sbStart = new StringBuilder();
            StringBuilder sbEnd = new StringBuilder();
            if (tag == "insert")
            {
                sbStart.Append("insert into Register_ExpressRecord(");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;
                    // Doubling ']' keeps a key that contains ']' inside a single bracketed
                    // identifier.
                    sbStart.Append("[" + key.ToString().Replace("]", "]]") + "],");
                    // Parameter names come from ParametersCount read before each add, so keys get
                    // @p0, @p1, ... in Hashtable enumeration order, matching the column written
                    // just before.
                    sbEnd.Append("@p" + parameterList.ParametersCount + ",");
                    parameterList.addParameter("@p" + parameterList.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // Removing the last character strips the trailing comma from both the column list
                // and the values list.
                sbStart.Remove(sbStart.Length - 1, 1).Append(") values(").Append(sbEnd.Remove(sbEnd.Length - 1, 1)).Append(")");
                // The identity is aliased ID so it can be read back by column name below.
                sbStart.Append(";select SCOPE_IDENTITY() as ID;");
            }
            else
            {
                sbStart.Append("update Register_ExpressRecord set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID") continue;
                    sbStart.Append("[" + key.ToString().Replace("]", "]]") + "]=@p" + parameterList.ParametersCount + ",");
                    parameterList.addParameter("@p" + parameterList.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbStart.Remove(sbStart.Length - 1, 1).Append(" where ID= @ID");
                // @ID is added after all @pN parameters, so it never shifts their numbering.
                parameterList.addParameter("@ID", id.ToString());

            }
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sbStart.ToString(), parameterList,ds);
            // Only a successful insert (rc.Code > 0) that returned a row writes the new identity
            // into ht["ID"], replacing or adding the key, so the same Hashtable can later drive an
            // update.
            if (tag == "insert" && rc.Code > 0)
            {
                if (ds.Tables != null && ds.Tables.Count > 0 && ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                {
                    if (ht.ContainsKey("ID"))
                    {
                        ht["ID"] = ds.Tables[0].Rows[0]["ID"];
                    }
                    else
                    {
                        ht.Add("ID", ds.Tables[0].Rows[0]["ID"]);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public ReturnCode Del(string ID)
        {
            ParameterList pList = new ParameterList();
            // ID is bound as a BigInt parameter of size 8 and removes at most the one row with
            // that key.
            pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            ReturnCode rs = DataSource.Execute("delete from Register_ExpressRecord where ID = @ID", pList);

            return rs;


        }

        public ReturnCode SaveExpressRecordZzs(System.Collections.Hashtable ht)
        {
            ParameterList parameterList = new COSystemLib.Base.ParameterList();
            StringBuilder sbStart = new StringBuilder();
            sbStart.Append("update Register_ExpressRecordZzs set ");
            foreach (object key in ht.Keys)
            {
                // @pN numbering reads ParametersCount, which the @ID parameter also advances, so
                // numbers after ID skip one; names stay unique either way.
                string p = key.ToString() == "ID" ? "@ID" : "@p" + parameterList.ParametersCount;
                if (key.ToString() != "ID")
                    sbStart.Append("[" + key.ToString().Replace("]", "]]") + "]=" + p + ",");
                // A blank SendDate is passed as null instead of an empty string, while other blank
                // values stay empty strings.
                if (key.ToString() == "SendDate" && PublicFuction.CNullToStr(ht[key]).Trim() == "")
                    parameterList.addParameter(p, null);
                else
                    parameterList.addParameter(p, PublicFuction.CNullToStr(ht[key]).Trim());
            }
            sbStart.Remove(sbStart.Length - 1, 1).Append(" where ID= @ID");
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sbStart.ToString(), parameterList, ds);
            return rc;
        }

        /// <summary>逗号分隔的编号逐个转成数字（空为 0）</summary>
        private static string IdList(string ids)
        {
            // A null ids becomes one empty item; each item is converted with CNullToInt64 and
            // written back as text, so the result holds only integer literals joined by commas.
            return string.Join(",", Array.ConvertAll((ids ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
        }
    }
}
