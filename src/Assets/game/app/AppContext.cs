/*
 * Implements IAppContext as a thin facade over the App instance and a table of command handlers.
 * RegisterCommandHandlers must run before any command is executed. It fills m_handlers with
 * wrappers keyed by command type, and ExecuteCommand later looks them up by the command's exact
 * runtime type. The remaining methods forward UI requests (toasts, currency animations, header and
 * footer visibility) to App's views and currencies model. The footer's shown state is tracked
 * locally so that repeated requests are skipped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.game.commands;
using Assets.game.views.currencies;
using DraneTro;
using DraneTro.Async;
using DraneTro.Audio;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.app
{
    public class AppContext : IAppContext
    {
        // ---

        internal AppContext(App app)
        {
            m_app = app;
        }

        // ---

        public void RegisterCommandHandlers()
        {
            var handlerTypes = CommandHandlerUtility.ResolveCommandHandlers();
	        foreach (var handlerType in handlerTypes)
	        {
		        // Index [0] assumes every resolved type carries CommandHandlerAttribute; a type
		        // without it throws IndexOutOfRangeException.
		        var handlerAttribute =
			        (CommandHandlerAttribute) handlerType.GetCustomAttributes(typeof(CommandHandlerAttribute), false)[0];
		        // Requires a public parameterless constructor and an IHasWrapper implementation.
		        // The dictionary stores the wrapper, not the handler itself.
		        var handler = (IHasWrapper) Activator.CreateInstance(handlerType);
		        // Dictionary.Add throws on a duplicate command type, so two handlers for one
		        // command fail here, and so does a second call of this method.
		        m_handlers.Add(handlerAttribute.commandType, handler.CreateWrapper());
	        }
        }

        /// <summary>
        /// Unlike the generic overload, a missing handler throws immediately instead of returning a
        /// failed Future.
        /// </summary>
        public Future ExecuteCommand(ICommand command)
        {
            object handler;
            // The lookup uses the exact runtime type, so a command subclass does not reach a
            // handler registered for its base type.
            if (!m_handlers.TryGetValue(command.GetType(), out handler))
                throw new InvalidOperationException("No handler for " + command.GetType());

            var handlerWrapper = (IHandlerWrapper) handler;
            return handlerWrapper.Handle(command);
        }

        public Future<TResult> ExecuteCommand<TResult>(ICommand<TResult> command)
        {
            object handler;
            if (!m_handlers.TryGetValue(command.GetType(), out handler))
                return Future.Error<TResult>(new CommandHandlerNotFoundException(command.GetType()));

            // The stored wrapper must implement IHandlerWrapper<TResult> for the command's result
            // type, or this cast throws.
            var handlerWrapper = (IHandlerWrapper<TResult>) handler;
            return handlerWrapper.Handle(command);
        }

        public void Toast(string message)
        {
            m_app.currenciesView.Toast(message);
        }

        public void SimulateCurrency(string item, int amount, Vector2 position, CurrencyPositionType type = CurrencyPositionType.Legacy)
        {
            m_app.currenciesView.SimulateCurrency(item, amount, position, type);
            // The currency sound is played on every call, alongside the view's animation request.
            Audio.GetPlayer(Defines.Audio.CURRENCY).Play();
        }

        private void HideFooter()
        {
            // m_footerVisible starts false, so a hide request is ignored until the footer has been
            // shown once through this class.
            if (!m_footerVisible)
                return;

            m_footerVisible = false;
            m_app.footerPanelView.Hide();
        }

        private void ShowFooter()
        {
            if (m_footerVisible)
                return;

            m_footerVisible = true;
            m_app.footerPanelView.Show();
        }

        public void SetActiveFooter(bool value)
        {
            if (value)
                ShowFooter();
            else
                HideFooter();
        }

        public void MainMenuScroll(int index)
        {
            m_app.footerPanelView.OnScroll(index);
        }

        public void UpdateAmounts()
        {
            m_app.currenciesModel.UpdateAmounts();
        }

        public void FreezeAmounts()
        {
            m_app.currenciesModel.FreezeAmounts();
        }

        /// <summary>
        /// A null argument leaves that element unchanged. For example, (true, null, null, null,
        /// false) shows the back button, hides the footer and touches nothing else.
        /// </summary>
        public void SetHeaderEnabled(bool? back, bool? gold, bool? ticket, bool? settings, bool? footer)
        {
            if (back.HasValue)
                m_app.currenciesModel.SetBackVisible(back.Value);
            if (gold.HasValue)
                m_app.currenciesModel.SetGoldVisible(gold.Value);
            if (ticket.HasValue)
                m_app.currenciesModel.SetTicketVisible(ticket.Value);
            if (settings.HasValue)
                m_app.currenciesModel.SetSettingsVisible(settings.Value);
            if (footer.HasValue)
                SetActiveFooter(footer.Value);
        }

        // ---
        readonly App m_app;
        bool m_footerVisible;
        readonly Dictionary<Type, object> m_handlers = new Dictionary<Type, object>();
    }

    public class CommandHandlerNotFoundException : Exception
    {
        /// <summary>
        /// The message uses the short type Name, without the namespace.
        /// </summary>
        public CommandHandlerNotFoundException(Type commandType)
            : base(string.Format("Handler for command of type {0} not found", commandType.Name))
        {
        }
    }
}
