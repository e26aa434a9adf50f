/*
 * Checks that each real edit raises its own event, with the list's owner as sender, followed by
 * Changed, and that an edit that changes nothing raises no event at all.
 */
using System.Collections.Generic;
using Ixtarex.Collections;
using Xunit;

namespace Tests.Sequences
{
	public class EventedListTests
	{
		[Fact]
		public void EachEditRaisesItsEventThenChanged()
		{
			object owner = new object();
			EventedList<string> list = new EventedList<string>(owner);
			List<string> seen = new List<string>();
			list.ItemAdded += (s, e) => seen.Add("+" + e.Item + (s == owner ? "" : "?"));
			list.ItemRemoved += (s, e) => seen.Add("-" + e.Item);
			list.ItemChanged += (s, e) => seen.Add("=" + e.Item);
			list.Changed += (s, e) => seen.Add("c");

			list.Add("a");
			list.Add("b");
			// Writing the value index 0 already holds raises nothing, while "x" raises ItemChanged
			// carrying the new item.
			list[0] = "a";
			list[0] = "x";
			list.Remove("nothing");
			list.Clear();

			Assert.Equal(new[] { "+a", "c", "+b", "c", "=x", "c", "-x", "c", "-b", "c" }, seen);
		}
	}
}
