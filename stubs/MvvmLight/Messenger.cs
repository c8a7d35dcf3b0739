// Stand-in for MvvmLight's GalaSoft.MvvmLight.Messaging (not served by any registry): Messenger.Default, which
// hands each message sent to the actions registered for exactly that message type, and NotificationMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        public static Messenger Default { get; } = new Messenger();

        private readonly List<KeyValuePair<Type, Delegate>> registrations = new List<KeyValuePair<Type, Delegate>>();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (registrations)
                registrations.Add(new KeyValuePair<Type, Delegate>(typeof(TMessage), action));
        }

        public void Send<TMessage>(TMessage message)
        {
            Delegate[] actions;
            lock (registrations)
                actions = registrations.Where(r => r.Key == typeof(TMessage)).Select(r => r.Value).ToArray();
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
