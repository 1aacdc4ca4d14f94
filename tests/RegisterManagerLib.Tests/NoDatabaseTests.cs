/*
 * Checks two helpers that need no database. The MyAES results are compared with fixed values from
 * standard command-line tools. ConvertHelper is driven from a DataTable to entities and back,
 * covering extra columns, DBNull cells, empty inputs and nullable properties.
 */
using System.Collections.Generic;
using System.Data;
using RegisterManager.Activity;
using RegisterManagerLib.Meeting;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>不需要数据库的作业：电子发票内容密钥（MyAES）与行/实体转换（ConvertHelper）</summary>
    public class NoDatabaseTests
    {
        [Fact]
        public void MyAES_matches_openssl_md5_and_aes_ecb()
        {
            // printf '发票内容abc' | md5sum ; | openssl enc -aes-128-ecb -K <hex of 1234567890abcdef> | base64
            Assert.Equal("aaa595dc407fa6d2d9e9bf6762826ea2", MyAES.GetMD5("发票内容abc"));
            // The 16-character key is used as 16 raw bytes, which selects AES-128, and the
            // ciphertext comes back as base64.
            Assert.Equal("R78uGvT7p1Mf+6s//+gVDw==", MyAES.Encrypt("发票内容abc", "1234567890abcdef"));
            // Decrypt reverses Encrypt with the same key.
            Assert.Equal("发票内容abc", MyAES.Decrypt("R78uGvT7p1Mf+6s//+gVDw==", "1234567890abcdef"));
        }

        [Fact]
        public void ConvertHelper_fills_entities_from_rows_and_back()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID", typeof(long));
            dt.Columns.Add("Year", typeof(string));
            dt.Columns.Add("EmployeeNum", typeof(decimal));
            // A column with no matching property is ignored when the entities are filled.
            dt.Columns.Add("NotAProperty", typeof(string));
            dt.Rows.Add(7L, "2021", 12.5m, "x");
            // A DBNull in Year must not stop the rest of the row from filling, as the second
            // EmployeeNum check shows.
            dt.Rows.Add(8L, System.DBNull.Value, 3m, "y");

            List<WebResourcePractitionersInfoDetailEntity> list = ConvertHelper<WebResourcePractitionersInfoDetailEntity>.FillModel(dt);
            Assert.Equal(2, list.Count);
            Assert.Equal(7L, list[0].ID);
            Assert.Equal("2021", list[0].Year);
            Assert.Equal(12.5m, list[0].EmployeeNum);
            Assert.Equal(3m, list[1].EmployeeNum);

            DataTable back = ConvertHelper<WebResourcePractitionersInfoDetailEntity>.FillDataTable(list);
            Assert.Equal(2, back.Rows.Count);
            // FillDataTable creates columns from the properties and keeps the row order of the
            // list.
            Assert.Equal(8L, back.Rows[1]["ID"]);
            Assert.Equal(12.5m, back.Rows[0]["EmployeeNum"]);
            DataSet empty = new DataSet();
            empty.Tables.Add(dt.Clone());
            // If the first table of a DataSet has no rows, FillModel returns null rather than an
            // empty list.
            Assert.Null(ConvertHelper<WebResourcePractitionersInfoDetailEntity>.FillModel(empty));
        }

        public class WithNullable { public int? Count { get; set; } }

        [Fact]
        public void ConvertHelper_fills_a_table_from_nullable_properties()
        {
            DataTable t = ConvertHelper<WithNullable>.FillDataTable(new List<WithNullable> { new WithNullable { Count = 5 }, new WithNullable() });
            // DataColumn cannot hold Nullable<T>, so the column uses the underlying int and a null
            // property becomes DBNull.
            Assert.Equal(typeof(int), t.Columns["Count"].DataType);
            Assert.Equal(new object[] { 5, System.DBNull.Value }, new[] { t.Rows[0]["Count"], t.Rows[1]["Count"] });
        }
    }
}
