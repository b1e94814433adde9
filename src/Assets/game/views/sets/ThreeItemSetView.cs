/*
 * Places a set's collection items into four fixed slots through a pooled keyed view list.
 * Activation defines two providers. One picks a prefab by the item model's interface. The other
 * returns parent transforms in turn: first, second, third, then reward. Render passes model.items
 * to the list and pins each view's anchors to the top-left. Deactivation removes all views.
 */
using Assets.game.views.collection;
using DraneTro.Unity.Pools;
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.sets
{
    public class ThreeItemSetView : UIView<ISetsPanelViewModel>
    {
        [SerializeField]
        private Transform firstItemParent;
        [SerializeField]
        private Transform secondItemParent;
        [SerializeField]
        private Transform thirdItemParent;
        [SerializeField]
        private Transform rewardParent;

        [SerializeField]
        private CollectionKnifeView itenPrefab;
        [SerializeField]
        private CollectionBonusView bonusPrefab;
        [SerializeField]
        private CollectionCurrencyView currencyPrefab;


       

        private PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel> itemViews;

        protected override void Activate()
        {
            base.Activate();
            // The parent provider captures this counter and advances it on every call.
            byte index = 0;

            Func<Transform> parentProvider = () =>
            {
                Transform newParent = null;
                // Each call moves one slot on and wraps after the reward slot, so the fifth call
                // returns firstItemParent again.
                switch (index)
                {
                    case 0:
                        newParent = firstItemParent;
                        break;
                    case 1:
                        newParent = secondItemParent;
                        break;
                    case 2:
                        newParent = thirdItemParent;
                        break;
                    case 3:
                        newParent = rewardParent;
                        break;
                    default:
                        break;
                }
                index++;
                if (index == 4)
                {
                    index = 0;
                }
                return newParent;
            };

            // Knife, bonus and currency item models get their matching prefab; any other type
            // throws.
            Func<ICollectionItemViewModel, ICollectionItemView> viewProvider = (model) =>
            {
                if (model is ICollectionKnifeViewModel)
                {
                    return itenPrefab;
                }
                if (model is ICollectionBonusViewModel)
                {
                    return bonusPrefab;
                }
                if (model is ICollectionCurrencyViewModel)
                {
                    return currencyPrefab;
                }
                throw new ArgumentNullException();
            };

            // The list is built only on the first activation, so later activations keep the first
            // providers, including their counter, and the new lambdas go unused.
            if (itemViews == null)
            {
                itemViews = new PooledKeyedViewList<ICollectionItemView, ICollectionItemViewModel>(viewProvider, parentProvider, false);
            }
            itemViews.Activate();
        }

        protected override void Render()
        {
            base.Render();
            itemViews.Render(model.items.value, (view, model) =>
            {
                // Anchoring both corners to (0, 1) pins each view to its parent's top-left corner,
                // whatever the prefab's own anchors were.
                view.rectTransform.anchorMax = view.rectTransform.anchorMin = new Vector2(0, 1);
            });
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            itemViews.RemoveAll();
        }

        /// <summary>
        /// This is the view's current rect height, so it reflects the layout at the moment of the
        /// call.
        /// </summary>
        public float GetSizeVertical()
        {
            return rectTransform.rect.size.y;
        }
    }
}
