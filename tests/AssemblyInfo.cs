using Xunit;

// Tests start servers on fixed ports (the stand-in control service listens where HttpTransfer looks: 2223) and
// run programs on shared files: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
