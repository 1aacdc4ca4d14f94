/*
 * Holds the interface codes and the transport and method-name constants, plus helpers that stamp
 * dates and build random digit strings. dzfpHelper combines formatToDay and randNineData into the
 * dataExchangeId of each request it sends.
 */
using System;
using RegisterManagerLib.Meeting;

namespace RegisterManagerLib.Meeting
{
    public class Utils
    {
        public const string dfxj1001 = "DFXJ1001";
        public const string dfxj1003 = "DFXJ1003";
        public const string dfxj1004 = "DFXJ1004";
        public const string dfxj1005 = "DFXJ1005";
        //  接口报文传送方式需要两边协商，如果不一致测试通过后可能会出现生产环境无法正常使用
        public const string interfaceLau_json = "json";
        public const string interfaceLau_xml = "xml";
        public const string webservice_axis = "webservice_axis";
        public const string webservice_xfire = "webservice_xfire";
        public const string post_https = "post_https";
        public const string requestMethod_xml = "doService";
        public const string requestMethod_json = "doJsonService";
        public const string requestUrlMethod_xml = "/services/DZFPService";
        public const string requestUrlMethod_json = "/services/DZFPJsonService";

        //格式化时间
        public string formatToDay()
        {
            DateTime now = DateTime.Now;

            // Ten characters in yyyy-MM-dd form, taken from the local clock.
            String toDay = now.ToString("yyyy-MM-dd");
            return toDay;
        }

        public string formatToTime()
        {
            DateTime now = DateTime.Now;

            String nowTime = now.ToString("yyyy-yyyyMMddHHmmss-dd");

            return nowTime;

        }

        //生成随机数字9位
        public string randNineData()
        {
            // Four digits from randData followed by five from randFiveData give nine digits. The
            // first and fifth digits are always 9.
            String sRet = this.randData() + this.randFiveData();
            return sRet;
        }
        //生成随机数字五位
        public string randFiveData()
        {
            // Each call seeds a new Random from the current millisecond, a value from 0 to 999.
            Random rd = new Random(DateTime.Now.Millisecond);

            int start = 90000;
            int end = 100000;
            // The upper bound of Next is exclusive, so the result runs from 90000 to 99999 and
            // always has five digits.
            int cishu = rd.Next(start, end);
            string cs = cishu.ToString();

            return cs;
        }
        //生成随机数字4位
        public string randData()
        {
            Random rd = new Random(DateTime.Now.Millisecond);

            int start = 9000;
            int end = 10000;
            // The range is 9000 to 9999, so the result is always four digits.
            int cishu = rd.Next(start, end);
            string cs = cishu.ToString();

            return cs;
        }

    }
}
