// Stand-in for Internet Explorer's WebBrowser ActiveX control (AxSHDocVw.AxWebBrowser), which needs
// COM and Windows. It keeps only what WebBrowserControl uses: Navigate, Document and the
// DocumentComplete event. Pages are fetched over HTTP or read from files, parsed by AngleSharp and
// their scripts run by Jint (see mshtml.cs); the control shows the page's markup read-only.
// BROWSER_STANDIN_SITES ("host=http://127.0.0.1:port", comma-separated) points a site's address at
// a server on this machine.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using mshtml;

namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object pDisp;
        public object uRL;

        public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
        }
    }

    public class AxWebBrowser : Control, ISupportInitialize
    {
        private const string BlankPage = "<html><head></head><body></body></html>";

        private readonly TextBox view = new TextBox();
        private HTMLDocument document;

        public AxWebBrowser()
        {
            view.Multiline = true;
            view.ReadOnly = true;
            view.ScrollBars = ScrollBars.Both;
            view.WordWrap = false;
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
        }

        public AxHost.State OcxState { get; set; }

        public object Document
        {
            get { return document; }
        }

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Loads the page before returning; DocumentComplete follows from the message loop. A null
        /// address leaves no document.
        /// </summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            if (URL == null)
            {
                document = null;
                view.Text = "";
                return;
            }
            Load(URL, Fetch(URL));
        }

        internal void Load(string url, string html)
        {
            HTMLDocument loaded = new HTMLDocument(this, url, html);
            document = loaded;
            ShowMarkup();
            Post(delegate
            {
                DWebBrowserEvents2_DocumentCompleteEventHandler handler = DocumentComplete;
                if (handler != null && document == loaded)
                    handler(this, new DWebBrowserEvents2_DocumentCompleteEvent(loaded, url));
            });
        }

        internal void ShowMarkup()
        {
            view.Text = document == null ? "" : document.documentElement.outerHTML;
        }

        /// <summary>
        /// Runs the action later on this control's thread, from its message loop.
        /// </summary>
        internal void Post(MethodInvoker action)
        {
            BeginInvoke(action);
        }

        private static string Fetch(string url)
        {
            if (url == "about:blank")
                return BlankPage;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                uri = new Uri(Path.GetFullPath(url));
            if (uri.IsFile)
                return File.ReadAllText(uri.LocalPath);

            using (WebClient client = new WebClient())
            {
                client.Proxy = null;
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(MapSite(uri));
            }
        }

        private static Uri MapSite(Uri uri)
        {
            string sites = Environment.GetEnvironmentVariable("BROWSER_STANDIN_SITES");
            if (sites == null)
                return uri;
            foreach (string site in sites.Split(','))
            {
                int equals = site.IndexOf('=');
                if (equals > 0 && string.Equals(site.Substring(0, equals).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return new Uri(new Uri(site.Substring(equals + 1).Trim()), uri.PathAndQuery);
            }
            return uri;
        }
    }
}
