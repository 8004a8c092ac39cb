// Static state (IceCore, singletons, PlayerPrefs) is shared, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
