using Xunit;

// The hit manager keeps its plate-list folder and zones in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
