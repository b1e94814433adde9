/*
 * Wraps an action in an atom, updates it once, then adds it to the binding.
 */
using System;
using DraneTro.Async;


namespace Assets.game.views
{
	static class BindingExtension
	{
		public static void React(this Binding binding, Action action)
		{
			var atom = Atom.Action(action);
			atom.Update(false);

			binding += atom;
		}
	}
}
