/*
 * Tests the shared form controls: the string list editor's add prompt and remove button, the keyed
 * text field rows, and the About dialog's labels. AddThroughPrompt clicks Add, checks the prompt's
 * caption and label, types the given value, then presses OK or Cancel.
 */
using System;
using System.Windows.Forms;
using FenroTo;
using Xunit;

public class FenroToTests
{
	static void AddThroughPrompt(StringListBoxEditControl control, string typed, bool ok = true)
	{
		Ui.Answering(() => Ui.Click(control, "buttonAdd"), (dialog, caption) =>
		{
			Assert.Equal("Enter Airport", caption);
			Assert.Equal("Airport", Ui.Field<Label>(dialog, "labelValue").Text);
			Ui.Field<TextBox>(dialog, "textBoxValue").Text = typed;
			Ui.Click(dialog, ok ? "buttonOK" : "buttonCancel");
		});
	}

	[Fact]
	public void AddPromptsForAValueAndKeepsOnlyNewNonEmptyOnes()
	{
		using (Form form = new Form())
		{
			// OnlyUniqueValues drops a repeated value. The check is case sensitive, since
			// lowercase sea is kept beside SEA.
			StringListBoxEditControl control = new StringListBoxEditControl { ValueLabel = "Airport", OnlyUniqueValues = true };
			form.Controls.Add(control);
			form.Show();
			int changes = 0;
			control.DataChanged += delegate { changes++; };

			// Of these five prompts, only the first SEA and the lowercase sea are kept. The empty
			// value, the cancelled PDX and the repeated SEA add nothing. DataChanged is still
			// expected five times in total, so it is not tied to actual additions.
			AddThroughPrompt(control, "SEA");
			AddThroughPrompt(control, "");
			AddThroughPrompt(control, "PDX", false);
			AddThroughPrompt(control, "SEA");
			AddThroughPrompt(control, "sea");

			Assert.Equal(new[] { "SEA", "sea" }, control.GetValues());
			Assert.Equal(5, changes);
		}
	}

	[Fact]
	public void RemoveIsEnabledOnlyWithASelection()
	{
		using (Form form = new Form())
		{
			StringListBoxEditControl control = new StringListBoxEditControl();
			form.Controls.Add(control);
			form.Show();
			// Without OnlyUniqueValues, duplicate values stay. Selecting index 1 enables Remove,
			// and removing it leaves the two a entries and clears the selection.
			control.SetValues(new[] { "a", "b", "a" });
			Button remove = Ui.Field<Button>(control, "buttonRemove");
			Assert.False(remove.Enabled);

			Ui.Field<ListBox>(control, "listBoxValues").SelectedIndex = 1;
			Assert.True(remove.Enabled);
			remove.PerformClick();
			Assert.Equal(new[] { "a", "a" }, control.GetValues());
			Assert.False(remove.Enabled);

			// A null array empties the list instead of throwing.
			control.SetValues(null);
			Assert.Empty(control.GetValues());
		}
	}

	[Fact]
	public void TextFieldRowsAreReadAndSetByName()
	{
		TextFieldEntryControl control = new TextFieldEntryControl();
		control.AddTextEntry("name", "Name", "Ann");
		control.AddTextEntry("city", "City");
		// Two rows fit to a client height of 60.
		control.FitToControls();
		Assert.Equal(60, control.ClientSize.Height);

		Assert.Equal("Ann", control.GetTextEntry("name"));
		// A row added without text reads null. Rows are found by key, not by label, so "Name"
		// finds nothing. Setting an unknown key throws ArgumentException.
		Assert.Null(control.GetTextEntry("city"));
		control.SetTextEntry("city", "Oslo");
		Assert.Equal("Oslo", control.GetTextEntry("city"));
		Assert.Null(control.GetTextEntry("Name"));
		Assert.Throws<ArgumentException>(() => control.SetTextEntry("zip", "0150"));
	}

	[Fact]
	public void AboutShowsTheSerialNumberOrThatItIsATrial()
	{
		string licence = null, product = null, copyright = null;
		// Reads the three labels, then sets OK so the modal Show returns.
		Action<Form, string> read = (dialog, caption) =>
		{
			product = Ui.Field<Label>(dialog, "labelProduct").Text;
			copyright = Ui.Field<Label>(dialog, "labelCopyright").Text;
			licence = Ui.Field<Label>(dialog, "labelLicense").Text;
			dialog.DialogResult = DialogResult.OK;
		};

		Ui.Answering(() => HelpAboutForm.Show(null, "Welmetia", "Welmetia, L.L.C.", "ZZ Fare", "2.0.0", "2005", "2026", null, true), read);
		Assert.Equal("ZZ Fare version 2.0.0", product);
		Assert.Equal("Copyright (c) 2005-2026 Welmetia, L.L.C.", copyright);
		Assert.Contains("Trial", licence);

		Ui.Answering(() => HelpAboutForm.Show(null, "Welmetia", "Welmetia, L.L.C.", "ZZ Fare", "2.0.0", "2005", "2026", "SN-42", false), read);
		Assert.Equal("Serial number: SN-42", licence);
	}
}
