/*
 * Drives dzfpHelper end to end against an e-invoice platform started on the local machine by each
 * test. Each test checks both the request XML the platform received and the reply the helper
 * returns. A test first writes the service URL, a generated client certificate and the seller,
 * appId and contentKey settings into System_ParamValue, then calls ForZWXKP or WebService. Invoice
 * payloads travel base64-encoded inside an XML envelope whose contentKey is an AES-encrypted MD5
 * of that payload. Envelope rebuilds this for request types that ForZWXKP does not produce.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using EInvoiceStandIn;
using RegisterManagerLib.Meeting;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>电子发票：dzfpHelper 经 SOAP 向电子发票平台（stubs/EInvoice 的替身，本机 127.0.0.1）开票</summary>
    public class EInvoiceTests : DatabaseTest, IDisposable
    {
        /// <summary>
        /// ContentKey is the key the platform is built with; Settings can store a different one to
        /// exercise rejection.
        /// </summary>
        private const string AppId = "TESTAPP0001", ContentKey = "K7w0B0i4C2k5A6s0", Seller = "913100001234567890", Password = "cert-pass";
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own platform whose Received
        /// list starts empty, and Dispose releases it afterwards.
        /// </summary>
        private readonly EInvoiceService platform = new EInvoiceService(0, new Dictionary<string, string> { { AppId, ContentKey } });

        public void Dispose() => platform.Dispose();

        /// <summary>测试自己生成的客户端证书（PKCS#12，带私钥），每次测试运行一份</summary>
        private static readonly Lazy<string> Certificate = new Lazy<string>(() =>
        {
            // Self-signed: issuer and subject match, and it is signed with its own 1024-bit key,
            // which also goes into the PKCS#12 file under Password. Being static and lazy, it is
            // created on the first Settings call, after the base constructor has made Directory,
            // and reused for the rest of the run.
            var rsa = new RSACryptoServiceProvider(1024);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = new byte[] { 1, 0, 7, 4 }, IssuerName = "CN=einvoice test client", SubjectName = "CN=einvoice test client",
                NotBefore = DateTime.Now.AddDays(-1), NotAfter = DateTime.Now.AddYears(1), SubjectPublicKey = rsa
            };
            var p12 = new Mono.Security.X509.PKCS12 { Password = Password };
            p12.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(rsa)));
            p12.AddPkcs8ShroudedKeyBag(rsa);
            string path = Path.Combine(Directory, "einvoice-client.pfx");
            File.WriteAllBytes(path, p12.GetBytes());
            return path;
        });

        /// <summary>System_ParamValue 10704010：1 服务地址，2 客户端证书路径与密码，3 销方与 appId、contentKey</summary>
        private static void Settings(string url, string contentKey)
        {
            // Values are spliced straight into the SQL text. The leading delete makes a repeated
            // call replace the rows rather than duplicate them. Row 3 holds the seller's tax
            // number, name, address and bank, with appId in ParamTag and the content key in
            // ParamFlagName.
            Sql($@"delete from System_ParamValue where ParamTypeID='10704010'
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10704010','1','{url}')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue) values('10704010','2','{Certificate.Value}','{Password}')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamText,Remark,ParamTag,ParamFlagName)
                      values('10704010','3','{Seller}','某某协会','上海市长江路1号 021-12345678','某银行 6222000011112222','{AppId}','{contentKey}')");
        }

        /// <summary>
        /// Decodes a base64 content field as UTF-8 XML and returns its root, the reverse of the
        /// encoding Envelope applies.
        /// </summary>
        private static XElement Content(string base64) => XDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64))).Root;

        [Fact]
        public void ForZWXKP_issues_a_training_fee_invoice_through_doService_and_logs_the_request()
        {
            // UserID 12 in the session is the value both operation-log rows are expected to carry.
            WebSession("UserID", "12");
            Settings(platform.ServiceUrl, ContentKey);
            string answer = new dzfpHelper().ForZWXKP("91310115MA1H000001", "上海某物业公司", "1000.00", "pay@example.com", "3", "培训费");

            XElement sent = platform.Received.Single();
            XElement item = sent.Element("COMMON_FPKJ_XMXXS").Element("COMMON_FPKJ_XMXX");
            Assert.Equal("3070201020000000000", (string)item.Element("SPBM"));
            Assert.Equal("培训费", (string)item.Element("XMMC"));
            // The expected figures hang together at rate 0.06: 314.47 × 3 = 943.41, and 943.41 +
            // 56.59 = 1000.00.
            Assert.Equal(new[] { "3", "314.47", "943.41", "0.06", "56.59" }, new[] { "XMSL", "XMDJ", "XMJE", "SL", "SE" }.Select(n => (string)item.Element(n)));
            Assert.Equal(new[] { "1000.00", "943.41", "56.59" }, new[] { "JSHJ", "HJJE", "HJSE" }.Select(n => (string)sent.Element(n)));
            Assert.Equal(new[] { Seller, "某某协会", "上海某物业公司", "91310115MA1H000001", "pay@example.com", "赵强" },
                new[] { "XSF_NSRSBH", "XSF_MC", "GMF_MC", "GMF_NSRSBH", "GMF_DZYX", "KPR" }.Select(n => (string)sent.Element(n)));

            XElement reply = XDocument.Parse(answer).Root;
            Assert.Equal("0000", (string)reply.Element("returnStateInfo").Element("returnCode"));
            Assert.Equal(AppId, (string)reply.Element("globalInfo").Element("appId"));
            XElement invoice = Content((string)reply.Element("Data").Element("content"));
            // The serial number generated for the request must come back unchanged in the issued
            // invoice.
            Assert.Equal((string)sent.Element("FPQQLSH"), (string)invoice.Element("FPQQLSH"));
            Assert.StartsWith("NORSALIX", (string)invoice.Element("FPQQLSH"));
            Assert.Equal(new[] { "1000.00", "943.41", "56.59", "00000001" }, new[] { "JSHJ", "HJJE", "HJSE", "FP_HM" }.Select(n => (string)invoice.Element(n)));

            var log = Rows("select UserID,Content from System_OperationLog order by ID");
            // Two log rows: first the raw request XML, then the platform's reply carrying the
            // appId.
            Assert.Equal(2, log.Rows.Count);
            Assert.All(log.Rows.Cast<System.Data.DataRow>(), r => Assert.Equal(12L, r["UserID"]));
            Assert.StartsWith("<REQUEST_COMMON_FPKJ", (string)log.Rows[0]["Content"]);
            Assert.EndsWith("</REQUEST_COMMON_FPKJ>", (string)log.Rows[0]["Content"]);
            Assert.Contains("<appId>" + AppId + "</appId>", (string)log.Rows[1]["Content"]);
        }

        [Fact]
        public void A_buyer_name_with_an_ampersand_is_invoiced_as_written()
        {
            Settings(platform.ServiceUrl, ContentKey);
            // An ampersand in the buyer name has to survive the XML round trip and reach the
            // platform exactly as passed, and the issue still succeeds.
            XElement reply = XDocument.Parse(new dzfpHelper().ForZWXKP("91310115MA1H000001", "甲&乙物业公司", "100", "", "1", "培训费")).Root;
            Assert.Equal("0000", (string)reply.Element("returnStateInfo").Element("returnCode"));
            Assert.Equal("甲&乙物业公司", (string)platform.Received.Single().Element("GMF_MC"));
        }

        [Fact]
        public void ForZWXKP_issues_a_meeting_fee_invoice_through_doJsonService()
        {
            // With JsonServiceUrl the answer comes back as JSON wrapping the same envelope fields
            // under "interface".
            Settings(platform.JsonServiceUrl, ContentKey);
            string answer = new dzfpHelper().ForZWXKP("91310115MA1H000002", "某会务公司", "2400", "", "2", "会议费");

            XElement sent = platform.Received.Single();
            XElement item = sent.Element("COMMON_FPKJ_XMXXS").Element("COMMON_FPKJ_XMXX");
            Assert.Equal("3040304010000000000", (string)item.Element("SPBM"));
            // 1132.08 × 2 = 2264.16, and 2264.16 + 135.84 = 2400; the invoice reports the total as
            // 2400.00 although "2400" was sent.
            Assert.Equal(new[] { "2", "1132.08", "2264.16", "135.84" }, new[] { "XMSL", "XMDJ", "XMJE", "SE" }.Select(n => (string)item.Element(n)));
            Assert.Equal(new[] { "2400", "2264.16", "135.84", "王敏" }, new[] { "JSHJ", "HJJE", "HJSE", "KPR" }.Select(n => (string)sent.Element(n)));

            var reply = (Dictionary<string, object>)((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(answer))["interface"];
            Assert.Equal("0000", ((Dictionary<string, object>)reply["returnStateInfo"])["returnCode"]);
            XElement invoice = Content((string)((Dictionary<string, object>)reply["Data"])["content"]);
            Assert.Equal((string)sent.Element("FPQQLSH"), (string)invoice.Element("FPQQLSH"));
            Assert.Equal("2400.00", (string)invoice.Element("JSHJ"));
        }

        [Fact]
        public void A_wrong_content_key_in_the_settings_gets_the_services_error_and_no_invoice()
        {
            // The stored key differs from the platform's, so the reply carries code 9999 and empty
            // content, and nothing is recorded in Received.
            Settings(platform.ServiceUrl, "WrongKey00000000");
            XElement reply = XDocument.Parse(new dzfpHelper().ForZWXKP("91310115MA1H000001", "上海某物业公司", "500", "", "1", "培训费")).Root;
            Assert.Equal("9999", (string)reply.Element("returnStateInfo").Element("returnCode"));
            Assert.Contains("contentKey", (string)reply.Element("returnStateInfo").Element("returnMessage"));
            Assert.Equal("", (string)reply.Element("Data").Element("content"));
            Assert.Empty(platform.Received);
        }

        /// <summary>其他请求体：库存、查询、下载地址，按 ForZWXKP 的报文格式（MyAES、Utils）经 WebService 发出</summary>
        private static string Envelope(string interfaceCode, string body)
        {
            // The payload is base64 of the UTF-8 body. contentKey is the MD5 of that base64 text,
            // encrypted with ContentKey through MyAES, matching what the platform checks.
            // dataExchangeId joins the interface code with Utils.formatToDay and randNineData.
            string content = Convert.ToBase64String(Encoding.UTF8.GetBytes(body));
            return "<?xml version='1.0' encoding='UTF-8' ?><interface xmlns=\"\" version=\"DZFPQZ0.2\"><globalInfo><appId>" + AppId + "</appId><interfaceId></interfaceId>"
                + "<interfaceCode>" + interfaceCode + "</interfaceCode><requestCode>DZFPQZ</requestCode><requestTime>" + DateTime.Now + "</requestTime><responseCode>Ds</responseCode>"
                + "<dataExchangeId>DZFPQZ" + interfaceCode + new Utils().formatToDay() + new Utils().randNineData() + "</dataExchangeId></globalInfo>"
                + "<returnStateInfo><returnCode></returnCode><returnMessage></returnMessage></returnStateInfo><Data><dataDescription><zipCode>0</zipCode></dataDescription>"
                + "<content>" + content + "</content><contentKey>" + MyAES.Encrypt(MyAES.GetMD5(content), ContentKey) + "</contentKey></Data></interface>";
        }

        [Fact]
        public void The_remain_search_and_download_request_bodies_are_answered_for_an_issued_invoice()
        {
            Settings(platform.ServiceUrl, ContentKey);
            var helper = new dzfpHelper();
            // Issues a 300 invoice first, so the search and download requests refer to a real
            // serial, invoice code and number.
            XElement issued = Content((string)XDocument.Parse(helper.ForZWXKP("91310115MA1H000001", "上海某物业公司", "300", "", "1", "培训费")).Root.Element("Data").Element("content"));
            string lsh = (string)issued.Element("FPQQLSH"), dm = (string)issued.Element("FP_DM"), hm = (string)issued.Element("FP_HM");
            Func<string, string, XElement> send = (code, body) =>
            {
                XElement reply = XDocument.Parse(helper.WebService(Envelope(code, body))).Root;
                string content = (string)reply.Element("Data").Element("content");
                // Empty content means the platform answered with an error, so the lambda returns
                // returnStateInfo instead of a decoded payload.
                return content == "" ? reply.Element("returnStateInfo") : Content(content);
            };

            Assert.Equal("999", (string)send(Utils.dfxj1005, dzfpHelper.getRemainContent(Seller)).Element("SYFS"));
            XElement found = send(Utils.dfxj1003, dzfpHelper.getSearchContent(Seller, lsh));
            Assert.Equal(new[] { dm, hm, "300.00" }, new[] { "FP_DM", "FP_HM", "JSHJ" }.Select(n => (string)found.Element(n)));
            // The download address ends with the invoice code and number joined by an underscore.
            Assert.EndsWith("/" + dm + "_" + hm + ".pdf", (string)send(Utils.dfxj1004, dzfpHelper.getDownloadAddrContent(Seller, lsh, dm, hm)).Element("PDF_URL"));
            // An unknown serial gets empty content, so send returns returnStateInfo, whose code is
            // 9999.
            XElement missing = send(Utils.dfxj1003, dzfpHelper.getSearchContent(Seller, "NORSALIX0"));
            Assert.Equal("9999", (string)missing.Element("returnCode"));
        }
    }
}
