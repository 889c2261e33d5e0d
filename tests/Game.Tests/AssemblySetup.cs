using Xunit;

// The stand-in engine is one process-wide world: test classes that run it must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
