// Stand-in for the Unity engine: the host program does the engine's part, so it sees the engine's internals.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
