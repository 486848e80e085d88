/*
 * One call to send a named notification with an optional body.
 */
namespace NorvaDex.Interfaces
{
	public interface INotifier
	{
		void SendNotification(string notificationName, object body = null);
	}
}
