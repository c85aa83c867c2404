using Xunit;

// The 004 tests change the working folder (the tool uses paths relative to it), so no two tests
// may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
