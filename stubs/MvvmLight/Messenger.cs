// Stand-in for MvvmLight's GalaSoft.MvvmLight.Messaging (not served by any registry): Messenger.Default, which
// hands each message sent to the actions registered for exactly that message type until their recipient is
// unregistered, and NotificationMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        public static Messenger Default { get; } = new Messenger();

        private readonly List<Tuple<Type, object, Delegate>> registrations = new List<Tuple<Type, object, Delegate>>();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (registrations)
                registrations.Add(Tuple.Create(typeof(TMessage), recipient, (Delegate)action));
        }

        public void Unregister(object recipient)
        {
            lock (registrations)
                registrations.RemoveAll(r => r.Item2 == recipient);
        }

        public void Send<TMessage>(TMessage message)
        {
            Delegate[] actions;
            lock (registrations)
                actions = registrations.Where(r => r.Item1 == typeof(TMessage)).Select(r => r.Item3).ToArray();
            foreach (Action<TMessage> action in actions)
                action(message);
        }
    }

    public class NotificationMessage
    {
        public NotificationMessage(string notification)
        {
            Notification = notification;
        }

        public string Notification { get; }
    }
}
