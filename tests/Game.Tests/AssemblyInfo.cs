// Engine state is static: the tests run one at a time, each on a fresh engine.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
