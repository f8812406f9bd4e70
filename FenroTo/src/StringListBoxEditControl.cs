using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenroTo {

/// <summary>
/// Simple control to enter a list of String values.
/// </summary>
public class StringListBoxEditControl : System.Windows.Forms.UserControl {

	private System.Windows.Forms.Button buttonRemove;
	private System.Windows.Forms.Button buttonAdd;
	private System.Windows.Forms.ListBox listBoxValues;
	private string valueLabel = "Value";
	private bool bOnlyUniqueValues = false;
	private System.ComponentModel.Container components = null;
	
	/// <summary>
	/// Constructor.
	/// </summary>
	public StringListBoxEditControl() {
		InitializeComponent();
		// The list starts empty, so this leaves Remove disabled until a row is selected.
		UpdateActiveControls();
	}
	
	/// <summary>
	/// Updates the states of buttons (enable / disable) to
	/// reflect the current state of operation.
	/// </summary>
	private void UpdateActiveControls() {
		if( listBoxValues.SelectedItem == null ) {
			this.buttonRemove.Enabled = false;
		} else {
			this.buttonRemove.Enabled = true;
		}
	}

	/// <summary>
	/// Occurs when the value of the Strings is changed
	/// via the control.
	/// </summary>
	public event System.EventHandler DataChanged;
	private void FireDataChanged() {
		// Copying the handler first stops a subscriber that detaches after the null check from
		// causing a call on null.
		System.EventHandler handler = DataChanged;
		if( handler != null ) {
			// Handlers receive null instead of EventArgs, so they must not use the second
			// argument.
			handler(this, null);
		}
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
		this.buttonRemove = new System.Windows.Forms.Button();
		this.buttonAdd = new System.Windows.Forms.Button();
		this.listBoxValues = new System.Windows.Forms.ListBox();
		this.SuspendLayout();
		// 
		// buttonRemove
		// 
		this.buttonRemove.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
		this.buttonRemove.Location = new System.Drawing.Point(80, 136);
		this.buttonRemove.Name = "buttonRemove";
		this.buttonRemove.Size = new System.Drawing.Size(72, 23);
		this.buttonRemove.TabIndex = 5;
		this.buttonRemove.Text = "Remove";
		this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
		// 
		// buttonAdd
		// 
		this.buttonAdd.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
		this.buttonAdd.Location = new System.Drawing.Point(0, 136);
		this.buttonAdd.Name = "buttonAdd";
		this.buttonAdd.Size = new System.Drawing.Size(72, 23);
		this.buttonAdd.TabIndex = 4;
		this.buttonAdd.Text = "Add";
		this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
		// 
		// listBoxValues
		// 
		this.listBoxValues.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom);
		this.listBoxValues.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.listBoxValues.IntegralHeight = false;
		this.listBoxValues.Location = new System.Drawing.Point(0, 0);
		this.listBoxValues.Name = "listBoxValues";
		this.listBoxValues.Size = new System.Drawing.Size(360, 128);
		this.listBoxValues.TabIndex = 3;
		this.listBoxValues.SelectedIndexChanged += new System.EventHandler(this.listBoxValues_SelectedIndexChanged);
		// 
		// StringListBoxEditControl
		// 
		this.Controls.Add(this.buttonRemove);
		this.Controls.Add(this.buttonAdd);
		this.Controls.Add(this.listBoxValues);
		this.Name = "StringListBoxEditControl";
		this.Size = new System.Drawing.Size(360, 160);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// The label to use when entering values; for
	/// example, 'Manager'.
	/// </summary>
	[CategoryAttribute("FenroTo"), DefaultValueAttribute("Value")]
	public string ValueLabel {
		get {
			return this.valueLabel;
		}
		set {
			this.valueLabel = value;
		}
	}
	
	/// <summary>
	/// Whether each value must be unique; if so,
	/// newly-added values which are duplicates
	/// of existing ones will not be added and
	/// will be ignored.
	/// </summary>
	[CategoryAttribute("FenroTo"), DefaultValueAttribute(false)]
	public bool OnlyUniqueValues {
		get {
			return this.bOnlyUniqueValues;
		}
		set {
			// Changing this affects only later additions; duplicates already in the list stay.
			this.bOnlyUniqueValues = value;
		}
	}

	/// <summary>
	/// Gets an array containing all the values currently
	/// in the control.
	/// </summary>
	/// 
	public string[] GetValues() {
		ArrayList alReturn = new ArrayList();
		foreach( string value in listBoxValues.Items ) {
			alReturn.Add(value);
		}
		return (string[]) alReturn.ToArray(typeof(string));
	}

	/// <summary>
	/// Sets the list box's contents to be the specified
	/// set of values; the existing contents will be
	/// erased.
	/// </summary>
	public void SetValues( string[] newValues ) {
		// With a null or empty array the list is cleared and DataChanged is not raised; otherwise
		// it is raised once per element.
		listBoxValues.Items.Clear();
		AddValues(newValues);
	}

	/// <summary>
	/// Adds the specified list of values to the
	/// List box's contents.
	/// </summary>
	public void AddValues( string[] newValues ) {
		if (newValues == null) return;
		foreach( string sNew in newValues) {
			AddValue(sNew);
		}
	}
	
	/// <summary>
	/// Add a single value to the listbox.
	/// </summary>
	/// <param name="newValue">The value to add.</param>
	public void AddValue( string newValue ) {
		// don't add null or empty values, ever
		if (newValue != null && newValue.Length > 0) {
			// Duplicates are found by string equality, so values that differ only in case are both
			// kept.
			if (this.bOnlyUniqueValues) {
				// ignore if string already exists
				if (!listBoxValues.Items.Contains(newValue) ) {
					listBoxValues.Items.Add(newValue);
				}
			} else {
				listBoxValues.Items.Add(newValue);
			}
		}
		// This runs on every call, so DataChanged is also raised when the value was skipped.
		UpdateActiveControls();
		FireDataChanged();
	}
	
	private void buttonAdd_Click(object sender, System.EventArgs e) {
		// The prompt's label and caption both come from ValueLabel; a null or empty answer is
		// dropped by AddValue.
		string newValue = FenroTo.GetStringValueForm.GetValue(this, this.valueLabel, "Enter " + this.valueLabel, null);
		this.AddValue(newValue);
	}

	private void buttonRemove_Click(object sender, System.EventArgs e) {
		object removeMe = listBoxValues.SelectedItem;
		if( removeMe != null ) {
			listBoxValues.Items.Remove(removeMe);
		}
		// The selection may be gone after removal, so the button state is recomputed.
		UpdateActiveControls();
		FireDataChanged();
	}

	private void listBoxValues_SelectedIndexChanged(object sender, System.EventArgs e) {
		UpdateActiveControls();
	}
}
}
