using Xunit;

// The engine's application, world and UI root are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
