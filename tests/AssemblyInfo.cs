using Xunit;

// The engine stand-in, the library's controllers and the players list are static, as in the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
