using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml;

namespace FogBugz
{
    public static class BugReport
    {
        /// <summary>
        /// Posts a report to the tracker's scout-submit page and returns the text of its Success or
        /// Error answer, or the error's message when the page can't be reached.
        /// </summary>
        public static string Submit(string url, string user, string project, string area, string email, bool forceNewBug, string extraInfo, string title, string description)
        {
            NameValueCollection fields = new NameValueCollection();
            fields["ScoutUserName"] = user;
            fields["ScoutProject"] = project;
            fields["ScoutArea"] = area;
            fields["Description"] = title;
            fields["Extra"] = description;
            fields["Email"] = email;
            fields["ForceNewBug"] = forceNewBug ? "1" : "0";
            fields["ScoutDefaultMessage"] = extraInfo;
            try
            {
                XmlDocument answer = new XmlDocument();
                answer.LoadXml(Encoding.UTF8.GetString(new WebClient().UploadValues(url, fields)));
                return answer.DocumentElement.InnerText;
            }
            catch (WebException ex)
            {
                return ex.Message;
            }
        }
    }
}
