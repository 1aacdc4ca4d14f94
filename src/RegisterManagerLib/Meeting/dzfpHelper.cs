/*
 * Builds XML requests for an electronic invoice service and sends them over SOAP with a client
 * certificate. ForZWXKP drives invoice issuing: it reads an app id and content key from
 * System_ParamValue and gets the Base64 invoice body from getUploadContent. It then signs the body
 * by AES-encrypting its MD5 hash, wraps both in an interface envelope and passes the result to
 * WebService. WebService reads the endpoint from another System_ParamValue row, picks the JSON or
 * plain client by URL, and attaches the certificate that GetCert loads once and caches. The
 * balance, download and query builders return plain XML strings.
 */
using COSystemLib.Base;
using RegisterManagerLib;
using RegisterManagerLib.Meeting.com.fapiao.dsqzjson;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace RegisterManagerLib.Meeting
{
    public class dzfpHelper
    {
        /// <summary>
        /// A static cache shared by all callers. It is set only when the lookup finds a row;
        /// otherwise it stays null and the query runs again on the next call.
        /// </summary>
        static X509Certificate m_cert = null;
        public static X509Certificate GetCert()
        {
            if (m_cert == null)
            {
                string sqlStr = "select ParamValueName,paramvalue from System_ParamValue where ParamTypeID ='10704010' and ParamValueID=2";
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sqlStr, null, dt);
                if (dt.Rows.Count > 0)
                {
                    // ParamValueName supplies the certificate file path and paramvalue its
                    // password, following the X509Certificate file-and-password constructor. If
                    // loading throws, the cache stays null.
                    m_cert = new X509Certificate(dt.Rows[0]["ParamValueName"].ToString(), dt.Rows[0]["paramvalue"].ToString());
                }
            }
            return m_cert;
        }
        /// <summary>
        /// 构建获取发票余量参数
        /// </summary>
        /// <param name="nsrsbh">纳税人识别号</param>
        /// <returns></returns>
        public static string getRemainContent(String nsrsbh)
        {
            StringBuilder RemainContent = new StringBuilder();
            RemainContent.Append("<REQUEST_COMMON_FPKCCX class=\"REQUEST_COMMON_FPKCCX\">");
            // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so a
            // value cannot break the element structure. A null value yields an empty element.
            RemainContent.Append("<NSRSBH>" + System.Security.SecurityElement.Escape(nsrsbh) + "</NSRSBH>");
            RemainContent.Append("</REQUEST_COMMON_FPKCCX>");
            return RemainContent.ToString();
        }
        /// <summary>
        /// 构建发票下载参数
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fpqqlsh"></param>
        /// <param name="fpdm"></param>
        /// <param name="fphm"></param>
        /// <returns></returns>
        public static string getDownloadAddrContent(String nsrsbh, String fpqqlsh, String fpdm, String fphm)
        {
            StringBuilder DownloadAddrContent = new StringBuilder();
            DownloadAddrContent.Append("<REQUEST_COMMON_FPXZDZCX class=\"REQUEST_COMMON_FPXZDZCX\">");
            DownloadAddrContent.Append("<NSRSBH>" + System.Security.SecurityElement.Escape(nsrsbh) + "</NSRSBH>");
            DownloadAddrContent.Append("<FPQQLSH>" + System.Security.SecurityElement.Escape(fpqqlsh) + "</FPQQLSH>");
            DownloadAddrContent.Append("<FP_DM>" + System.Security.SecurityElement.Escape(fpdm) + "</FP_DM>");
            DownloadAddrContent.Append("<FP_HM>" + System.Security.SecurityElement.Escape(fphm) + "</FP_HM>");
            DownloadAddrContent.Append("</REQUEST_COMMON_FPXZDZCX>");
            return DownloadAddrContent.ToString();
        }
        /// <summary>
        /// 构建发票上传参数
        /// </summary>
        /// <returns></returns>
        public static string getUploadContent(string GMF_NSRSBH, string GMF_MC, string HJJE, string GMF_DZYX, string XMSL, string SPMC)
        {
            // SPBM is set only for these two exact item names; any other SPMC sends an empty SPBM
            // element.
            string SPBM = "";
            if (SPMC == "培训费")
            {
                SPBM = "3070201020000000000";
            }
            else if (SPMC == "会议费")
            {
                SPBM = "3040304010000000000";
            }
            string XSF_NSRSBH = "", XSF_MC = "", XSF_DZDH = "", XSF_YHZH = "";
            // Decimal.Parse throws on text that is not a number. An XMSL of zero makes the
            // division on the next line throw DivideByZeroException.
            decimal total = Decimal.Round(Decimal.Parse(HJJE), 2);
            decimal quantity = Decimal.Round(Decimal.Parse(XMSL), 2);
            // The unit price excludes the 6% tax that the SL element declares. Example: HJJE
            // "1000" and XMSL "2" give 1000 / 1.06 / 2 = 471.698..., rounded to 471.70. The amount
            // is then 943.40 and the tax 56.60, which add back to 1000.
            decimal unitPrice = Decimal.Round(total / 1.06m / quantity, 2);
            string sqlStr = "select paramvalue,ParamValueName,paramText,remark from System_ParamValue where ParamTypeID ='10704010' and ParamValueID=3";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, null, dt);
            // The seller's tax number, name, address and bank account come from row 3; when that
            // row is missing, the four elements are sent empty.
            if (dt.Rows.Count > 0)
            {

                XSF_NSRSBH = dt.Rows[0]["paramvalue"].ToString();
                XSF_MC = dt.Rows[0]["ParamValueName"].ToString();
                XSF_DZDH = dt.Rows[0]["paramText"].ToString();
                XSF_YHZH = dt.Rows[0]["remark"].ToString();
            }
            StringBuilder result = new StringBuilder();
            result.Append("<REQUEST_COMMON_FPKJ class='REQUEST_COMMON_FPKJ'> ");
            // The request serial is a fixed prefix plus a local timestamp down to milliseconds (17
            // digits).
            result.Append("<FPQQLSH>NORSALIX" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "</FPQQLSH>");
            result.Append("<KPLX>0</KPLX>");//开票类型
            result.Append("<ZSFS>0</ZSFS>");//征税方式

            result.Append("<XSF_NSRSBH>" + XSF_NSRSBH + "</XSF_NSRSBH>");
            result.Append("<XSF_MC>" + XSF_MC + "</XSF_MC>");
            result.Append("<XSF_DZDH>" + XSF_DZDH + "</XSF_DZDH>");
            result.Append("<XSF_YHZH>" + XSF_YHZH + "</XSF_YHZH>");

            result.Append("<GMF_NSRSBH>" + System.Security.SecurityElement.Escape(GMF_NSRSBH) + "</GMF_NSRSBH>");
            result.Append("<GMF_MC>" + System.Security.SecurityElement.Escape(GMF_MC) + "</GMF_MC>");
            result.Append("<GMF_DZDH/>");
            result.Append("<GMF_YHZH/>");

            // The issuer name depends on whether SPMC contains 会议; the payee and reviewer are
            // fixed.
            result.Append("<KPR>" + (SPMC.Contains("会议") ? "王敏" : "赵强") + "</KPR>");//固定
            result.Append("<SKR>周红</SKR>");//收款人，固定
            result.Append("<FHR>吴涛</FHR>");//复核人，固定
            result.Append("<YFP_DM/>");
            result.Append("<YFP_HM/>");

            // JSHJ carries the HJJE text unchanged, while HJJE and HJSE below are recomputed and
            // formatted to two decimals. The tax is total minus amount, so amount plus tax equals
            // the rounded total.
            result.Append("<JSHJ>" + HJJE + "</JSHJ>");
            result.Append("<HJJE>" + Decimal.Round(unitPrice * quantity, 2).ToString("0.00") + "</HJJE>");
            result.Append("<HJSE>" + Decimal.Round(total - unitPrice * quantity, 2).ToString("0.00") + "</HJSE>");
            result.Append("<BZ></BZ>");

            result.Append("<GMF_SJH></GMF_SJH>");
            result.Append("<GMF_DZYX>" + System.Security.SecurityElement.Escape(GMF_DZYX) + "</GMF_DZYX>");
            result.Append("<FPT_ZH></FPT_ZH>");
            result.Append("<HYLX>0</HYLX>");
            result.Append("<BY1></BY1>");
            result.Append("<BY2></BY2>");
            result.Append("<BY3></BY3>");
            result.Append("<BY4></BY4>");
            result.Append("<BY5></BY5>");
            result.Append("<BY6></BY6>");
            result.Append("<BY7></BY7>");
            result.Append("<BY8></BY8>");
            result.Append("<BY9></BY9>");
            result.Append("<BY10></BY10>");
            result.Append("<COMMON_FPKJ_XMXXS class='COMMON_FPKJ_XMXX' size='2'>");//可以有2个项目
            result.Append("<COMMON_FPKJ_XMXX>");
            result.Append("<FPHXZ>0</FPHXZ>");
            result.Append("<SPBM>" + SPBM + "</SPBM>");
            result.Append("<XMMC>" + System.Security.SecurityElement.Escape(SPMC) + "</XMMC>");
            result.Append("<GGXH></GGXH>");
            result.Append("<DW></DW>");
            result.Append("<XMSL>" + XMSL + "</XMSL>");
            result.Append("<XMDJ>" + unitPrice.ToString("0.00") + "</XMDJ>");
            // XMJE and SE repeat the header formulas, so this single item's amount and tax equal
            // the invoice totals.
            result.Append("<XMJE>" + Decimal.Round(unitPrice * quantity, 2).ToString("0.00") + "</XMJE>");
            result.Append("<SL>0.06</SL>");
            result.Append("<SE>" + Decimal.Round(total - unitPrice * quantity, 2).ToString("0.00") + "</SE>");
            result.Append("<BY1></BY1>");
            result.Append("<BY2></BY2>");
            result.Append("<BY3></BY3>");
            result.Append("<BY4></BY4>");
            result.Append("<BY5></BY5>");
            result.Append("<BY6></BY6>");
            result.Append("</COMMON_FPKJ_XMXX>");
            result.Append("</COMMON_FPKJ_XMXXS>");
            result.Append("</REQUEST_COMMON_FPKJ>");
            COSystemLib.Ado.SystemOperationLog SystemOperationLogData = new COSystemLib.Ado.SystemOperationLog();
            // The plain XML is logged before it is Base64-encoded.
            SystemOperationLogData.add(result.ToString());
            // The Base64 of the UTF-8 bytes is the exact text that ForZWXKP hashes and places
            // inside content.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(result.ToString()));
        }
        /// <summary>
        /// 构建发票查询参数
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="fpqqlsh"></param>
        /// <returns></returns>
        public static string getSearchContent(String nsrsbh, String fpqqlsh)
        {
            StringBuilder SearchContent = new StringBuilder();

            // Unlike the other builders, this element set names the seller's tax number
            // (XSF_NSRSBH), placed after the request serial. The XML is returned without encoding.
            SearchContent.Append("<REQUEST_COMMON_FPCX class='REQUEST_COMMON_FPCX'>");
            SearchContent.Append("<FPQQLSH>" + System.Security.SecurityElement.Escape(fpqqlsh) + "</FPQQLSH>");
            SearchContent.Append("<XSF_NSRSBH>" + System.Security.SecurityElement.Escape(nsrsbh) + "</XSF_NSRSBH>");
            SearchContent.Append("</REQUEST_COMMON_FPCX>");
            return SearchContent.ToString();
        }
        public string WebService(string data)
        {
            string WEBSERVICE_URL = "";
            // Row 1 holds the endpoint URL. If the row is missing, the URL stays empty, which
            // leads to the DZFPService branch.
            string sqlStr = "select paramvalue from System_ParamValue where ParamTypeID ='10704010' and ParamValueID=1";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sqlStr, null, dt);
            if (dt.Rows.Count > 0)
            {
                WEBSERVICE_URL = dt.Rows[0][0].ToString();
            }
            string result = null;
            X509Certificate cert = GetCert();
            // IndexOf greater than 0 means DZFPJsonService appears after the first character,
            // which holds for any absolute URL containing it. Such URLs go to doJsonService; all
            // others go to doService.
            if (WEBSERVICE_URL.IndexOf("DZFPJsonService") > 0)
            {
                DZFPJsonService service = new DZFPJsonService();
                service.ClientCertificates.Add(cert);
                // Both client constructors set a built-in URL, which this assignment replaces with
                // the configured one.
                service.Url = WEBSERVICE_URL;
                result = service.doJsonService(data);

            }
            else
            {
                DZFPService service = new DZFPService();
                service.ClientCertificates.Add(cert);
                service.Url = WEBSERVICE_URL;
                result = service.doService(data);
            }


            return result;
        }

        public string ForZWXKP(string GMF_NSRSBH, string GMF_MC, string HJJE, string GMF_DZYX, string XMSL, string SPMC)
        {
            // These defaults are kept when row 3 is missing; otherwise paramtag replaces appId and
            // paramflagname replaces contentKey. interfaceCode equals Utils.dfxj1001.
            string appId = "YOUR_APP_ID";
            string interfaceCode = "DFXJ1001";
            string contentKey = "YOUR_CONTENT_KEY";
            string sqlStr2 = "select paramtag,paramflagname from System_ParamValue where ParamTypeID ='10704010' and ParamValueID=3";
            DataTable dt2 = new DataTable();
            COSystemLib.DataSource.Query(sqlStr2, null, dt2);
            if (dt2.Rows.Count > 0)
            {
                appId = dt2.Rows[0]["paramtag"].ToString();
                contentKey = dt2.Rows[0]["paramflagname"].ToString();
            }
            StringBuilder XmlData = new StringBuilder();
            XmlData.Append("<?xml version='1.0' encoding='UTF-8' ?>");
            XmlData.Append("<interface xmlns=\"\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:schemaLocation=\"http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd\" version=\"DZFPQZ0.2\"> ");//interfaces
            XmlData.Append("<globalInfo>");
            XmlData.Append("<appId>" + appId + "</appId>");
            XmlData.Append("<interfaceId></interfaceId>");
            XmlData.Append("<interfaceCode>" + interfaceCode + "</interfaceCode>");
            XmlData.Append("<requestCode>DZFPQZ</requestCode>");
            // DateTime.ToString() uses the current culture's format, so the text of requestTime
            // depends on the server's culture settings.
            XmlData.Append("<requestTime>" + System.DateTime.Now.ToString() + "</requestTime>");
            XmlData.Append("<responseCode>Ds</responseCode>");//随便指定  
            // dataExchangeId is "DZFPQZ", then the interface code, then yyyy-MM-dd, then nine
            // random digits.
            XmlData.Append("<dataExchangeId>DZFPQZ" + interfaceCode + new Utils().formatToDay() + new Utils().randNineData() + "</dataExchangeId>");
            XmlData.Append("</globalInfo>");
            XmlData.Append("<returnStateInfo>");
            XmlData.Append("<returnCode></returnCode>");
            XmlData.Append("<returnMessage></returnMessage>");
            XmlData.Append("</returnStateInfo>");
            XmlData.Append("<Data>");
            XmlData.Append("<dataDescription>");
            XmlData.Append("<zipCode>0</zipCode>");
            XmlData.Append("</dataDescription>");
            XmlData.Append("<content>");
            string contentXml = getUploadContent(GMF_NSRSBH, GMF_MC, HJJE, GMF_DZYX, XMSL, SPMC);
            // Newlines are stripped so the MD5 below covers exactly the text placed inside
            // content.
            contentXml = contentXml.Replace("\r\n", "").Replace("\n", "");

            XmlData.Append(contentXml);
            XmlData.Append("</content>");
            XmlData.Append("<contentKey>");


            string contentMD5 = MyAES.GetMD5(contentXml);
            // contentKey is the Base64 of the AES-encrypted MD5 hex of the content. contentKey
            // must therefore encode to 16, 24 or 32 bytes, and a 32-character hash gives a
            // 64-character value here.
            string encryptedMD5 = MyAES.Encrypt(contentMD5, contentKey).Replace("\r\n", "").Replace("\n", "");
            XmlData.Append(encryptedMD5);
            XmlData.Append("</contentKey>");
            XmlData.Append("</Data>");
            XmlData.Append("</interface>");
            COSystemLib.Ado.SystemOperationLog SystemOperationLogData = new COSystemLib.Ado.SystemOperationLog();
            // The whole envelope is logged before it is sent.
            SystemOperationLogData.add(XmlData.ToString());
            // The service's raw response string is returned to the caller without being parsed.
            string result = WebService(XmlData.ToString());
            return result;
        }
    }
}
