/*
 * Base classes for grid cells. The two-parameter form lets a view typed to a concrete model serve
 * a grid of a base model type. Its explicit interface members cast the base model down, so passing
 * a model of another concrete type throws InvalidCastException.
 */
using DraneTro.Async;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.game.views.common.grid {
	public abstract class GridItemView<TItemViewModel> : UIView<TItemViewModel>, IGridItemView<TItemViewModel>
			where TItemViewModel : IHasKey {
		public abstract Vector2 CalcSize([NotNull] TItemViewModel model);
	}

	public abstract class GridItemView<TItemViewModel, TItemViewModelBase> :
			UIView<TItemViewModel>, IGridItemView<TItemViewModelBase>
			where TItemViewModel : IHasKey, TItemViewModelBase {
		TItemViewModelBase IView<TItemViewModelBase>.model {
			get { return model; }
		}

		Vector2 IGridItemView<TItemViewModelBase>.CalcSize([NotNull] TItemViewModelBase model) {
			return CalcSize((TItemViewModel)model);
		}

		void IView<TItemViewModelBase>.SetModel([NotNull] TItemViewModelBase model) {
			SetModel((TItemViewModel)model);
		}

		public abstract Vector2 CalcSize([NotNull] TItemViewModel model);
	}
}
