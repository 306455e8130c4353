<%-- Stand-in for the mail relay on the vendor's notification server: instead of sending a posted mail it
     stores it as a text file in the folder mail under BASECAMP_WEB_DATA, and answers "true" as the relay does. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.IO" %>
<script runat="server">
    // The sender HTML-encodes the posted values, so the page reads them unvalidated and decodes them.
    protected override System.Collections.Specialized.NameValueCollection DeterminePostBackMode()
    {
        return null;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string sFolder = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA"), "mail")).FullName;

        File.WriteAllText(Path.Combine(sFolder, Guid.NewGuid() + ".txt"),
            "To: " + Server.HtmlDecode(Request.Unvalidated.Form["To"]) + "\n" +
            "From: " + Server.HtmlDecode(Request.Unvalidated.Form["From"]) + "\n" +
            "Subject: " + Server.HtmlDecode(Request.Unvalidated.Form["Subject"]) + "\n\n" +
            Server.HtmlDecode(Request.Unvalidated.Form["Body"]));
        Response.Write("true");
    }
</script>
