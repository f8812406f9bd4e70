// Stand-in for the fare site (http://www.expedia.com) that FareBrowserForm searches, which can't be
// reached here. It serves, on 127.0.0.1 only, a search page with the form the search script fills
// in (Wiz: fcy, fdt, ftt, tcy, tdt, ttt, and SF() to submit it) and a results page in the markup
// ExpediaDataCollector reads. Flights are computed from the query: other airports, dates or times
// give other flights, prices and durations.
// Run: mono FareSite.exe PORT; then point the browser stand-in at it with
// BROWSER_STANDIN_SITES=www.expedia.com=http://127.0.0.1:PORT
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace FareSite
{
    public class FareSiteServer
    {
        private readonly HttpListener listener = new HttpListener();

        public FareSiteServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Main(string[] args)
        {
            FareSiteServer server = new FareSiteServer(args.Length > 0 ? int.Parse(args[0]) : 8480);
            server.Start();
            Console.WriteLine("fare site stand-in listening on 127.0.0.1");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string page = context.Request.Url.AbsolutePath == "/results"
                    ? ResultsPage(context.Request.QueryString)
                    : SearchPage();
                byte[] body = Encoding.UTF8.GetBytes(page);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public static string SearchPage()
        {
            string today = DateTime.Today.ToString("M/dd/yyyy");
            return "<html><head><title>Flights</title>\n"
                 + "<script>function SF() { document.Wiz.submit(); }</script></head>\n"
                 + "<body><h1>Search flights</h1>\n"
                 + "<form name=\"Wiz\" action=\"/results\" method=\"get\">\n"
                 + "From <input name=\"fcy\" value=\"\"> on <input name=\"fdt\" value=\"" + today + "\"> " + TimeSelect("ftt") + "<br>\n"
                 + "To <input name=\"tcy\" value=\"\"> back on <input name=\"tdt\" value=\"" + today + "\"> " + TimeSelect("ttt") + "<br>\n"
                 + "<input type=\"button\" value=\"Search\" onclick=\"SF()\">\n"
                 + "</form></body></html>\n";
        }

        private static string TimeSelect(string name)
        {
            return "<select name=\"" + name + "\"><option value=\"362\" selected>Anytime</option><option value=\"361\">Morning</option>"
                 + "<option value=\"721\">Noon</option><option value=\"1081\">Evening</option></select>";
        }

        /// <summary>
        /// Each flight's price link comes before its row; in the row the departure and arrival
        /// times follow b start tags and the duration a span start tag.
        /// </summary>
        public static string ResultsPage(NameValueCollection query)
        {
            string from = query["fcy"] ?? "", to = query["tcy"] ?? "";
            string departDate = query["fdt"] ?? "", returnDate = query["tdt"] ?? "";
            int earliest, latest;
            DepartureWindow(query["ftt"], out earliest, out latest);

            StringBuilder sb = new StringBuilder();
            sb.Append("<html><head><title>Flights from " + HttpUtility.HtmlEncode(from) + " to " + HttpUtility.HtmlEncode(to) + "</title></head><body>\n");
            sb.Append("<h1>" + HttpUtility.HtmlEncode(from + " to " + to + ", " + departDate + " - " + returnDate) + "</h1>\n<table>\n");
            Random random = new Random(Seed(from + "|" + to + "|" + departDate + "|" + returnDate + "|" + query["ftt"] + "|" + query["ttt"]));
            int baseDuration = 60 + Seed(from + "|" + to) % 600;
            int count = 3 + random.Next(3);
            for (int i = 1; i <= count; ++i)
            {
                int departs = earliest + random.Next(latest - earliest);
                int duration = baseDuration + random.Next(180);
                int arrives = (departs + duration) % (24 * 60);
                int price = 90 + random.Next(900);
                sb.Append("<tr><td><a class=\"CursorHand\" href=\"#\">$" + price + "</a></td></tr>\n");
                sb.Append("<tr id=\"Flight" + i + "\"><td>Departs <b>" + Clock(departs) + "</b></td><td>Arrives <b>" + Clock(arrives) + "</b></td>"
                        + "<td><span>Duration: " + (duration / 60).ToString("00") + " hr " + (duration % 60).ToString("00") + " mn</span></td></tr>\n");
            }
            sb.Append("</table></body></html>\n");
            return sb.ToString();
        }

        /// <summary>
        /// The site's time codes: 361 morning, 721 noon, 1081 evening, 362 (or anything else) anytime;
        /// minutes after midnight.
        /// </summary>
        private static void DepartureWindow(string timeCode, out int earliest, out int latest)
        {
            switch (timeCode)
            {
                case "361": earliest = 6 * 60; latest = 11 * 60; break;
                case "721": earliest = 11 * 60; latest = 15 * 60; break;
                case "1081": earliest = 17 * 60; latest = 23 * 60; break;
                default: earliest = 6 * 60; latest = 23 * 60; break;
            }
        }

        private static string Clock(int minutes)
        {
            return new DateTime(2000, 1, 1).AddMinutes(minutes).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int Seed(string text)
        {
            int seed = 17;
            foreach (char c in text)
                seed = unchecked(seed * 31 + char.ToUpperInvariant(c));
            return seed & 0x7fffffff;
        }
    }
}
