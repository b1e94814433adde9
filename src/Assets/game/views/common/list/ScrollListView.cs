/*
 * Virtualised scrolling list: only items inside the viewport get pooled views, but every item's
 * size still counts toward the content size. Scroll events store the content position in
 * m_scrollValue. m_countersUpdater turns that position into counts of items hidden before the
 * viewport and items shown in it. m_visiblePanels slices the model's items with those counts, and
 * Render positions the slice along one axis and resizes the content. Each size comes from the view
 * that ResolveView picks for a model.
 */
using System.Linq;
using DraneTro.Async;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.common.list {
	[RequireComponent(typeof(ScrollRect))]
	public abstract class ScrollListView<TItemView, TItemModel> : UIView<IListViewModel<TItemModel>>
			where TItemView : IListItemView<TItemModel> where TItemModel : IHasKey {
		public enum ScrollDirection {
			Vertical,
			Horizontal
		}

		public enum ChildrenAnchor {
			Inherit,
			Center,
			Stretch
		}

		[Header("Layout")]
		public RectOffset m_offset;

		[Tooltip("Spacing not implemented yet")]
		public float m_spacing = 0;

		public ScrollDirection m_direction = ScrollDirection.Vertical;
		public ChildrenAnchor m_childrenAnchor = ChildrenAnchor.Inherit;

		private ScrollRect m_scroll;
		private RectTransform m_content;

		private PooledKeyedViewList<TItemView, TItemModel> m_panelViews;

		private Atom<bool> m_countersUpdater;

		private Atom<int> m_hiddenCount = Atom.Value(0);
		private Atom<int> m_visibleCount = Atom.Value(0);

		private Atom<float> m_scrollValue = Atom.Value(0f);
		private Atom<TItemModel[]> m_visiblePanels;

		private bool m_vertical;

		private Vector2 listSize {
			get { return rectTransform.rect.size; }
		}

		public ScrollRect scroll {
			get { return m_scroll; }
		}

		protected override void Awake() {
			base.Awake();
			m_scroll = GetComponent<ScrollRect>();
			m_vertical = m_direction == ScrollDirection.Vertical;
			m_content = m_scroll.content;

			m_scroll.onValueChanged.AddListener(OnScrollChanged);

			// Items are walked in order, with contentStartOffset as each item's start. An item is
			// hidden when its end lies before the viewport start, and counted when its start lies
			// before the viewport end, so visible minus hidden is the number in view. Example:
			// vertical list, top offset 10, items 100 tall, content at y 250, list 300 tall. Items
			// 0 and 1 are hidden and items 0 to 5 start before 550, giving 2 hidden and 4 visible.
			m_countersUpdater = Atom.Func(() => {
				// The value is discarded; the read only ties this function to the scroll position.
				m_scrollValue.Get();

				int hidden = 0;
				int visible = 0;

				float listSizeInPlace;
				float originPosition;
				float contentStartOffset;

				if (m_vertical) {
					listSizeInPlace = listSize.y;
					originPosition = m_content.anchoredPosition.y;
					contentStartOffset = m_offset.top;
				}
				else {
					listSizeInPlace = listSize.x;
					// Content scrolled left has a negative x, so it is negated to get a distance
					// along the axis.
					originPosition = -m_content.anchoredPosition.x;
					contentStartOffset = m_offset.left;
				}

				TItemModel[] items = model.items.value;
				for (int i = 0; i < items.Length; i++) {
					var size = CalcSize(items[i]);

					float panelSize = m_vertical ? size.y : size.x;

					if (originPosition > contentStartOffset + panelSize) {
						hidden++;
					}

					if (contentStartOffset < originPosition + listSizeInPlace) {
						visible++;
					}

					contentStartOffset += panelSize;
				}

				m_hiddenCount.value = hidden;
				m_visibleCount.value = visible - hidden;
				return false;
			});

			m_visiblePanels = Atom.Func(() => model.items.value.Skip(m_hiddenCount.value).Take(m_visibleCount.value).ToArray());
		}

		void OnScrollChanged([NotNull] Vector2 value) {
			var position = m_content.anchoredPosition;
			m_scrollValue.value = m_vertical ? position.y : position.x;
		}

		protected override void Activate() {
			// Activation resets to the top-left corner; in a ScrollRect, vertical normalized
			// position 1 is the top.
			m_scroll.horizontalNormalizedPosition = 0f;
			m_scroll.verticalNormalizedPosition = 1f;

			if (m_panelViews == null) {
				m_panelViews = new PooledKeyedViewList<TItemView, TItemModel>(ResolveView, m_content, false);
			}

			m_panelViews.Activate();

			m_countersUpdater.Get();
		}

		protected Vector2 CalcSize(TItemModel itemModel) {
			var itemView = ResolveView(itemModel);
			return itemView.CalcSize(itemModel);
		}

		protected override void Deactivate() {
			base.Deactivate();

			m_countersUpdater.Deactivate();
			m_panelViews.RemoveAll();
		}

		protected override void Render() {
			// Render walks all items in order with one running position and index. Hidden items
			// only advance the position, the visible slice gets placed, and the remaining items
			// only count toward size. Only the first scrollableItemsCount items add to the content
			// length.
			int visibleFromStart = m_hiddenCount.value;
			float contentHeight = m_vertical ? m_offset.top : m_offset.left;
			int scrollableCount = model.scrollableItemsCount.value;

			var items = model.items.value;

			float position = m_vertical ? m_offset.top : m_offset.left;

			//skip hidden
			int index = 0;
			while (index < visibleFromStart) {
				var size = CalcSize(items[index]);
				float panelSize = m_vertical ? size.y : size.x;
				position += panelSize;

				if (index < scrollableCount) {
					contentHeight += panelSize;
				}

				index++;
			}

			//set visible
			var dir = m_vertical ? Vector2.down : Vector2.right;

			m_panelViews.Render(m_visiblePanels.value, (v, m) => {
				SetChildAnchor(v.rectTransform);
				var size = v.CalcSize(m);
				float panelSize = m_vertical ? size.y : size.x;
				v.rectTransform.anchoredPosition = FixPosition(dir * position, v.rectTransform.pivot, size);
				position += panelSize;

				if (index < scrollableCount) {
					contentHeight += panelSize;
				}

				index++;
			});

			//skip the rest
			while (index < items.Length) {
				var size = CalcSize(items[index]);
				float panelSize = m_vertical ? size.y : size.x;
				position += panelSize;

				if (index < scrollableCount) {
					contentHeight += panelSize;
				}

				index++;
			}

			var sizeDelta = m_content.sizeDelta;

			if (m_vertical) {
				sizeDelta.y = contentHeight + m_offset.bottom;
			}
			else {
				sizeDelta.x = contentHeight + m_offset.right;
			}

			m_content.sizeDelta = sizeDelta;
		}

		/// <summary>
		/// The cross-axis anchors follow m_childrenAnchor: Inherit keeps stretch anchors and
		/// centres anything else. The scroll axis is pinned to the top for vertical lists and to
		/// the left for horizontal ones.
		/// </summary>
		protected void SetChildAnchor(RectTransform rect) {
			float min = m_vertical ? rect.anchorMin.x : rect.anchorMin.y;
			float max = m_vertical ? rect.anchorMax.x : rect.anchorMax.y;

			switch (m_childrenAnchor) {
				case ChildrenAnchor.Inherit:
					if (!RectTools.IsStretchAnchors(min, max)) {
						RectTools.SetCenterAnchors(out min, out max);
					}

					break;
				case ChildrenAnchor.Center:
					RectTools.SetCenterAnchors(out min, out max);
					break;
				case ChildrenAnchor.Stretch:
					RectTools.SetStretchAnchors(out min, out max);
					break;
			}

			if (m_direction == ScrollDirection.Vertical) {
				rect.anchorMin = new Vector2(min, 1f);
				rect.anchorMax = new Vector2(max, 1f);
			}
			else {
				rect.anchorMin = new Vector2(0f, min);
				rect.anchorMax = new Vector2(0f, max);
			}
		}

		/// <summary>
		/// Converts a position of the item's top-centre corner (vertical) or middle-left corner
		/// (horizontal) into an anchoredPosition for its pivot and size.
		/// </summary>
		protected Vector2 FixPosition(Vector2 position, Vector2 pivot, Vector2 size) {
			if (m_direction == ScrollDirection.Vertical) {
				return RectTools.CornerPositionToAnchored(position, pivot, size, RectTools.Corner.TopCenter);
			}

			return RectTools.CornerPositionToAnchored(position, pivot, size, RectTools.Corner.MiddleLeft);
		}

		protected abstract TItemView ResolveView(TItemModel itemModel);
	}
}
