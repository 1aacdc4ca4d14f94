-- 代码读取的查找数据
-- 门户菜单（MenuID 可转为 bigint，FatherMenuID 构成树，IsShow=1 显示）
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('10', '首页', '0', 'default.aspx', '1', 1, 1, '1')
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('20', '培训报名', '0', '', '1', 0, 1, '2')
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('2001', '学习班报名', '20', 'Training/Register.aspx', '2', 1, 1, '2')
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('30', '会议报名', '0', 'Meeting/Register.aspx', '1', 1, 1, '3')
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('40', '评优活动', '0', '', '1', 0, 1, '4')
INSERT INTO dbo.Web_Menu(MenuID, MenuName, FatherMenuID, URL, Layer, IsLeaf, IsShow, OrderID) VALUES ('4001', '先进社区评选', '40', 'Activity/AdvancedCommunity.aspx', '2', 1, 1, '4')
GO
-- 证书、考试成绩、考勤与听课证（certificates）
-- 编码规则 10602501：听课证学员编号（MemberClassPermit.InsertMore），年份 + 5 位流水号，每年从 1 起
INSERT INTO System_CodeRule (RuleID, Prefix, DateFormat, SerialLength, CurrentSerial, SerialDate) VALUES ('10602501', '', 'yyyy', 5, 0, '')
GO
