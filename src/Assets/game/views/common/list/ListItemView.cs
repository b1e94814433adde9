/*
 * Base class for list cells whose concrete model type narrows the list's base model type; its
 * explicit interface members cast down to that type. Show and Hide go through the optional
 * animation driver when one is assigned, and otherwise through the view's own behaviour.
 */
using DraneTro.Async;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.game.views.common.list {
	public abstract class ListItemView<TItemViewModel, TItemViewModelBase> :
			UIView<TItemViewModel>, IListItemView<TItemViewModelBase>
			where TItemViewModel : IHasKey, TItemViewModelBase {
		[CanBeNull]
		public ViewAnimationDriver m_animationDriver;

		TItemViewModelBase IView<TItemViewModelBase>.model {
			get { return model; }
		}

		Vector2 IListItemView<TItemViewModelBase>.CalcSize([NotNull] TItemViewModelBase model) {
			return CalcSize((TItemViewModel)model);
		}

		void IView<TItemViewModelBase>.SetModel([NotNull] TItemViewModelBase model) {
			SetModel((TItemViewModel)model);
		}

		protected abstract Vector2 CalcSize([NotNull] TItemViewModel model);

		#region UIView

		public override Future Show() {
			if (m_animationDriver != null) {
				return m_animationDriver.Show(this);
			}

			return base.Show();
		}

		public override Future Hide() {
			if (m_animationDriver != null) {
				return m_animationDriver.Hide(this);
			}

			return base.Hide();
		}

		#endregion
	}
}
