using COSystemLib;
using COSystemLib.Base;
namespace RegisterManager.Activity
{
    /**********************************************************************************************
     * 先进花园单位评选活动类
     * 用于管理先进花园单位活动，实现先进花园单位活动的增、删、改、查等功能
     * ********************************************************************************************/
    public class AdvancedGarden:ActivityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">表名</param>
        public AdvancedGarden(string tableName)
            : base(tableName)
        { }
    }
}
