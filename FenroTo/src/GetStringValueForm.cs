/*
 * A modal one-field prompt. The static GetValue creates the form, fills its label, caption and
 * text, shows it, reads the result and disposes it. OK and Cancel carry their own DialogResult,
 * and are the Accept and Cancel buttons, so neither button needs a click handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenroTo {

/// <summary>
/// Small modal prompt asking for one string value.
/// </summary>
public class GetStringValueForm : System.Windows.Forms.Form {

	private System.Windows.Forms.Label labelValue;
	private System.Windows.Forms.TextBox textBoxValue;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Button buttonCancel;

	/// <summary>
	/// Constructor.
	/// </summary>
	public GetStringValueForm() {
		InitializeComponent();
	}

	/// <summary>
	/// Shows the prompt and returns the text typed on OK, or null on Cancel.
	/// </summary>
	public static string GetValue(IWin32Window owner, string label, string caption, string initialValue) {
		// ShowDialog hides the form rather than disposing it, so textBoxValue can still be read
		// after it returns. The using block disposes the form afterwards.
		using( GetStringValueForm form = new GetStringValueForm() ) {
			form.labelValue.Text = label;
			form.Text = caption;
			form.textBoxValue.Text = initialValue;
			if( form.ShowDialog(owner) == DialogResult.OK ) {
				// OK with an empty box returns "", not null, so callers can tell an empty entry
				// from Cancel.
				return form.textBoxValue.Text;
			}
			return null;
		}
	}

	private void InitializeComponent() {
		this.labelValue = new System.Windows.Forms.Label();
		this.textBoxValue = new System.Windows.Forms.TextBox();
		this.buttonOK = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// labelValue
		// 
		this.labelValue.Location = new System.Drawing.Point(8, 8);
		this.labelValue.Name = "labelValue";
		this.labelValue.Size = new System.Drawing.Size(80, 23);
		this.labelValue.Text = "Value";
		this.labelValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		// 
		// textBoxValue
		// 
		this.textBoxValue.Location = new System.Drawing.Point(96, 8);
		this.textBoxValue.Name = "textBoxValue";
		this.textBoxValue.Size = new System.Drawing.Size(192, 20);
		this.textBoxValue.TabIndex = 0;
		// 
		// buttonOK
		// 
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOK.Location = new System.Drawing.Point(136, 40);
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.Size = new System.Drawing.Size(72, 23);
		this.buttonOK.TabIndex = 1;
		this.buttonOK.Text = "OK";
		// 
		// buttonCancel
		// 
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Location = new System.Drawing.Point(216, 40);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(72, 23);
		this.buttonCancel.TabIndex = 2;
		this.buttonCancel.Text = "Cancel";
		// 
		// GetStringValueForm
		// 
		this.AcceptButton = this.buttonOK;
		this.CancelButton = this.buttonCancel;
		this.ClientSize = new System.Drawing.Size(296, 72);
		this.Controls.Add(this.labelValue);
		this.Controls.Add(this.textBoxValue);
		this.Controls.Add(this.buttonOK);
		this.Controls.Add(this.buttonCancel);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "GetStringValueForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.ResumeLayout(false);
	}
}
}
