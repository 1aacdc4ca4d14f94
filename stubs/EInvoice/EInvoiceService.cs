// Stand-in for the e-invoice platform (the DZFPQZ e-invoice web service), not the real service:
// an HTTP SOAP endpoint on 127.0.0.1 (HttpListener) that answers doService (XML envelope) and
// doJsonService (JSON envelope) the way the service's response envelope is shaped: globalInfo,
// returnStateInfo with a return code and message, and Data with a Base64 content and its contentKey.
// Every answer is computed from the request: the content is decoded, its contentKey checked against
// AES(MD5(content)) with the key configured for the appId, and the business in the content is
// answered (an invoice issued for the request's FPQQLSH and amounts, a query, a download address,
// the remaining stock), or the platform's error comes back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace EInvoiceStandIn
{
    public sealed class EInvoiceService : IDisposable
    {
        public const string SoapNamespace = "http://dsqzjk.dzfpqz";
        public const string Success = "0000", Failure = "9999";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> keys;
        private readonly List<XElement> received = new List<XElement>();
        private readonly List<Invoice> issued = new List<Invoice>();
        private readonly object sync = new object();

        /// <summary>发票代码（本替身的一卷发票）与库存份数</summary>
        public string InvoiceCode = "031001900111";
        public int Stock = 1000;
        /// <summary>每个请求的一行记录（进程方式启动时打印）</summary>
        public Action<string> Log;

        public int Port { get; }
        public string ServiceUrl => "http://127.0.0.1:" + Port + "/fpt-dsqz/services/DZFPService";
        public string JsonServiceUrl => "http://127.0.0.1:" + Port + "/fpt-dsqz/services/DZFPJsonService";

        /// <summary>在 127.0.0.1:port（0 = 任一空闲端口）上启动；appKeys：appId → contentKey（平台为每个接入方配置的密钥）</summary>
        public EInvoiceService(int port, IDictionary<string, string> appKeys)
        {
            Port = port == 0 ? FreePort() : port;
            keys = new Dictionary<string, string>(appKeys);
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>收到的业务报文（content 解码后），按到达顺序</summary>
        public IList<XElement> Received { get { lock (sync) return received.ToList(); } }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        // ---- SOAP 1.1（document/literal，wrapped）----

        private void Serve(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                XElement call = XDocument.Parse(text).Root?.Element(XName.Get("Body", Soap))?.Elements().FirstOrDefault();
                string operation = call?.Name.LocalName;
                if (call == null || call.Name.NamespaceName != SoapNamespace || (operation != "doService" && operation != "doJsonService"))
                {
                    status = 500;
                    body = Fault("soap:Client", "unknown operation " + call?.Name);
                }
                else
                {
                    string output = Answer((string)call.Elements().FirstOrDefault() ?? "", operation == "doJsonService");
                    body = new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "soap", Soap),
                        new XElement(XName.Get("Body", Soap),
                            new XElement(XName.Get(operation + "Response", SoapNamespace),
                                new XElement(XName.Get("out", SoapNamespace), output)))).ToString(SaveOptions.DisableFormatting);
                }
            }
            catch (XmlException ex) { status = 500; body = Fault("soap:Client", ex.Message); }
            catch (Exception ex) { status = 500; body = Fault("soap:Server", ex.Message); }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Fault(string code, string message)
        {
            return new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(XName.Get("Body", Soap), new XElement(XName.Get("Fault", Soap),
                    new XElement("faultcode", code), new XElement("faultstring", message)))).ToString(SaveOptions.DisableFormatting);
        }

        // ---- 接口报文 interface ----

        private sealed class Rejected : Exception
        {
            public Rejected(string message) : base(message) { }
        }

        /// <summary>回答一个 interface 报文（XML 或 JSON 形式均可读）；json：以 JSON 形式回答（doJsonService）</summary>
        private string Answer(string message, bool json)
        {
            XElement request;
            try { request = Read(message); }
            catch (Exception) { return Reply(null, Failure, "报文格式错误", null, null, false, json); }
            XElement global = request.Element("globalInfo"), data = request.Element("Data");
            string appId = (string)global?.Element("appId") ?? "";
            string content = ((string)data?.Element("content") ?? "").Trim();
            string contentKey = ((string)data?.Element("contentKey") ?? "").Trim();
            string zipCode = ((string)data?.Element("dataDescription")?.Element("zipCode") ?? "0").Trim();
            string key;
            if (!keys.TryGetValue(appId, out key))
                return Reply(global, Failure, "appId不存在：" + appId, null, null, false, json);
            if (ContentKey(content, key) != contentKey)
                return Reply(global, Failure, "contentKey校验失败：content与contentKey不符", null, null, false, json);
            if (zipCode != "0")
                return Reply(global, Failure, "不支持的压缩方式：" + zipCode, null, null, false, json);
            string businessText;
            XElement business;
            try
            {
                businessText = Encoding.UTF8.GetString(Convert.FromBase64String(content));
                business = Read(businessText);
            }
            catch (Exception) { return Reply(global, Failure, "content解码失败", null, null, false, json); }
            lock (sync) received.Add(business);
            try
            {
                XElement answer;
                switch (business.Name.LocalName)
                {
                    case "REQUEST_COMMON_FPKJ": answer = Issue(business); break;
                    case "REQUEST_COMMON_FPCX": answer = Search(business); break;
                    case "REQUEST_COMMON_FPXZDZCX": answer = DownloadAddress(business); break;
                    case "REQUEST_COMMON_FPKCCX": answer = Remain(business); break;
                    default: throw new Rejected("不支持的业务：" + business.Name.LocalName);
                }
                return Reply(global, Success, "成功", answer, key, businessText.TrimStart().StartsWith("{"), json);
            }
            catch (Rejected ex) { return Reply(global, Failure, ex.Message, null, null, false, json); }
        }

        private string Reply(XElement global, string code, string message, XElement content, string key, bool jsonContent, bool json)
        {
            string content64 = content == null ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(
                jsonContent ? ToJson(content) : "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + content.ToString(SaveOptions.DisableFormatting)));
            Func<string, XElement> echo = name => new XElement(name, (string)global?.Element(name) ?? "");
            var envelope = new XElement("interface",
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XAttribute(XName.Get("schemaLocation", Xsi), "http://www.chinatax.gov.cn/tirip/dataspec/interfaces.xsd"),
                new XAttribute("version", "DZFPQZ0.2"),
                new XElement("globalInfo", echo("appId"), echo("interfaceId"), echo("interfaceCode"), echo("requestCode"),
                    new XElement("requestTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), echo("responseCode"), echo("dataExchangeId")),
                new XElement("returnStateInfo", new XElement("returnCode", code), new XElement("returnMessage", message)),
                new XElement("Data",
                    new XElement("dataDescription", new XElement("zipCode", "0")),
                    new XElement("content", content64),
                    new XElement("contentKey", key == null ? "" : ContentKey(content64, key))));
            Log?.Invoke(((string)global?.Element("interfaceCode") ?? "?") + " " + ((string)global?.Element("appId") ?? "?") + " -> " + code + " " + message);
            return json ? ToJson(envelope) : "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>contentKey = AES/ECB/PKCS7（密钥为 UTF-8 的 contentKey）加密 content 的 MD5（小写十六进制），Base64</summary>
        public static string ContentKey(string content, string key)
        {
            byte[] md5;
            using (var m = MD5.Create()) md5 = m.ComputeHash(Encoding.UTF8.GetBytes(content));
            byte[] hex = Encoding.UTF8.GetBytes(string.Concat(md5.Select(b => b.ToString("x2"))));
            using (var aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform t = aes.CreateEncryptor())
                    return Convert.ToBase64String(t.TransformFinalBlock(hex, 0, hex.Length));
            }
        }

        // ---- 业务 ----

        private sealed class Invoice
        {
            public string Lsh, Seller, Buyer, Dm, Hm, Jym, Mw, Ewm;
            public decimal Jshj, Hjje, Hjse;
            public DateTime Kprq;
        }

        /// <summary>发票开具：检查金额与明细，为该流水号开出（同一流水号再次请求得到同一张）发票</summary>
        private XElement Issue(XElement b)
        {
            string lsh = Required(b, "FPQQLSH"), seller = Required(b, "XSF_NSRSBH"), buyer = Required(b, "GMF_MC");
            Required(b, "XSF_MC");
            decimal jshj = Money(b, "JSHJ"), hjje = Money(b, "HJJE"), hjse = Money(b, "HJSE");
            if (jshj != hjje + hjse) throw new Rejected("价税合计不等于合计金额与合计税额之和");
            List<XElement> items = b.Element("COMMON_FPKJ_XMXXS")?.Elements("COMMON_FPKJ_XMXX").ToList() ?? new List<XElement>();
            if (items.Count == 0) throw new Rejected("缺少项目明细");
            decimal sumJe = 0, sumSe = 0;
            foreach (XElement item in items)
            {
                Required(item, "SPBM");
                Required(item, "XMMC");
                decimal sl = Money(item, "XMSL"), dj = Money(item, "XMDJ"), je = Money(item, "XMJE"), rate = Money(item, "SL"), se = Money(item, "SE");
                if (Math.Abs(dj * sl - je) > 0.01m) throw new Rejected("项目金额不等于单价乘以数量");
                if (Math.Abs(je * rate - se) > 0.06m) throw new Rejected("项目税额误差超过0.06");
                sumJe += je;
                sumSe += se;
            }
            if (sumJe != hjje || sumSe != hjse) throw new Rejected("合计金额或合计税额与项目明细不符");
            Invoice invoice;
            lock (sync)
            {
                invoice = issued.FirstOrDefault(i => i.Lsh == lsh);
                if (invoice == null)
                {
                    if (issued.Count >= Stock) throw new Rejected("发票库存不足");
                    invoice = new Invoice { Lsh = lsh, Seller = seller, Buyer = buyer, Jshj = jshj, Hjje = hjje, Hjse = hjse, Dm = InvoiceCode, Hm = (issued.Count + 1).ToString("D8"), Kprq = DateTime.Now };
                    byte[] md5;
                    using (var m = MD5.Create()) md5 = m.ComputeHash(Encoding.UTF8.GetBytes(lsh + "|" + seller + "|" + buyer + "|" + jshj.ToString(CultureInfo.InvariantCulture) + "|" + invoice.Hm));
                    invoice.Jym = string.Concat(md5.Concat(md5).Take(20).Select(x => (x % 10).ToString()));
                    invoice.Mw = Convert.ToBase64String(md5);
                    invoice.Ewm = Convert.ToBase64String(Encoding.UTF8.GetBytes("01,10," + invoice.Dm + "," + invoice.Hm + "," + Amount(hjje) + "," + invoice.Kprq.ToString("yyyyMMdd") + "," + invoice.Jym + ","));
                    issued.Add(invoice);
                }
            }
            return Describe("RESPONSE_COMMON_FPKJ", invoice, "开具成功");
        }

        /// <summary>发票查询：按流水号与销方税号</summary>
        private XElement Search(XElement b)
        {
            string lsh = Required(b, "FPQQLSH"), seller = Required(b, "XSF_NSRSBH");
            Invoice invoice;
            lock (sync) invoice = issued.FirstOrDefault(i => i.Lsh == lsh && i.Seller == seller);
            if (invoice == null) throw new Rejected("发票不存在：" + lsh);
            return Describe("RESPONSE_COMMON_FPCX", invoice, "查询成功");
        }

        /// <summary>发票下载地址：按流水号（给了发票代码、号码时须一致）</summary>
        private XElement DownloadAddress(XElement b)
        {
            string seller = Required(b, "NSRSBH"), lsh = Required(b, "FPQQLSH");
            string dm = (string)b.Element("FP_DM") ?? "", hm = (string)b.Element("FP_HM") ?? "";
            Invoice invoice;
            lock (sync) invoice = issued.FirstOrDefault(i => i.Lsh == lsh && i.Seller == seller && (dm == "" || dm == i.Dm) && (hm == "" || hm == i.Hm));
            if (invoice == null) throw new Rejected("发票不存在：" + lsh);
            // PDF_URL points back at this listener, which answers every request as a SOAP call, so
            // fetching it gives a SOAP fault rather than the invoice PDF the platform's download
            // address serves.
            return new XElement("RESPONSE_COMMON_FPXZDZCX", new XAttribute("class", "RESPONSE_COMMON_FPXZDZCX"),
                new XElement("FPQQLSH", invoice.Lsh), new XElement("FP_DM", invoice.Dm), new XElement("FP_HM", invoice.Hm),
                new XElement("PDF_URL", "http://127.0.0.1:" + Port + "/fpt-dsqz/pdf/" + invoice.Dm + "_" + invoice.Hm + ".pdf"),
                new XElement("RETURNCODE", Success), new XElement("RETURNMSG", "查询成功"));
        }

        /// <summary>发票库存（余量）查询</summary>
        private XElement Remain(XElement b)
        {
            string seller = Required(b, "NSRSBH");
            int left;
            lock (sync) left = Stock - issued.Count;
            return new XElement("RESPONSE_COMMON_FPKCCX", new XAttribute("class", "RESPONSE_COMMON_FPKCCX"),
                new XElement("NSRSBH", seller), new XElement("FP_DM", InvoiceCode), new XElement("SYFS", left),
                new XElement("RETURNCODE", Success), new XElement("RETURNMSG", "查询成功"));
        }

        private static XElement Describe(string name, Invoice i, string message)
        {
            return new XElement(name, new XAttribute("class", name),
                new XElement("FPQQLSH", i.Lsh), new XElement("JQBH", "499000000001"), new XElement("FP_DM", i.Dm), new XElement("FP_HM", i.Hm),
                new XElement("KPRQ", i.Kprq.ToString("yyyyMMddHHmmss")), new XElement("FP_MW", i.Mw), new XElement("JYM", i.Jym), new XElement("EWM", i.Ewm),
                new XElement("BZ", ""), new XElement("JSHJ", Amount(i.Jshj)), new XElement("HJJE", Amount(i.Hjje)), new XElement("HJSE", Amount(i.Hjse)),
                new XElement("RETURNCODE", Success), new XElement("RETURNMSG", message));
        }

        private static string Required(XElement e, string name)
        {
            string value = ((string)e.Element(name) ?? "").Trim();
            if (value.Length == 0) throw new Rejected(name + "不能为空");
            return value;
        }

        private static decimal Money(XElement e, string name)
        {
            decimal value;
            if (!decimal.TryParse(Required(e, name), NumberStyles.Number, CultureInfo.InvariantCulture, out value)) throw new Rejected(name + "格式错误");
            return value;
        }

        private static string Amount(decimal d) => d.ToString("0.00", CultureInfo.InvariantCulture);

        // ---- XML / JSON：JSON 对象成为同名元素，数组成为重复元素 ----

        private static XElement Read(string text)
        {
            text = text.Trim();
            if (!text.StartsWith("{")) return XDocument.Parse(text).Root;
            var root = (IDictionary<string, object>)new JavaScriptSerializer().DeserializeObject(text);
            KeyValuePair<string, object> only = root.Single();
            return FromJson(only.Key, only.Value).Single();
        }

        private static IEnumerable<XElement> FromJson(string name, object value)
        {
            if (value is IDictionary<string, object> map)
                return new[] { new XElement(name, map.SelectMany(p => FromJson(p.Key, p.Value))) };
            if (value is IEnumerable list && !(value is string))
                return list.Cast<object>().SelectMany(v => FromJson(name, v));
            return new[] { new XElement(name, Convert.ToString(value, CultureInfo.InvariantCulture)) };
        }

        private static string ToJson(XElement e)
        {
            return new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { e.Name.LocalName, ToJsonValue(e) } });
        }

        private static object ToJsonValue(XElement e)
        {
            if (!e.HasElements) return e.Value;
            var map = new Dictionary<string, object>();
            foreach (IGrouping<string, XElement> g in e.Elements().GroupBy(c => c.Name.LocalName))
                map[g.Key] = g.Count() == 1 ? ToJsonValue(g.First()) : g.Select(ToJsonValue).ToArray();
            return map;
        }
    }
}
