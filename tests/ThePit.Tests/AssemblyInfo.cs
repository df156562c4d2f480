using Xunit;

// PitConstants.ServerId is one static shared by the in-process stand-in servers and clients: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
