/*
 * Checks the portal menu queries and the credit-reviewer lookup over seeded rows. Menus consist of
 * a parent, two shown children and one hidden child. Reviewer status depends on the user's role.
 * Inputs containing extra SQL text must match nothing.
 */
using System.Data;
using RegisterManager;
using RegisterManager.Activity;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>门户菜单与信用审核人</summary>
    public class PortalTests : DatabaseTest
    {
        [Fact]
        public void WebMenu_lists_shown_menus_in_order_and_the_sons_of_a_menu()
        {
            Sql(@"insert into Web_Menu(MenuID,MenuName,FatherMenuID,IsShow,OrderID,IsLeaf) values('90','会员中心','0',1,'1',0)
                  insert into Web_Menu(MenuID,MenuName,FatherMenuID,IsShow,OrderID,IsLeaf) values('9010','培训','90',1,'2',1)
                  insert into Web_Menu(MenuID,MenuName,FatherMenuID,IsShow,OrderID,IsLeaf) values('902','会员','90',1,'2',1)
                  insert into Web_Menu(MenuID,MenuName,FatherMenuID,IsShow,OrderID,IsLeaf) values('903','隐藏','90',0,'0',1)");
            // Hidden menu 903 is left out; the parent is listed first, then its shown children.
            DataTable all = new WebMenu().query(" and b.MenuID like '90%'");
            Assert.Equal(new[] { "90", "902", "9010" }, Ids(all));
            DataTable sons = new WebMenu().querySonMenuId("90");
            Assert.Equal(new[] { "902", "9010" }, Ids(sons));
            Assert.Equal("会员", sons.Rows[0]["MenuName"]);
            // An ID containing quotes and an or-clause must return no sons.
            Assert.Empty(new WebMenu().querySonMenuId("1' or '1'='1").Rows);
        }

        private static string[] Ids(DataTable dt)
        {
            var ids = new string[dt.Rows.Count];
            // The cast requires MenuID to come back as a string column.
            for (int i = 0; i < ids.Length; i++) ids[i] = (string)dt.Rows[i]["MenuID"];
            return ids;
        }

        [Fact]
        public void CreditCheckDal_knows_reviewers_and_ignores_a_user_id_that_is_not_a_number()
        {
            Sql(@"insert into System_Roles(RoleID,RoleName) values(1,'信用审核人')
                  insert into System_Roles(RoleID,RoleName) values(2,'录入员')
                  insert into System_RoleUser(RoleID,UserID) values(1,7)
                  insert into System_RoleUser(RoleID,UserID) values(2,8)");
            // Only user 7 holds the reviewer role, so only user 7 gets a row.
            Assert.Single(CreditCheckDal.IsOrNotCheckPerson("7").Rows);
            Assert.Empty(CreditCheckDal.IsOrNotCheckPerson("8").Rows);
            // A user ID that is not a number returns no rows instead of matching every user.
            Assert.Empty(CreditCheckDal.IsOrNotCheckPerson("7 or 1=1").Rows);
        }
    }
}
