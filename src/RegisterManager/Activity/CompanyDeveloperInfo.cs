/*
 * Reads and writes developer-company registrations. Each registration is a
 * Register_CompanyDeveloperInfo row tied to one Register_WebResourceActivity row, and has project
 * rows in Register_CompanyProject; the file also handles review bills and review-rank scores. Most
 * methods build SQL text and a ParameterList, then pass both to COSystemLib.DataSource Query,
 * Execute or RunProc and return the table or ReturnCode. Save creates the activity and company
 * rows together, or updates a company row. SaveProjectItems and DelProject change project rows and
 * then call UpdateNumArea, which reparses every project's SonProperty XML for that company and
 * rewrites the company's count and area totals. ID lists go through ToIdList before they reach an
 * IN clause, while Condition strings are appended as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Specialized;
using System.Xml.Linq;
using COSystemLib.Base; 

namespace RegisterManager.Activity
{
    /// <summary>
    /// Has no fields, so every method builds its own SQL and parameter list and instances can be
    /// shared or recreated freely.
    /// </summary>
    public class CompanyDeveloperInfo
    {
        /// <summary>
        /// 项目类型、个数、面积
        /// </summary>
        public class SonItem
        {
            /// <summary>
            /// ID of the Register_CompanyProject row the item was parsed from; together with
            /// proType it is the grouping key in UpdateNumArea.
            /// </summary>
            public long proId;
            /// <summary>
            /// Parsed from the Item's PropertyType attribute; only 1 to 10 reach a bucket in
            /// UpdateNumArea's switch, and other values are ignored.
            /// </summary>
            public int proType;
            /// <summary>
            /// Set to 1 for every parsed item; after grouping, each (project, type) pair also
            /// counts as 1.
            /// </summary>
            public int num;
            /// <summary>
            /// Taken from the buildArea attribute and summed per project and type.
            /// </summary>
            public decimal area;
            /// <summary>
            /// Copied from the project row, so every item of one project carries the same value.
            /// </summary>
            public string RewardInfo;
        }
        
        /// <summary>
        /// Returns the company row of one activity together with the activity's MemberID and
        /// status. NewFoundDate is FoundDate in CONVERT style 120 cut to 10 characters, giving the
        /// yyyy-mm-dd part.
        /// </summary>
        public DataTable GetCompanyDeveloperInfo(string ResourceActivityID)
        {
            // The inner join drops a company row whose activity row no longer exists.
            string strSql = 
                "select a.*,b.MemberID,b.[status],CONVERT(varchar(10),a.FoundDate,120) NewFoundDate from Register_CompanyDeveloperInfo a join Register_WebResourceActivity b on a.WebResourceActivityID=b.ID where WebResourceActivityID=@ResourceActivityID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceActivityID", ResourceActivityID);
            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, pl, Dtemp);
            return Dtemp;
        }

       
        /// <summary>
        /// Condition is appended after "where 1=1 ", so it must be empty or begin with "and", and
        /// it may filter on the aliases A, B and C. WID is the activity ID.
        /// </summary>
        public DataTable GetCompanyDevelopInfos(string Condition)
        {
            // WEB_Resource (C) adds no selected columns; it is joined only so Condition can filter
            // on it.
            string strSql =
                @"select B.ID as WID,A.* from Register_CompanyDeveloperInfo A
                                  inner join Register_WebResourceActivity B on B.ID=A.WebResourceActivityID
                                  left join WEB_Resource C on B.ResourceID=C.id  where 1=1 " + Condition; 
            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, Dtemp);
            return Dtemp;
        }

        /// <summary>
        /// Same shape as GetCompanyDeveloperInfo but filtered by a free Condition. With top 1 and
        /// no order by, the database decides which match is returned.
        /// </summary>
        public DataTable GetTopComDeveloperInfo(string Condition)
        {
            string strSql =
                "select top 1 a.*,b.MemberID,b.[status],CONVERT(varchar(10),a.FoundDate,120) NewFoundDate from Register_CompanyDeveloperInfo a inner join Register_WebResourceActivity b on a.WebResourceActivityID=b.ID where 1=1 "
                + Condition;
            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, Dtemp);
            return Dtemp;
        }

        /// <summary>
        /// 根据ID获取开发企业信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetCompanyDeveloperInfoById(string id)
        {
            // Looks the row up by company ID, not activity ID, and returns only company columns.
            string strSql = "select *  from Register_CompanyDeveloperInfo where id=@id";
            ParameterList pl = new ParameterList();
            pl.addParameter("@id", id);
            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, pl, Dtemp);
            return Dtemp;
        }

        /// <summary>
        /// 根据服务活动ID集合提取开发企业信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable GetAllCompanyDeveloperInfo(string ids)
        {
            // The two left joins turn the first and final checker user IDs into user names; these
            // are null while no checker is set.
            string strSql = @"select  A.*,a5.UserName as CheckerUserName,a6.UserName as EndCheckerUserName,B.CheckerDate,B.EndCheckerDate,B.[Status],B.AuditRemark,B.EndAuditRemark  from Register_CompanyDeveloperInfo A inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID 
            left join System_Users a5 on B.CheckerUserID=a5.UserID
            left join System_Users a6 on B.EndCheckerUserID=a6.UserID";

            // A null or empty ids leaves out the where clause, so every company row is returned.
            if (!string.IsNullOrEmpty(ids)) {
                // ToIdList turns each comma-separated element into a number before it is placed in
                // the IN list.
                strSql += " where A.WebResourceActivityID in (" + ToIdList(ids) + ")";
            }

            // Rows come back in descending company ID order.
            strSql += " order by A.ID desc";

            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, Dtemp);
            return Dtemp;
        }

        /// <summary>
        /// 根据服务活动ID集合提取开发企业项目信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable GetAllCompanyDeveloperProjects(string ids)
        {
            // Returns one row per project, repeating the company name on each. Companies without
            // projects produce no rows because of the inner join.
            string strSql = "select A.CompanyName, B.*  from Register_CompanyDeveloperInfo A inner join Register_CompanyProject B on A.ID = B.developId";

            // Empty ids returns the projects of every company.
            if (!string.IsNullOrEmpty(ids))
            {
                strSql += " where A.WebResourceActivityID in (" + ToIdList(ids) + ")";
            }

            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql, null, Dtemp);
            return Dtemp;
        }
        /// <summary>
        /// The id is an activity ID. The three statements delete its project rows, its company
        /// rows, and then the activity itself.
        /// </summary>
        public  ReturnCode del(String id) {
            // Projects are found through a subquery on the company rows' IDs, so they must be
            // deleted before the company rows are gone.
            string strSql = "delete from Register_CompanyProject where developId in (select Id from  Register_CompanyDeveloperInfo where WebResourceActivityID = @id);" +
                @"delete from Register_CompanyDeveloperInfo where WebResourceActivityID=@id;" +
                "delete from Register_WebResourceActivity where id in (@id) ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@id", id);
            ReturnCode rc = COSystemLib.DataSource.Execute(strSql, pl);
            return rc;
          
        }
        /// <summary>
        /// Sets IsApplyGood on one company row, looked up by company ID; the value is passed
        /// through as a string.
        /// </summary>
        public ReturnCode SetApplygood(string value, string id)
        {
            string strSql =
                @"update Register_CompanyDeveloperInfo set IsApplyGood=@value where ID =@id";
            ParameterList pl = new ParameterList();
            pl.addParameter("@value", value);
            pl.addParameter("@id", id);
            ReturnCode rc = COSystemLib.DataSource.Execute(strSql, pl);
            return rc;
        }
        /// <summary>
        /// 复制前期物业项目
        /// </summary>
        /// <param name="ctype">1是企业备案 2是项目备案</param>
        public int CopyProject(string uid, string id, string ctype) {
            // All three values are sent as 4-byte int parameters. The copying itself is done by
            // the stored procedure Register_CompanyProject_Copy.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", SqlDbType.Int, 4, uid);
            pl.addParameter("@developId", SqlDbType.Int, 4, id);
            pl.addParameter("@type", SqlDbType.Int, 4, ctype);
            DataTable Dtemp = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_CompanyProject_Copy", pl, Dtemp);
            // The caller receives only the ReturnCode's Code, not any rows the procedure filled
            // into Dtemp.
            return rc.Code;
        }

        /// <summary>
        /// 获取历史数据
        /// </summary>
        /// <param name="id"></param>
        public DataTable GetOldProject(string activityid, string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ActivityID", SqlDbType.Int, 4, activityid);
            pl.addParameter("@developId", SqlDbType.Int, 4, id);
            DataTable Dtemp = new DataTable();
            // Returns the rows that Register_CompanyProject_Diff fills into Dtemp; the ReturnCode
            // is not passed back.
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_CompanyProject_Diff", pl, Dtemp);
            return Dtemp;
        }
        /// <summary>
        /// With an empty id it inserts a new activity and company row and writes the new company ID
        /// back into id. Otherwise it updates that company row. In both cases the form keys are
        /// used directly as column names.
        /// </summary>
        public ReturnCode Save(NameValueCollection data, ref string id,string createUserID)
        {

            StringBuilder sb = new StringBuilder();

            StringBuilder strColumnNamesbl = new StringBuilder();
            StringBuilder strColumnNamesbll = new StringBuilder();
            ParameterList pl = new ParameterList();

            string stepValue = data["CompanyInfo"];
            // An empty id means a new registration.
            if (string.IsNullOrEmpty(id))
            {
                foreach (var key in data.AllKeys)
                {
                    // The keys step, resourceID, num and developId, and any key ending in "1", are
                    // not written. Every other key becomes a column and an "@key" parameter.
                    if (key == "step" || key == "resourceID" || key == "num" || key == "developId" || key.EndsWith("1"))
                    { }
                    else
                    {
                        strColumnNamesbl.Append(key + ",");
                        strColumnNamesbll.Append("@" + key + ",");
                        // CompanyInfo and GoodReason are sent as NText with size 5000; all other
                        // keys use the plain addParameter overload.
                        if (key == "CompanyInfo" || key == "GoodReason") pl.addParameter("@" + key, SqlDbType.NText, 5000, data[key]);
                        else pl.addParameter("@" + key, data[key]);
                    }
                }
                // CreateUserID is always added as a column. The same value is also used as
                // MemberID of the new activity row.
                strColumnNamesbl.Append("CreateUserID,");
                strColumnNamesbll.Append("@CreateUserID ,");
                pl.addParameter("@CreateUserID", createUserID);
                // resourceID is kept out of the company columns but feeds the activity insert.
                pl.addParameter("@ResourceID", data["resourceID"]);
                // A single transaction inserts the activity with status 1, reads its identity with
                // SCOPE_IDENTITY, inserts the company row pointing to it, and selects the company
                // identity. On error it rolls back and re-raises the message with severity 16, so
                // the caller sees the failure. For keys CompanyName and EmployeeNum, {0} becomes
                // "CompanyName,EmployeeNum,CreateUserID" and {1} becomes
                // "@CompanyName,@EmployeeNum,@CreateUserID ".
                sb.AppendFormat(@"begin try
                                                       begin tran
	                                                       insert into Register_WebResourceActivity(ResourceID,MemberID,[status]) values(@ResourceID,@CreateUserID,1);
	                                                       declare @ResourceActivityID bigint;
	                                                       set @ResourceActivityID = SCOPE_IDENTITY(); 
                                                           insert into Register_CompanyDeveloperInfo({0},WebResourceActivityID) values({1},@ResourceActivityID);select SCOPE_IDENTITY();
                                                       commit tran 
                                                    end try
                                                    begin catch
                                                       rollback tran
                                                        declare @mess nvarchar(200)
                                                       set @mess = error_message();
                                                       RAISERROR (@mess, 16, 1);
                                                    end catch
                                                    ", new string[] { strColumnNamesbl.ToString().TrimEnd(','), strColumnNamesbll.ToString().TrimEnd(',') }
                                                         );

            }
            else
            {
                // st is only set when the loop reaches the "step" key, so keys that come before it
                // in the collection are handled as if no step were given.
                string st = null;
                foreach (var key in data.AllKeys)
                {
                    if (key == "step")
                    {
                        st = data[key];
                    }
                    else if (key == "resourceID" || key == "developId" || key == "num" || key.EndsWith("1")) {

                    }
                    else
                    {
                        strColumnNamesbl.Append(key + "=@" + key + ",");
                        // In steps 2 to 5, every value except the two long-text fields goes
                        // through CStrToDecimal. For example "12.50" stays "12.50", while "" or
                        // "abc" becomes "0".
                        if (st == "step2" || st == "step3" || st == "step4" || st == "step5")
                        {
                            if (key == "CompanyInfo" || key == "GoodReason") pl.addParameter("@" + key, SqlDbType.NText, 5000, data[key]);
                            else pl.addParameter("@" + key, CStrToDecimal(data[key]));
                        }
                        else
                        {
                            // Outside steps 2 to 5, only SatisfiedSample is converted to a number.
                            // MemberType and CompanyRange default to "0" when empty, and all other
                            // values are passed unchanged.
                            if (key == "SatisfiedSample")
                            {
                                pl.addParameter("@" + key, CStrToDecimal(data[key]));
                            }
                            else if (key == "MemberType")//企业性质
                            {
                                string memberType = data["MemberType"];
                                pl.addParameter("@MemberType", string.IsNullOrEmpty(memberType) ? "0" : memberType);
                            }
                            else if (key == "CompanyRange")//企业规模
                            {
                                string companyRange = data["CompanyRange"];
                                pl.addParameter("@CompanyRange", string.IsNullOrEmpty(companyRange) ? "0" : companyRange);
                            }
                            else if (key == "CompanyInfo" || key == "GoodReason") { pl.addParameter("@" + key, SqlDbType.NText, 5000, data[key]); }
                            else pl.addParameter("@" + key, data[key]);
                        }
                    }
                }
                pl.addParameter("@ID", id);
                // The SET list is the "key=@key" pairs with the last comma trimmed, for example
                // "CompanyName=@CompanyName,EmployeeNum=@EmployeeNum".
                sb.AppendFormat("update Register_CompanyDeveloperInfo set {0} where id=@id", strColumnNamesbl.ToString().TrimEnd(','));
            }
            DataSet ds = new DataSet();
            // A DataSet is used so the insert batch's trailing SCOPE_IDENTITY select can be read;
            // the update returns no table.
            ReturnCode ret = COSystemLib.DataSource.Query(sb.ToString(), pl, ds);

            // The id is changed only for an insert, and only if the identity row came back; it
            // holds the new company ID, not the activity ID.
            if (string.IsNullOrEmpty(id))
            {
                if (null != ds && null != ds.Tables && ds.Tables.Count > 0 && null != ds.Tables[0].Rows &&
                      ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
            }

            return ret;
        }
        /// <summary>
        /// 提交住宅小区项目的时候，把小区项目信息放在Register_CompanyProject表
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode SaveProjectItems(Dictionary<string, string> datas, ref string id)
        {
            ParameterList pl = new ParameterList();
            StringBuilder sb = new StringBuilder(@"");
            StringBuilder sbSon = new StringBuilder(@" ) values (");
            string sql = "";
            // datas must contain the keys "id" and "developId", because the Dictionary indexer
            // throws when a key is missing. An empty "id" means insert, and developId is also
            // written as a column.
            bool isNew = string.IsNullOrEmpty(datas["id"]);
            if (isNew)
                sb.Append("insert into Register_CompanyProject(");
            else
                sb.Append("update Register_CompanyProject set ");

            foreach (var item in datas)
            {
                if (item.Key == "id") continue;
                if (isNew)
                {
                    sb.Append(item.Key + ",");
                    // An empty value is written as the literal NULL instead of a parameter. With
                    // {id:"", Name:"A", City:""} the result is "insert into
                    // Register_CompanyProject(Name,City ) values (@Name,NULL)".
                    sbSon.Append((string.IsNullOrEmpty(item.Value) ? "NULL," : "@" + item.Key + ","));
                }
                else
                {
                    // An update writes each column as "key=@key" or "key=NULL" in the same way.
                    sb.Append(item.Key + (string.IsNullOrEmpty(item.Value) ? "=NULL," : "=@" + item.Key + ","));
                }

                // SonProperty arrives as entries separated by '|', each holding up to seven fields
                // separated by '#'. It is stored as <Root> with one <Item> per entry; empty
                // entries are dropped.
                if (item.Key == "SonProperty")
                {
                    StringBuilder strLst = new StringBuilder(@"<Root>");
                    string[] lst = item.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string xmlbyte in lst)
                    {
                        string tempXmlbyte = xmlbyte;
                        string[] xmlItem = tempXmlbyte.Split('#');
                        // Padding to seven fields makes missing trailing fields null. Fields past
                        // the seventh are ignored.
                        Array.Resize(ref xmlItem, Math.Max(xmlItem.Length, 7));
                        // SecurityElement.Escape escapes XML special characters and leaves null
                        // entries null, which AppendFormat writes as empty. For example
                        // "1#120.5#2.0" gives PropertyType="1" buildArea="120.5"
                        // CostStandard="2.0" with the other attributes empty.
                        xmlItem = Array.ConvertAll(xmlItem, System.Security.SecurityElement.Escape);
                        strLst.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" AdjustYear=\"{3}\" AdjustCost=\"{4}\" AdjustRemark=\"{5}\" HouseFold=\"{6}\"/>", xmlItem[0], xmlItem[1], xmlItem[2], xmlItem[3], xmlItem[4], xmlItem[5], xmlItem[6]);
                    }
                    strLst.Append(@"</Root>");
                    pl.addParameter("@SonProperty", strLst.ToString());
                }
                else
                {
                    // Other values are trimmed; a parameter is added even when the SQL uses NULL
                    // for that column.
                    pl.addParameter("@" + item.Key, item.Value.Trim());
                }

            }

            if (isNew)
            {
                // Trimming both builders removes the trailing commas before the closing
                // parenthesis is added.
                sql = sb.ToString().TrimEnd(',') + sbSon.ToString().TrimEnd(',') + ")";

            }
            else
            {
                sql = sb.ToString().TrimEnd(',') + " where ID=@ID";
                pl.addParameter("@id", datas["id"]);
            }

            if (isNew)
            {
                // For an insert the new project ID is selected so it can be returned through id.
                sql += ";select SCOPE_IDENTITY();";
            }

            DataSet ds = new DataSet();
            ReturnCode ret = COSystemLib.DataSource.Query(sql, pl, ds);

            if (isNew)
            {
                if (null != ds && null != ds.Tables && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    id = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
            }


            // The company totals are recomputed from all of its projects. UpdateNumArea acts only
            // when this save's ReturnCode has Code 100.
            UpdateNumArea(ret, datas["developId"]);
            return ret;
        }
        /// <summary>
        /// When rc.Code is 100, this rebuilds the company's per-type counts and areas from every
        /// project's SonProperty XML and writes them in one Execute. It returns that Execute's
        /// ReturnCode, or a new ReturnCode when nothing was run.
        /// </summary>
        public ReturnCode UpdateNumArea(ReturnCode rc,string developId)
        {
            ReturnCode retcode = new ReturnCode();

            // system_company is read before the Code check. Only the first column of its first row
            // is used, in the comparison with "81" below.
            string strComySql = "select companyid from system_company";
            DataTable ComyTable = new DataTable();
            COSystemLib.DataSource.Query(strComySql, null, ComyTable);
            if (rc.Code == 100)
            {
                List<SonItem> ddata = new List<SonItem>();
                #region 获取数据
                string strSql = "select SonProperty, ID, RewardInfo from Register_CompanyProject where developId = @developId";
                ParameterList plSelect = new ParameterList();
                plSelect.addParameter("@developId", developId);
                DataSet ds = new DataSet();
                ReturnCode rcsame = COSystemLib.DataSource.Query(strSql, plSelect, ds);
                int projectCount = 0;
                int managerProjectNum = 0;
                // Counts every project row of the company, including rows with empty SonProperty;
                // this count replaces ManagerProjectNum in the "81" case.
                projectCount = ds.Tables[0].Rows.Count;
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    foreach (DataRow dr in dt.Rows)
                    {
                        string xml = PublicFuction.CNullToStr(dr["SonProperty"]);
                        // Projects with empty SonProperty add no items, so they count toward no
                        // type and no demonstration total.
                        if (xml == "") continue;
                        // XElement.Parse throws on malformed XML. Each Item must carry
                        // PropertyType and buildArea, as SaveProjectItems always writes them.
                        XElement xele = XElement.Parse(xml);
                        var xeles = xele.Elements();
                        if (null != xeles)
                        {
                            foreach (var a in xeles)
                            {
                                ddata.Add(new SonItem()
                                {
                                    proId = PublicFuction.CNullToInt64(dr["ID"]),
                                    proType = PublicFuction.CNullToInt(a.Attribute("PropertyType").Value),
                                    area = PublicFuction.CNullToDec(a.Attribute("buildArea").Value),
                                    num = 1,
                                    RewardInfo = PublicFuction.CNullToStr(dr["RewardInfo"])
                                });

                            }
                        }
                    }
                }
                #endregion

                // Groups by project and type and sums the areas. Project 7 with items (1,50),
                // (1,30), (4,20) yields (7,1,80) and (7,4,20). Groups appear in the order their
                // keys first occur, and ddata is filled one project at a time, so groups of the
                // same project are adjacent, which the loop below relies on.
                var qu = from i in ddata group i by new { i.proId, i.proType } into t select new { proId = t.Key.proId, proType = t.Key.proType, area = t.Sum(x => x.area), num = 1 };
                // Begins with "; " so it can follow the zeroing statement in the same batch.
                StringBuilder sbsql = new StringBuilder(@"; update Register_CompanyDeveloperInfo set ");
                int houseProjectNum = 0;
                decimal houseProjectArea = 0;
                int otherProjectNum = 0;
                decimal otherProjectArea = 0;
                decimal managerProjectArea = 0;

                #region 循环处理项目信息
                var qunum = qu.ToList();
                // repperroect is 0 only before the first group. isFirst marks that the current
                // project has not yet been counted as a residential project.
                int repperroect = 0;
                bool isFirst = false;
                decimal mutipleFloorArea = 0;
                decimal highFloorArea = 0;
                decimal oneFloorArea = 0;
                int officeNum = 0;
                decimal officeArea =0;
                int industryNum = 0;
                decimal industryArea = 0;

                int schoolNum = 0;
                decimal schoolArea = 0;

                int hospitalNum = 0;
                decimal hospitalArea = 0;


                int businessNum = 0;
                decimal businessArea = 0;
                int arenaNum = 0;
                decimal arenaArea = 0;
                int otherNum = 0;
                decimal otherArea = 0;
                // Counts distinct projects whose RewardInfo is exactly "全国"; the next line does
                // the same for "省级". Only projects with at least one parsed item can count.
                int demonstrationCountryNum=ddata.Where(i=>i.RewardInfo=="全国").GroupBy(i=>i.proId).Count();
                int demonstrationProvinceNum=ddata.Where(i=>i.RewardInfo=="省级").GroupBy(i=>i.proId).Count();
                for (int i = 0; i < qunum.Count; i++)
                {
                    var item = qunum[i];
                    // isFirst is reset when the project ID differs from the previous group's, so
                    // each project adds at most one to houseProjectNum.
                    if (repperroect == 0 || item.proId != qunum[i - 1].proId)
                    { isFirst = true; repperroect = 1; }
                    switch (item.proType)
                    {
                        // Types 1 to 3 add area to their own total and to the residential area.
                        // Only the first residential group of a project adds to houseProjectNum; a
                        // non-residential group does not clear isFirst. Project 7 with types 1, 2
                        // and 4 adds 1 to houseProjectNum and both areas to houseProjectArea.
                        case 1:
                            mutipleFloorArea += item.area;
                            if (isFirst)
                            {
                                houseProjectNum += item.num;
                                isFirst = false;
                            }
                            houseProjectArea += item.area;
                            break;
                        case 2:
                            highFloorArea += item.area;
                            if (isFirst)
                            {
                                houseProjectNum += item.num;
                                isFirst = false;
                            }
                            houseProjectArea += item.area;
                            break;
                        case 3:
                            oneFloorArea += item.area;
                            if (isFirst)
                            {
                                houseProjectNum += item.num;
                                isFirst = false;
                            }
                            houseProjectArea += item.area;
                            break;
                        // Types 4 and 5 count once per (project, type) group toward their own
                        // totals and toward the manager totals.
                        case 4:
                            officeNum += item.num;
                            officeArea += item.area;
                            managerProjectNum += item.num;
                            managerProjectArea += item.area;
                            break;
                        case 5:
                            industryNum += item.num;
                            industryArea += item.area;
                            managerProjectNum += item.num;
                            managerProjectArea += item.area;
                            break;
                        // Types 6 to 10 count once per group toward their own totals and toward
                        // the other-project totals.
                        case 6:
                            schoolNum += item.num;
                            schoolArea += item.area;
                            otherProjectNum += item.num;
                            otherProjectArea += item.area;
                            break;
                        case 7:
                            hospitalNum += item.num;
                            hospitalArea += item.area;
                            otherProjectNum += item.num;
                            otherProjectArea += item.area;
                            break;
                        case 8:
                            businessNum += item.num;
                            businessArea += item.area;
                            otherProjectNum += item.num;
                            otherProjectArea += item.area;
                            break;
                        case 9:
                            arenaNum += item.num;
                            arenaArea += item.area;
                            otherProjectNum += item.num;
                            otherProjectArea += item.area;
                            break;
                        case 10:
                            otherNum += item.num;
                            otherArea += item.area;
                            otherProjectNum += item.num;
                            otherProjectArea += item.area;
                            break;
                        default: break;

                    }
                }
                #endregion

                #region 组合SQL项目信息

                // Resets the per-type and demonstration columns. It runs in the same Execute just
                // before sbsql sets the new values.
                string strsql = "update Register_CompanyDeveloperInfo set MutipleFloorArea=0,HighFloorArea=0,OneFloorArea=0,OfficeNum=0,OfficeArea=0,IndustryNum=0,\r\n              "+
                          "IndustryArea=0,SchoolNum=0,SchoolArea=0,HospitalNum=0,HospitalArea=0,BusinessNum=0,BusinessArea=0,ArenaNum=0,ArenaArea=0,OtherNum=0,OtherArea=0,DemonstrationCountryNum=0,DemonstrationProvinceNum=0 where id=@developId";
                 // The final manager count is the type 4 and 5 groups plus the residential
                 // projects plus the other groups. For example 2 + 3 + 1 gives 6; the area is
                 // summed the same way.
                 managerProjectNum = managerProjectNum + houseProjectNum + otherProjectNum;
                 managerProjectArea = managerProjectArea + houseProjectArea + otherProjectArea;
                 // When the first companyid is "81", ManagerProjectNum becomes the raw project row
                 // count, while the area stays as summed.
                 if (ComyTable.Rows.Count > 0 && ComyTable.Rows[0][0].ToString() == "81"){
                     managerProjectNum = projectCount;
   
                 }
                // Counts and areas are written into the SQL as literals through ToString; only
                // developId is a parameter.
                sbsql.Append("ManagerProjectArea=" + managerProjectArea + ", ManagerProjectNum=" + managerProjectNum
                    + ", HouseProjectNum=" + houseProjectNum + ",HouseProjectArea=" + houseProjectArea
                    + ",OtherProjectNum=" + otherProjectNum + ",OtherProjectArea=" + otherProjectArea);
                sbsql.Append(",MutipleFloorArea=" + mutipleFloorArea + ", HighFloorArea=" + highFloorArea + ", OneFloorArea=" + oneFloorArea + ",OfficeNum=" + officeNum+ ",OfficeArea=" + officeArea+ ",IndustryNum=" + industryNum + ",IndustryArea=" + industryArea);

                sbsql.Append(",SchoolNum=" + schoolNum + ",SchoolArea=" + schoolArea + ",HospitalNum=" + hospitalNum + ",HospitalArea=" + hospitalArea + ",BusinessNum=" + businessNum + ",BusinessArea=" + businessArea);

                // DemonstrationNum is the sum of the country and province counts.
                sbsql.Append(",ArenaNum=" + arenaNum + ", ArenaArea=" + arenaArea + ", OtherNum=" + otherNum + ",OtherArea=" + otherArea + ",DemonstrationCountryNum=" +demonstrationCountryNum + ",DemonstrationProvinceNum=" + demonstrationProvinceNum+",DemonstrationNum="+(demonstrationCountryNum+demonstrationProvinceNum+""));
                sbsql.Append(" where id=@developId");

                ParameterList plUpdate = new ParameterList();
                plUpdate.addParameter("@developId", developId);
                retcode = COSystemLib.DataSource.Execute(strsql + sbsql.ToString(), plUpdate); 
                #endregion
            }
            return retcode;
        }

        /// <summary>
        /// 逗号分隔的编号逐个转成数字
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Splits on commas, runs each element through CNullToInt64 and joins the results, so
            // only numbers reach the IN list; "3,5" stays "3,5".
            return string.Join(",", Array.ConvertAll(ids.Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
        }

        /// <summary>
        /// Returns "0" for null, empty or unparsable input. Otherwise it returns the parsed decimal
        /// as a string, for example " 12.50" gives "12.50".
        /// </summary>
        public static string CStrToDecimal(string objValue)
        {
            try
            {
                if (!string.IsNullOrEmpty(objValue))
                {
                    return Convert.ToDecimal(objValue).ToString();
                }
            }
            catch
            {
                return "0";
            }
            return "0";
        }

        public DataTable GetByResource(string Resource, string Member)
        {
            // Returns a member's registrations for one resource. Dtemp stays null if Query gives
            // back no table.
            string strSql = @"select A.*,B.[status],B.MemberID from Register_CompanyDeveloperInfo A inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where  b.resourceid=@Resource and B.memberid=@Member";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Resource", Resource);
            pl.addParameter("@Member", Member);

            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0) {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        public DataTable GetBymemberid(string id)
        {
            // Same as GetByResource with the resource fixed to 0.
            string strSql = @"select A.*,B.[status],B.MemberID from Register_CompanyDeveloperInfo A inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where  b.resourceid=0 and B.memberid=@id";
            ParameterList pl = new ParameterList();
            pl.addParameter("@id", id);

            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        public DataTable GetByResourceId(string id)
        {
            // MemberTypeName comes from System_ParamValue under ParamTypeID '105513', matching
            // MemberType as text. The left join keeps rows that have no match. A blank id applies
            // no filter.
            string strSql = @"select mtype.ParamValueName MemberTypeName,A.*,B.[status],B.MemberID from Register_CompanyDeveloperInfo A   left join System_ParamValue mtype on mtype.ParamTypeID='105513' and mtype.ParamValueid=CONVERT(varchar(20), a.MemberType)
 inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID where 1=1 " + (string.IsNullOrEmpty(id.Trim()) ? "" : "and  A.WebResourceActivityID in (" + ToIdList(id) + ")");

            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            // Uses the Query overload without a parameter list, since the IDs are already numeric
            // text in the SQL.
            COSystemLib.DataSource.Query(strSql, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        /// <summary>
        /// 项目备案参与城市
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetSumProject(string id)
        {
            // Counts distinct City values among the projects of the company rows under this
            // activity. Because of the left join, a company with no projects forms one NULL-city
            // group and gives 1.
            string strSql = @"select COUNT(1) as num from (
                                        select b.City from Register_CompanyDeveloperInfo a 
                                        left join Register_CompanyProject b on b.developId=a.ID
                                        where a.WebResourceActivityID=@id
                                        group by City ) p";
            ParameterList pl = new ParameterList();
            pl.addParameter("@id", id);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            // An aggregate query always returns one row, so Rows[0] is present when the query
            // succeeds.
            return  PublicFuction.CNullToInt(dt.Rows[0][0]);
        }

        /// <summary>
        /// 根据服务活动ID集合提取开发企业信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable GetTrialList(string ids)
        {
            string SQLWhere ="";
            // Blank ids (after trimming) means no filter; ids must not be null.
            if (ids.Trim()!="")
                SQLWhere ="  where A.WebResourceActivityID in ("+ToIdList(ids)+")  ";

            // E is an activity of the same member created in the previous calendar year, and F is
            // its company row. The "2" columns default to 0 when there is none, and A rows repeat
            // if there are several. CityNum counts the distinct cities among A's projects.
            string strSql = string.Format(@"select ISNULL(F.YearCapital,0) YearCapital2,ISNULL(F.ManagerProjectNum,0) ManagerProjectNum2,ISNULL(F.ManagerProjectArea,0) ManagerProjectArea2
                                                        ,A.ID,A.CompanyName,A.MemberType,A.CompanyProvince,A.CompanyCity,A.RegisterType,A.ConstructionQuality
                                                        ,A.TotalCapital,A.ManagerProjectNum,A.ManagerProjectArea,A.YearCapital,A.YearProfit
                                                        ,A.RunCost,A.ServCollRate,A.RenewalRate
                                                        ,A.ReserveArea,A.DoctorNum,A.MasterNum,A.CollegerNum,A.YearTaxation,A.EmployeeNum,A.SecurityArea,A.DonationCapital
                                                        ,(select COUNT(1) from(select City from Register_CompanyProject where developId=A.ID group by City)C)CityNum
                                                        from  Register_CompanyDeveloperInfo A
                                                        inner join Register_WebResourceActivity B on A.WebResourceActivityID = B.ID 
                                                        left join Register_WebResourceActivity E on E.MemberID=B.MemberID and Year(E.CreateDate)=Year(B.CreateDate)-1
                                                        left join Register_CompanyDeveloperInfo F on F.WebResourceActivityID=E.ID
                                                          {0}    order by A.ID desc", SQLWhere);

            DataTable Dtemp = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, Dtemp);
            return Dtemp;
        }

        /// <summary>
        /// 删除项目信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DelProject(string id)
        {
            //先查询developId的值
            string strSql = "select developId from Register_CompanyProject where id = @id";
            ParameterList plSelect = new ParameterList();
            plSelect.addParameter("@id", id);
            DataSet ds = new DataSet();
            // developId is read before the delete because it cannot be looked up once the project
            // row is gone; it stays empty if the ID is not found.
            COSystemLib.DataSource.Query(strSql, plSelect, ds);
            string developId="";
            if (null != ds && null != ds.Tables && ds.Tables.Count > 0 && null!=ds.Tables[0].Rows && ds.Tables[0].Rows.Count > 0)
            {
                developId = PublicFuction.CNullToStr(ds.Tables[0].Rows[0]["developId"]);
            }

            string sqlstr = "delete  from Register_CompanyProject where ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", id);
            ReturnCode rc= COSystemLib.DataSource.Execute(sqlstr, pl);

            // Recomputes the company totals from the projects that remain, as long as the delete's
            // Code is 100.
            UpdateNumArea(rc, developId);
            return rc;
            
        }
        public DataTable GetProjectsByDevelopId(string developId)
        {
            // Returns all project rows of one company; null if Query gives back no table.
            string strSql = "select * from Register_CompanyProject where developId=@developId";
            ParameterList pl = new ParameterList();
            pl.addParameter("@developId", developId);
            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }
        public DataTable GetProjectError(string uid) {

             DataTable Dtemp = new DataTable();

             // Reads rows of Wygl_Charge_CalcError for this user with ChargeItemTypeID '107510',
             // in ascending ID order.
             string strSql = "select * from Wygl_Charge_CalcError where ChargeItemTypeID='107510' and UserID=@uid order by ID asc";
             ParameterList pl = new ParameterList();
             pl.addParameter("@uid", uid);


            COSystemLib.DataSource.Query(strSql.ToString(), pl, Dtemp);
            return Dtemp;
        }
        public DataTable CopyUpProject(string uid) {
            DataTable Dtemp = new DataTable();

            // Runs the same read-only query as GetProjectError and returns its rows.
            string strSql = "select * from Wygl_Charge_CalcError where ChargeItemTypeID='107510' and UserID=@uid order by ID asc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@uid", uid);


            COSystemLib.DataSource.Query(strSql.ToString(), pl, Dtemp);
            return Dtemp;
        }
        /// <summary>
        /// 获取省数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetProvinces()
        {
            // The group by yields each province of Public_Info once.
            string strSql = "select Province from Public_Info group by Province";
            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        /// <summary>
        /// 获取市数据
        /// </summary>
        /// <param name="pName"></param>
        /// <returns></returns>
        public DataTable GetCitys(string pName)
        {
            // Not grouped, so a city listed several times for the province is returned several
            // times.
            string strSql = "select City from Public_Info where province=@pName";
            ParameterList pl = new ParameterList();
            pl.addParameter("@pName", pName);
            DataSet ds = new DataSet();
            DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        /// <summary>
        /// 根据开发企业ID查询费用账单
        /// </summary>
        /// <param name="RegistID"></param>
        /// <returns></returns>
        public DataTable GetBillsByRegistID(string RegistID)
        {
            // Reads bills by ReviewRegistID; null if Query gives back no table.
            string strSql = @"select * from Register_ReviewRatePayList where ReviewRegistID=@RegistID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegistID", RegistID);
             DataSet ds = new DataSet();
             DataTable Dtemp = null;
            COSystemLib.DataSource.Query(strSql, pl, ds);
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                Dtemp = ds.Tables[0];
            }
            return Dtemp;
        }

        /// <summary>
        /// 保存费用账单
        /// </summary>
        /// <param name="pl"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public ReturnCode SaveBill(ParameterList pl, DataSet ds)
        {
            // Passes the caller's parameters and DataSet straight to Register_Review_RatePaySave;
            // any result sets land in the caller's ds.
            return COSystemLib.DataSource.RunProc("Register_Review_RatePaySave", pl, ds);
        }

        /// <summary>
        /// 删除账单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DelBill(string id)
        {
            // Deletes one bill row by its ID.
            string strSql = @"delete [Register_ReviewRatePayList] where id=@id";
            ParameterList pl = new ParameterList();
            pl.addParameter("@id", id);
            return COSystemLib.DataSource.Execute(strSql, pl);
        }

        /// <summary>
        /// 查询试评优结果
        /// </summary>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="Condition"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        public ReturnCode SearchReviewRank(int PageSize,int PageIndex,string Condition, DataSet ds)
        {
            // Returns two result sets: a page of rank rows ordered by FinalSorce descending, then
            // the total row count. PageIndex is zero-based, so PageSize 10 and PageIndex 2 give
            // rows 21 to 30, and PageSize 0 returns every row. Condition is inserted into both
            // queries, so it must begin with "and" and use the aliases ReviewRank and Company.
            string sqlStr = string.Format(@"select rankRst.* 
            from 
            (select ReviewRank.*,Company.CompanyName,ROW_NUMBER() over(order by FinalSorce desc) as num 
            from Register_ReviewRank ReviewRank
            left join Register_CompanyMember Company on Company.MemberID=ReviewRank.CompanyMemberID
            where  1=1 {2}
            )rankRst   
            where ({0}=0 or num between {1}*{0}+1 and {0}*({1}+1) )   order by rankRst.num


            select count(ReviewRank.id)
            from Register_ReviewRank ReviewRank
            left join Register_CompanyMember Company on Company.MemberID=ReviewRank.CompanyMemberID
            where 1=1   {2} ", PageSize, PageIndex, Condition);
            return COSystemLib.DataSource.Query(sqlStr, ds); ;
        }

        /// <summary>
        /// 试评优加减分
        /// </summary>
        /// <param name="id"></param>
        /// <param name="AddSorce"></param>
        /// <returns></returns>
        public ReturnCode ReviewRankAddSorce(long id, string AddSorce)
        {
            // Sets AddSorce on one Register_ReviewRank row; the long id is converted to a string
            // for the parameter.
            string sqlStr = "update Register_ReviewRank set AddSorce=@AddSorce where id=@id";
            ParameterList pl = new ParameterList();
            pl.addParameter("@AddSorce", AddSorce);
            pl.addParameter("@id", id.ToString());
            return COSystemLib.DataSource.Execute(sqlStr, pl);
        }
    }

}
