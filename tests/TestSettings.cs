using Xunit;

// Windows Forms under Mono keeps one driver for the process: controls are made one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
