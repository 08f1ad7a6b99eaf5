using Xunit;

// The engine stand-in keeps one world (objects, frames, PlayerPrefs): tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
