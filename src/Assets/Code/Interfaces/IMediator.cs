/*
 * A named receiver of the notifications it lists, told when it is registered and removed.
 */
using System.Collections.Generic;

namespace NorvaDex.Interfaces
{
	public interface IMediator
	{
		string MediatorName { get; }

		IList<string> ListNotificationInterests();

		void HandleNotification(INotification notification);

		void OnRegister();

		void OnRemove();
	}
}
