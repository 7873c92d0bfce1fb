using Xunit;

// The program keeps much of its state in singletons (logger, localizer, trading engine), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
