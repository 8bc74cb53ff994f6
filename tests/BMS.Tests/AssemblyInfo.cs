using Xunit;

// The program's ServiceLocator is one per process, so tests that build the program's container
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
