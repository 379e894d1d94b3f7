using Xunit;

// The game keeps its state in statics (Globals) and reads /Application and /Documents, so tests
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
