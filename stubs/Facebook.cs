// Stand-in for the Facebook SDK (Facebook.Unity): the game's scripts import the namespace and call nothing.
namespace Facebook.Unity
{
	public static class FB { }
}
