using Xunit;

// The game keeps its state in static classes (Manager, DataManager, the Unity stand-in's scene), so
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
