// Stand-in for the MvvmCross 5 Messenger plugin (MvvmCross.Plugins.Messenger), which no
// registry serves. Subscriptions are held until their token is unsubscribed or disposed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugins.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>
    /// A message with the object that sent it.
    /// </summary>
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    /// <summary>
    /// Names one subscription; disposing it ends the subscription.
    /// </summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            _disposeMe = disposeMe;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            _disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
    }

    /// <summary>
    /// Delivers each published message to the subscribers of its type, on the publishing thread.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Dictionary<Guid, Action<object>>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Action<object>>>();

        /// <summary>
        /// The reference and tag arguments are ignored in this stub, so every subscription is held
        /// strongly until its token is disposed or unsubscribed; in MvvmCross, the default
        /// MvxReference.Weak lets a subscription lapse once its token is garbage collected.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            lock (_lock)
            {
                if (!_subscriptions.ContainsKey(typeof(TMessage)))
                {
                    _subscriptions[typeof(TMessage)] = new Dictionary<Guid, Action<object>>();
                }

                _subscriptions[typeof(TMessage)][id] = message => deliveryAction((TMessage)message);
            }

            return new MvxSubscriptionToken(id, () => Unsubscribe<TMessage>(id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            Unsubscribe<TMessage>(mvxSubscriptionId.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<object>> actions;
            lock (_lock)
            {
                Dictionary<Guid, Action<object>> subscribers;
                actions = _subscriptions.TryGetValue(message.GetType(), out subscribers) ? subscribers.Values.ToList() : new List<Action<object>>();
            }

            foreach (var action in actions)
            {
                action(message);
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_lock)
            {
                Dictionary<Guid, Action<object>> subscribers;
                return _subscriptions.TryGetValue(typeof(TMessage), out subscribers) && subscribers.Count > 0;
            }
        }

        private void Unsubscribe<TMessage>(Guid id)
        {
            lock (_lock)
            {
                Dictionary<Guid, Action<object>> subscribers;
                if (_subscriptions.TryGetValue(typeof(TMessage), out subscribers))
                {
                    subscribers.Remove(id);
                }
            }
        }
    }
}
