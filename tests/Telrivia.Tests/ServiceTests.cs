/*
 * Tests the service's HTTP endpoints against one host shared by the whole class. The
 * RunningService fixture starts the host and finds the "minimal" archive once, and xUnit hands it
 * to ServiceTests through the constructor. Each test posts form fields or a multipart upload and
 * reads the XML reply through small XPath helpers. Tests do not stop the service or change its
 * settings, so they can share it in any order. The assembly-wide attribute runs tests one after
 * another, because hosts share process-wide environment variables, the registry and the user
 * defaults.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telrivia.Tests
{
    /// <summary>
    /// An xUnit class fixture: one host for every ServiceTests test, killed when the class
    /// finishes.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        internal readonly ServiceHostProcess Host = new ServiceHostProcess();
        public readonly string Archive = TestData.Archive("minimal");

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    /// <summary>The HTTP jobs of the service, started by the service host.</summary>
    public class ServiceTests : IClassFixture<RunningService>
    {
        private readonly ServiceHostProcess mHost;
        private readonly string mArchive;

        public ServiceTests(RunningService service)
        {
            mHost = service.Host;
            mArchive = service.Archive;
        }

        /// <summary>
        /// Returns null for a missing node, so an assertion reports the absence instead of failing
        /// with a NullReferenceException.
        /// </summary>
        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Turns each format element into "idNumber:name", for example "2:Label2", so whole lists
        /// compare in one assertion.
        /// </summary>
        private static string[] Formats(XmlDocument document)
        {
            return document.SelectNodes("/response/format").Cast<XmlElement>()
                .Select(f => f.GetAttribute("idNumber") + ":" + f.GetAttribute("name")).ToArray();
        }

        [Fact]
        public void FormatListsTheArchiveByUrlAndAttached()
        {
            XmlDocument byUrl = mHost.Post("/Format", new NameValueCollection { { "__format_archive_url", new Uri(mArchive).AbsoluteUri } });
            Assert.Equal("OK", Text(byUrl, "/response/result"));
            Assert.Equal("/Format", Text(byUrl, "/response/function"));
            Assert.Equal("TestPrinter", Text(byUrl, "/response/printer"));
            Assert.Equal(new[] { "1:Label1", "2:Label2", "3:Logo" }, Formats(byUrl));

            // The same archive is uploaded as the attachment field instead; the format list must
            // match the one fetched by URL.
            XmlDocument attached = mHost.PostFile("/Format", new NameValueCollection(), "__format_archive_attach", mArchive);
            Assert.Equal("OK", Text(attached, "/response/result"));
            Assert.Equal(new[] { "1:Label1", "2:Label2", "3:Logo" }, Formats(attached));
        }

        [Fact]
        public void InputItemListsTheInputsAndTheAdditions()
        {
            // Asks about format 2 with extra response sections. The additions are a
            // comma-separated list in a single field.
            XmlDocument items = mHost.Post("/Format/InputItem", new NameValueCollection
            {
                { "__format_archive_url", new Uri(mArchive).AbsoluteUri },
                { "__format_id_number", "2" },
                { "__response_addition_xml", "operation,table,graphic" },
            });

            Assert.Equal("OK", Text(items, "/response/result"));
            // Each input is flattened to type:name:length:defaultValue; the table input has no
            // default, which leaves a trailing colon.
            Assert.Equal(new[] { "text:code:10:0", "table:fruit:4:" }, items.SelectNodes("/response/input").Cast<XmlElement>()
                .Select(i => string.Join(":", i.GetAttribute("type"), i.GetAttribute("name"), i.GetAttribute("length"), i.GetAttribute("defaultValue"))));
            Assert.Equal(new[] { "3:true", "5:false" }, items.SelectNodes("/response/speed").Cast<XmlElement>()
                .Select(i => i.GetAttribute("settingValue") + ":" + i.GetAttribute("default")));
            Assert.Equal("-50", Text(items, "/response/verticalPositionCorrection/@minValue"));
            Assert.Equal("999", Text(items, "/response/numberOfSheetsCut/@maxValue"));
            Assert.Equal("1", Text(items, "/response/input[2]/@tableIdNumber"));
            Assert.Equal("Fruits", Text(items, "/response/table/@name"));
            Assert.Equal(new[] { "1:APPLE", "2:ORANGE" }, items.SelectNodes("/response/table/record").Cast<XmlElement>()
                .Select(r => r.GetAttribute("registrationNumber") + ":" + r.SelectSingleNode("stringValue").InnerText));

            XmlDocument first = mHost.Post("/Format/InputItem", new NameValueCollection
            {
                { "__format_archive_url", new Uri(mArchive).AbsoluteUri },
                { "__format_id_number", "1" },
            });
            Assert.Equal(new[] { "text:item:20:DEFAULT", "barcode:jan:12:000000000000", "quantity:qty:6:1" },
                first.SelectNodes("/response/input").Cast<XmlElement>()
                    .Select(i => string.Join(":", i.GetAttribute("type"), i.GetAttribute("name"), i.GetAttribute("length"), i.GetAttribute("defaultValue"))));
            // Format 1 is requested without additions, so the response has no speed element.
            Assert.Null(first.SelectSingleNode("/response/speed"));
        }

        [Fact]
        public void AttachAndUrlTogetherAnswerNg()
        {
            // Giving both an attachment and a URL is rejected with NG and a message that names
            // both parameters.
            XmlDocument both = mHost.PostFile("/Format", new NameValueCollection { { "__format_archive_url", new Uri(mArchive).AbsoluteUri } },
                "__format_archive_attach", mArchive);

            Assert.Equal("NG", Text(both, "/response/result"));
            Assert.Equal("パラメータ '__format_archive_attach' は パラメータ '__format_archive_url' と同時には指定できません", Text(both, "/response/message"));
        }

        [Fact]
        public void ResultsAnswerInTheRedirectAndXslModes()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(mHost.Url("/Format?__format_archive_url=" + Uri.EscapeDataString(new Uri(mArchive).AbsoluteUri)
                + "&__success_redirect_url=" + Uri.EscapeDataString("http://example.invalid/done")));
            // Turning off automatic redirects keeps the 302 response visible, along with its
            // Location header.
            request.AllowAutoRedirect = false;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                // The service appends the result as query parameters to the given success URL.
                Assert.StartsWith("http://example.invalid/done?", response.Headers["Location"]);
                Assert.Contains("result=OK", response.Headers["Location"]);
            }

            string xsl = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
                + "<xsl:template match=\"/\"><p>failed: <xsl:value-of select=\"/response/result\"/></p></xsl:template></xsl:stylesheet>";
            using (WebClient client = new WebClient())
            {
                // UTF-8 is set so DownloadString decodes the transformed HTML correctly.
                client.Encoding = System.Text.Encoding.UTF8;
                // A missing archive yields NG, so the failure stylesheet is applied and the HTML
                // it produces is returned.
                string html = client.DownloadString(mHost.Url("/Format?__format_archive_url=" + Uri.EscapeDataString("file:///no/such/archive.zip")
                    + "&__failure_xsl_text=" + Uri.EscapeDataString(xsl)));
                Assert.Contains("<p>failed: NG</p>", html);
                Assert.StartsWith("text/html", client.ResponseHeaders[HttpResponseHeader.ContentType]);
            }
        }

        [Fact]
        public void FaviconAnswersAndAnUnknownPathGets404()
        {
            using (WebClient client = new WebClient())
            {
                byte[] icon = client.DownloadData(mHost.Url("/favicon.ico"));
                Assert.Equal("image/vnd.microsoft.icon", client.ResponseHeaders[HttpResponseHeader.ContentType]);
                // 0, 0, 1, 0 is the ICO file header: a reserved zero word followed by type 1.
                Assert.Equal(new byte[] { 0, 0, 1, 0 }, icon.Take(4));

                // An unknown path under /Format gets 404, which WebClient reports as a
                // WebException carrying the response.
                WebException missing = Assert.Throws<WebException>(() => client.DownloadString(mHost.Url("/Format/Nothing")));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
            }
            // After the 404, the shared server still answers /Format, even for an empty form.
            Assert.Equal("/Format", Text(mHost.Post("/Format", new NameValueCollection()), "/response/function"));
        }
    }
}
