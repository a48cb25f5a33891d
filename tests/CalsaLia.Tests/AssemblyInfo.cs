using Xunit;

// The program keeps its connection, configs and services in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
