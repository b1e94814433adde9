/*
 * Shows the week bonus panel: a grab or locked state, the time-left text, and reward items laid
 * out in rows that wrap and are centered after a wrap. Render reads the atoms the view-model
 * supplies. Activate lazily builds a pooled view list that picks a prefab for each item view-model
 * type, Deactivate empties it, and the grab button forwards clicks to the model's onGrab action.
 * WeekBonusViewModel only holds those atoms and that action.
 */
using System;
using System.Linq;
using Assets.game.views.weekBonus.items;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.weekBonus
{
    public sealed class WeekBonusView : UIAnimatedView<IWeekBonusViewModel>
    {
        [NotNull]
        public RectTransform m_itemViewParent;
        [NotNull]
        public WeekBonusCurrencyItemView m_currencyViewPrefab;
        [NotNull]
        public WeekBonusKnifeItemView m_knifeViewPrefab;
        [NotNull]
        public WeekBonusCharacterItemView m_characterViewPrefab;
        [NotNull]
        public GameObject m_grabRoot;
        [NotNull]
        public GameObject m_lockedRoot;
        
        public Button m_grabButton;
        public TMP_Text m_timeLeft;

        private PooledKeyedViewList<IWeekBonusItemView, IWeekBonusItemViewModel> m_itemViews;

        protected override void Awake()
        {
            base.Awake();
            
            // The lambda reads model when the button is clicked, so a model assigned after Awake
            // is the one used.
            m_grabButton.onClick.AddListener(() => model.onGrab.TryInvoke());
        }

        protected override void Activate()
        {
            base.Activate();

            if (m_itemViews == null)
            {
                // Interfaces are checked in this order, so the first one a model implements picks
                // the prefab; a model matching none of the three throws ArgumentException.
                m_itemViews = new PooledKeyedViewList<IWeekBonusItemView, IWeekBonusItemViewModel>(model =>
                {
                    if (model is IWeekBonusCurrencyItemViewModel)
                    {
                        return m_currencyViewPrefab;
                    }

                    if (model is IWeekBonusKnifeItemViewModel)
                    {
                        return m_knifeViewPrefab;
                    }

                    if (model is IWeekBonusCharacterItemViewModel)
                    {
                        return m_characterViewPrefab;
                    }

                    throw new ArgumentException();
                }, m_itemViewParent, false);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            
            m_itemViews.RemoveAll();
        }

        protected override void Render()
        {
            base.Render();

            var canGrab = model.canGrab.value;
            
            m_grabRoot.SetActive(canGrab);
            m_lockedRoot.SetActive(!canGrab);
            m_grabButton.interactable = canGrab;
            m_timeLeft.text = model.timeLeft.value;

            var items = model.items.value;
            // Sizes are truncated to int. x and y track the top-left corner of the next view, and
            // count is the number of views already placed.
            var maxWidth = (int) m_itemViewParent.sizeDelta.x;
            var count = 0;
            var x = 0;
            var y = 0;

            m_itemViews.Render(items, (view, model) =>
            {
                var width = (int) view.rectTransform.sizeDelta.x;
                var height = (int) view.rectTransform.sizeDelta.y;
                
                // Wrapping
                if (x + width > maxWidth)
                {
                    // A view that would pass the right edge starts a new row one view height down.
                    // Because the test is >, a view ending exactly at maxWidth stays on the
                    // current row.
                    y += height;
                    var rowWidth = 0;
                    // This sums the prefab widths of the items from this one onward that fit in
                    // one row, and x then centers that row. Example: maxWidth 300, four items 100
                    // wide; the fourth wraps, only it is left, innerWidth is 100, so x = (300 -
                    // 100) / 2 = 100.
                    var innerWidth = items
                        .Skip(count)
                        .TakeWhile(o => (rowWidth += GetSize(o)) <= maxWidth)
                        .Sum(o => GetSize(o));
                    
                    x = (maxWidth - innerWidth) / 2;
                }

                // Place view
                Vector2 position;
                position.x = x;
                // UI y grows upward, so each new row gets a more negative y.
                position.y = -y;
                var viewPivot = view.rectTransform.pivot;
                var viewSize = view.rectTransform.sizeDelta;

                view.rectTransform.anchoredPosition = TopLeftCornerPositionToAnchored(position, viewPivot, viewSize);
                
                // Increment
                count++;
                x += width;
            });
        }
        
        /// <summary>
        /// Adds the pivot's offset from the top-left corner. Size (100, 50) with pivot (0.5, 0.5)
        /// placed at (0, 0) gives (50, -25).
        /// </summary>
        private static Vector2 TopLeftCornerPositionToAnchored(Vector2 position, Vector2 pivot, Vector2 size)
        {
            return position + new Vector2(size.x * pivot.x, -size.y * (1f - pivot.y));
        }

        /// <summary>
        /// Measures the prefab rather than a live view, using the same type-to-prefab mapping as
        /// the factory, so widths are known before those items' views are placed.
        /// </summary>
        private int GetSize(IWeekBonusItemViewModel model)
        {
            IWeekBonusItemView prefab;
            switch (model)
            {
                case IWeekBonusCurrencyItemViewModel _:
                    prefab = m_currencyViewPrefab;
                    break;
                case IWeekBonusKnifeItemViewModel _:
                    prefab = m_knifeViewPrefab;
                    break;
                case IWeekBonusCharacterItemViewModel _:
                    prefab = m_characterViewPrefab;
                    break;
                default:
                    prefab = null;
                    break;
            }
            return (int) prefab.rectTransform.sizeDelta.x;
        }
    }
    
    /// <summary>
    /// Passes the given atoms and grab action straight through to the view.
    /// </summary>
    public class WeekBonusViewModel : IWeekBonusViewModel
    {
        public WeekBonusViewModel(IAtom<IWeekBonusItemViewModel[]> items, IAtom<bool> canGrab, IAtom<string> timeLeft, Action onGrab)
        {
            this.items = items;
            this.canGrab = canGrab;
            this.timeLeft = timeLeft;
            this.onGrab = onGrab;
        }
        
        public IAtom<IWeekBonusItemViewModel[]> items { get; }
        public IAtom<bool> canGrab { get; }
        public IAtom<string> timeLeft { get; }
        public Action onGrab { get; }
    }
}
