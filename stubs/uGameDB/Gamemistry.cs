// Stand-in for uGameDB (a Riak client for Unity): the Gamemistry.uGameDB namespace, which the game
// only imports. A namespace exists in an assembly only through a type, hence the empty marker class.
namespace Gamemistry.uGameDB
{
	public static class Namespace { }
}
