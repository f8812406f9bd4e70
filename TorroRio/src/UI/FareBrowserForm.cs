/*
 * Drives a web fare site inside an embedded browser: each search fills and submits the site's
 * search form through injected JavaScript, and the result pages are scraped into a flight grid.
 * BrowseExpediaFare records the search, titles the window, builds the script into searchJavascript
 * and navigates to the site. The DocumentComplete handler hands that script to a pool thread,
 * which waits and then posts it back to the window thread to run. When a queue of searches is in
 * use, later completed pages are parsed until one yields flights; those rows go into one shared
 * grid window before the next queued search starts, and the form closes after the last.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Welmetia.WebBrowser;
using System.Collections;

using TorroRio.Data;

namespace TorroRio.UI
    {
    public class FareBrowserForm : System.Windows.Forms.Form
        {
        private WebBrowserControl webBrowserControl1;

        private System.ComponentModel.Container components = null;

        public FareBrowserForm()
            {
            InitializeComponent();

            // The browser control is created here rather than in InitializeComponent, and the
            // DocumentComplete subscription below is what drives the whole search sequence.
            webBrowserControl1 = new WebBrowserControl();

            webBrowserControl1.Dock          = System.Windows.Forms.DockStyle.Fill;
            webBrowserControl1.Location      = new System.Drawing.Point(8, 8);
            webBrowserControl1.Name          = "webBrowserControl1";

            this.Controls.Add(webBrowserControl1);

            webBrowserControl1.DocumentComplete += new EventHandler(webBrowserControl1_DocumentComplete);
            } // FareBrowserForm

        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                if (components != null)
                    {
                    components.Dispose();
                    }
                }

            // The browser control was added to Controls, so the base form disposes it along with
            // the window.
            base.Dispose(disposing);
            } // Dispose

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FareBrowserForm));
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(576, 497);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FareBrowserForm";
            this.Text = "FareBrowserForm";

        }
        #endregion

        private string FormatDateForTitle(DateTime date, ApproximateTime time)
            {
            // Gives text such as "(M/d/yyyy Morning)"; the day is not zero-padded here, unlike the
            // date written into the script.
            return "(" + date.ToString("M/d/yyyy") + " " + time.ToString() + ")";
            } // FormatDateForTitle

        public void BrowseMultipleExpediaFares(FareSearchParameters[] searches)
            {
            // A null array makes the Queue constructor throw, and an empty one makes the Dequeue
            // below throw, so at least one search is required.
            this.searchQueue = new Queue(searches);

            FareSearchParameters search = (FareSearchParameters)this.searchQueue.Dequeue();

            // The remaining searches are started one at a time from the DocumentComplete handler,
            // each only after the previous search has produced flights.
            this.BrowseExpediaFare(search);
            } // BrowseMultipleExpediaFares

        /// <summary>
        /// The search in progress; the handler reads its DepartureDay when parsing results.
        /// </summary>
        FareSearchParameters currentSearch;
        
        Queue                   searchQueue           = null;
        WebFlightGridForm       flightSearchGrid      = null;
        /// <summary>
        /// Holds the script for the next page load only; the handler clears it once the script is
        /// dispatched.
        /// </summary>
        String                  searchJavascript      = null;
        
        String departureAirport, arrivalAirport;

        /// <summary>
        /// Set once a queued search's script is dispatched, and stays set until a completed page
        /// yields at least one flight.
        /// </summary>
        Boolean bLookForPriceQuotes = false;
        
        private static String EscapeJavascriptString(String value)
            {
            if (value == null)
                return null;

            // Backslashes are doubled first so the escapes added afterwards are not doubled again;
            // for example a"b becomes a\"b.
            return value.Replace("\\", "\\\\")
                        .Replace("\"", "\\\"")
                        .Replace("'", "\\'")
                        .Replace("\r", "\\r")
                        .Replace("\n", "\\n");
            } // EscapeJavascriptString

        public void BrowseExpediaFare(FareSearchParameters search)
            {
            this.currentSearch = search;

            String         departureAirport = search.DepartureAirport;
            DateTime       departureDay     = search.DepartureDay;
            ApproximateTime departureTime   = search.DepartureTime;

            String          arrivalAirport  = search.ArrivalAirport;
            DateTime        returnDay       = search.ReturnDay;
            ApproximateTime returnTime      = search.ReturnTime;

            this.departureAirport = departureAirport;
            this.arrivalAirport = arrivalAirport;

            this.Text = "ZZ Fare - " + departureAirport + " " + FormatDateForTitle(departureDay, departureTime)
                                     + " to " + arrivalAirport + " " + FormatDateForTitle(returnDay, returnTime);

            String torroRioScriptDefines = "function torroRio_checkObject(str, obj) \r\n"
                                       + "{ \r\n"
                                       + "    // if (!obj) \r\n"
                                       + "    //    alert(\"No \" + str);  \r\n"
                                       + "} \r\n";

            // Overwrites the page's form fields named fcy, fdt, ftt, tcy, tdt and ttt with this
            // search's values and then calls the page's SF function; null airports concatenate as
            // empty text.
            String commandHeader = "function SetAirFareSearchValues() \r\n"
                                 + "{ \r\n"
                                 + "   document.Wiz.fcy.value = \"" + EscapeJavascriptString(departureAirport)      + "\";\r\n"
                                 + "   document.Wiz.fdt.value = \"" + departureDay.ToString("M/dd/yyyy")            + "\";\r\n"
                                 + "   document.Wiz.ftt.value = \"" + GetExpediaTimeCodeForApproximateTime(departureTime) + "\";\r\n"
                                 + "   document.Wiz.tcy.value = \"" + EscapeJavascriptString(arrivalAirport)        + "\";\r\n"
                                 + "   document.Wiz.tdt.value = \"" + returnDay.ToString("M/dd/yyyy")               + "\";\r\n"
                                 + "   document.Wiz.ttt.value = \"" + GetExpediaTimeCodeForApproximateTime(returnTime)   + "\";\r\n"
                                 + "   SF(); \r\n"
                                 + "} \r\n";

            // Polls every 1000 ms until the form and all its fields exist and the date and time
            // fields already hold values, so the values are not set before the page has built and
            // filled its own form.
            String commandFooter = "function tryToSearchForAirFare() { \r\n"
                                 + "   if (!document.Wiz || "
                                 +        "!document.Wiz.fcy || !document.Wiz.fdt || !document.Wiz.fdt.value || !document.Wiz.ftt.value || "
                                 +        "!document.Wiz.tcy || !document.Wiz.tdt || !document.Wiz.tdt.value || !document.Wiz.ttt.value) " 
                                 +   "{ \r\n"
                                 +      "window.setTimeout('tryToSearchForAirFare()', 1000); \r\n"
                                 +      "return; \r\n"
                                 +   "} \r\n"
                                 + "   SetAirFareSearchValues(); \r\n"
                                 + "} \r\n";

            // The trailing call starts the polling as soon as the script is executed.
            this.searchJavascript = torroRioScriptDefines + commandHeader + commandFooter
                                  + "tryToSearchForAirFare(); \r\n";

            // Nothing runs yet; the script is injected when the browser reports the page complete.
            this.webBrowserControl1.Navigate("http://www.expedia.com", true);

            return;
            } // BrowseExpediaFare

        public String GetExpediaTimeCodeForApproximateTime(ApproximateTime time)
            {
            switch (time)
                {
                case ApproximateTime.Morning   :  return "361";
                case ApproximateTime.Noon      :  return "721";
                case ApproximateTime.Evening   :  return "1081";
                // Anytime and any unlisted value share the same code.
                case ApproximateTime.Anytime   :
                default                        :  return "362";
                }
            } // GetExpediaTimeCodeForApproximateTime

        /// <summary>
        /// Waits 500 ms on a pool thread and then posts RunScript, so the script runs a little after
        /// the page reports complete while the window goes on with its messages.
        /// </summary>
        public void RunScriptAfterDelay(Object state)
            {
            Thread.Sleep(500);

            try
                {
                // The state is wrapped in an array because BeginInvoke passes the array elements
                // as the delegate's arguments, so RunScript receives the script string itself.
                this.BeginInvoke(new WaitCallback(RunScript), new Object [] { state } );
                }
            catch (InvalidOperationException)
                {
                // The window was closed during the wait, so there is no page left to run the script on.
                }
            } // RunScriptAfterDelay

        public void RunScript(Object state)
            {
            // The state is always the searchJavascript string queued by the DocumentComplete
            // handler.
            String javascript = (String)state;

            this.webBrowserControl1.ExecJavascript(javascript);
            } // RunScript

        private void webBrowserControl1_DocumentComplete(object sender, EventArgs e)
            {
            // The first page completed after navigation gets the search script; pages completed
            // after that fall through to the price branch.
            if (this.searchJavascript != null)
                {
                ThreadPool.QueueUserWorkItem(new WaitCallback(RunScriptAfterDelay), this.searchJavascript);

                // Cleared at once so a repeated DocumentComplete does not inject the same script
                // again.
                this.searchJavascript = null;

                // For a direct BrowseExpediaFare call, with no queue set earlier, no results are
                // parsed.
                if (searchQueue != null)
                    {
                    this.bLookForPriceQuotes = true;
                    } 
                } 
            else if (this.bLookForPriceQuotes)
                {
                Thread.Sleep(500);

                // Reads the rendered markup of whatever page has just completed, which may not yet
                // be a results page.
                String html = webBrowserControl1.OuterHtml;

                WebFlightData [] flightData = ExpediaDataCollector.GetFlightData(html, departureAirport, arrivalAirport, currentSearch.DepartureDay);

                // With no flights found the flag stays set, so the next completed page is tried.
                if (flightData.Length > 0)
                    {
                    this.bLookForPriceQuotes = false;

                    // One grid window is created and reused across every queued search, so rows
                    // from all searches accumulate in it.
                    if (this.flightSearchGrid == null)
                        {
                        this.flightSearchGrid = new WebFlightGridForm();

                        this.flightSearchGrid.Show();
                        } 

                    foreach (WebFlightData flight in flightData)
                        {
                        this.flightSearchGrid.FlightGrid.AddFlightData(flight);
                        }

                    if (searchQueue != null)
                        {
                        // The next search is dequeued only after this one produced flights, which
                        // keeps the searches strictly one after another.
                        if (searchQueue.Count > 0)
                            {
                            FareSearchParameters nextSearch = (FareSearchParameters)this.searchQueue.Dequeue();
            
                            this.BrowseExpediaFare(nextSearch);
                            } 
                        else
                            {
                            // Closing happens only after the final queued search has added its
                            // flights.
                            this.Close();
                            }
                        }
                    }
                } 
            } // webBrowserControl1_DocumentComplete
        } // FareBrowserForm
    } // TorroRio.UI
