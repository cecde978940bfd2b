using Xunit;

// The program keeps its state in statics (GLOBAL, L10N, settings) and reads the working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
