using Xunit;

// The engine stand-in, the backend stand-in and DataStore are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
