/*
 * Tests tracing categories. Slash-separated paths build a tree of named categories, which are
 * found regardless of case and created only on request. A line reaches WriteLineEvent listeners
 * only when its category or an ancestor is enabled.
 */
using System.Collections.Generic;
using Welmetia;
using Xunit;

public class FenteLorTests
{
	[Fact]
	public void CategoriesArePathsFoundIgnoringCaseAndCreatedOnRequest()
	{
		TracingManager manager = new TracingManager();
		Assert.Null(manager.GetCategory("net/http", false));
		TracingCategory http = manager.GetCategory("net/http", true);
		Assert.Equal("http", http.Name);
		Assert.Equal("net", http.ParentCategory.Name);
		// The lookup ignores case, and a lone "/" gives the root category.
		Assert.Same(http, manager.GetCategory("NET/Http", false));
		Assert.Same(manager.RootCategory, manager.GetCategory("/", false));
	}

	[Fact]
	public void WriteLineReachesListenersOnlyWhenTheCategoryOrAnAncestorIsEnabled()
	{
		TracingManager manager = new TracingManager();
		List<string> lines = new List<string>();
		manager.WriteLineEvent += (category, level, text) => lines.Add(category.Name + ":" + level + ":" + text);
		TracingCategory http = manager.GetCategory("net/http", true);

		// This line is dropped because nothing on its path is enabled yet. Enabling the parent net
		// turns http on. Format arguments are applied, and a WriteLine without a level logs as
		// Normal.
		http.WriteLine("dropped");
		manager.GetCategory("net", false).Enabled = true;
		Assert.True(http.IsCategoryEnabled);
		http.WriteLine("got {0} bytes", 12);
		http.WriteLine(TraceLevel.Error, "failed");

		Assert.Equal(new[] { "http:Normal:got 12 bytes", "http:Error:failed" }, lines);
	}

	[Fact]
	public void AThrowingListenerDoesNotReachTheWriter()
	{
		TracingManager manager = new TracingManager();
		// There is no assertion: the test passes only if WriteLine absorbs the listener's
		// exception instead of letting it reach the caller.
		manager.WriteLineEvent += (category, level, text) => { throw new System.InvalidOperationException(); };
		TracingCategory category = manager.GetCategory("a", true);
		category.Enabled = true;
		category.WriteLine("text");
	}
}
