// Mono's WinForms is not thread-safe: run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
