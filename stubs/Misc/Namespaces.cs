// Stand-in for the namespaces that src only imports: com.ootii.Messages (ootii's message dispatcher) and P31,
// P31.RestKit (Prime31's shared utilities). A namespace exists in an assembly only through a type, hence the
// empty marker classes.
namespace com.ootii.Messages
{
	internal static class Namespace { }
}

namespace P31
{
	internal static class Namespace { }
}

namespace P31.RestKit
{
	internal static class Namespace { }
}
