using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenroTo {

/// <summary>
/// A very simple control to manage user entry of textual
/// properties. The control is self-contained; labels and
/// data entry fields are shown and properties are updated
/// as the user types.
/// </summary>
public class TextFieldEntryControl : System.Windows.Forms.UserControl {

	/// <summary>
	/// Constructing a row adds its label and text box to the parent at once.
	/// </summary>
	private class TextInputSet { // represents one row of the display
		private string name;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.TextBox textBox;

		public TextInputSet(Control parent, string name, string labelText, int y) {
			this.name = name;

			label = new System.Windows.Forms.Label();
			label.Location = new System.Drawing.Point(8, y);
			label.Name = "label" + this.name;
			label.Size = new System.Drawing.Size(64, 23);
			label.TabIndex = 0;
			label.Text = labelText;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			
			textBox = new TextBox();
			textBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Location = new Point(80, y);
			textBox.Name = "textBox" + this.name;
			// The box stops 16 pixels short of the parent's current right edge; with a client
			// width of 304 it is 304 - 80 - 16 = 208 wide, and the right anchor keeps that gap on
			// later resizes.
			textBox.Size = new Size(parent.ClientSize.Width - this.textBox.Left - 16, 20);
			textBox.TabIndex = 1;
			textBox.Text = "";

			parent.Controls.Add(label);
			parent.Controls.Add(textBox);
		}

		public string Name {
			get {
				return this.name;
			}
		}

		public string Text {
			get {
				return textBox.Text;
			}
			set {
				this.textBox.Text = value;
			}
		}
	}

	private ArrayList inputSets = new ArrayList();
	/// <summary>
	/// Rows land at y = 8, 32, 56 and so on; after n rows this holds 8 + 24n.
	/// </summary>
	private int nextY = 8; // effective Y of next row in input set list
	private int stepY = 24; // in pixels, how to increase Y between rows

	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Constructor.
	/// </summary>
	public TextFieldEntryControl() {
		InitializeComponent();
	}

	/// <summary>
	/// Sets the height of this control to fit the rows
	/// added so far.
	/// </summary>
	public void FitToControls() {
		// After two rows nextY is 56, so the client height becomes 60.
		this.ClientSize = new Size(this.Width, this.nextY + 4);
	}
	
	/// <summary>
	/// Allows the addition of another entry property. Calling
	/// this before this control is finished initializing (before
	/// calling constructor) is very bad, because it isn't
	/// thread-safe.
	/// </summary>
	public void AddTextEntry(string propertyName, string labelName) {
		AddTextEntry(propertyName, labelName, null);
	}
	/// <summary>
	/// See AddTextEntry(String, String).
	/// </summary>
	public void AddTextEntry(string propertyName, string labelName, string initialValue) {
		TextInputSet tis = new TextInputSet(this, propertyName, labelName, this.nextY);
		// A null initial value leaves the box empty.
		if( initialValue != null ) tis.Text = initialValue;
		nextY += stepY;
		lock (inputSets) {
			inputSets.Add(tis);
		}
	}

	/// <summary>
	/// Given a property name known to the control, get the 
	/// corresponding value typed by the user (or previously
	/// defined for the control). You get back a null if you
	/// supply an invalid name to the parameter.
	/// </summary>
	/// <param name="propertyName">From previous call to AddTextEntry(), the
	/// name of the property you want to read a value for.</param>
	/// <returns>The value of the property</returns>
	public string GetTextEntry(string propertyName) {
		lock (inputSets) {
			foreach (TextInputSet tis in inputSets) {
				// The first row with an exactly matching, case-sensitive name wins, so a later row
				// reusing a name can't be reached here.
				if (tis.Name == propertyName) {
					string res = tis.Text;
					// Empty text comes back as null, the same as an unknown name.
					if (res != null && res.Length > 0) {
						return res;
					} else {
						return null;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Sets the default text in the property. Same rules as in GetTextEntry.
	/// </summary>
	/// <param name="propertyName">See above.</param>
	/// <param name="value">What to set the text box to.</param>
	public void SetTextEntry(string propertyName, string value) {
		lock (inputSets) {
			foreach (TextInputSet tis in inputSets) {
				if (tis.Name == propertyName) {
					tis.Text = value;
					return;
				}
			}
		}
		// Unlike GetTextEntry, an unknown name throws here rather than being ignored.
		throw new ArgumentException("Property not found.", "propertyName");
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing ) {
		if( disposing && components != null ) {
			components.Dispose();
		}
		base.Dispose( disposing );
	}					  

	private void InitializeComponent() {
		// 
		// TextFieldEntryControl
		// 
		this.Name = "TextFieldEntryControl";
		this.Size = new System.Drawing.Size(304, 144);
	}
}
}
