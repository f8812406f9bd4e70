/*
 * Wraps the hosted ActiveX browser so callers can navigate, write HTML, read markup back and run
 * scripts against the loaded document. The Load handler navigates to a blank page and pumps
 * Windows messages until a body exists, so SetHtml and ScrollTop have a document to act on as soon
 * as the control has loaded. The browser's own document-complete event is passed on as this
 * control's DocumentComplete, with this control as sender.
 */
using System;
using System.Windows.Forms;
using mshtml;
using System.IO;

namespace Welmetia.WebBrowser {
    public partial class WebBrowserControl : UserControl {

        #region DocumentComplete Event
        public event EventHandler DocumentComplete;
        #endregion

        #region event Dispatchers

        /// <summary>
        /// Copying the event to a local first means a handler removed between the null check and
        /// the call cannot null it out. Subscribers receive null rather than EventArgs.
        /// </summary>
        private void axWebBrowser1_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e) {
            EventHandler handler = DocumentComplete;
            if (handler != null)
                handler(this, null);
        }
        #endregion

        #region Implementation
        private void WebBrowserControl_Load(object sender, EventArgs e) {
            Navigate("about:blank");

            // Runs the message loop so the browser can process the navigation; Load does not
            // return until the blank page's body exists.
            while (Body == null) {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        HTMLDocument Document {
            get {
                return (HTMLDocument)(this.axWebBrowser1.Document);
            }
        }
        HTMLBody Body {
            get {
                // Null until the browser has created the document and its body.
                return Document == null ? null : (HTMLBody)Document.body;
            }
        }

        public void Navigate(string url) {
            // Null for every optional argument gives a plain navigation with no target frame, post
            // data or extra headers.
            object flags = null;
            object targetFrameName = null;
            object postData = null;
            object headers = null;
            this.axWebBrowser1.Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
        }

        public void Navigate(string url, bool bWait) {
            object flags = null;
            object targetFrameName = null;
            object postData = null;
            object headers = null;
            // Dropping the old document first matters: without it, the later Document == null wait
            // could be satisfied at once by the previous page.
            if (bWait) {
                //clear the control
                axWebBrowser1.Navigate((string)null, ref flags, ref targetFrameName, ref postData, ref headers);
                //wait until the control is clear
                while (Document != null) {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            this.axWebBrowser1.Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
            if (bWait) {
                //wait until a new Document is created
                while (Document == null) {
                    System.Windows.Forms.Application.DoEvents();
                }
                //wait until the new Document has its body created
                while (Document.body == null) {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Replaces the whole document. The string is passed to write as a single argument, and
        /// close ends the write so the browser finishes parsing. Throws ArgumentNullException if no
        /// document exists yet.
        /// </summary>
        public void SetHtml(string htmlText) {
            //Get the current document
            IHTMLDocument2 doc = this.axWebBrowser1.Document as IHTMLDocument2;
            //Check (just in case)
            if (doc == null)
                throw new ArgumentNullException("this.axWebBrowser1.Document");
            //Write the HTML
            doc.clear();
            doc.write(new object[] { htmlText });
            doc.close();
        }

        /// <summary>
        /// Markup inside the root element, without the html tag itself. OuterHtml includes that
        /// tag. Both return null when no document is loaded.
        /// </summary>
        public string InnerHtml {
            get {
                IHTMLDocument3 doc = this.axWebBrowser1.Document as IHTMLDocument3;
                if (doc == null)
                    return null;
                else
                    return doc.documentElement.innerHTML;
            }
        }
        public string OuterHtml {
            get {
                IHTMLDocument3 doc = this.axWebBrowser1.Document as IHTMLDocument3;
                if (doc == null)
                    return null;
                else
                    return doc.documentElement.outerHTML;
            }
        }


        /// <summary>
        /// Does nothing if there is no document or window yet.
        /// </summary>
        public void ExecJavascript(string script) {
            IHTMLDocument2 doc = this.axWebBrowser1.Document as IHTMLDocument2;
            if (doc != null) {
                IHTMLWindow2 win = doc.parentWindow;
                if (win != null) {
                    win.execScript(script, "javascript");
                }
            }
        }


        /// <summary>
        /// Reads the whole file before running it, so a file error is raised before any script
        /// runs.
        /// </summary>
        public void ExecJavascriptFile(string scriptFile) {
            string script;
            using (StreamReader reader = new StreamReader(scriptFile)) {
                script = reader.ReadToEnd();
            }
            ExecJavascript(script);
        }

		/// <summary>
		/// Write-only. The value is dropped while no body exists.
		/// </summary>
		public int ScrollTop {
		    set {
                HTMLBody body = Body;
                if (body != null) {
                    body.scrollTop = value;
                }
            }
		}
        #endregion
	}
}
