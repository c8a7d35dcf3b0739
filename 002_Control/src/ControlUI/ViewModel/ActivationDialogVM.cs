/*
 * Shows which of two add-on packages are already activated, read from a key-value store, and lets
 * the user tick the others to add them. A package's checkbox is enabled only when that package was
 * not activated at load. EnableAddButton turns true once some enabled package is ticked, and every
 * setter raises EnableAddButton's notice along with its own.
 */
using CommonCS;

namespace Control.ViewModel
{
    public class ActivationDialogVM : ViewModelBaseApp
    {
        private bool directImportPackage;
        private bool hVMaterialsPackage;
        private bool directImportPackageEnabled;
        private bool hVMaterialsPackageEnabled;

        public ActivationDialogVM() { }

        public ActivationDialogVM(KVS kvs)
        {
            DirectImportPackage = kvs.GetBool("PDFDXF-Activated");
            HVMaterialsPackage = kvs.GetBool("ExtDB-Activated");
            // The enabled flags are fixed from the loaded state, so an activated package shows
            // ticked but locked, while an unactivated one starts unticked and editable.
            DirectImportPackageEnabled = !DirectImportPackage;
            HVMaterialsPackageEnabled = !HVMaterialsPackage;
        }

        public bool DirectImportPackage
        {
            get { return directImportPackage; }
            set
            {
                if (Equals(directImportPackage, value))
                    return;
                directImportPackage = value;
                RaisePropertyChanged(nameof(EnableAddButton));
                RaisePropertyChanged(nameof(DirectImportPackage));
            }
        }

        public bool HVMaterialsPackage
        {
            get { return hVMaterialsPackage; }
            set
            {
                if (Equals(hVMaterialsPackage, value))
                    return;
                hVMaterialsPackage = value;
                RaisePropertyChanged(nameof(EnableAddButton));
                RaisePropertyChanged(nameof(HVMaterialsPackage));
            }
        }

        public bool DirectImportPackageEnabled
        {
            get { return directImportPackageEnabled; }
            set
            {
                if (Equals(directImportPackageEnabled, value))
                    return;
                directImportPackageEnabled = value;
                RaisePropertyChanged(nameof(EnableAddButton));
                RaisePropertyChanged(nameof(DirectImportPackageEnabled));
            }
        }

        public bool HVMaterialsPackageEnabled
        {
            get { return hVMaterialsPackageEnabled; }
            set
            {
                if (Equals(hVMaterialsPackageEnabled, value))
                    return;
                hVMaterialsPackageEnabled = value;
                RaisePropertyChanged(nameof(EnableAddButton));
                RaisePropertyChanged(nameof(HVMaterialsPackageEnabled));
            }
        }

        public bool EnableAddButton
        {
            // Counts a tick only on an enabled box: with DirectImportPackage activated at load
            // (ticked, disabled) and HVMaterialsPackage unticked, this stays false until the user
            // ticks HVMaterialsPackage.
            get { return (DirectImportPackageEnabled && DirectImportPackage) || (HVMaterialsPackageEnabled && HVMaterialsPackage); }
        }
    }
}
