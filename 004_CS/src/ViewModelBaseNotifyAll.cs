using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace CommonCS
{
    public class ViewModelBaseNotifyAll : ViewModelBase
    {
        public void NotifyAll()
        {
            string[] notifies = GetType().GetProperties()
                .Where(prop => prop.GetGetMethod() != null)
                .Select(prop => prop.Name)
                .ToArray();

            NotifyPropertiesChanged(notifies);
        }

        public void NotifyPropertiesChanged(params string[] notifies)
        {
            if (notifies.Length == 0)
            {
                NotifyAll();
                return;
            }
            foreach (var s in notifies)
            {
                RaisePropertyChanged(s);
            }
        }

        public void RaisePropertyChangedPublic(string notify = null)
        {
            RaisePropertyChanged(notify);
        }
    }
}
