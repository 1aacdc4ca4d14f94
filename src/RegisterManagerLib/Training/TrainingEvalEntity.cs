/*
 * Holds one service-evaluation record as plain get/set properties with no validation. The
 * eight-argument constructor fills the record's stored fields, while the training, term and
 * student display fields are set one at a time afterwards.
 */
using System;
using COSystemLib.Member;
using COSystemLib.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 服务评价类表-实体类
    /// </summary>
    public class TrainingEvalEntity
    {
        /// <summary>
        /// 服务评价类
        /// </summary>
        public TrainingEvalEntity()
        { }

        /// <summary>
        /// 服务评价类
        ///</summary>
        public TrainingEvalEntity(long iD, long termStudentID, byte evalKind, DateTime evalDate, byte isEval, string evalRemark, DateTime createDate, DateTime updateDate)
        {
            // The display properties TrainingCode, TrainingName, TermNo, TermName, StudentNo,
            // MemberName and MemberID are not set here, so they stay null or 0.
            _ID = iD;
            _TermStudentID = termStudentID;
            _EvalKind = evalKind;
            _EvalDate = evalDate;
            _IsEval = isEval;
            _EvalRemark = evalRemark;
            _CreateDate = createDate;
            _UpdateDate = updateDate;
        }


        //培训班代码
        private string _TrainingCode;
        public string TrainingCode
        {
            set { _TrainingCode = value; }
            get { return _TrainingCode; }
        }

        //培训班名称
        private string _TrainingName;
        public string TrainingName
        {
            set { _TrainingName = value; }
            get { return _TrainingName; }
        }

        //学期代码
        private string _TermNo;
        public string TermNo
        {
            set { _TermNo = value; }
            get { return _TermNo; }
        }

        //学期名
        private string _TermName;
        public string TermName
        {
            set { _TermName = value; }
            get { return _TermName; }
        }

        //学生证
        private string _StudentNo;
        public string StudentNo
        {
            set { _StudentNo = value; }
            get { return _StudentNo; }
        }

        //学生会员姓名
        private string _MemberName;
        public string MemberName
        {
            set { _MemberName = value; }
            get { return _MemberName; }
        }

        //学生会员ID
        private long _MemberID;
        /// <summary>
        /// MemberID is a long, so unlike the string display fields it defaults to 0 rather than
        /// null.
        /// </summary>
        public long MemberID
        {
            set { _MemberID = value; }
            get { return _MemberID; }
        }




        //编号
        private long _ID;
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        //学期学生ID
        private long _TermStudentID;
        public long TermStudentID
        {
            set { _TermStudentID = value; }
            get { return _TermStudentID; }
        }

        //0-全部建议,1-学员管理建议,2-课程安排建议,3-社会活动建议
        private byte _EvalKind;
        /// <summary>
        /// Stored as a byte with no range check, so any value from 0 to 255 is accepted, although
        /// only 0 to 3 are listed.
        /// </summary>
        public byte EvalKind
        {
            set { _EvalKind = value; }
            get { return _EvalKind; }
        }

        //发送日期
        private DateTime _EvalDate;
        /// <summary>
        /// A non-nullable DateTime, so an entity built with the parameterless constructor holds
        /// DateTime.MinValue here until it is set.
        /// </summary>
        public DateTime EvalDate
        {
            set { _EvalDate = value; }
            get { return _EvalDate; }
        }

        //学生是否评价服务
        private byte _IsEval;
        /// <summary>
        /// A byte rather than a bool, so the class does not restrict it to 0 and 1; callers give
        /// any other value its meaning.
        /// </summary>
        public byte IsEval
        {
            set { _IsEval = value; }
            get { return _IsEval; }
        }
        

        private string _EvalRemark;
        public string EvalRemark
        {
            set { _EvalRemark = value; }
            get { return _EvalRemark; }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            set { _CreateDate = value; }
            get { return _CreateDate; }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            set { _UpdateDate = value; }
            get { return _UpdateDate; }
        }

    }
}
