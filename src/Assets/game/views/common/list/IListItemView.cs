/*
 * List item view that works out a Vector2 size for a model.
 */
using UnityEngine;

namespace Assets.game.views.common.list
{
    public interface IListItemView<TListItemView> : IView<TListItemView>
    {
        Vector2 CalcSize(TListItemView model);
    }
}
