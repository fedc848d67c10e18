using Xunit;

// Windows Forms under Mono is not safe across threads: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
