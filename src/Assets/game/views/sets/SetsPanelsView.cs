/*
 * Scroll list of set panels that resolves every item model to the same serialized SetsPanelView
 * template.
 */
namespace Assets.game.views.sets
{
    using Assets.game.views.common.list;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class SetsPanelsView : ScrollListView<SetsPanelView, ISetsPanelViewModel>
    {
        [SerializeField]
        private SetsPanelView setsPanelView;


        protected override SetsPanelView ResolveView(ISetsPanelViewModel itemModel)
        {
            return setsPanelView;
        }

    }
}
