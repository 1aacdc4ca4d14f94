-- 代码读取的查找数据
-- 证书、考试成绩、考勤与听课证（certificates）
-- 编码规则 10602501：听课证学员编号（MemberClassPermit.InsertMore），年份 + 5 位流水号，每年从 1 起
INSERT INTO System_CodeRule (RuleID, Prefix, DateFormat, SerialLength, CurrentSerial, SerialDate) VALUES ('10602501', '', 'yyyy', 5, 0, '')
GO
