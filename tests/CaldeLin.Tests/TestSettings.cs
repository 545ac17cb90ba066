// WorkRegistry and FontMgr keep static caches without locks, as the library says of them, so the
// tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
