namespace Welmetia.HtmlParsing
{
	//Simple linked list solution to keep a queue of HTML token matches to look for
	//inside an HTML document
	
	public class HtmlTokenMatchQueue
	{
		private IHtmlTokenMatch match;
		private HtmlTokenMatchQueue next;

		private HtmlTokenMatchQueue(IHtmlTokenMatch match, HtmlTokenMatchQueue next)
		{
			this.match = match;
			this.next = next;
		}

		/// <summary>
		/// Walks to the tail each time, so building n entries costs time proportional to n squared.
		/// </summary>
		public static HtmlTokenMatchQueue Append(HtmlTokenMatchQueue currentQueue, IHtmlTokenMatch match)
		{
			if (currentQueue == null)
			{
				return new HtmlTokenMatchQueue(match, null);
			}
			else
			{
				HtmlTokenMatchQueue currentNode = currentQueue;
				while (currentNode.next != null)
				{
					currentNode = currentNode.next;
				}
				currentNode.next = new HtmlTokenMatchQueue(match, null);
				return currentQueue;
			}
		}
		
		/// <summary>
		/// Leaves this node unchanged and returns the rest, null when this was the last entry.
		/// </summary>
		public HtmlTokenMatchQueue Pop()
		{
			return next;
		}

		public bool Match(IHtmlToken token)
		{
			return match.Match(token);
		}
	}
}
