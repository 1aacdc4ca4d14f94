/*
 * Reads, deletes and saves theme activities and their rows in Register_ThemeActivityItem. Delete
 * filters its ids through ToIdList, then removes the item rows, the activity rows and the linked
 * Register_WebResourceActivity rows. Save packs parallel comma-separated item fields into one XML
 * string and passes it with the header fields to the Register_ThemeActivitySave procedure, then
 * reads the id it returns. SaveTheme builds from hashtable keys either a transactional insert that
 * also creates the Register_WebResourceActivity row, or an update of both rows. SaveItem does the
 * same insert-or-update for single item rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using ReportManager;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 专题活动操作类
    /// </summary>
    public class ThemeActivity : ActivityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ThemeActivity(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// 获取活动具体情况
        /// </summary>
        /// <param name="activityId">活动编号</param>
        /// <returns>活动具体情况</returns>
        public DataTable GetActivityItem(string activityId)
        {
            // Items are matched on ThemeActivityID, which is bound as a parameter.
            string query = "select * from Register_ThemeActivityItem where ThemeActivityID=@ThemeActivityID";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ThemeActivityID", PublicFuction.CNullToStr(activityId));

            DataSet ds = new DataSet();
            // This stays null if Query produced no table, so callers must handle null here, unlike
            // IntegrityActivity's getters, which return an empty table.
            DataTable dtRetrun = null;
            DataSource.Query(query, paramList, ds);

            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                dtRetrun = ds.Tables[0];
            }

            return dtRetrun;
        }

        /// <summary>
        /// 删除活动信息
        /// </summary>
        /// <param name="ids">ids</param>
        /// <returns>{ReturnCode}删除操作结果</returns>
        public override ReturnCode Delete(string ids)
        {
            // These ids are Register_WebResourceActivity ids.
            ids = ToIdList(ids);
            ReturnCode result = new ReturnCode();
            // Items are deleted first because they are found through the activity rows. The
            // activity rows are deleted before the Register_WebResourceActivity rows they
            // reference.
            result = DataSource.Execute("Delete from Register_ThemeActivityItem where ThemeActivityID in (select ID from " 
                + this.TableName + " where WebResourceActivityID in(" + ids + "));"
                + "Delete from " + this.TableName + " where WebResourceActivityID in(" + ids + ");"
                + "Delete from Register_WebResourceActivity where id in(" + ids + ")", null);
            return result;
        }

        /// <summary>
        /// 过滤id列表，只保留数字id
        /// </summary>
        /// <param name="ids">逗号分隔的id</param>
        /// <returns>逗号分隔的数字id</returns>
        private static string ToIdList(string ids)
        {
            // Keeps only parts that parse as long after trimming spaces and single quotes. When
            // nothing parses, for example with "abc", it returns "0", so each "in(...)" still
            // receives a value.
            List<string> idList = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(part.Trim().Trim('\''), out value))
                    idList.Add(value.ToString());
            }
            return idList.Count > 0 ? string.Join(",", idList) : "0";
        }

        /// <summary>
        /// 第 i 条值（XML 转义），没有时为空
        /// </summary>
        private static string Item(string[] values, int i)
        {
            // SecurityElement.Escape turns <, >, &, " and ' into entities, so the value can sit
            // inside a double-quoted XML attribute. An array shorter than i + 1 yields "".
            return i < values.Length ? System.Security.SecurityElement.Escape(values[i]) : "";
        }

        /// <summary>
        /// 保存专题活动信息
        /// </summary>
        /// <param name="ht">propertyName=value</param>
        /// <param name="id">返回id</param>
        /// <param name="updateUserId">更新用户ID</param>
        /// <returns>返回值</returns>
        public override ReturnCode Save(Hashtable ht, ref long id, long updateUserId)
        {
            // The incoming id is passed to the procedure unchanged. The sizes given follow the
            // column types noted beside each parameter.
            ParameterList paraList = new ParameterList();
            //ID bigint
            paraList.addParameter("@ID", SqlDbType.BigInt, 64, id);

            //CompanyName nvarchar(50)
            paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 50, PublicFuction.CNullToStr(ht["CompanyName"]));

            //ConstructionQuality nvarchar(20)
            paraList.addParameter("@ConstructionQuality", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(ht["ConstructionQuality"]));

            //CompanyAddress nvarchar(100)
            paraList.addParameter("@CompanyAddress", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(ht["CompanyAddress"]));

            //PostCode nvarchar(10)
            paraList.addParameter("@PostCode", SqlDbType.NVarChar, 10, PublicFuction.CNullToStr(ht["PostCode"]));

            //Contact nvarchar(20)
            paraList.addParameter("@Contact", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(ht["Contact"]));

            //Tel nvarchar(20)
            paraList.addParameter("@Tel", SqlDbType.NVarChar, 20, PublicFuction.CNullToStr(ht["Tel"]));

            //Mobile nvarchar(30)
            paraList.addParameter("@Mobile", SqlDbType.NVarChar, 30, PublicFuction.CNullToStr(ht["Mobile"]));

            //ResourceID bigint
            paraList.addParameter("@ResourceID", SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(PublicFuction.CNullToStr(ht["ResourceID"])));

            //CreateUserID bigint
            paraList.addParameter("@CreateUserID", SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(updateUserId));

            //change xml to string
            string[] itemIDValue = PublicFuction.CNullToStr(ht["ItemID"]).Split(new char[] { ',' });
            // The item fields arrive as parallel comma-separated lists, and index i across all the
            // arrays forms one item. A value that itself contains a comma becomes two entries.
            string[] cityValue = PublicFuction.CNullToStr(ht["City"]).Split(new char[] { ',' });
            string[] areaValue = PublicFuction.CNullToStr(ht["AreaName"]).Split(new char[] { ',' });
            string[] contentValue = PublicFuction.CNullToStr(ht["Content"]).Split(new char[] { ',' });
            string[] contentDateValue = PublicFuction.CNullToStr(ht["ContentDate"]).Split(new char[] { ',' });
            string[] otherUnitValue = PublicFuction.CNullToStr(ht["OtherUnit"]).Split(new char[] { ',' });
            string[] itemTypeValue = PublicFuction.CNullToStr(ht["ItemType"]).Split(new char[] { ',' });
            string[] contacterValue = PublicFuction.CNullToStr(ht["Contacter"]).Split(new char[] { ',' });
            string[] telephoneValues = PublicFuction.CNullToStr(ht["Telephone"]).Split(new char[] { ',' });
            // The declaration says utf-16 because the text is passed as an nvarchar string
            // parameter.
            StringBuilder strItemBuilder = new StringBuilder("<?xml version=\"1.0\"  encoding=\"utf-16\" ?><root>");
            // Split never returns null, so this check always passes. An empty ItemID gives [""]
            // and therefore one item whose ID attribute is empty.
            if (itemIDValue != null)
            {
                int i = 0;
                // The item count follows itemIDValue alone; shorter arrays are padded by Item. For
                // example, ItemID "5,0" with City "A" gives two items, and the second has City="".
                for (; i < itemIDValue.Length; i++)
                {
                    strItemBuilder.Append("<item");
                    strItemBuilder.AppendFormat(" ID=\"{0}\" ", Item(itemIDValue, i));
                    strItemBuilder.AppendFormat(" City=\"{0}\" ", Item(cityValue, i));
                    strItemBuilder.AppendFormat(" AreaName=\"{0}\" ", Item(areaValue, i));
                    strItemBuilder.AppendFormat(" Content=\"{0}\" ", Item(contentValue, i));
                    strItemBuilder.AppendFormat(" ContentDate=\"{0}\"", Item(contentDateValue, i));
                    strItemBuilder.AppendFormat(" OtherUnit=\"{0}\" ", Item(otherUnitValue, i));
                    strItemBuilder.AppendFormat(" ItemType=\"{0}\" ", Item(itemTypeValue, i));
                    strItemBuilder.AppendFormat(" Contacter=\"{0}\" ", Item(contacterValue, i));
                    strItemBuilder.AppendFormat(" Telephone=\"{0}\" />", Item(telephoneValues, i));
                }
            }
            strItemBuilder.Append("</root>");
            // A size of -1 binds the parameter as nvarchar(max), so the XML length is not capped.
            paraList.addParameter("@ItemStr", SqlDbType.NVarChar, -1, strItemBuilder.ToString());

            DataTable dtTable = new DataTable();
            // Only the first cell of the first returned row becomes id; if the procedure returns
            // no row, id keeps the value it was passed.
            ReturnCode result = DataSource.RunProc("Register_ThemeActivitySave", paraList, dtTable);
            if (dtTable.Rows.Count > 0) id = PublicFuction.CNullToInt64(dtTable.Rows[0][0]);

            return result;
        }

        /// <summary>
        /// 保存专题活动信息
        /// </summary>
        /// <param name="ht">propertyName=value</param>
        /// <param name="id">返回id</param>
        /// <param name="memberID">会员ID</param>
        /// <returns>返回值</returns>
        public ReturnCode SaveTheme(Hashtable ht, ref long id, long memberID)
        {
            // A long's ToString is never empty, so this is just id == 0; a negative id takes the
            // update branch.
            bool isAdd = string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0";
            ParameterList paramList = new ParameterList();
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            if (isAdd)
            {
                //防止插入失败的情况下，WebResourceActivity还有数据
                sbQuery.Append(@"begin try
                                       begin tran    
                                           declare @ResourceActivityID bigint,@MemberID bigint;
                                           select @MemberID= " + memberID + @" 
                                           if(@MemberID<=0)
                                           begin
                                               select @MemberID=ID from Register_Member where RegisterID='上物协临时帐号'
                                           end
                                           insert into Register_WebResourceActivity(ResourceID,MemberID,[status],EntName,EntOrgCode)
                                           values(@ActivityResourceID,@MemberID,2,@ActivityEntName,@ActivityEntOrgCode);
                                           set @ResourceActivityID = SCOPE_IDENTITY();");
                // The web resource activity row uses the keys resourceId, EntName and EntOrgCode.
                // The loop skips these keys, and id, in any casing, so they are not written as
                // theme table columns.
                paramList.addParameter("@ActivityResourceID", SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(ht["resourceId"]));
                paramList.addParameter("@ActivityEntName", PublicFuction.CNullToStr(ht["EntName"]));
                paramList.addParameter("@ActivityEntOrgCode", PublicFuction.CNullToStr(ht["EntOrgCode"]));
                sbQuery.Append("insert into " + TableName + "(");
                string tmp = "";
                foreach (object key in ht.Keys)
                {
                    tmp = key.ToString().ToLower();
                    if (tmp == "id" || tmp == "resourceid" || tmp == "entname" || tmp == "entorgcode")
                        continue;
                    sbQuery.Append(key + ",");
                    sbValue.Append("@" + key + ",");
                    paramList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // WebResourceActivityID is appended last, so no trailing comma has to be removed.
                // @ResourceActivityID links the theme row to the web resource activity row
                // inserted just before it.
                sbQuery.Append("WebResourceActivityID");
                sbValue.Append("@ResourceActivityID");

                sbQuery.Append(") values(").Append(sbValue).Append(")");
                // SCOPE_IDENTITY here returns the theme row's identity because that was the latest
                // insert in scope. On an error the catch rolls back and re-raises the message at
                // severity 16, with the message held in nvarchar(200).
                sbQuery.Append(@";select SCOPE_IDENTITY();commit tran ;end try begin catch
                   rollback tran
                    declare @mess nvarchar(200)
                   set @mess = error_message();
                   RAISERROR (@mess, 16, 1);
                     end catch");
            }
            else
            {
                //由于包含文本、日期、数字等类型的值，无法用字符串拼接的方式完成
                string tmp = "";
                // The update changes EntName and EntOrgCode on the Register_WebResourceActivity
                // row that the theme row points to through WebResourceActivityID, then updates the
                // theme row itself.
                sbQuery.Append("update Register_WebResourceActivity set EntName=@ActivityEntName,EntOrgCode=@ActivityEntOrgCode ");
                paramList.addParameter("@ActivityEntName", PublicFuction.CNullToStr(ht["EntName"]));
                paramList.addParameter("@ActivityEntOrgCode", PublicFuction.CNullToStr(ht["EntOrgCode"]));
                sbQuery.Append(" where ID in (select WebResourceActivityID from "
                    + TableName + " where  ID= @ID ) ;");
                sbQuery.Append("update " + TableName + " set ");
                foreach (object key in ht.Keys)
                {
                    tmp = key.ToString().ToLower();
                    if (tmp == "id" || tmp == "resourceid" || tmp == "entname" || tmp == "entorgcode")
                        continue;
                    sbQuery.Append(key + "=@" + key + ",");
                    paramList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(" where ID= @ID ; ");
                //已知id
                paramList.addParameter("@ID", id.ToString());
            }
            DataSet ds = new DataSet();
            ReturnCode resultCode = DataSource.Query(sbQuery.ToString(), paramList, ds);
            // An update batch returns no result set, so id keeps its value. After an insert, the
            // first cell holds the new theme row identity.
            if (id == 0 || isAdd)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 &&
                    ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                }
            }
            return resultCode;
        }

        /// <summary>
        /// 保存专题活动信息
        /// </summary>
        /// <param name="ht">propertyName=value</param>
        /// <param name="id">返回id</param>
        /// <returns>返回值</returns>
        public ReturnCode SaveItem(Hashtable ht, ref long id)
        {
            // As in SaveTheme, this reduces to id == 0.
            bool isAdd = string.IsNullOrEmpty(id.ToString()) || id.ToString() == "0";
            ParameterList paramList = new ParameterList();
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            if (isAdd)
            {
                sbQuery.Append("insert into Register_ThemeActivityItem(");
                string tmp = "";
                foreach (object key in ht.Keys)
                {
                    tmp = key.ToString().ToLower();
                    // Only the itemid key is excluded, in any casing; every other key, including
                    // ThemeActivityID if present, becomes a column.
                    if (tmp == "itemid")
                        continue;
                    sbQuery.Append(key + ",");
                    sbValue.Append("@" + key + ",");
                    paramList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // For keys ThemeActivityID and City this gives "insert into
                // Register_ThemeActivityItem(ThemeActivityID,City)
                // values(@ThemeActivityID,@City)", with the key order possibly differing.
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(") values(").Append(sbValue.Remove(sbValue.Length - 1, 1)).Append(")");
                sbQuery.Append(";select SCOPE_IDENTITY();");
            }
            else
            {
                string tmp = "";
                sbQuery.Append("update Register_ThemeActivityItem set ");
                foreach (object key in ht.Keys)
                {
                    tmp = key.ToString().ToLower();
                    if (tmp == "itemid")
                        continue;
                    sbQuery.Append(key + "=@" + key + ",");
                    paramList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // The row to update is matched by the id argument, not by any hashtable value.
                sbQuery.Remove(sbQuery.Length - 1, 1).Append(" where ID= @ID");
                paramList.addParameter("@ID", id.ToString());
            }
            DataSet ds = new DataSet();
            ReturnCode resultCode = DataSource.Query(sbQuery.ToString(), paramList, ds);
            // After an insert, id takes the SCOPE_IDENTITY value; after an update, no table is
            // returned and id is unchanged.
            if (id == 0 || isAdd)
            {
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0 &&
                    ds.Tables[0].Rows != null && ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                }
            }
            return resultCode;
        }
    }
}
