/*
 * Tests a WebBrowserControl docked in a real, shown form, calling it from the test thread and
 * pumping the message loop through Ui.Pump and Ui.PumpUntil so that loads, timers and events can
 * run. Each test gets a fresh form and control from the constructor, and Dispose tears the form
 * down afterwards. DocumentComplete raises are counted in completed. Pages and scripts are written
 * to temp files with GUID names so that tests never share a file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Welmetia.WebBrowser;
using Xunit;

public class WebBrowserTests : IDisposable
{
	readonly Form form = new Form();
	readonly WebBrowserControl browser = new WebBrowserControl();
	/// <summary>
	/// Counts DocumentComplete raises; the constructor's pumping has already counted the first
	/// blank load before a test body starts.
	/// </summary>
	int completed;

	public WebBrowserTests()
	{
		browser.Dock = DockStyle.Fill;
		form.Controls.Add(browser);
		browser.DocumentComplete += delegate { completed++; };
		form.Show();
		// Gives the control 100 ms of message pumping to finish its initial load.
		Ui.Pump(100);
	}

	public void Dispose()
	{
		form.Dispose();
	}

	static string PageFile(string html)
	{
		string path = Path.Combine(Path.GetTempPath(), "page-" + Guid.NewGuid().ToString("N") + ".htm");
		File.WriteAllText(path, html);
		return path;
	}

	[Fact]
	public void LoadShowsABlankPageAndEachNavigationCompletesOnce()
	{
		// The single completion so far is the initial blank page, whose inner HTML is an empty
		// head and body.
		Assert.Equal(1, completed);
		Assert.Equal("<head></head><body></body>", browser.InnerHtml);

		browser.Navigate(PageFile("<html><body><p id=x>from a file</p></body></html>"), true);
		// The page content is checked as soon as Navigate returns, but the completion count is
		// checked only after pumping for 200 ms.
		Assert.Contains("from a file", browser.OuterHtml);
		Ui.Pump(200);
		Assert.Equal(2, completed);

		browser.Navigate("about:blank");
		Assert.DoesNotContain("from a file", browser.OuterHtml);
		Ui.Pump(200);
		Assert.Equal(3, completed);
	}

	[Fact]
	public void SetHtmlReplacesTheDocument()
	{
		browser.SetHtml("<html><head><title>t</title></head><body><b>written</b></body></html>");
		Assert.Equal("<html><head><title>t</title></head><body><b>written</b></body></html>", browser.OuterHtml);
		Assert.Equal("<head><title>t</title></head><body><b>written</b></body>", browser.InnerHtml);
		browser.ScrollTop = 40;
	}

	[Fact]
	public void ScriptsChangeFieldsAndSubmitFormsToTheirAction()
	{
		string target = PageFile("<html><body>target</body></html>");
		browser.SetHtml("<html><head><script>function go() { document.f.submit(); }</script></head><body>"
			+ "<form name=f action=\"" + new Uri(target).AbsoluteUri + "\"><input name=q value=old><select name=t><option value=1>a<option value=2>b</select></form></body></html>");

		// Appending 'er' to 'old' gives 'older'; the assertion shows that a script-set value
		// appears as the value attribute in OuterHtml.
		browser.ExecJavascript("document.f.q.value = document.f.q.value + 'er'; document.f.t.value = '2';");
		Assert.Contains("value=\"older\"", browser.OuterHtml);

		// The submit is deferred by 100 ms, so the old page is still shown right after this call;
		// PumpUntil then waits up to 5 s for the form's action page.
		browser.ExecJavascript("window.setTimeout('go()', 100);");
		Assert.Contains("older", browser.OuterHtml);
		Ui.PumpUntil(() => browser.OuterHtml.Contains("target"), 5000);
	}

	[Fact]
	public void ScriptFilesRunAndAMissingOneThrowsFirst()
	{
		browser.SetHtml("<html><body><form name=f><input name=q value=a></form></body></html>");
		string script = Path.Combine(Path.GetTempPath(), "script-" + Guid.NewGuid().ToString("N") + ".js");
		File.WriteAllText(script, "document.f.q.value = 'from file';");
		browser.ExecJavascriptFile(script);
		Assert.Contains("from file", browser.OuterHtml);

		// A missing script file throws FileNotFoundException, and the field keeps the value set by
		// the earlier file.
		Assert.Throws<FileNotFoundException>(() => browser.ExecJavascriptFile(script + ".missing"));
		Assert.Contains("from file", browser.OuterHtml);
	}
}
