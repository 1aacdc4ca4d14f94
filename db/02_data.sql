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
-- 培训班报名（MemberRegister、ClassSystemUser）
-- 报名编号规则（MemberRegister.Register：前缀&日期&流水号，去掉 & 即报名编号，如 BM202605010001）
INSERT INTO dbo.System_CodeRule(RuleID, Prefix, DateFormat, SerialLength, CurrentSerial, SerialDate) VALUES ('10601501', 'BM', 'yyyyMMdd', 4, 0, '')
-- 是否按后台用户分配可管理的培训班（ClassSystemUser.IsShowConfig，ParamValue=1 为是）
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES ('90104010', '1', '按后台用户分配培训班', '0', '1')
-- 报名表与档案卡（MenuID 1060；发布信息的打印设置 Register_ReportPrintMap 按报表名选用，{列名} 为打印数据的列）
INSERT INTO dbo.System_ReportDefinition(MenuID, ReportName, ReportContent) VALUES ('1060', '企业报名表',
'<div class="report company"><h3>{Title}企业报名表</h3><table border="1"><tr><td>报名编号</td><td>{RegisterID}</td><td>报名单位</td><td>{RegisterMemberName}</td></tr><tr><td>培训班</td><td>{TrainingClassNames}</td><td>人数</td><td>{StudentAmount}</td></tr><tr><td>联系人</td><td>{ContactName} {ContactMobile}</td><td>应缴费用</td><td>{ShouldBalance}</td></tr><tr><td>发票抬头</td><td colspan="3">{BillHead}</td></tr></table></div>')
INSERT INTO dbo.System_ReportDefinition(MenuID, ReportName, ReportContent) VALUES ('1060', '个人报名表',
'<div class="report personal"><h3>个人报名表</h3><table border="1"><tr><td>报名编号</td><td>{RegisterID}</td><td>培训班</td><td>{TrainingClassName}</td></tr><tr><td>姓名</td><td>{MemberName}</td><td>性别</td><td>{Sex}</td></tr><tr><td>身份证号</td><td>{CardID}</td><td>手机</td><td>{Mobile}</td></tr><tr><td>工作单位</td><td colspan="3">{WorkCompany}</td></tr></table></div>')
INSERT INTO dbo.System_ReportDefinition(MenuID, ReportName, ReportContent) VALUES ('1060', '学员档案卡',
'<div class="report filecard"><h3>学员档案卡</h3><table border="1"><tr><td>学号</td><td>{StudentNo}</td><td>培训班</td><td>{TrainingClassName}</td></tr><tr><td>姓名</td><td>{MemberName}</td><td>性别</td><td>{Sex}</td></tr><tr><td>身份证号</td><td>{CardID}</td><td>工作单位</td><td>{WorkCompany}</td></tr></table></div>')
INSERT INTO dbo.System_ReportDefinition(MenuID, ReportName, ReportContent) VALUES ('1060', '2013年承接查验与设施设备学员档案卡',
'<div class="report filecard"><h3>承接查验与设施设备学员档案卡</h3><table border="1"><tr><td>报名编号</td><td>{RegisterID}</td><td>培训班</td><td>{TrainingClassName}</td></tr><tr><td>姓名</td><td>{MemberName}</td><td>性别</td><td>{Sex}</td></tr><tr><td>身份证号</td><td>{CardID}</td><td>工作单位</td><td>{WorkCompany}</td></tr></table></div>')
GO
-- 企业会员（company）：会员类型名称 105513（ParamValueID 为 Register_CompanyMember_Status.MemberType，名称同 CompanyMember_Status.GetMemberTypeName）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '1', '1', '非会员单位', 1, '1')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '2', '2', '会员单位', 1, '2')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '3', '3', '副会长单位', 1, '3')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '4', '4', '副秘书长单位', 1, '4')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '5', '5', '理事单位', 1, '5')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '6', '6', '常务理事单位', 1, '6')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '7', '7', '监事会监事单位', 1, '7')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '8', '8', '监事会主席单位', 1, '8')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, OrderID) VALUES ('105513', '9', '9', '会长单位', 1, '9')
GO
-- 会议（meeting）：请示单/报名表的报表定义（Meeting_MemberRegister.GetPrintContent2 按 MenuID 1070 与 Register_ReportPrintMap 的报表名查找）
-- 单位报名表用 Register_Meeting_MemberRegisterPrint 的表1（报名），个人报名表用表2（每个参会人员一份）
INSERT INTO System_ReportDefinition(MenuID, ReportName, ReportContent) VALUES
('1070', '会议报名表（单位）', '<div class="report"><h2>{Title}</h2><h3>报名表（单位）</h3><table border="1"><tr><td>报名编号</td><td>{RegisterID}</td><td>报名日期</td><td>{RegisterDate}</td></tr><tr><td>报名单位</td><td colspan="3">{CompanyName}</td></tr><tr><td>联系人</td><td>{ContactName}</td><td>联系电话</td><td>{ContactPhone}</td></tr><tr><td>会议</td><td>{TrainingClassName}</td><td>时间地点</td><td>{StudyDate} {StudyPlace}</td></tr><tr><td>参会人数</td><td>{Amount}</td><td>应缴金额</td><td>{ShouldBalance}</td></tr><tr><td>参会人员</td><td colspan="3">{StudentNames}</td></tr></table></div>'),
('1070', '会议报名表（个人）', '<div class="report"><h2>{Title}</h2><h3>报名表（个人）</h3><table border="1"><tr><td>报名编号</td><td>{RegisterID}</td><td>序号</td><td>{RowNo}</td></tr><tr><td>姓名</td><td>{MemberName}</td><td>性别</td><td>{Sex}</td></tr><tr><td>手机</td><td>{Mobile}</td><td>工作单位</td><td>{WorkCompany}</td></tr><tr><td>会议</td><td colspan="3">{TrainingClassName}</td></tr><tr><td>报名单位</td><td colspan="3">{CompanyName}</td></tr></table></div>')
GO
-- 公共查找数据（名称列由各查询按 ParamTypeID/ParamValueID 连接读取）
-- 学历
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('5', '1', '高中', '1', '1'), ('5', '2', '大专', '2', '2'), ('5', '3', '本科', '3', '3'), ('5', '4', '研究生', '4', '4')
-- 专业（0 = 见 OtherMajor）
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('10400562', '1', '物业管理', '1', '1'), ('10400562', '2', '工程管理', '2', '2')
-- 资质等级
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('10400568', '1', '一级', '1', '1'), ('10400568', '2', '二级', '2', '2'), ('10400568', '3', '三级', '3', '3')
-- 报名单状态（2、3 为已审核，3 为已缴费）
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('10400569', '1', '未审核', '1', '1'), ('10400569', '2', '已审核', '2', '2'), ('10400569', '3', '已缴费', '3', '3'), ('10400569', '5', '已作废', '5', '5')
-- 领书方式、领发票方式
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('10601501', '1', '现场领取', '1', '1'), ('10601501', '2', '邮寄', '2', '2'),
 ('10601502', '1', '现场领取', '1', '1'), ('10601502', '2', '邮寄', '2', '2')
-- 职称（会议报名另一套）
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('107020', '1', '初级', '1', '1'), ('107020', '2', '中级', '2', '2'), ('107020', '3', '高级', '3', '3')
-- 缴费方式
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('30350002', '1', '现金', '1', '1'), ('30350002', '2', '转账', '2', '2'), ('30350002', '3', '刷卡', '3', '3')
-- 信用评价审核人角色（按角色名中的“审核人”识别）
INSERT INTO dbo.System_Roles(RoleID, RoleName) VALUES (100, '信用评价审核人')
GO
-- 站点设置（10403015）：0 注册类型（默认 0），3 前台网址，10 后台虚拟目录，“后台地址”后台物理路径，“协会网站网址”
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, OrderID) VALUES
 ('10403015', '0', '注册类型', '0', '0'),
 ('10403015', '3', '前台地址', 'http://localhost', '3'),
 ('10403015', '10', '后台虚拟目录', 'RegisterAdmin', '10'),
 ('10403015', '11', '后台地址', 'C:\inetpub\RegisterAdmin', '11'),
 ('10403015', '12', '协会网站网址', 'http://localhost', '12')
-- 电子发票设置（10704010）：1 服务地址（SOAP），2 客户端证书路径（ParamValueName）与密码，
-- 3 销方税号、名称、地址电话（ParamText）、开户行账号（Remark）、appId（ParamTag）、内容密钥（ParamFlagName）；由各站点填写
INSERT INTO dbo.System_ParamValue(ParamTypeID, ParamValueID, ParamValueName, ParamValue, ParamText, Remark, ParamTag, ParamFlagName, OrderID) VALUES
 ('10704010', '1', '电子发票服务地址', 'http://127.0.0.1:8090/fpt-dsqz/services/DZFPService', NULL, NULL, NULL, NULL, '1'),
 ('10704010', '2', '', '', NULL, NULL, NULL, NULL, '2'),
 ('10704010', '3', '', '', '', '', '', '', '3')
GO
-- 上物协临时帐号：未登录（会员编号 0）填报的网上活动记在此帐号下（Register_ActivityBase、ThemeActivity、Register_ThemeActivitySave 按 RegisterID 查找）
INSERT INTO dbo.Register_Member(RegisterID, MemberName) VALUES ('上物协临时帐号', '上物协临时帐号')
GO
