/*
 * Holds the morning, afternoon and night sign-in and sign-off times as strings, which CategorySave
 * binds as DateTime parameters.
 */
using COSystemLib.Base;
using COSystemLib;

namespace RegisterManager.Training
{
    public class SignTime
    {
        public string taMSignInTime;
        public string taMSignOffTime;
        public string tpMSignInTime;
        public string tpMSignOffTime;
        public string tnightSignInTime;
        public string tnightSignOffTime;
    }

}
