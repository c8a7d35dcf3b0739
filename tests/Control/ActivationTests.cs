using CommonCS;
using Control.ViewModel;
using Xunit;

namespace Tests.Control
{
    /// <summary>
    /// The activation state the System dialog shows from the control service's GetLicenseData record. A product's
    /// evaluation state (ActivateOrEvaluateVM) cannot be made here: its constructor reads the translated texts, whose
    /// holder MainWindowVM has a Server field, a class that cannot load under Mono.
    /// </summary>
    public class ActivationTests
    {
        [Fact]
        public void EachPackageShowsWhetherTheServerReportsItActivated()
        {
            // Activated flags read as bools: "1" is true and "False" is false. A missing key is
            // false.
            var vm = new ActivationDialogVM(new KVS { ["PDFDXF-Activated"] = "1", ["ExtDB-Activated"] = "False" });

            Assert.True(vm.DirectImportPackage);
            Assert.False(vm.HVMaterialsPackage);
            Assert.False(new ActivationDialogVM(new KVS()).DirectImportPackage);
        }
    }
}
