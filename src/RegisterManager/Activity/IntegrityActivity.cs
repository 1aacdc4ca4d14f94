/*
 * Reads, lists, deletes and saves integrity activities and their honor and project child rows.
 * Lookups by ID bind parameters through ParameterList. The list queries append a caller-supplied
 * condition after "where 1=1". The delete methods pass their ids through ToIdList first, so only
 * numeric ids reach the IN lists. Both SaveHonorAndProject overloads turn a hashtable's keys into
 * an insert or update on a named table; the ref overload also reads back the new identity.
 * SetMemberHistory copies a member's existing honor and project records into one activity's child
 * tables.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib;
using ReportManager;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 诚信活动
    /// </summary>
    public class IntegrityActivity : ActivityBase
    {
        /// <summary>
        /// The table name goes to ActivityBase and comes back as this.TableName, which Delete uses
        /// as the activity table.
        /// </summary>
        public IntegrityActivity(string tableName) : base(tableName) { }

        /// <summary>
        /// 根据id获取activity信息
        /// </summary>
        /// <param name="ID">获证单位ID</param>
        /// <returns>获证单位Activity信息</returns>
        public DataTable GetIntegrityActivityById(string ID)
        {
            string query = "select * from Register_IntegrityActivity where ID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", PublicFuction.CNullToStr(ID));
            // The ReturnCode from Query is not checked, so the caller gets whatever rows Query put
            // into this new table, which may be none.
            DataTable dtRetrun = new DataTable();
            DataSource.Query(query, paramList, dtRetrun);
            return dtRetrun;
        }


        /// <summary>
        /// 根据IntegrityID，获取获奖，项目表
        /// </summary>
        /// <param name="ID">获证单位ID</param>
        /// <returns>获证单位TemHonor列表和Project列表</returns>
        public DataSet GetHonorAndProjectByIntegrityID(string ID)
        {
            // Both statements share the one @ID parameter. With a multi-statement batch the
            // DataSet receives one table per statement in batch order, so honors are expected
            // first and projects second.
            string query = "select * from Register_IntegrityHonor where IntegrityID=@ID;" +
                "select * from Register_IntegrityProject where IntegrityID=@ID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", PublicFuction.CNullToStr(ID));
            DataSet ds = new DataSet();
            DataSource.Query(query, paramList, ds);
            return ds;
        }


        /// <summary>
        /// 获取诚信活动项目信息
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns></returns>
        public DataTable GetIntegrityProject(string contion)
        {
            // contion is appended verbatim, so it must start with "and". For example, " and
            // a.IntegrityID=5" gives "... where 1=1 and a.IntegrityID=5", and an empty contion
            // returns every row.
            string query = "select a.* from Register_IntegrityProject a where 1=1 " + contion;
            DataTable dt = new DataTable();
            DataSource.Query(query, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取诚信活动获奖信息
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns></returns>
        public DataTable GetIntegrityHonor(string contion)
        {
            // Uses the same condition convention as GetIntegrityProject, with the honor table
            // under alias a.
            string query = "select a.* from Register_IntegrityHonor a where 1=1 " + contion;
            DataTable dt = new DataTable();
            DataSource.Query(query, null, dt);
            return dt;
        }

        /// <summary>
        /// 获取活动获奖情况
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns></returns>
        public DataTable GetHonorByIntegrityID(string contion)
        {
            // The joins let contion filter on the honor (a), the activity (b) or the web resource
            // activity (c). The inner joins drop honors whose activity or web resource activity
            // row is missing.
            string query = @"select a.* from Register_IntegrityHonor a
                                     inner join Register_IntegrityActivity b on b.ID=a.IntegrityID
                                     inner join Register_WebResourceActivity c on c.ID=b.WebResourceActivityID
                                     where 1=1 " + contion;
            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取活动项目完结情况
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns></returns>
        public DataTable GetProjectByIntegrityID(string contion)
        {
            // Rows come from Register_CompanyProjectRalvario through its IntegrityID column. The
            // a/b/c aliases are the same as in GetHonorByIntegrityID.
            string query = @"select a.* from Register_CompanyProjectRalvario a
                                     inner join Register_IntegrityActivity b on b.ID=a.IntegrityID
                                     inner join Register_WebResourceActivity c on c.ID=b.WebResourceActivityID
                                     where 1=1 " + contion;
            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取诚信活动列表
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns>诚信活动列表</returns>
        public DataTable GetIntegrityList(string contion)
        {
            // Prepends the resource Title to the activity columns. Here b is the web resource
            // activity and c is WEB_Resource, so filters on c mean something different from the
            // honor and project queries.
            string query = @"select c.Title,a.* from Register_IntegrityActivity a
                                      inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                      inner join WEB_Resource c on c.id=b.ResourceID
                                      where 1=1 " + contion;
            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取最新获奖情况
        /// </summary>
        /// <param name="contion">查询条件</param>
        /// <returns>诚信活动列表</returns>
        public DataTable GetIntegrityNewList(string contion)
        {
            // contion lands before "order by", so it must not contain its own ordering. "top 1"
            // with "order by c.id desc" keeps only the matching activity whose resource has the
            // highest id.
            string query = @"select top 1 c.Title,a.* from Register_IntegrityActivity a
                                      inner join Register_WebResourceActivity b on b.ID=a.WebResourceActivityID
                                      inner join WEB_Resource c on c.id=b.ResourceID
                                      where 1=1 " + contion+" order by c.id desc";
            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 删除活动信息
        /// </summary>
        /// <param name="ids">ids</param>
        /// <returns>返回值</returns>
        public override ReturnCode Delete(string ids)
        {
            // These ids are Register_WebResourceActivity ids, not activity row ids.
            ids = ToIdList(ids);
            ReturnCode result = new ReturnCode();
            // The statements run children first. Honors and projects are found through the
            // activity rows, so they are deleted before those rows, and the activity rows are
            // deleted before the Register_WebResourceActivity rows they reference.
            result = DataSource.Execute(@"Delete from Register_IntegrityHonor where IntegrityID in (select ID from " + this.TableName
                + " where WebResourceActivityID in(" + ids + "));"
                + "Delete from Register_IntegrityProject where IntegrityID in (select ID from " + this.TableName
                + " where WebResourceActivityID in(" + ids + "));"
                + "Delete from " + this.TableName + " where WebResourceActivityID in(" + ids + ");"
                + "Delete from Register_WebResourceActivity where id in(" + ids + ")", null);
            return result;
        }

        /// <summary>
        /// 删除获奖信息
        /// </summary>
        /// <param name="ids">获奖ID</param>
        /// <returns>返回值</returns>
        public ReturnCode DelHonor(string ids)
        {
            // These ids are honor row ids and are filtered the same way as in Delete.
            ids = ToIdList(ids);
            ReturnCode result = new ReturnCode();
            result = DataSource.Execute(" Delete from Register_IntegrityHonor where id in(" + ids + ")", null);
            return result;
        }
        /// <summary>
        /// 删除项目信息
        /// </summary>
        /// <param name="ids">项目ID</param>
        /// <returns>返回值</returns>
        public ReturnCode DelProject(string ids)
        {
            // These ids are project row ids and are filtered the same way as in Delete.
            ids = ToIdList(ids);
            ReturnCode result = new ReturnCode();
            result = DataSource.Execute(" Delete from Register_IntegrityProject where id in(" + ids + ")", null);
            return result;
        }

        /// <summary>
        /// 过滤id列表，只保留数字id
        /// </summary>
        /// <param name="ids">逗号分隔的id</param>
        /// <returns>逗号分隔的数字id</returns>
        private static string ToIdList(string ids)
        {
            // Splits on commas, trims spaces and single quotes, and keeps only parts that parse as
            // long, re-formatted. For example, "'12', 7,abc" becomes "12,7". If nothing parses,
            // the result is an empty string, whereas ThemeActivity's version returns "0".
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                    idList.Add(value.ToString());
            }
            return string.Join(",", idList);
        }

        /// <summary>
        /// 保存诚信活动获奖和项目情况
        /// </summary>
        /// <param name="ht">获奖情况</param>
        /// <param name="tableName">表名</param>
        /// <returns>返回值</returns>
        public ReturnCode SaveHonorAndProject(Hashtable ht, string tableName)
        {
            // Only the key spelled "id" is read here, while the loops below skip the key in any
            // casing. A missing, null or empty value selects insert.
            object item_idvalue = ht["id"];
            bool isAdd = item_idvalue == null || string.IsNullOrEmpty(item_idvalue.ToString());
            ParameterList paramList = new ParameterList();
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            if (isAdd)
            {
                // Every other key becomes both a column name and a parameter of the same name,
                // holding its trimmed string value. Columns and values are appended in the same
                // pass, so they stay aligned whatever order the Hashtable enumerates in.
                sbQuery.Append("insert into " + tableName + "(");
                foreach (object key in ht.Keys)
                {
                    string keystr = key.ToString();
                    if (keystr.ToLower() == "id")
                        continue;
                    sbQuery.Append(keystr + ",");
                    sbValue.Append("@" + keystr + ",");
                    paramList.addParameter("@" + keystr, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // Remove drops the trailing comma from each builder. For keys IntegrityID and
                // RespectName this gives "insert into T(IntegrityID,RespectName)
                // values(@IntegrityID,@RespectName)", with the key order possibly differing.
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(") values(").Append(sbValue.Remove(sbValue.Length - 1, 1)).Append(")");
                // The new identity comes back as a result set, but this overload returns only the
                // ReturnCode and never reads it.
                sbQuery.Append(";select SCOPE_IDENTITY();");
            }
            else
            {
                // Each non-id key becomes "col=@col", and the row is matched by the original id
                // value.
                sbQuery.Append("update " + tableName + " set ");
                foreach (object key in ht.Keys)
                {
                    string keystr = key.ToString();
                    if (keystr.ToLower() == "id")
                        continue;
                    sbQuery.Append(keystr + "=@" + keystr + ",");
                    paramList.addParameter("@" + keystr, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(" where ID= @ID");
                paramList.addParameter("@ID", item_idvalue.ToString());
            }
            DataSet ds = new DataSet();
            ReturnCode resultCode = DataSource.Query(sbQuery.ToString(), paramList, ds);
            return resultCode;
        }

        /// <summary>
        /// 保存诚信活动获奖和项目情况
        /// </summary>
        /// <param name="ht">propertyName=value</param>
        /// <param name="tableName">表名</param>
        /// <param name="id">返回id</param>
        /// <returns>返回值</returns>
        public ReturnCode SaveHonorAndProject(Hashtable ht, string tableName, ref long id)
        {
            // The ref id is overwritten at entry from ht["id"], so the caller's incoming value is
            // ignored. Zero or less means insert.
            id = PublicFuction.CNullToInt64(ht["id"]);
            bool isAdd = id <= 0;
            ParameterList paramList = new ParameterList();
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            if (isAdd)
            {
                sbQuery.Append("insert into " + tableName + "(");
                foreach (object key in ht.Keys)
                {
                    string keystr = key.ToString();
                    if (keystr.ToLower() == "id")
                        continue;
                    sbQuery.Append(keystr + ",");
                    sbValue.Append("@" + keystr + ",");
                    paramList.addParameter("@" + keystr, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(") values(").Append(sbValue.Remove(sbValue.Length - 1, 1)).Append(")");
                sbQuery.Append(";select SCOPE_IDENTITY();");
            }
            else
            {
                sbQuery.Append("update " + tableName + " set ");
                foreach (object key in ht.Keys)
                {
                    string keystr = key.ToString();
                    if (keystr.ToLower() == "id")
                        continue;
                    sbQuery.Append(keystr + "=@" + keystr + ",");
                    paramList.addParameter("@" + keystr, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(" where ID= @ID");
                paramList.addParameter("@ID", id.ToString());
            }
            DataSet ds = new DataSet();
            ReturnCode resultCode = DataSource.Query(sbQuery.ToString(), paramList, ds);
            // Only after an insert is the first cell of the first table, the SCOPE_IDENTITY value,
            // copied into id; after an update id keeps the value read from the hashtable.
            if (id < 1 && ds.Tables.Count > 0)
            {
                id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
            }
            return resultCode;
        }

        /// <summary>
        /// 获取服务商会员信息
        /// </summary>
        /// <param name="memberID">服务商ID</param>
        /// <returns></returns>
        public DataTable GetMemberHistory(long memberID)
        {
            // memberID is a long, so the concatenated text is always a plain number.
            string query = "select * from Register_CompanyMember where MemberID=" + memberID;
            DataTable dt = new DataTable();
            DataSource.Query(query, null, dt);
            return dt;
        }

        /// <summary>
        /// 自动合入项目信息
        /// </summary>
        /// <param name="memberID">服务商Id</param>
        /// <param name="IntegrityID">诚信Id</param>
        /// <returns></returns>
        public ReturnCode SetMemberHistory(long memberID, long IntegrityID)
        {
            // {0} is memberID and {1} is IntegrityID, both formatted as numbers. Each
            // Register_CompanyHonorRalvario row and each Register_CompanyProjectRalvario row of
            // the member is copied with IntegrityID stamped on it; the honor's DepartName goes
            // into department. Nothing checks for existing rows, so calling this twice inserts
            // duplicates.
            string query = string.Format(@"insert into Register_IntegrityHonor(IntegrityID,respectname,degree,department,ontime)
                                                     select {1},RespectName,Degree,DepartName,OnTime from Register_CompanyHonorRalvario a 
                                                     where a.CompanyMemberID={0} ;
                                                    insert into Register_IntegrityProject(IntegrityID,ProjectName,ProjectType,Area,Region,Address,Telphone,Manager,Respect,Degree)
                                                    select {1},ProjectName,ProjectType,Area,Region,Address,Telphone,Manager,Respect,Degree
                                                    from Register_CompanyProjectRalvario a
                                                    where a.CompanyMemberID={0} ; "
            , memberID, IntegrityID);
            DataTable dt = new DataTable();
            // The inserts produce no result set; only the ReturnCode tells the caller whether the
            // copy ran.
            ReturnCode result = DataSource.Query(query.ToString(), null, dt);
            return result;
        }
    }
}
