/*
 * Grid item view that can work out its size for a given model.
 */
using UnityEngine;

namespace Assets.game.views.common.grid
{
    public interface IGridItemView<TGridItemView> : IView<TGridItemView>
    {
        Vector2 CalcSize(TGridItemView model);
    }
}
