/*
 * Holds one Register_TrainingGroup row as a plain data object: a group within a term, with its
 * name, its student counts split by sex, and TrainingCode and TermName text.
 */
using COSystemLib.Base;


namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 训练期班级实体（Register_TrainingGroup）
    /// </summary>
   public class TrainingGroupEntity
    {
       /// <summary>
       /// Leaves every field at its default: zero for the numbers and null for the strings.
       /// </summary>
       public TrainingGroupEntity()
        {

        }

       /// <summary>
       /// Sets every field except TrainingCode and TermName, which stay null until assigned.
       /// </summary>
       public TrainingGroupEntity(long iD, long termID, string groupName, int studentCount, int maleCount, int femaleCount)
        {
            _ID = iD;
            _TermID = termID;
            _GroupName = groupName;
            _StudentCount = studentCount;
            _MaleCount = maleCount;
            _FemaleCount = femaleCount;
        }


       private long _ID;
       public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

       private string _TrainingCode;
        public string TrainingCode
        {
            get { return _TrainingCode; }
            set { _TrainingCode = value; }
        }

        private string _TermName;
       public string TermName
        {
            get { return _TermName; }
            set { _TermName = value; }
        }
       private long _TermID;
       public long TermID
        {
            get { return _TermID; }
            set { _TermID = value; }
        }

       private string _GroupName;
       public string GroupName
        {
            get { return _GroupName; }
            set { _GroupName = value; }
        }

       /// <summary>
       /// The three counts are stored independently; nothing here keeps StudentCount equal to
       /// MaleCount plus FemaleCount.
       /// </summary>
       private int _StudentCount;
       public int StudentCount
        {
            get { return _StudentCount; }
            set { _StudentCount = value; }
        }

       private int _MaleCount;
       public int MaleCount
        {
            get { return _MaleCount; }
            set { _MaleCount = value; }
        }

       private int _FemaleCount;
       public int FemaleCount
        {
            get { return _FemaleCount; }
            set { _FemaleCount = value; }
        }
    }
}
