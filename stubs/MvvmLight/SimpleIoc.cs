// Stand-in for MvvmLight's GalaSoft.MvvmLight.Ioc.SimpleIoc (not served by any registry): a container that maps a
// type to the class registered for it and hands out one instance each, built through its constructor with the
// registered types it asks for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc
    {
        public static SimpleIoc Default { get; } = new SimpleIoc();

        private readonly Dictionary<Type, Type> classes = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void Register<TInterface, TClass>() where TClass : class, TInterface
        {
            lock (classes)
                classes[typeof(TInterface)] = typeof(TClass);
        }

        public void Register<TClass>() where TClass : class
        {
            Register<TClass, TClass>();
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService));
        }

        private object GetInstance(Type type)
        {
            lock (classes)
            {
                object instance;
                if (!instances.TryGetValue(type, out instance))
                {
                    // An unregistered type throws KeyNotFoundException in this stub; MvvmLight
                    // throws ActivationException.
                    var constructor = classes[type].GetConstructors().Single();
                    instance = constructor.Invoke(constructor.GetParameters().Select(p => GetInstance(p.ParameterType)).ToArray());
                    instances[type] = instance;
                }
                return instance;
            }
        }
    }
}
