namespace Ixvetra
{
    /// <summary>
    /// A pane that Mediator.Panes subscribes to the mediator's events on adding and unsubscribes
    /// on removing.
    /// </summary>
    public interface IMediable
    {
        void Register();
        void Unregister();
    }
}
