-- 函数（SQL Server）。SQL Server 替身内置了同样的两个函数（stubs/SqlServer/Functions.cs）
CREATE FUNCTION dbo.Get_StrArrayStrOfIndex(@str nvarchar(max), @split nvarchar(10), @index int)
RETURNS nvarchar(1024)
AS
BEGIN
    DECLARE @location int = 1, @start int = 1, @next int = 1, @seed int = LEN(@split + 'a') - 1
    SET @location = CHARINDEX(@split, @str)
    WHILE @location <> 0 AND @index > @next
    BEGIN
        SET @start = @location + @seed
        SET @location = CHARINDEX(@split, @str, @start)
        SET @next = @next + 1
    END
    IF @index > @next RETURN ''
    IF @location = 0 SET @location = LEN(@str + 'a')
    RETURN SUBSTRING(@str, @start, @location - @start)
END
GO
CREATE FUNCTION dbo.f_splitstr(@SourceSql nvarchar(max), @StrSeprate nvarchar(10))
RETURNS @temp TABLE(F1 nvarchar(1024))
AS
BEGIN
    DECLARE @i int
    SET @SourceSql = RTRIM(LTRIM(@SourceSql))
    SET @i = CHARINDEX(@StrSeprate, @SourceSql)
    WHILE @i >= 1
    BEGIN
        INSERT @temp VALUES (LEFT(@SourceSql, @i - 1))
        SET @SourceSql = SUBSTRING(@SourceSql, @i + LEN(@StrSeprate + 'a') - 1, LEN(@SourceSql + 'a') - 1)
        SET @i = CHARINDEX(@StrSeprate, @SourceSql)
    END
    IF @SourceSql <> '' INSERT @temp VALUES (@SourceSql)
    RETURN
END
GO
