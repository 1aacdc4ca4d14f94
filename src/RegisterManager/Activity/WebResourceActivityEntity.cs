/*
 * Holds one activity record as a plain mutable bag of values with no logic of its own. The
 * eight-argument constructor fills the core identity, status and first-review fields. Every other
 * value, including the end-review fields, display names and numbering strings, is assigned
 * afterwards through the property setters. Fields never assigned keep their defaults: null for
 * strings, 0 for numbers and DateTime.MinValue for dates. No property checks or converts what it
 * receives, so any range or consistency rule lies with whoever fills the object.
 */
using System;

namespace RegisterManager.Activity
{
	/// <summary>
	/// 在线活动实体（包含活动主体信息）
	/// </summary>
	public class WebResourceActivityEntity
	{
		/// <summary>
		/// The fields from here down to _CheckerDate are the eight that the full constructor sets,
		/// in the same order as its parameters.
		/// </summary>
		private long _ID;
		private long _ResourceID;
		private long _MemberID;
		private byte _status;
		private DateTime _CreateDate;		
		private long _CheckerUserID;
		private string _CheckerUserName;
		private DateTime _CheckerDate;
		/// <summary>
		/// Neither constructor sets this, so it reads 0 until TypeID is assigned.
		/// </summary>
		private int _TypeID;

		/// <summary>
		/// Neither constructor touches these. A new object therefore has null strings, 0 for the
		/// ints and longs, and DateTime.MinValue for _EndCheckerDate.
		/// </summary>
		private string _CompanyName;
		private string _ResourceTitle;
		private string _MemberName;
		private string _AuditRemark;
		private string _EndCheckerUserName;
		private string _EntName;
		private string _ProjectName;
		private string _EntOrgCode;
		private string _EndAuditRemark;
		private DateTime _EndCheckerDate;
		private long _EndCheckerUserID;
		private int _IsPublicity;
		private int _IsBulletin;
		private string _PublicityRemark;
		private string _BulletinRemark;
		private int _StatusLevel;
		private int _ActivityTerm;
		private string _AcceptNo;
		private string _BatchNo;



		/// <summary>
		/// Leaves every field at its default, for callers that fill the object property by
		/// property.
		/// </summary>
		public WebResourceActivityEntity()
		{}

		/// <summary>
		/// Copies each argument straight into its field without checks. For example, status 3 is
		/// stored as 3, and a null checkerUserName stays null.
		/// </summary>
		public WebResourceActivityEntity(long iD, long resourceID, long memberID, byte status, DateTime createDate, long checkerUserID,string checkerUserName, DateTime checkerDate)
		{
			this._ID=iD;
			this._ResourceID=resourceID;
			this._MemberID=memberID;
			this._status=status;
			this._CreateDate=createDate;			
			this._CheckerUserID = checkerUserID;
			this._CheckerUserName = checkerUserName;
			this._CheckerDate= checkerDate;
		}
		#region Model

		/// <summary>
		/// 公司名称
		/// </summary>
		public string CompanyName
		{
			set{ _CompanyName = value;}
			get{return _CompanyName;}
		}

		/// <summary>
		/// 编号
		/// </summary>
		public long ID
		{
			set{ _ID=value;}
			get{return _ID;}
		}
		/// <summary>
		/// 申报编号
		/// </summary>
		public long ResourceID
		{
			set{ _ResourceID=value;}
			get{return _ResourceID;}
		}
		/// <summary>
		/// 申报标题
		/// </summary>
		public string ResourceTitle
		{
			set{ _ResourceTitle=value;}
			get{return _ResourceTitle;}
		}
		/// <summary>
		/// 项目对应的会员
		/// </summary>
		public long MemberID
		{
			set{ _MemberID=value;}
			get{return _MemberID;}
		}
		/// <summary>
		/// 会员姓名
		/// </summary>
		public string MemberName
		{
			set{ _MemberName=value;}
			get{return _MemberName;}
		}
		/// <summary>
		/// 处理状态
		/// 0:待提交	//未提交/草稿
		/// 1:待部门审核(部门工作流审核)
		/// 2:待处理
		/// 3:回退;	//未通过/被拒绝
		/// 4:中止
		/// 5:申报结束
		/// </summary>
		public byte status
		{
			// The byte is stored exactly as given, and this class does no mapping between the
			// number and the meanings listed above.
			set{ _status=value;}
			get{return _status;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreateDate
		{
			set{ _CreateDate=value;}
			get{return _CreateDate;}
		}
		/// <summary>
		/// 审核人UserID
		/// </summary>
		public long CheckerUserID
		{
			set{ _CheckerUserID=value;}
			get{return _CheckerUserID;}
		}
		/// <summary>
		/// 审核人姓名
		/// </summary>
		public string CheckerUserName
		{
			set{ _CheckerUserName=value;}
			get{return _CheckerUserName;}
		}
		/// <summary>
		/// 审核时间
		/// </summary>
		public DateTime CheckerDate
		{
			set{ _CheckerDate=value;}
			get{return _CheckerDate;}
		}
		/// <summary>
		/// TypeID对应属性项.TypeID
		/// </summary>
		public int TypeID
		{
			set{ _TypeID=value;}
			get{return _TypeID;}
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string AuditRemark
		{
			set{ _AuditRemark=value;}
			get{return _AuditRemark;}
		}
		/// <summary>
		/// 终审人姓名
		/// </summary>
		public string EndCheckerUserName
		{
			set{ _EndCheckerUserName=value;}
			get{return _EndCheckerUserName;}
		}

		/// <summary>
		/// 企业名称
		/// </summary>
		public string EntName
		{
			set{ _EntName=value;}
			get{return _EntName;}
		}

		/// <summary>
		/// 项目名称
		/// </summary>
		public string ProjectName
		{
			set{ _ProjectName=value;}
			get{return _ProjectName;}
		}

		/// <summary>
		/// 企业组织机构代码
		/// </summary>
		public string EntOrgCode
		{
			set{ _EntOrgCode=value;}
			get{return _EntOrgCode;}
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string EndAuditRemark
		{
			set{ _EndAuditRemark=value;}
			get{return _EndAuditRemark;}
		}

		/// <summary>
		/// 审核时间
		/// </summary>
		public DateTime EndCheckerDate
		{
			// Reads DateTime.MinValue until assigned, since neither constructor sets it.
			set{ _EndCheckerDate=value;}
			get{return _EndCheckerDate;}
		}

		/// <summary>
		/// 审核人UserID
		/// </summary>
		public long EndCheckerUserID
		{
			set{ _EndCheckerUserID=value;}
			get{return _EndCheckerUserID;}
		}
		/// <summary>
		/// 是否公示
		/// </summary>
		public int IsPublicity
		{
			// Kept as an int rather than a bool, so any integer is stored unchanged; IsBulletin
			// below works the same way.
			set{ _IsPublicity=value;}
			get{return _IsPublicity;}
		}
		/// <summary>
		/// 是否通报
		/// </summary>
		public int IsBulletin
		{
			set{ _IsBulletin=value;}
			get{return _IsBulletin;}
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string PublicityRemark
		{
			set{ _PublicityRemark=value;}
			get{return _PublicityRemark;}
		}
		/// <summary>
		/// 备注
		/// </summary>
		public string BulletinRemark
		{
			set{ _BulletinRemark=value;}
			get{return _BulletinRemark;}
		}
		/// <summary>
		/// 状态级别
		/// </summary>
		public int StatusLevel
		{
			// Independent of status: setting either one leaves the other as it was.
			set{ _StatusLevel=value;}
			get{return _StatusLevel;}
		}
		/// <summary>
		/// 活动期数
		/// </summary>
		public int ActivityTerm
		{
			set{ _ActivityTerm=value;}
			get{return _ActivityTerm;}
		}
		/// <summary>
		/// 受理编号
		/// </summary>
		public string AcceptNo
		{
			// Stored as a free string, with no format or uniqueness check here; BatchNo below is
			// handled the same way.
			set{ _AcceptNo=value;}
			get{return _AcceptNo;}
		}
		/// <summary>
		/// 批次编号
		/// </summary>
		public string BatchNo
		{
			set{ _BatchNo=value;}
			get{return _BatchNo;}
		}
		#endregion Model
	}
}
