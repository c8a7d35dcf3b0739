/*
 * A bindable material entry holding only a name, which notifies when the name changes under
 * ordinal comparison.
 */
using System;
using CommonCS;

namespace Control.ViewModel
{
    public class Material : ViewModelBaseApp
    {
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal)) { return; }
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
    }
}
