/*
 * A fixed-size modal dialog. SetInfo fills a TextFieldEntryControl with three labelled, copyable
 * entries. The single Close button is both the Accept and the Cancel button, so Enter and Escape
 * each close the dialog with DialogResult.OK.
 */
namespace FenroTix.UI
{
using System;
using System.Drawing;
using System.Windows.Forms;
using FenroTo;


///<summary>
/// Dialog showing what a user sends to request a license: the application's name and unique ID
/// and this machine's fingerprint, in fields that can be copied.
///</summary>
public class LicenseRequestForm : Form
{
	private Label		labelInstructions;
	private TextFieldEntryControl		textFieldEntryControl;
	private Button		buttonClose;


	public LicenseRequestForm()
	{
		InitializeComponent();
	}


	/// <summary>
	/// Only the name and the ID come from the caller. The machine fingerprint is read from
	/// CustomLicense at the moment of the call.
	/// </summary>
	public void		SetInfo( string applicationName, string applicationUniqueID )
	{
		textFieldEntryControl.AddTextEntry( "ApplicationName", "Application", applicationName );
		textFieldEntryControl.AddTextEntry( "ApplicationUniqueID", "ID", applicationUniqueID );
		textFieldEntryControl.AddTextEntry( "MachineFingerprint", "Machine", CustomLicense.GetMachineFingerprint() );
		// Called after the third entry, so it runs with all three entries in place.
		textFieldEntryControl.FitToControls();
	}


	private void		InitializeComponent()
	{
		labelInstructions = new Label();
		textFieldEntryControl = new TextFieldEntryControl();
		buttonClose = new Button();
		SuspendLayout();

		labelInstructions.Location = new Point(8, 8);
		labelInstructions.Name = "labelInstructions";
		labelInstructions.Size = new Size(400, 32);
		labelInstructions.Text = "To request a license, send the information below to the publisher.";

		textFieldEntryControl.Location = new Point(0, 40);
		textFieldEntryControl.Name = "textFieldEntryControl";
		textFieldEntryControl.Size = new Size(416, 80);

		buttonClose.DialogResult = DialogResult.OK;
		buttonClose.Location = new Point(336, 128);
		buttonClose.Name = "buttonClose";
		buttonClose.Size = new Size(72, 23);
		buttonClose.Text = "Close";

		AcceptButton = buttonClose;
		CancelButton = buttonClose;
		ClientSize = new Size(416, 160);
		Controls.Add( labelInstructions );
		Controls.Add( textFieldEntryControl );
		Controls.Add( buttonClose );
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "LicenseRequestForm";
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Request License";
		ResumeLayout(false);
	}
}

}
