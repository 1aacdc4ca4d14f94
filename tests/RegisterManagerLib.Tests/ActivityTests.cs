using System.Collections;
using System.Data;
using COSystemLib.Base;
using RegisterManager.Activity;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>评优活动明细（ActivityBase 及其子类）</summary>
    public class ActivityTests : DatabaseTest
    {
        [Fact]
        public void AdvancedCommunity_saves_a_new_entry_reads_it_back_and_deletes_it()
        {
            Sql("insert into WEB_Resource(KindID,Title) values('10600122','2026年先进社区评选')");
            var community = new AdvancedCommunity("Register_AdvancedCommunity");
            var ht = new Hashtable { { "resourceId", "1" }, { "EntName", "某物业公司" }, { "EntOrgCode", "X-01" }, { "CommunityName", "阳光小区" }, { "Address", "长江路1号" } };
            long id = 0;
            ReturnCode rc = community.Save(ht, ref id, 42);
            Assert.Equal(100, rc.Code);
            Assert.True(id > 0);

            DataTable byId = community.GetInfoByID(id.ToString());
            Assert.Single(byId.Rows);
            Assert.Equal("阳光小区", byId.Rows[0]["CommunityName"]);
            Assert.Equal(42L, byId.Rows[0]["MemberID"]);
            Assert.Equal("2026年先进社区评选", byId.Rows[0]["Title"]);
            Assert.Equal(2, System.Convert.ToInt32(byId.Rows[0]["status"]));
            string activityId = byId.Rows[0]["WebResourceActivityID"].ToString();
            Assert.Single(community.GetInfoByResourceActivityID(activityId).Rows);

            Assert.Equal(100, community.Delete(activityId).Code);
            Assert.Empty(community.GetInfoByID(id.ToString()).Rows);
            Assert.Empty(Rows("select * from Register_WebResourceActivity").Rows);
        }
    }
}
