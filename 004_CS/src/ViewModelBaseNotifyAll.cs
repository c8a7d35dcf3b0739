/*
 * Extends the MvvmLight ViewModelBase with helpers that raise PropertyChanged. It can do this for
 * every property with a public getter, for a list of names, or for properties picked out by
 * lambdas.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GalaSoft.MvvmLight;

namespace CommonCS
{
    public class ViewModelBaseNotifyAll : ViewModelBase
    {
        public void NotifyAll()
        {
            // Uses reflection on the runtime type, so properties declared in derived classes are
            // included.
            string[] notifies = GetType().GetProperties()
                .Where(prop => prop.GetGetMethod() != null)
                .Select(prop => prop.Name)
                .ToArray();

            NotifyPropertiesChanged(notifies);
        }

        public void NotifyPropertiesChanged(params string[] notifies)
        {
            // Passing no names means "refresh everything", which is why NotifyAll and this
            // overload can call each other.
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

        /// <summary>Notifies the properties the lambdas read, e.g. () => X (a value-type property comes boxed, in a Convert).</summary>
        public void NotifyPropertiesChanged(params Expression<Func<object>>[] properties)
        {
            foreach (var property in properties)
            {
                var body = property.Body as UnaryExpression;
                // The cast throws if the lambda body is not a member access.
                RaisePropertyChanged(((MemberExpression)(body != null ? body.Operand : property.Body)).Member.Name);
            }
        }

        /// <summary>
        /// Exposes the protected RaisePropertyChanged to outside callers. The default null is
        /// passed straight through.
        /// </summary>
        public void RaisePropertyChangedPublic(string notify = null)
        {
            RaisePropertyChanged(notify);
        }
    }
}
