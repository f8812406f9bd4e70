/*
 * A fixed 536 by 80 strip whose label, image button and link are all built in code. The host gets
 * the button and the link only through two read-only properties, so it can attach its own click
 * handlers.
 */
namespace FenroTix.UI
{
using System;
using System.Drawing;
using System.Windows.Forms;


///<summary>
/// Strip shown at the bottom of a trial copy: a 'Buy Now' button and a link for those who
/// already bought. The host wires both.
///</summary>
public class BuyNowControl : UserControl
{
	private Label		labelTrial;
	private Button		buttonBuyNow;
	private LinkLabel		linkLabelAlreadyBought;


	public BuyNowControl()
	{
		InitializeComponent();
		// This must run after InitializeComponent, which creates the button. The button keeps its
		// "Buy Now" text over the image because TextImageRelation is Overlay.
		buttonBuyNow.Image = FenroTixManager.GetBuyNowImage();
	}


	public Button		ButtonBuyNow
	{
		get
		{
			return buttonBuyNow;
		}
	}

	public LinkLabel		LinkLabelAlreadyBought
	{
		get
		{
			return linkLabelAlreadyBought;
		}
	}


	private void		InitializeComponent()
	{
		labelTrial = new Label();
		buttonBuyNow = new Button();
		linkLabelAlreadyBought = new LinkLabel();
		SuspendLayout();

		labelTrial.Location = new Point(8, 8);
		labelTrial.Name = "labelTrial";
		labelTrial.Size = new Size(260, 40);
		labelTrial.Text = "This is a trial version. Buy now to get the full version.";

		buttonBuyNow.Location = new Point(280, 8);
		buttonBuyNow.Name = "buttonBuyNow";
		buttonBuyNow.Size = new Size(128, 48);
		buttonBuyNow.Text = "Buy Now";
		buttonBuyNow.TextImageRelation = TextImageRelation.Overlay;

		linkLabelAlreadyBought.Location = new Point(8, 52);
		linkLabelAlreadyBought.Name = "linkLabelAlreadyBought";
		linkLabelAlreadyBought.Size = new Size(260, 20);
		linkLabelAlreadyBought.Text = "I already bought it: enter my serial number";

		Controls.Add( labelTrial );
		Controls.Add( buttonBuyNow );
		Controls.Add( linkLabelAlreadyBought );
		Name = "BuyNowControl";
		Size = new Size(536, 80);
		ResumeLayout(false);
	}
}

}
