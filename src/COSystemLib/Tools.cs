/*
 * Sends one HTML e-mail per call through SmtpClient and reports the outcome as a ReturnCode
 * instead of throwing for common send errors.
 */
using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using COSystemLib.Base;

namespace COSystemLib.Tools
{
    /// <summary>
    /// 发送邮件：服务器与发件人取自调用方配置文件 system.net/mailSettings/smtp
    /// </summary>
    public class Mail
    {
        /// <returns>Code&gt;0 发送成功；否则 Summary 为失败原因</returns>
        public ReturnCode SendMail(string to, string subject, string body)
        {
            ReturnCode rc = new ReturnCode();
            // Only the sender address is read from this section; the parameterless SmtpClient
            // takes host and port from the same configuration itself.
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            try
            {
                using (MailMessage message = new MailMessage(smtp.From, to, subject, body) { IsBodyHtml = true })
                using (SmtpClient client = new SmtpClient())
                {
                    client.Send(message);
                }
                rc.Code = 1;
            }
            catch (Exception ex) when (ex is SmtpException || ex is FormatException || ex is ArgumentException)
            {
                // Reached only for SMTP, format and argument exceptions; an exception of any other
                // type propagates to the caller.
                rc.Code = -1;
                rc.Summary = ex.Message;
            }
            return rc;
        }
    }
}
