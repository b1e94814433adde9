using DraneTro.Async;

namespace Assets.game
{
    /// <summary>
    /// Marker for commands that have no result; dispatched by their runtime type.
    /// </summary>
    public interface ICommand
    {
    }

    /// <summary>
    /// Marker for commands whose handler produces a TResult.
    /// </summary>
    public interface ICommand<TResult>
    {
    }

    /// <summary>
    /// Handler for commands that have no result; the constraint ties TCommand to ICommand.
    /// </summary>
    public interface ICommandHandler<TCommand> : IHasWrapper where TCommand : ICommand
    {
        Future Execute(TCommand command);
    }

    /// <summary>
    /// Handler for commands that produce a result; TCommand must declare the same TResult through
    /// ICommand&lt;TResult&gt;.
    /// </summary>
    public interface ICommandHandler<TCommand, TResult> : IHasWrapper where TCommand : ICommand<TResult>
    {
        Future<TResult> Execute(TCommand command);
    }


    public interface IHasWrapper
    {
        /// <summary>
        /// Returns object, so the caller must cast to the matching wrapper type; a wrong cast fails
        /// at runtime.
        /// </summary>
        object CreateWrapper();
    }

    public interface IHandlerWrapper
    {
        /// <summary>
        /// Untyped entry point: the command arrives as ICommand, and the wrapper must downcast it
        /// to its own command type.
        /// </summary>
        Future Handle(ICommand command);
    }

    public interface IHandlerWrapper<TResult>
    {
        Future<TResult> Handle(ICommand<TResult> command);
    }
}
