/*
 * Routes named notifications to mediators through one lazily created shared instance. It keeps
 * mediators by name and, for each notification name, the mediators that listed it in
 * ListNotificationInterests. RegisterMediator fills both maps and then calls OnRegister.
 * RemoveMediator takes the mediator out of both and calls OnRemove. SendNotification wraps the
 * name and body in a Notification and hands it to each listener in the order they registered.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns
{
	/// <summary>
	/// The hub: each notification goes to the mediators that listed it.
	/// </summary>
	public class Facade : IFacade
	{
		private static IFacade _instance;

		private readonly Dictionary<string, IMediator> mediators = new Dictionary<string, IMediator>();

		private readonly Dictionary<string, List<IMediator>> observers = new Dictionary<string, List<IMediator>>();

		protected Facade()
		{
		}

		public static IFacade Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Facade();
				}
				return _instance;
			}
		}

		public void RegisterMediator(IMediator mediator)
		{
			// A second mediator with a name already taken is ignored rather than replacing the
			// first, and its OnRegister is not called.
			if (mediators.ContainsKey(mediator.MediatorName))
			{
				return;
			}
			mediators.Add(mediator.MediatorName, mediator);
			foreach (string name in mediator.ListNotificationInterests())
			{
				if (!observers.ContainsKey(name))
				{
					observers.Add(name, new List<IMediator>());
				}
				observers[name].Add(mediator);
			}
			mediator.OnRegister();
		}

		public IMediator RemoveMediator(string mediatorName)
		{
			IMediator mediator;
			if (!mediators.TryGetValue(mediatorName, out mediator))
			{
				return null;
			}
			mediators.Remove(mediatorName);
			foreach (List<IMediator> list in observers.Values)
			{
				list.Remove(mediator);
			}
			mediator.OnRemove();
			return mediator;
		}

		public void SendNotification(string notificationName, object body = null)
		{
			List<IMediator> list;
			if (!observers.TryGetValue(notificationName, out list))
			{
				return;
			}
			INotification notification = new Notification(notificationName, body);
			// a copy: a mediator may remove itself while handling
			foreach (IMediator mediator in list.ToArray())
			{
				mediator.HandleNotification(notification);
			}
		}
	}
}
