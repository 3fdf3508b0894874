using Xunit;

// The game keeps static state (FApp, Futile, Time), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
