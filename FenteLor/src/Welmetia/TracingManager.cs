/*
 * Keeps a tree of named tracing categories under one root and passes each written line to every
 * listener on WriteLineEvent. Categories are found by slash-separated paths, matched
 * case-insensitively per segment and optionally created on demand. A category emits only if it or
 * an ancestor is enabled, and it then hands the text to the shared manager.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Collections;
using FenteLor;

namespace Welmetia
{
	public delegate void TracingManagerWriteLineCallback(TracingCategory
			category, TraceLevel level, string str);

	[Serializable]
	[Flags]
	public enum TraceLevel
	{
		Normal = 0x2,
		Error = 0x1,
	}

	public class TracingManager
	{
		public TracingManager()
		{
			this.rootCategory = new TracingCategory(this,
					null, string.Empty);
		}
		TracingCategory rootCategory;
		
		public TracingCategory GetCategory(string category, bool bCreate)
		{
			// Only "/" alone names the root; "/a" is resolved from the root's children as an
			// empty-named child, then "a".
			if (category == "/")
				return rootCategory;
			
			return rootCategory.GetChildCategory(category, bCreate);
		}

		public TracingCategory RootCategory { get { return rootCategory; } }

		public event TracingManagerWriteLineCallback WriteLineEvent;

		public void WriteLine(TracingCategory category,
				TraceLevel level, string str)
		{
			// Copying the event to a local keeps a concurrent unsubscribe from nulling it between
			// the check and the calls.
			TracingManagerWriteLineCallback callback = WriteLineEvent;
			if (callback != null){
				// Listener exceptions are swallowed one listener at a time, so a listener that
				// throws does not keep the line from the remaining listeners.
				foreach (TracingManagerWriteLineCallback listener in callback.GetInvocationList()) {
					try {
						listener(category, level, str);
					} catch {}
				}
			}
		}
	}

	public class TracingCategory
	{
		TracingManager tracingManager;
		TracingCategory parentCategory;
		string name;
		bool bEnabled;
		Hashtable childCategories;
		internal TracingCategory(TracingManager tracingManager,
				TracingCategory parentCategory, string name)
		{
			this.tracingManager = tracingManager;
			this.parentCategory = parentCategory;
			this.name = name;
			bEnabled = false;
			// Invariant-culture case-insensitive keys make "Net" and "NET" the same child.
			childCategories = new Hashtable(new
					CaseInsensitiveHashCodeProvider(CultureInfo.InvariantCulture),
					new CaseInsensitiveComparer(CultureInfo.InvariantCulture));
		}

		public TracingCategory ParentCategory { get {return parentCategory;} }

		public string Name { get {return name;} }

		public bool Enabled
		{
			get { return bEnabled; }
			set { bEnabled = value; }
		}

		/// <summary>
		/// Walks up the parent chain, so enabling "a" makes "a/b" emit even if "a/b" itself is
		/// disabled.
		/// </summary>
		public bool IsCategoryEnabled
		{
			get {
				if (bEnabled)
					return true;
				return (parentCategory != null && parentCategory.IsCategoryEnabled);	}
		}
		
		internal TracingCategory GetChildCategory(string category, bool bCreate)
		{
			if (category == null)
				throw new ArgumentNullException("category");

			// Look for a '/' in the path name
			string firstComponent;
			// For "a/b/c", the first component is "a" and the call recurses on "b/c"; "a/"
			// recurses on "", reaching an empty-named child.
			int i = category.IndexOf('/');
			if (i != -1)
				firstComponent = category.Substring(0,i);
			else
				firstComponent = category;
	
			TracingCategory childCategory;
			// Lookup and insertion share one lock, so two threads creating the same child get one
			// node; the lock is released before recursing.
			lock(childCategories){
				childCategory =
					(TracingCategory)childCategories[firstComponent];

				if (childCategory == null){
					// Unable to find the child category... create it
					// if we're allowed to create
					if (bCreate){
						childCategory = new TracingCategory(
								tracingManager, this,
								firstComponent);

						childCategories.Add(
								firstComponent,
								childCategory);
					}else
						// And return null, no error
						return null;
				}
			}
			
			// Done
			if (i == -1)
				return childCategory;
	
			// Don't need firstComponent anymore..
			string remainder = category.Substring(i+1);
			return childCategory.GetChildCategory(remainder, bCreate);
		}

		public void WriteLine(string str)
		{
			WriteLine(TraceLevel.Normal, str);
		}
		public void WriteLine(string formatStr, params object[] args)
		{
			WriteLine(TraceLevel.Normal, formatStr, args);
		}
		public void WriteLine(TraceLevel level, string str)
		{
			if (!IsCategoryEnabled)
				return;
		
			tracingManager.WriteLine(this, level, str);
		}
		public void WriteLine(TraceLevel level, string formatStr, params object[] args)
		{
			if (!IsCategoryEnabled)
				return;

			// Formatting runs only after the enabled check, so disabled categories skip it.
			string str = string.Format(formatStr, args);
			tracingManager.WriteLine(this, level, str);
		}
	}
}
