/*
 * Checks FastAction dispatch over two calls: a callback added twice, one removed before calling,
 * and one that removes itself while it runs.
 */
using System.Collections.Generic;
using TMPro;
using Xunit;

public class FastActionTests
{
	[Fact]
	public void CallsEachCallbackOnceInOrderAndHonoursRemoval()
	{
		var calls = new List<string>();
		var action = new FastAction();
		System.Action a = () => calls.Add("a"), b = () => calls.Add("b"), c = () => calls.Add("c");
		System.Action self = null;
		self = () => { calls.Add("self"); action.Remove(self); };
		action.Add(a);
		action.Add(self);
		action.Add(b);
		action.Add(a);
		action.Add(c);
		action.Remove(c);
		action.Call();
		// a runs once, c never, and self only in the first call.
		Assert.Equal(new[] { "a", "self", "b" }, calls);
		calls.Clear();
		action.Call();
		Assert.Equal(new[] { "a", "b" }, calls);
	}
}
