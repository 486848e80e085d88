/*
 * An immutable name and body, built once per send by Facade.SendNotification and shared by every
 * mediator it reaches.
 */
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns
{
	public class Notification : INotification
	{
		private readonly string name;
		private readonly object body;

		public Notification(string name, object body)
		{
			this.name = name;
			this.body = body;
		}

		public string Name
		{
			get { return name; }
		}

		public object Body
		{
			get { return body; }
		}
	}
}
