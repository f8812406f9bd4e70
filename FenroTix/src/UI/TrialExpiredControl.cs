/*
 * A control filled by one bold, centered label. The label stays empty until SetApplicationName is
 * called.
 */
namespace SolneLio.UI
{
using System;
using System.Drawing;
using System.Windows.Forms;


///<summary>
/// Covers the application's window once its trial has expired.
///</summary>
public class TrialExpiredControl : UserControl
{
	private Label		labelExpired;


	public TrialExpiredControl()
	{
		labelExpired = new Label();
		labelExpired.Dock = DockStyle.Fill;
		labelExpired.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
		labelExpired.Name = "labelExpired";
		labelExpired.TextAlign = ContentAlignment.MiddleCenter;
		Controls.Add( labelExpired );
		Name = "TrialExpiredControl";
	}


	public void		SetApplicationName( string applicationName )
	{
		// The name is inserted as given. A null name gives "The trial period of  has expired.",
		// because string concatenation treats null as empty.
		labelExpired.Text = "The trial period of " + applicationName + " has expired.\r\nPlease buy the full version to go on using it.";
	}
}

}
