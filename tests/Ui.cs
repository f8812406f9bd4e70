using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Drives the program's windows as a user would: private controls are reached by their field
/// names, modal dialogs and message boxes are answered from the message loop.
/// </summary>
static class Ui
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, Any).GetValue(owner);
	}

	public static object Call(object owner, string name, params object[] args)
	{
		Type type = owner as Type ?? owner.GetType();
		try
		{
			return type.GetMethod(name, Any).Invoke(owner is Type ? null : owner, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	public static void Click(object owner, string buttonField)
	{
		Field<Button>(owner, buttonField).PerformClick();
	}

	public static void PumpUntil(Func<bool> done, int timeoutMilliseconds = 30000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			if (watch.ElapsedMilliseconds > timeoutMilliseconds)
				throw new TimeoutException("The windows did not reach the expected state.");
			Application.DoEvents();
			Thread.Sleep(10);
		}
	}

	public static void Pump(int milliseconds)
	{
		Stopwatch watch = Stopwatch.StartNew();
		PumpUntil(() => watch.ElapsedMilliseconds >= milliseconds);
	}

	public static Form[] OpenForms()
	{
		return Application.OpenForms.Cast<Form>().ToArray();
	}

	public static void CloseAll<T>() where T : Form
	{
		foreach (Form form in OpenForms().OfType<T>())
			form.Close();
	}

	/// <summary>
	/// Answers each modal dialog that opens while the action runs: answer gets the dialog and its
	/// text (a message box's message, else its caption). Returns those texts in order.
	/// </summary>
	public static List<string> Answering(Action action, Action<Form, string> answer)
	{
		List<string> seen = new List<string>();
		HashSet<Form> known = new HashSet<Form>(OpenForms());
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
		timer.Tick += delegate
		{
			foreach (Form form in OpenForms())
			{
				if (!form.Modal || !known.Add(form))
					continue;
				FieldInfo message = form.GetType().GetField("msgbox_text", Any);
				string text = message != null ? (string)message.GetValue(form) : form.Text;
				seen.Add(text);
				answer(form, text);
			}
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			timer.Dispose();
		}
		return seen;
	}

	/// <summary>
	/// Closes every dialog with the given result.
	/// </summary>
	public static List<string> Answering(Action action, DialogResult result)
	{
		return Answering(action, (form, text) => form.DialogResult = result);
	}

	/// <summary>
	/// An xdg-open on PATH that writes down what it is given instead of opening it.
	/// </summary>
	public static string RecordBrowserLaunches()
	{
		string folder = Path.Combine(Path.GetTempPath(), "browser-recorder-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		string record = Path.Combine(folder, "opened.txt");
		string script = Path.Combine(folder, "xdg-open");
		File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> '" + record + "'\n");
		Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
		Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
		return record;
	}

	public static string WaitForFile(string path)
	{
		PumpUntil(() => File.Exists(path) && File.ReadAllText(path).Length > 0, 10000);
		return File.ReadAllText(path).Trim();
	}
}
