/*
 * Adapts handlers typed for one concrete command to the non-generic IHandlerWrapper interfaces, so
 * callers holding only an ICommand can dispatch to them. Handle casts the command to TCommand and
 * returns the handler's Future; the second class does the same for commands without a result.
 */
namespace Assets.game {
    using DraneTro.Async;

    public class HandlerWrapper<TCommandHandler, TCommand, TResult>
        : IHandlerWrapper<TResult>
        where TCommandHandler : ICommandHandler<TCommand, TResult>
        where TCommand : ICommand<TResult> {

        private TCommandHandler m_handler;

        public HandlerWrapper(TCommandHandler handler) {
            m_handler = handler;
        }

        public Future<TResult> Handle(ICommand<TResult> command) {
            // A command of any other concrete type throws InvalidCastException here, so each
            // wrapper must only receive its own command type.
            return m_handler.Execute((TCommand) command);
        }
    }

    public class HandlerWrapper<TCommandHandler, TCommand>
        : IHandlerWrapper
        where TCommandHandler : ICommandHandler<TCommand>
        where TCommand : ICommand {

        private TCommandHandler m_handler;

        public HandlerWrapper(TCommandHandler handler) {
            m_handler = handler;
        }

        public Future Handle(ICommand command) {
            return m_handler.Execute((TCommand) command);
        }
    }
}
