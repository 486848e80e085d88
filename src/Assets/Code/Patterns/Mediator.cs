/*
 * A base mediator that does nothing: it keeps its given name and lists no interests, so Facade
 * sends it nothing until a subclass overrides ListNotificationInterests and HandleNotification.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns
{
	public class Mediator : IMediator
	{
		public const string NAME = "Mediator";

		private readonly string mediatorName;

		public Mediator(string mediatorName)
		{
			this.mediatorName = mediatorName;
		}

		public string MediatorName
		{
			get { return mediatorName; }
		}

		public virtual IList<string> ListNotificationInterests()
		{
			return new List<string>();
		}

		public virtual void HandleNotification(INotification notification)
		{
		}

		public virtual void OnRegister()
		{
		}

		public virtual void OnRemove()
		{
		}
	}
}
