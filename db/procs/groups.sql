-- 培训分组、课程表、讲师、教学评估、培训通知（SQL Server 存储过程）
-- 发送的短信写入待发短信表 CRM_MessageSend（Destination 手机号, MessageContent 内容, SendTime 时间），由短信服务发出。

-- 小组学员（只有下面的存储过程使用）：GroupLeader 1=组长，TermLeader 班干部（0=不是）
CREATE TABLE dbo.[Register_TrainingGroupStudent] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GroupID] bigint NULL,
    [TermStudentID] bigint NULL,
    [GroupLeader] tinyint NULL DEFAULT 0,
    [TermLeader] tinyint NULL DEFAULT 0
)
GO

-- ===================== 培训分组 =====================

-- 保存一期的分组：@SaveStr 为各组以 '§' 分隔，每组 "ID∝组名"（新组 ID 为 0 或空）。
-- 串中没有的本期分组连同其学员删除；人数按组内学员重新统计。
CREATE PROCEDURE dbo.Register_TrainingGroup_Save
    @TermID bigint,
    @UserID bigint = 0,
    @SaveStr nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int, @i int, @item nvarchar(1024), @id bigint, @name nvarchar(50), @kept nvarchar(max)
    SET @SaveStr = ISNULL(@SaveStr, '')
    SET @n = CASE WHEN LTRIM(@SaveStr) = '' THEN 0 ELSE LEN(@SaveStr) - LEN(REPLACE(@SaveStr, N'§', '')) + 1 END
    SET @kept = ','
    SET @i = 1
    WHILE @i <= @n
    BEGIN
        SET @item = dbo.Get_StrArrayStrOfIndex(@SaveStr, N'§', @i)
        SET @id = CAST(ISNULL(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, N'∝', 1))), ''), '0') AS bigint)
        IF @id > 0 SET @kept = @kept + CAST(@id AS varchar(20)) + ','
        SET @i = @i + 1
    END

    BEGIN TRAN
    DELETE FROM Register_TrainingGroupStudent
     WHERE GroupID IN (SELECT ID FROM Register_TrainingGroup WHERE TermID = @TermID AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @kept) = 0)
    DELETE FROM Register_TrainingGroup WHERE TermID = @TermID AND CHARINDEX(',' + CAST(ID AS varchar(20)) + ',', @kept) = 0

    SET @i = 1
    WHILE @i <= @n
    BEGIN
        SET @item = dbo.Get_StrArrayStrOfIndex(@SaveStr, N'§', @i)
        SET @id = CAST(ISNULL(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, N'∝', 1))), ''), '0') AS bigint)
        SET @name = LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, N'∝', 2)))
        IF @id > 0
            UPDATE Register_TrainingGroup SET GroupName = @name WHERE ID = @id AND TermID = @TermID
        ELSE
            INSERT INTO Register_TrainingGroup(TermID, GroupName, StudentCount, MaleCount, FemaleCount) VALUES(@TermID, @name, 0, 0, 0)
        SET @i = @i + 1
    END

    UPDATE Register_TrainingGroup SET
        StudentCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s WHERE s.GroupID = Register_TrainingGroup.ID),
        MaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'男'),
        FemaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'女')
     WHERE TermID = @TermID
    COMMIT TRAN
    RETURN 1
END
GO

-- 删除分组（逗号分隔的 ID）及其学员
CREATE PROCEDURE dbo.Register_TrainingGroup_Delete
    @IDs nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON
    BEGIN TRAN
    DELETE FROM Register_TrainingGroupStudent WHERE GroupID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@IDs, ','))
    DELETE FROM Register_TrainingGroup WHERE ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@IDs, ','))
    COMMIT TRAN
    RETURN 1
END
GO

-- 分组分页：a 分组, b 期数, c 培训科目
CREATE PROCEDURE dbo.Register_TrainingGroup_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID'
    SET @from = ' from Register_TrainingGroup a left join Register_TrainingTerm b on a.TermID = b.ID'
        + ' left join Register_TrainingCategory c on b.TrainingCategoryID = c.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') rowIndex, a.*, b.TermNo, b.TermName, c.TrainingCode, c.TrainingName'
        + @from + ') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS varchar(20))
        + ' and ' + CAST(@PageSize * (@PageIndex + 1) AS varchar(20)) + ' order by list.rowIndex '
        + 'select count(*)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_TrainingGroup_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(*) from Register_TrainingGroup a left join Register_TrainingTerm b on a.TermID = b.ID'
        + ' left join Register_TrainingCategory c on b.TrainingCategoryID = c.ID where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 打印一期的分组名单：每个组员一行，组长在前
CREATE PROCEDURE dbo.Register_TrainingGroup_Print
    @TermID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT g.ID AS GroupID, g.GroupName, g.StudentCount, g.MaleCount, g.FemaleCount, e.TermNo, e.TermName,
           s.ID AS GroupStudentID, t.ID AS TermStudentID, t.StudentNO, m.MemberName, m.Sex, m.Mobile, m.WorkCompany,
           ISNULL(s.GroupLeader, 0) AS GroupLeader, ISNULL(s.TermLeader, 0) AS TermLeader,
           CASE WHEN s.GroupLeader = 1 THEN N'组长' ELSE '' END AS GroupLeaderName
      FROM Register_TrainingGroup g
      JOIN Register_TrainingTerm e ON g.TermID = e.ID
      LEFT JOIN Register_TrainingGroupStudent s ON s.GroupID = g.ID
      LEFT JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
      LEFT JOIN Register_Member m ON t.MemberID = m.ID
     WHERE g.TermID = @TermID
     ORDER BY g.ID, ISNULL(s.GroupLeader, 0) DESC, t.StudentNO, s.ID
END
GO

-- 小组学员分页：a 小组学员, b 期数学员, c 会员, d 分组
CREATE PROCEDURE dbo.Register_TrainingGroupStudent_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'b.StudentNO, a.ID'
    SET @from = ' from Register_TrainingGroupStudent a join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + ' left join Register_Member c on b.MemberID = c.ID left join Register_TrainingGroup d on a.GroupID = d.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') rowIndex, a.*, b.StudentNO, b.TermID, b.MemberID,'
        + ' c.MemberName, c.Sex, c.Mobile, c.WorkCompany, d.GroupName'
        + @from + ') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS varchar(20))
        + ' and ' + CAST(@PageSize * (@PageIndex + 1) AS varchar(20)) + ' order by list.rowIndex '
        + 'select count(*)' + @from
    EXEC(@sql)
END
GO

-- 加入小组：@termStudentIDs 为逗号分隔的本期学员 ID；学员在一期中只属于一个组（从本期其他组移入）
CREATE PROCEDURE dbo.Register_TrainingGroupStudent_Add
    @groupID bigint,
    @termStudentIDs nvarchar(1000)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @TermID bigint
    SELECT @TermID = TermID FROM Register_TrainingGroup WHERE ID = @groupID
    BEGIN TRAN
    DELETE FROM Register_TrainingGroupStudent
     WHERE GroupID IN (SELECT ID FROM Register_TrainingGroup WHERE TermID = @TermID AND ID <> @groupID)
       AND TermStudentID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@termStudentIDs, ','))
    INSERT INTO Register_TrainingGroupStudent(GroupID, TermStudentID, GroupLeader, TermLeader)
    SELECT @groupID, t.ID, 0, 0
      FROM Register_TrainingTermStudent t
     WHERE t.TermID = @TermID
       AND t.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@termStudentIDs, ','))
       AND NOT EXISTS (SELECT 1 FROM Register_TrainingGroupStudent s WHERE s.GroupID = @groupID AND s.TermStudentID = t.ID)
    UPDATE Register_TrainingGroup SET
        StudentCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s WHERE s.GroupID = Register_TrainingGroup.ID),
        MaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'男'),
        FemaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'女')
     WHERE TermID = @TermID
    COMMIT TRAN
    RETURN 1
END
GO

-- 移出小组：@ids 为逗号分隔的小组学员 ID
CREATE PROCEDURE dbo.Register_TrainingGroupStudent_Delete
    @groupID bigint,
    @ids nvarchar(1000)
AS
BEGIN
    SET NOCOUNT ON
    BEGIN TRAN
    DELETE FROM Register_TrainingGroupStudent
     WHERE GroupID = @groupID AND ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@ids, ','))
    UPDATE Register_TrainingGroup SET
        StudentCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s WHERE s.GroupID = Register_TrainingGroup.ID),
        MaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'男'),
        FemaleCount = (SELECT COUNT(*) FROM Register_TrainingGroupStudent s JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
                       JOIN Register_Member m ON t.MemberID = m.ID WHERE s.GroupID = Register_TrainingGroup.ID AND m.Sex = N'女')
     WHERE ID = @groupID
    COMMIT TRAN
    RETURN 1
END
GO

-- 设置（@GroupLeader=1）或取消组长；一组只有一个组长
CREATE PROCEDURE dbo.Register_TrainingGroupStudent_Leader
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @groupStudentID bigint,
    @GroupLeader tinyint = 1
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @GroupID bigint
    SELECT @GroupID = GroupID FROM Register_TrainingGroupStudent WHERE ID = @groupStudentID
    IF @GroupID IS NULL
    BEGIN
        SET @ErrMsg = N'该学员不在小组中'
        RETURN -9010
    END
    IF @GroupLeader = 1
        UPDATE Register_TrainingGroupStudent SET GroupLeader = 0 WHERE GroupID = @GroupID AND ID <> @groupStudentID
    UPDATE Register_TrainingGroupStudent SET GroupLeader = @GroupLeader WHERE ID = @groupStudentID
    RETURN 1
END
GO

-- 设置班干部（@termLeader 0=不是）
CREATE PROCEDURE dbo.Register_TrainingGroupStudent_TermLeader
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @groupStudentID bigint,
    @termLeader tinyint = 1
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingGroupStudent WHERE ID = @groupStudentID)
    BEGIN
        SET @ErrMsg = N'该学员不在小组中'
        RETURN -9010
    END
    UPDATE Register_TrainingGroupStudent SET TermLeader = @termLeader WHERE ID = @groupStudentID
    RETURN 1
END
GO

-- 给小组发短信：@Phones（逗号分隔）为空时发给组内全部学员的手机；返回发出的条数
CREATE PROCEDURE dbo.Register_TrainingGroup_SendMsg
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @TermID bigint = 0,
    @GroupID bigint = 0,
    @Phones nvarchar(max) = '',
    @Msg nvarchar(500) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @count int
    IF LTRIM(RTRIM(ISNULL(@Msg, ''))) = ''
    BEGIN
        SET @ErrMsg = N'短信内容不能为空'
        RETURN -9010
    END
    IF LTRIM(RTRIM(ISNULL(@Phones, ''))) <> ''
        INSERT INTO CRM_MessageSend(MessageID, Destination, MessageContent, SendTime)
        SELECT DISTINCT 0, LTRIM(RTRIM(F1)), @Msg, GETDATE() FROM dbo.f_splitstr(@Phones, ',') WHERE LTRIM(RTRIM(F1)) <> ''
    ELSE
        INSERT INTO CRM_MessageSend(MessageID, Destination, MessageContent, SendTime)
        SELECT DISTINCT 0, m.Mobile, @Msg, GETDATE()
          FROM Register_TrainingGroupStudent s
          JOIN Register_TrainingTermStudent t ON s.TermStudentID = t.ID
          JOIN Register_Member m ON t.MemberID = m.ID
         WHERE s.GroupID = @GroupID AND ISNULL(m.Mobile, '') <> ''
    SET @count = @@ROWCOUNT
    IF @count = 0
    BEGIN
        SET @ErrMsg = N'没有可以接收短信的手机号码'
        RETURN -9011
    END
    RETURN @count
END
GO

-- ===================== 课程表 =====================

-- 课程表分页：a 课程安排, b 讲师, c 期数
CREATE PROCEDURE dbo.Register_TrainingCourse_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.CourseDate, a.ID'
    SET @from = ' from Register_TrainingCourse a left join Register_TrainingTeacher b on a.TeacherID = b.ID'
        + ' left join Register_TrainingTerm c on a.TermID = c.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') rowIndex, a.*,'
        + ' b.TeacherName + ''('' + isnull(b.ShortWorkDept, '''') + '')'' as TeacherNameDept, b.MobilePhone, c.TermNo, c.TermName'
        + @from + ') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS varchar(20))
        + ' and ' + CAST(@PageSize * (@PageIndex + 1) AS varchar(20)) + ' order by list.rowIndex '
        + 'select count(*)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_TrainingCourse_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(*) from Register_TrainingCourse a left join Register_TrainingTeacher b on a.TeacherID = b.ID'
        + ' left join Register_TrainingTerm c on a.TermID = c.ID where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 给所选课程安排（逗号分隔的 ID）的讲师发短信，每个手机号一条；课程安排的发送次数 MsgCount 加一
CREATE PROCEDURE dbo.Register_TrainCourseTeacher_SendMsg
    @ErrMsg nvarchar(500) = '' OUTPUT,
    @TrainCourseIDs nvarchar(4000),
    @Msg nvarchar(490) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @count int
    IF LTRIM(RTRIM(ISNULL(@Msg, ''))) = ''
    BEGIN
        SET @ErrMsg = N'短信内容不能为空'
        RETURN -9010
    END
    BEGIN TRAN
    INSERT INTO CRM_MessageSend(MessageID, Destination, MessageContent, SendTime)
    SELECT DISTINCT 0, b.MobilePhone, @Msg, GETDATE()
      FROM Register_TrainingCourse a JOIN Register_TrainingTeacher b ON a.TeacherID = b.ID
     WHERE a.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@TrainCourseIDs, ',')) AND ISNULL(b.MobilePhone, '') <> ''
    SET @count = @@ROWCOUNT
    IF @count = 0
    BEGIN
        ROLLBACK TRAN
        SET @ErrMsg = N'所选课程的讲师没有手机号码'
        RETURN -9011
    END
    UPDATE Register_TrainingCourse SET MsgCount = ISNULL(MsgCount, 0) + 1
     WHERE ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@TrainCourseIDs, ','))
       AND TeacherID IN (SELECT ID FROM Register_TrainingTeacher WHERE ISNULL(MobilePhone, '') <> '')
    COMMIT TRAN
    RETURN @count
END
GO

-- ===================== 讲师 =====================

CREATE PROCEDURE dbo.Register_TrainingTeacher_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_TrainingTeacher a where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') rowIndex, a.*'
        + @from + ') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS varchar(20))
        + ' and ' + CAST(@PageSize * (@PageIndex + 1) AS varchar(20)) + ' order by list.rowIndex '
        + 'select count(*)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_TrainingTeacher_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(*) from Register_TrainingTeacher a where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 保存讲师所授课程：@CourseStr 为逗号分隔的 Register_Course.ID，替换该讲师原有课程
CREATE PROCEDURE dbo.Register_TeacherCourseSave
    @ID bigint,
    @CourseStr varchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    BEGIN TRAN
    DELETE FROM Register_TeacherCourse WHERE TeacherID = @ID
    INSERT INTO Register_TeacherCourse(TeacherID, CourseID)
    SELECT @ID, c.ID FROM Register_Course c
     WHERE c.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(ISNULL(@CourseStr, ''), ','))
    COMMIT TRAN
    RETURN 1
END
GO

-- ===================== 教学评估（期数学员） =====================

-- 评估分页：a 评估, b 期数学员, c 会员, d 期数, e 培训科目
CREATE PROCEDURE dbo.Register_TrainingEval_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_TrainingEval a left join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + ' left join Register_Member c on b.MemberID = c.ID left join Register_TrainingTerm d on b.TermID = d.ID'
        + ' left join Register_TrainingCategory e on d.TrainingCategoryID = e.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') rowIndex, a.*, b.StudentNO as StudentNo, b.MemberID,'
        + ' c.MemberName, d.TermNo, d.TermName, e.TrainingCode, e.TrainingName'
        + @from + ') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS varchar(20))
        + ' and ' + CAST(@PageSize * (@PageIndex + 1) AS varchar(20)) + ' order by list.rowIndex '
        + 'select count(*)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_TrainingEval_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(*) from Register_TrainingEval a left join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + ' left join Register_Member c on b.MemberID = c.ID left join Register_TrainingTerm d on b.TermID = d.ID'
        + ' left join Register_TrainingCategory e on d.TrainingCategoryID = e.ID where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 会员待做的评估（IsEval 不为 1）及其期数、科目
CREATE PROCEDURE dbo.Register_TrainingEval_GetByMember
    @MemberID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, b.StudentNO AS StudentNo, b.MemberID, b.TermID, d.TermNo, d.TermName, e.TrainingCode, e.TrainingName
      FROM Register_TrainingEval a
      JOIN Register_TrainingTermStudent b ON a.TermStudentID = b.ID
      LEFT JOIN Register_TrainingTerm d ON b.TermID = d.ID
      LEFT JOIN Register_TrainingCategory e ON d.TrainingCategoryID = e.ID
     WHERE b.MemberID = @MemberID AND ISNULL(a.IsEval, 0) <> 1
     ORDER BY a.ID
END
GO

-- 保存评估问卷答案：@SaveStr 为各题以 '§' 分隔，每题 "QuestionID∝AnswerID∝答案文字"（AnswerID 可为空）；
-- 替换该评估原有答案，并记为已评估
CREATE PROCEDURE dbo.Register_TrainingEvalAnswer_Save
    @trainingEvalID bigint,
    @SaveStr varchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int, @i int, @item nvarchar(1024), @question bigint, @answer bigint, @content nvarchar(1024)
    SET @SaveStr = ISNULL(@SaveStr, '')
    SET @n = CASE WHEN LTRIM(@SaveStr) = '' THEN 0 ELSE LEN(@SaveStr) - LEN(REPLACE(@SaveStr, '§', '')) + 1 END
    BEGIN TRAN
    DELETE FROM CRM_InvestResult WHERE TrainingEvalID = @trainingEvalID
    SET @i = 1
    WHILE @i <= @n
    BEGIN
        SET @item = dbo.Get_StrArrayStrOfIndex(@SaveStr, '§', @i)
        SET @question = CAST(ISNULL(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, '∝', 1))), ''), '0') AS bigint)
        SET @answer = CAST(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, '∝', 2))), '') AS bigint)
        SET @content = dbo.Get_StrArrayStrOfIndex(@item, '∝', 3)
        IF @question > 0
            INSERT INTO CRM_InvestResult(TrainingEvalID, QuestionID, AnswerID, AnswerContent)
            VALUES(@trainingEvalID, @question, @answer, NULLIF(@content, ''))
        SET @i = @i + 1
    END
    UPDATE Register_TrainingEval SET IsEval = 1, EvalDate = GETDATE(), UpdateDate = GETDATE() WHERE ID = @trainingEvalID
    COMMIT TRAN
    RETURN 1
END
GO

-- ===================== 讲师授课评价 =====================

-- 保存授课评价问卷答案：格式同 Register_TrainingEvalAnswer_Save，替换该评价原有答案
CREATE PROCEDURE dbo.Register_SaveTeachingEvalQuestion
    @TeachingEvaluationID bigint,
    @SaveStr varchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int, @i int, @item nvarchar(1024), @question bigint, @answer bigint, @content nvarchar(1024)
    SET @SaveStr = ISNULL(@SaveStr, '')
    SET @n = CASE WHEN LTRIM(@SaveStr) = '' THEN 0 ELSE LEN(@SaveStr) - LEN(REPLACE(@SaveStr, '§', '')) + 1 END
    BEGIN TRAN
    DELETE FROM CRM_InvestResult WHERE TeachingEvaluationID = @TeachingEvaluationID
    SET @i = 1
    WHILE @i <= @n
    BEGIN
        SET @item = dbo.Get_StrArrayStrOfIndex(@SaveStr, '§', @i)
        SET @question = CAST(ISNULL(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, '∝', 1))), ''), '0') AS bigint)
        SET @answer = CAST(NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(@item, '∝', 2))), '') AS bigint)
        SET @content = dbo.Get_StrArrayStrOfIndex(@item, '∝', 3)
        IF @question > 0
            INSERT INTO CRM_InvestResult(TeachingEvaluationID, QuestionID, AnswerID, AnswerContent)
            VALUES(@TeachingEvaluationID, @question, @answer, NULLIF(@content, ''))
        SET @i = @i + 1
    END
    COMMIT TRAN
    RETURN 1
END
GO

-- ===================== 培训通知 =====================

-- 学员的培训通知：该会员的听课证（@PermitID 为 0 时为其全部听课证）所在教室的通知，
-- 通知时间已到（NoticeDate 为空或不晚于现在），@NoticeType 为 0 时不限类型；新的在前
CREATE PROCEDURE dbo.Register_GetMyTrainingNotice
    @MemberID bigint,
    @PermitID bigint = 0,
    @NoticeType bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, b.ClassRoomName AS TrainingClassRoomName, c.TrainingClassName, p.ID AS PermitID
      FROM Register_TrainingNotice a
      JOIN Register_MemberClassPermit p ON p.TrainingClassRoomID = a.TrainingClassRoomId
      LEFT JOIN Register_TrainingClassRoom b ON b.ID = a.TrainingClassRoomId
      LEFT JOIN Register_TrainingClass c ON c.ID = b.TrainingClassID
     WHERE p.MemberID = @MemberID
       AND (ISNULL(@PermitID, 0) = 0 OR p.ID = @PermitID)
       AND (ISNULL(@NoticeType, 0) = 0 OR a.NoticeType = @NoticeType)
       AND (a.NoticeDate IS NULL OR a.NoticeDate <= GETDATE())
     ORDER BY a.NoticeDate DESC, a.ID DESC
END
GO
