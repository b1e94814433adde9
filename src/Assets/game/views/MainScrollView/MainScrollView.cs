/*
 * Pairs a scroll view that holds a horizontal snap scroller and a content parent with an empty
 * model class for the scroll model interface.
 */
using Assets.game.views.common;
using DraneTro.Async;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Assets.game.views.MainScrollView
{
    public sealed class MainScrollView : UIView<IMainScrollModel>
    {
        public HorizontalScrollSnap ScrollSnap;
        public Transform ContentParent;
    }

    public class MainScrollModel : IMainScrollModel
    {
    }
}
