/*
 * Publishes and subscribes to one message type through the MvvmCross messenger, keeping the latest
 * subscription token so Unsubscribe or Dispose can remove it.
 */
using System;
using MvvmCross.Plugins.Messenger;
using Talvetix.IPS.Core.Messages;

namespace Talvetix.IPS.Core.Services
{
	public class MessageService<T> : IMessageService<T>, IDisposable where T : BaseMessage
    {
		private IMvxMessenger _messenger;
		private MvxSubscriptionToken _token;

        public MessageService(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        public IMvxMessenger Messenger { get { return _messenger; } }
	
		public void Publish(T message)
		{
			Messenger.Publish(message);
		}

		/// <summary>
		/// Only one token is kept: a second Subscribe overwrites the first token, so Unsubscribe
		/// then removes only the latest subscription.
		/// </summary>
		public void Subscribe(Action<T> handler, string tag = null)
		{
			// subscribe using weak reference
			_token = Messenger.Subscribe(handler, MvxReference.Weak, tag);
		}

		public void Unsubscribe()
		{
			Dispose ();
		}

		/// <summary>
		/// The null check makes every call after the first do nothing.
		/// </summary>
		public void Dispose()
        {
			if(_token != null)
			{
				Messenger.Unsubscribe<T>(_token);
				_token.Dispose();
				_token = null;
			}
        }
    }
}
