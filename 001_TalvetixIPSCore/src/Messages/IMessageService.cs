/*
 * Typed wrapper over an MvvmCross messenger that subscribes to, publishes and unsubscribes
 * messages of one BaseMessage-derived type, and can be disposed.
 */
using MvvmCross.Plugins.Messenger;

namespace Talvetix.IPS.Core.Messages
{
	public interface IMessageService<T> : System.IDisposable where T : BaseMessage
	{
		IMvxMessenger Messenger { get; }

		void Subscribe(System.Action<T> handler, string tag = null);
		void Unsubscribe();
		void Publish(T message);
	}
}
