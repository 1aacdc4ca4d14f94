/*
 * Holds one practitioner-statistics record as GetListByQuery returns it, filled by ConvertEntity
 * from the paged query rows. Each property wraps its own private field with no checks, so a
 * property that is never set keeps its type default: 0 for numbers, null for strings,
 * DateTime.MinValue for CreateDate.
 */
using System;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 从业人员统计数据-实体类
    /// </summary>
    public class WebResourcePractitionersInfoEntity
    {
        private long _id;
        private long _resourceID;
        private int _indexID;
        private int _typeId;
        private string _resourceTitle;
        private string _memberName;
        /// <summary>
        /// A byte, the same type Byte.Parse yields in ConvertEntity and the TinyInt type Audit
        /// binds for status.
        /// </summary>
        private byte _status;
        private DateTime _createDate;
        public long ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// 关联的调查方案ID
        ///</summary>
        public long ResourceID
        {
            get
            {
                return _resourceID;
            }
            set
            {
                _resourceID = value;
            }
        }
        /// <summary>
        /// 排序号
        ///</summary>
        public int IndexID
        {
            get
            {
                return _indexID;
            }
            set
            {
                _indexID = value;
            }
        }
        /// <summary>
        /// ConvertEntity fills this from the row's TypeId column and leaves it 0 when that column
        /// is empty.
        /// </summary>
        public int TypeId
        {
            get
            {
                return _typeId;
            }
            set
            {
                _typeId = value;
            }
        }
        /// <summary>
        /// Stays null unless the row's ResourceTitle column holds non-empty text.
        /// </summary>
        public string ResourceTitle
        {
            get
            {
                return _resourceTitle;
            }
            set
            {
                _resourceTitle = value;
            }
        }
        /// <summary>
        /// 本次采集的负责人名称
        ///</summary>
        public string MemberName
        {
            get
            {
                return _memberName;
            }
            set
            {
                _memberName = value;
            }
        }
        /// <summary>
        /// 该次统计状态（0未审核、1已审核、2审核不通过）
        ///</summary>
        public byte status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        /// <summary>
        /// 创建时间
        ///</summary>
        public DateTime CreateDate
        {
            get
            {
                return _createDate;
            }
            set
            {
                _createDate = value;
            }
        }
    }
}
