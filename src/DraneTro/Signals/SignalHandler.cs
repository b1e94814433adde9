/*
 * The handler type Signal stores and calls with Invoke's arguments.
 */
namespace DraneTro.Signals
{
    public delegate void SignalHandler(params object[] args);
}
