namespace Welmetia.WebBrowser {
    using System;
    
    
    /// <summary>
    ///    UserControl that implements a basic HTML viewer
    /// </summary>
    /// <remarks>
    ///    Example of usage:
    ///    <example>
    ///        <code>
    ///             myWebBrowser.Navigate(@"http://www.codeproject.com" ); 
    ///             myWEbBrowser.Navigate(@"file:///d:\path\to\file.html" );
    ///             
    ///             myWebBrowser.SetHtml("&lt;html&gt;&lt;body&gt; hi there local! (execute)&lt;/body&gt;&lt;/html&gt;");
    ///        </code>
    ///    </example>
    ///    important methods: Navigate, SetHtml, ExecJavascript 
    /// </remarks>
    public partial class WebBrowserControl: System.Windows.Forms.UserControl {
        private AxSHDocVw.AxWebBrowser axWebBrowser1;
        private System.ComponentModel.Container components = null;
        
        public WebBrowserControl() {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.InitializeComponent();
            this.axWebBrowser1.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser1_DocumentComplete);
        }
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowserControl));
            this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();

            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).BeginInit();

            this.SuspendLayout();
            // 
            // axWebBrowser1
            // 
            this.axWebBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWebBrowser1.Enabled = true;
            this.axWebBrowser1.Location = new System.Drawing.Point(0, 0);
            this.axWebBrowser1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser1.OcxState")));
            this.axWebBrowser1.Size = new System.Drawing.Size(312, 248);
            this.axWebBrowser1.TabIndex = 0;
            // 
            // WebBrowserControl
            // 
            this.Controls.Add(this.axWebBrowser1);
            this.Name = "WebBrowserControl";
            this.Size = new System.Drawing.Size(312, 248);
            this.Load += new System.EventHandler(this.WebBrowserControl_Load);

            ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
