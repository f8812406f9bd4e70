// Stand-in for the document interfaces of Internet Explorer's mshtml, as the WebBrowser stand-in
// (AxWebBrowser.cs) hands them out. The markup is parsed by AngleSharp; the page's scripts, and
// those given to execScript, run in one Jint engine per page, which sees document.<form>.<field>
// (value, and submit() on a form) and window.setTimeout.
using System;
using System.Collections.Generic;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using AxSHDocVw;
using Jint;
using Jint.Native;
using Jint.Native.Function;

namespace mshtml
{
    public interface IHTMLElement
    {
        string innerHTML { get; }
        string outerHTML { get; }
    }

    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
    }

    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
        IHTMLWindow2 parentWindow { get; }
        void clear();
        void write(params object[] psarray);
        void close();
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    public class HTMLElement : IHTMLElement
    {
        internal readonly IElement element;

        internal HTMLElement(IElement element)
        {
            this.element = element;
        }

        public string innerHTML
        {
            get { return element.InnerHtml; }
        }

        public string outerHTML
        {
            get { return element.OuterHtml; }
        }
    }

    public class HTMLBody : HTMLElement
    {
        internal HTMLBody(IElement element) : base(element)
        {
        }

        public int scrollTop { get; set; }
    }

    public class HTMLDocument : IHTMLDocument2, IHTMLDocument3, IHTMLWindow2
    {
        private readonly AxWebBrowser browser;
        private readonly string url;
        private IHtmlDocument dom;
        private HTMLBody bodyElement;
        private Engine engine;
        private StringBuilder written;

        internal HTMLDocument(AxWebBrowser browser, string url, string html)
        {
            this.browser = browser;
            this.url = url;
            Parse(html);
        }

        public IHTMLElement body
        {
            get { return bodyElement; }
        }

        public IHTMLElement documentElement
        {
            get { return new HTMLElement(dom.DocumentElement); }
        }

        public IHTMLWindow2 parentWindow
        {
            get { return this; }
        }

        public void clear()
        {
            written = new StringBuilder();
        }

        public void write(params object[] psarray)
        {
            if (written == null)
                written = new StringBuilder();
            foreach (object part in psarray)
                written.Append(part);
        }

        /// <summary>
        /// Ends the writing: what was written becomes the document.
        /// </summary>
        public void close()
        {
            if (written == null)
                return;
            Parse(written.ToString());
            written = null;
            browser.ShowMarkup();
        }

        public object execScript(string code, string language)
        {
            // The language argument is ignored and the code always runs as JavaScript in this
            // page's Jint engine. Internet Explorer instead chooses the script engine from that
            // argument.
            engine.Execute(code);
            browser.ShowMarkup();
            return null;
        }

        private void Parse(string html)
        {
            dom = new HtmlParser().ParseDocument(html);
            int scrollTop = bodyElement == null ? 0 : bodyElement.scrollTop;
            bodyElement = dom.Body == null ? null : new HTMLBody(dom.Body);
            if (bodyElement != null)
                bodyElement.scrollTop = scrollTop;

            engine = new Engine();
            engine.Execute("var window = this;");
            engine.SetValue("setTimeout", new Func<JsValue, double, int>(SetTimeout));
            JsObject documentObject = new JsObject(engine);
            foreach (IHtmlFormElement form in dom.Forms)
            {
                if (!string.IsNullOrEmpty(form.Name))
                    documentObject.Set(form.Name, FormObject(form));
            }
            // Scripts get a document object that holds only the named forms. It has none of the
            // getElementById, write or other methods of Internet Explorer's document.
            engine.SetValue("document", documentObject);

            foreach (IHtmlScriptElement script in dom.Scripts)
                RunSafely(delegate { engine.Execute(script.Text); });
        }

        private JsObject FormObject(IHtmlFormElement form)
        {
            JsObject formObject = new JsObject(engine);
            foreach (IElement control in form.Elements)
            {
                string name = control.GetAttribute("name");
                if (!string.IsNullOrEmpty(name))
                    formObject.Set(name, JsValue.FromObject(engine, new FormField(control)));
            }
            formObject.Set("submit", JsValue.FromObject(engine, new Action(delegate { Submit(form); })));
            return formObject;
        }

        /// <summary>
        /// Like a browser, the form is sent to its action with its fields as the query, and the
        /// new page loads after the script has returned.
        /// </summary>
        private void Submit(IHtmlFormElement form)
        {
            List<string> pairs = new List<string>();
            foreach (IElement control in form.Elements)
            {
                string name = control.GetAttribute("name");
                IHtmlInputElement input = control as IHtmlInputElement;
                if (string.IsNullOrEmpty(name) || control.HasAttribute("disabled"))
                    continue;
                if (input != null && (input.Type == "submit" || input.Type == "button" || input.Type == "reset" || input.Type == "image"))
                    continue;
                if (input != null && (input.Type == "checkbox" || input.Type == "radio") && !input.IsChecked)
                    continue;
                pairs.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(new FormField(control).value ?? ""));
            }
            string action = form.GetAttribute("action");
            Uri target = string.IsNullOrEmpty(action) ? new Uri(url) : new Uri(new Uri(url), action);
            // The form's method attribute is never read, so the fields always go out as a GET
            // query string. A real browser sends them in the request body when the method is post.
            string targetUrl = target.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", pairs.ToArray());
            browser.Post(delegate
            {
                object none = null;
                browser.Navigate(targetUrl, ref none, ref none, ref none, ref none);
            });
        }

        private int SetTimeout(JsValue handler, double milliseconds)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = Math.Max(1, (int)milliseconds);
            Engine scheduledIn = engine;
            timer.Tick += delegate
            {
                timer.Dispose();
                // A timer of a page that has been replaced does not run.
                if (scheduledIn != engine || browser.Document != this)
                    return;
                RunSafely(delegate
                {
                    if (handler is Function)
                        engine.Invoke(handler);
                    else
                        engine.Execute(handler.ToString());
                });
                browser.ShowMarkup();
            };
            timer.Start();
            // This always returns 1 rather than a distinct timer ID, and no clearTimeout is
            // defined. A script therefore cannot cancel a timeout as it can in Internet Explorer.
            return 1;
        }

        private static void RunSafely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("browser stand-in: script error: " + e.Message);
            }
        }
    }

    /// <summary>
    /// A form field as a script sees it; setting value also sets the markup's value attribute.
    /// </summary>
    public class FormField
    {
        private readonly IElement control;

        internal FormField(IElement control)
        {
            this.control = control;
        }

        public string value
        {
            get
            {
                IHtmlInputElement input = control as IHtmlInputElement;
                if (input != null)
                    return input.Value;
                IHtmlSelectElement select = control as IHtmlSelectElement;
                if (select != null)
                    return select.Value;
                IHtmlTextAreaElement textArea = control as IHtmlTextAreaElement;
                return textArea != null ? textArea.Value : control.GetAttribute("value");
            }
            set
            {
                IHtmlTextAreaElement textArea = control as IHtmlTextAreaElement;
                IHtmlSelectElement select = control as IHtmlSelectElement;
                if (textArea != null)
                    textArea.TextContent = value;
                else if (select != null)
                    select.Value = value;
                else
                    control.SetAttribute("value", value);
            }
        }
    }
}
