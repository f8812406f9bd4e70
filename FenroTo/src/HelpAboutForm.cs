/*
 * A fixed about box. The static Show fills three labels from its arguments, shows the form modally
 * and disposes it. The one OK button is both Accept and Cancel, so Enter or Escape closes the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenroTo {

/// <summary>
/// Modal about box: product, version, copyright and the serial number or trial state.
/// </summary>
public class HelpAboutForm : System.Windows.Forms.Form {

	private System.Windows.Forms.Label labelProduct;
	private System.Windows.Forms.Label labelCopyright;
	private System.Windows.Forms.Label labelLicense;
	private System.Windows.Forms.Button buttonOK;

	/// <summary>
	/// Constructor.
	/// </summary>
	public HelpAboutForm() {
		InitializeComponent();
	}

	/// <summary>
	/// Shows the about box for the given product; a trial copy shows that it is a trial instead of
	/// a serial number.
	/// </summary>
	public static void Show(IWin32Window owner, string companyShortName, string companyName, string productName,
			string version, string firstCopyrightYear, string lastCopyrightYear, string serialNumber, bool isTrialVersion) {
		using( HelpAboutForm form = new HelpAboutForm() ) {
			form.Text = "About " + productName;
			form.labelProduct.Text = productName + " version " + version;
			// The strings are compared, not parsed as years. "2003" and "2005" give "2003-2005";
			// "2005" twice gives "2005".
			string years = (firstCopyrightYear == lastCopyrightYear) ? firstCopyrightYear : firstCopyrightYear + "-" + lastCopyrightYear;
			form.labelCopyright.Text = "Copyright (c) " + years + " " + companyName;
			// For a trial copy, serialNumber is ignored and companyShortName is shown instead.
			// companyShortName is used nowhere else.
			if( isTrialVersion ) {
				form.labelLicense.Text = "Trial version. Visit " + companyShortName + " to buy the full version.";
			} else {
				form.labelLicense.Text = "Serial number: " + serialNumber;
			}
			form.ShowDialog(owner);
		}
	}

	private void InitializeComponent() {
		this.labelProduct = new System.Windows.Forms.Label();
		this.labelCopyright = new System.Windows.Forms.Label();
		this.labelLicense = new System.Windows.Forms.Label();
		this.buttonOK = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// labelProduct
		// 
		this.labelProduct.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
		this.labelProduct.Location = new System.Drawing.Point(8, 8);
		this.labelProduct.Name = "labelProduct";
		this.labelProduct.Size = new System.Drawing.Size(320, 23);
		// 
		// labelCopyright
		// 
		this.labelCopyright.Location = new System.Drawing.Point(8, 40);
		this.labelCopyright.Name = "labelCopyright";
		this.labelCopyright.Size = new System.Drawing.Size(320, 23);
		// 
		// labelLicense
		// 
		this.labelLicense.Location = new System.Drawing.Point(8, 72);
		this.labelLicense.Name = "labelLicense";
		this.labelLicense.Size = new System.Drawing.Size(320, 23);
		// 
		// buttonOK
		// 
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOK.Location = new System.Drawing.Point(256, 104);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(72, 23);
		this.buttonOK.TabIndex = 0;
		this.buttonOK.Text = "OK";
		// 
		// HelpAboutForm
		// 
		this.AcceptButton = this.buttonOK;
		this.CancelButton = this.buttonOK;
		this.ClientSize = new System.Drawing.Size(336, 136);
		this.Controls.Add(this.labelProduct);
		this.Controls.Add(this.labelCopyright);
		this.Controls.Add(this.labelLicense);
		this.Controls.Add(this.buttonOK);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "HelpAboutForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.ResumeLayout(false);
	}
}
}
