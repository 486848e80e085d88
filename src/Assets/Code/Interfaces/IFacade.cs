/*
 * A notifier that also registers mediators and removes them by name.
 */
namespace NorvaDex.Interfaces
{
	public interface IFacade : INotifier
	{
		void RegisterMediator(IMediator mediator);

		IMediator RemoveMediator(string mediatorName);
	}
}
