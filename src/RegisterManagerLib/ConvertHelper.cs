/*
 * Maps between ADO.NET data and objects of T by matching column names to T's public property names
 * through reflection. The DataSet, DataTable and DataRow[] overloads all funnel into
 * FillModel(DataRow), which converts values with a switch over a fixed set of type names. The
 * IDataReader methods convert through HackType, which unwraps Nullable<> and uses
 * Convert.ChangeType. FillDataTable works the other way, building columns from T's properties and
 * copying each object's values into a row. Empty input is handled differently across overloads:
 * some return null and others return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RegisterManagerLib
{
    /// <summary>
    /// 转化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static class ConvertHelper<T> where T : new()
    {
        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static List<T> FillModel(DataSet ds)
        {
            // A DataSet whose first table has no rows gives null here, not an empty list.
            if (ds == null || ds.Tables[0] == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            return FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static List<T> FillModel(DataSet ds, int index)
        {
            // An index at or beyond the table count returns null instead of indexing past the end.
            if (ds == null || ds.Tables.Count <= index || ds.Tables[index].Rows.Count == 0)
            {
                return null;
            }
            return FillModel(ds.Tables[index]);
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> FillModel(DataTable dt)
        {
            if (dt == null)
            {
                return null;
            }

            if (dt.Rows.Count > 0)
            {
                List<T> modelList = new List<T>();

                foreach (DataRow dr in dt.Rows)
                {
                    T model = FillModel(dr);
                    modelList.Add(model);
                }
                return modelList;
            }
            else
            {
                // A table with no rows gives an empty list, unlike the DataSet overloads, which
                // return null for the same data.
                return new List<T>();
            }
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="drs"></param>
        /// <returns></returns>
        public static List<T> FillModel(DataRow[] drs)
        {
            // Rows are mapped in array order, so the list lines up index for index with drs.
            List<T> modelList = new List<T>();
            foreach (DataRow dr in drs)
            {
                T model = FillModel(dr);
                modelList.Add(model);
            }
            return modelList;
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static T FillModel(DataRow dr)
        {
            if (dr == null)
            {
                return default(T);
            }

            // default(T) is non-null only when T is a value type, so for classes a fresh instance
            // is created with new T().
            T model = (default(T) != null) ? (default(T)) : new T();

            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                // Lookup is by exact, case-sensitive column name. Columns with no matching public
                // property are skipped.
                PropertyInfo propertyInfo = model.GetType().GetProperty(dr.Table.Columns[i].ColumnName);
                // DBNull values are skipped, so the property keeps whatever value the new instance
                // gave it.
                if (propertyInfo != null && dr[i] != DBNull.Value)
                    switch (propertyInfo.PropertyType.ToString())
                    {
                        case "System.String": propertyInfo.SetValue(model, Convert.ToString(dr[i]), null); break;
                        case "System.Int16": propertyInfo.SetValue(model, Convert.ToInt16(dr[i]), null); break;
                        case "System.Int32": propertyInfo.SetValue(model, Convert.ToInt32(dr[i]), null); break;
                        case "System.Int64": propertyInfo.SetValue(model, Convert.ToInt64(dr[i]), null); break;
                        case "System.DateTime": propertyInfo.SetValue(model, Convert.ToDateTime(dr[i]), null); break;
                        case "System.Boolean": propertyInfo.SetValue(model, Convert.ToBoolean(dr[i]), null); break;
                        case "System.Double": propertyInfo.SetValue(model, Convert.ToDouble(dr[i]), null); break;
                        case "System.Decimal": propertyInfo.SetValue(model, Convert.ToDecimal(dr[i]), null); break;
                        default: propertyInfo.SetValue(model, dr[i], null); break;
                    }
            }
            return model;
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="modelList"></param>
        /// <returns></returns>
        public static DataSet FillDataSet(List<T> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return null;
            }
            else
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(FillDataTable(modelList));
                return ds;
            }
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="modelList"></param>
        /// <returns></returns>
        public static DataTable FillDataTable(List<T> modelList)
        {
            if (modelList == null || modelList.Count == 0)
            {
                return null;
            }
            // Columns come from T's properties alone, so the row values of the first item do not
            // shape the schema.
            DataTable dt = CreateData(modelList[0]);

            foreach (T model in modelList)
            {
                DataRow dataRow = dt.NewRow();
                foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
                {
                    // Null property values are stored as DBNull.Value, because DataRow does not
                    // take null for a missing value.
                    dataRow[propertyInfo.Name] = propertyInfo.GetValue(model, null) ?? DBNull.Value;
                }
                dt.Rows.Add(dataRow);
            }
            return dt;
        }

        /// <summary>
        /// 转化
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static DataTable CreateData(T model)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);
            foreach (PropertyInfo propertyInfo in typeof(T).GetProperties())
            {
                // DataColumn does not accept Nullable<> types, so int? becomes an int column that
                // still allows DBNull.
                dataTable.Columns.Add(new DataColumn(propertyInfo.Name, Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType));
            }
            return dataTable;
        }

        /// <summary>
        /// DataReader转换为的T类型实体
        /// </summary>
        /// <param name="dr">DataReader</param>
        /// <returns>T类型实体</returns>
        public static T ReaderToModel(IDataReader dr)
        {
            try
            {
                // The using block disposes the reader when this method returns, so the caller
                // cannot read from it afterwards.
                using (dr)
                {
                    // Only the first row is mapped and any further rows are ignored. With no rows,
                    // the result is default(T), which is null for class types.
                    if (dr.Read())
                    {
                        Type type = typeof(T);
                        T model = new T();
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            string name = dr.GetName(i);
                            PropertyInfo propertyInfo = model.GetType().GetProperty(name);
                            if (propertyInfo != null && dr[i] != DBNull.Value)
                            {
                                // HackType converts the value; a value that Convert.ChangeType
                                // cannot turn into the property type throws, and the exception
                                // propagates.
                                propertyInfo.SetValue(model, HackType(dr[i], propertyInfo.PropertyType), null);
                            }
                        }
                        return model;
                    }
                    return default(T);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// DataReader转换为的T类型对象集合
        /// </summary>
        /// <param name="dr">DataReader</param>
        /// <returns>T类型对象集合</returns>
        public static List<T> ReaderToList(IDataReader dr)
        {
            using (dr)
            {
                List<T> list = new List<T>();
                Type type = typeof(T);
                // Every remaining row becomes one new T, and the reader is disposed once the loop
                // ends.
                while (dr.Read())
                {
                    T model = new T();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        string name = dr.GetName(i);
                        PropertyInfo propertyInfo = model.GetType().GetProperty(name);
                        if (propertyInfo != null && dr[i] != DBNull.Value)
                        {
                            propertyInfo.SetValue(model, HackType(dr[i], propertyInfo.PropertyType), null);
                        }
                    }
                    list.Add(model);
                }
                return list;
            }
        }

        /// <summary> 
        /// 不同类型进转化 
        /// </summary> 
        /// <param name="value"></param> 
        /// <param name="conversionType"></param> 
        /// <returns></returns> 
        private static object HackType(object value, Type conversionType)
        {
            // For a Nullable<> target, the underlying type is used instead. For example, for an
            // int? property, a decimal 5 becomes ChangeType(5m, typeof(int)), which is 5.
            if (conversionType.IsGenericType && conversionType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                    return null;

                System.ComponentModel.NullableConverter nullableConverter = new System.ComponentModel.NullableConverter(conversionType);
                conversionType = nullableConverter.UnderlyingType;
            }
            // Convert.ChangeType needs a value that implements IConvertible and can reach the
            // target type, otherwise it throws InvalidCastException.
            return Convert.ChangeType(value, conversionType);
        }
    }
}
