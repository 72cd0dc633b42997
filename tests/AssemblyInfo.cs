using Xunit;

// The windows and the GL context under test share one display: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
