/*
 * Holds one member status row from Register_CompanyMember_Status, together with display values
 * such as member name, checker names, fee and dates. It has no logic: each field is reached only
 * through a get/set property, and the parameterised constructor fills just part of them.
 */
using System;

namespace RegisterManager.CompanyMember
{
     /// <summary>
     /// MemberEntity(Register_CompanyMember_Status)
     /// </summary>
    public class StatusEntity
    {
        private long _ID;
        /// <summary>
        /// Byte-typed codes such as MemberType, status and IsSend hold values from 0 to 255.
        /// </summary>
        private byte _MemberType;
        private long _MemberID;
        /// <summary>
        /// Takes the same 0 to 7 status codes that GetStatusStr turns into text.
        /// </summary>
        private byte _status;
        /// <summary>
        /// DateTime fields left unset stay at DateTime.MinValue rather than null, so code reading
        /// them must treat that value as "no date".
        /// </summary>
        private DateTime _CreateDate;
        private DateTime _SubmitDate;
        private long _CheckerUserID;
        private string _CheckerUserName;
        private DateTime _CheckerDate;
        private string _AuditRemark;
        private long _FeeID;
        private byte _IsSend;
        private long _ExpressID;
        private string _MemberNo;
        /// <summary>
        /// Hold the IDs of the member's linked council and standing-council recommendations; 0
        /// means no link, which is the value Del writes when it clears one.
        /// </summary>
        private long _CouncilID;
        private long _EexCouncilID;
        private string _RegisterType;
        private int _FillType;
        private decimal _FeePrice;

        /// <summary>
        /// Leaves every field at its default: 0, null, or DateTime.MinValue for dates.
        /// </summary>
        public StatusEntity()
        {
        }

        /// <summary>
        /// Sets 16 of the fields. CouncilID, EexCouncilID and FeePrice, and every field declared
        /// after the constructor, keep their defaults until their properties are set.
        /// </summary>
        public StatusEntity(long iD, byte memberType, long memberID, byte status, DateTime createDate, DateTime submitDate, long checkerUserID, string checkerUserName, DateTime checkerDate, string auditRemark, long feeID, byte isSend, long expressID, string memberNo, string RegisterType,int FillType)
        {
            this._ID = iD;
            this._MemberType = memberType;
            this._MemberID = memberID;
            this._status = status;
            this._CreateDate = createDate;
            this._SubmitDate = submitDate;
            this._CheckerUserID = checkerUserID;
            this._CheckerUserName = checkerUserName;
            this._CheckerDate = checkerDate;
            this._AuditRemark = auditRemark;
            this._FeeID = feeID;
            this._IsSend = isSend;
            this._ExpressID = expressID;
            this._MemberNo = memberNo;
            this._RegisterType = RegisterType;
            this._FillType = FillType;
        }

        /// <summary>
        /// These display fields are never set by the constructor and must be assigned through their
        /// properties.
        /// </summary>
        private string _MemberName;
        private DateTime _MemberDate;
        private DateTime _LiMemberDate;
        private DateTime _CLiMemberDate;
        private int _FeeYear;
        private long _CompanyMemberID;
        private decimal _Cost;
        public string MemberName
        {
            get { return _MemberName; }
            set { _MemberName = value; }
        }
        public DateTime MemberDate
        {
            get { return _MemberDate; }
            set { _MemberDate = value; }
        }
        public DateTime LiMemberDate
        {
            get { return _LiMemberDate; }
            set { _LiMemberDate = value; }
        }
        public DateTime CLiMemberDate
        {
            get { return _CLiMemberDate; }
            set { _CLiMemberDate = value; }
        }
        public int FeeYear
        {
            get { return _FeeYear; }
            set { _FeeYear = value; }
        }
        public long CompanyMemberID
        {
            get { return _CompanyMemberID; }
            set { _CompanyMemberID = value; }
        }
        public decimal Cost
        {
            get { return _Cost; }
            set { _Cost = value; }
        }
        private long _Checker2UserID;
        private string _Checker2UserName;
        private DateTime _Checker2Date;
        public long Checker2UserID
        {
            get { return _Checker2UserID; }
            set { _Checker2UserID = value; }
        }
        public string Checker2UserName
        {
            get { return _Checker2UserName; }
            set { _Checker2UserName = value; }
        }
        public DateTime Checker2Date
        {
            get { return _Checker2Date; }
            set { _Checker2Date = value; }
        }

        private long _QuitUserID;
        private string _QuitUserName;
        private DateTime _QuitDate;
        public long QuitUserID
        {
            get { return _QuitUserID; }
            set { _QuitUserID = value; }
        }
        public string QuitUserName
        {
            get { return _QuitUserName; }
            set { _QuitUserName = value; }
        }
        public DateTime QuitDate
        {
            get { return _QuitDate; }
            set { _QuitDate = value; }
        }

        /// <summary>
        /// Del sets GeneralStatus to 1 when it re-links a member to a remaining status-7
        /// recommendation.
        /// </summary>
        private int _GeneralStatus;
        public int GeneralStatus
        {
            get { return _GeneralStatus; }
            set { _GeneralStatus = value; }
        }
        /// <summary>
        /// 字段：ID
        /// 属性：ID
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }
        private string _ExpressRemark;
        public string ExpressRemark
        {
            get { return _ExpressRemark; }
            set { _ExpressRemark = value; }
        }
        /// <summary>
        /// 字段：MemberType
        /// 属性：MemberType
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public byte MemberType
        {
            get
            {
                return this._MemberType;
            }
            set
            {
                this._MemberType = value;
            }
        }

        /// <summary>
        /// 字段：MemberID
        /// 属性：MemberID
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public long MemberID
        {
            get
            {
                return this._MemberID;
            }
            set
            {
                this._MemberID = value;
            }
        }

        /// <summary>
        /// 字段：status
        /// 属性：status
        /// 表格：Register_CompanyMember_Status
        /// 状态(0:保存未提交；1：提交待初审；2：初审不通过；3：等待上传自荐表；4：待理事会讨论；5：理事会没通过审核；6：等待缴会费；7：缴费完成；)
        /// </summary>
        public byte status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }

        /// <summary>
        /// 字段：CreateDate
        /// 属性：CreateDate
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return this._CreateDate;
            }
            set
            {
                this._CreateDate = value;
            }
        }

        /// <summary>
        /// 字段：SubmitDate
        /// 属性：SubmitDate
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public DateTime SubmitDate
        {
            get
            {
                return this._SubmitDate;
            }
            set
            {
                this._SubmitDate = value;
            }
        }

        /// <summary>
        /// 字段：CheckerUserID
        /// 属性：CheckerUserID
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public long CheckerUserID
        {
            get
            {
                return this._CheckerUserID;
            }
            set
            {
                this._CheckerUserID = value;
            }
        }

        /// <summary>
        /// 字段：CheckerUserName
        /// 属性：CheckerUserName
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public string CheckerUserName
        {
            get
            {
                return this._CheckerUserName;
            }
            set
            {
                this._CheckerUserName = value;
            }
        }

        /// <summary>
        /// 字段：CheckerDate
        /// 属性：CheckerDate
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public DateTime CheckerDate
        {
            get
            {
                return this._CheckerDate;
            }
            set
            {
                this._CheckerDate = value;
            }
        }

        /// <summary>
        /// 字段：AuditRemark
        /// 属性：AuditRemark
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public string AuditRemark
        {
            get
            {
                return this._AuditRemark;
            }
            set
            {
                this._AuditRemark = value;
            }
        }
        private string _CompanyName;
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// 字段：FeeID
        /// 属性：FeeID
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public long FeeID
        {
            get
            {
                return this._FeeID;
            }
            set
            {
                this._FeeID = value;
            }
        }

        /// <summary>
        /// 字段：IsSend
        /// 属性：IsSend
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public byte IsSend
        {
            get
            {
                return this._IsSend;
            }
            set
            {
                this._IsSend = value;
            }
        }

        /// <summary>
        /// 字段：ExpressID
        /// 属性：ExpressID
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public long ExpressID
        {
            get
            {
                return this._ExpressID;
            }
            set
            {
                this._ExpressID = value;
            }
        }
        /// <summary>
        /// 字段：MemberNo
        /// 属性：MemberNo
        /// 表格：Register_CompanyMember_Status
        /// </summary>
        public string MemberNo
        {
            get
            {
                return this._MemberNo;
            }
            set
            {
                this._MemberNo = value;
            }
        }
        public long CouncilID
        {
            get
            {
                return this._CouncilID; 
            }
            set
            {
                this._CouncilID = value;
            }
        }
        public long EexCouncilID
        {
            get
            {
                return this._EexCouncilID;
            }
            set
            {
                this._EexCouncilID = value;
            }
        }
        public string RegisterType
        {
            get
            {
                return this._RegisterType;
            }
            set
            {
                this._RegisterType = value;
            }
        }
        public int FillType
        {
            get
            {
                return this._FillType;
            }
            set
            {
                this._FillType = value;
            }

        }
        /// <summary>
        /// FeePrice is a decimal, so fee amounts keep their exact decimal value. It is not set by
        /// the constructor.
        /// </summary>
        public decimal FeePrice
        {
            get
            {
                return this._FeePrice;
            }
            set
            {
                this._FeePrice = value;
            }
        }

    }
}
