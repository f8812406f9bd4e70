/*
 * A serial-number prompt. SetFenroTixManager must be called before OK is clicked, because the OK
 * handler uses the stored manager. Cancel closes through its own DialogResult, with no handler.
 */
namespace FenroTix.UI
{
using System;
using System.Drawing;
using System.Windows.Forms;


///<summary>
/// Dialog that takes a serial number; OK stores it and asks the engine to activate it.
///</summary>
public class ManualActivationForm : Form
{
	private FenroTixManager		manager;
	private Label		labelSerialNumber;
	private TextBox		textBoxSerialNumber;
	private Button		buttonOK;
	private Button		buttonCancel;


	public ManualActivationForm()
	{
		InitializeComponent();
	}


	public void		SetFenroTixManager( FenroTixManager manager )
	{
		this.manager = manager;
	}


	private void		buttonOK_Click( object sender, EventArgs e )
	{
		// Trimming drops spaces around a pasted serial. SerialNumber is set before ManualActivate
		// runs.
		manager.SerialNumber = textBoxSerialNumber.Text.Trim();
		manager.ManualActivate();
		// DialogResult is set only after ManualActivate returns, and setting it closes the modal
		// form.
		DialogResult = DialogResult.OK;
	}


	private void		InitializeComponent()
	{
		labelSerialNumber = new Label();
		textBoxSerialNumber = new TextBox();
		buttonOK = new Button();
		buttonCancel = new Button();
		SuspendLayout();

		labelSerialNumber.Location = new Point(8, 8);
		labelSerialNumber.Name = "labelSerialNumber";
		labelSerialNumber.Size = new Size(88, 23);
		labelSerialNumber.Text = "Serial number";
		labelSerialNumber.TextAlign = ContentAlignment.MiddleRight;

		textBoxSerialNumber.Location = new Point(104, 8);
		textBoxSerialNumber.Name = "textBoxSerialNumber";
		textBoxSerialNumber.Size = new Size(240, 20);
		textBoxSerialNumber.TabIndex = 0;

		buttonOK.Location = new Point(192, 40);
		buttonOK.Name = "buttonOK";
		buttonOK.Size = new Size(72, 23);
		buttonOK.TabIndex = 1;
		buttonOK.Text = "OK";
		buttonOK.Click += new EventHandler( buttonOK_Click );

		buttonCancel.DialogResult = DialogResult.Cancel;
		buttonCancel.Location = new Point(272, 40);
		buttonCancel.Name = "buttonCancel";
		buttonCancel.Size = new Size(72, 23);
		buttonCancel.TabIndex = 2;
		buttonCancel.Text = "Cancel";

		AcceptButton = buttonOK;
		CancelButton = buttonCancel;
		ClientSize = new Size(352, 72);
		Controls.Add( labelSerialNumber );
		Controls.Add( textBoxSerialNumber );
		Controls.Add( buttonOK );
		Controls.Add( buttonCancel );
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "ManualActivationForm";
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Activate Manually";
		ResumeLayout(false);
	}
}

}
