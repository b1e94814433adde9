/*
 * Lays out keyed item views in wrapping rows inside its own RectTransform, then sets its height to
 * fit. Item views come from a pooled list that is created on first activation and cleared on
 * deactivation. Every size comes from the view that ResolveView picks for a model. The public
 * CalcSize predicts the same height without placing anything.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.game.views.common.grid {
	public abstract class GridView<TItemView, TItemViewModel> : UIView<IGridViewModel<TItemViewModel>>
			where TItemView : IGridItemView<TItemViewModel> where TItemViewModel : IHasKey {
		public RectOffset m_offset;
		public Vector2 m_space;

		public HorizontalAlignment m_horizontalAlignment;

		private PooledKeyedViewList<TItemView, TItemViewModel> m_itemViews;


		#region Unity

		protected override void Activate() {
			base.Activate();

			if (m_itemViews == null) {
				m_itemViews = new PooledKeyedViewList<TItemView, TItemViewModel>(ResolveView, rectTransform, false);
			}

			m_itemViews.Activate();
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_itemViews.RemoveAll();
		}

		protected override void Render() {
			base.Render();

			var items = model.items.value;
			int maxWidth = (int)rectTransform.rect.size.x - m_offset.horizontal;
			int startIndex = 0;

			float x = 0f;
			float y = m_offset.top;

			float? height = null;

			m_itemViews.Render(items, (view, model) => {
				var size = CalcSize(model);

				// A new row starts on the first item or when the item would cross maxWidth. The
				// loop then looks ahead to find the row's width and its tallest item. Example:
				// with maxWidth 280, items 100 wide and space 10, the width goes 100 then 210, and
				// 320 breaks, so the row is 210 wide.
				if (!height.HasValue || x + size.x > maxWidth) {
					float rowHeight = size.y;

					float width = size.x;

					for (int i = startIndex + 1; i < items.Length; i++) {
						var itemModel = items[i];
						var itemSize = CalcSize(itemModel);
						float requiredWidth = itemSize.x + m_space.x;

						if (width + requiredWidth <= maxWidth) {
							rowHeight = Mathf.Max(rowHeight, itemSize.y);
							width += requiredWidth;
						}
						else {
							break;
						}
					}

					if (height.HasValue) {
						y += height.Value + m_space.y;
					}

					height = rowHeight;

					// Left places the row at the left offset, Right at maxWidth minus the row
					// width, and any other value centres it. With the row above, centring gives x
					// = 35 + m_offset.left.
					float alignOffset = m_horizontalAlignment == HorizontalAlignment.Left
						? 0f
						: m_horizontalAlignment == HorizontalAlignment.Right
							? 1f
							: 0.5f;

					x = (maxWidth - width) * alignOffset + m_offset.left;
				}

				var position = new Vector2(x, -y);

				var rect = view.rectTransform;
				var pivot = rect.pivot;

				// change anchors to top left because of CornerPositionToAnchored
				rect.anchorMin = rect.anchorMax = new Vector2(0, 1);

				rect.anchoredPosition = RectTools.CornerPositionToAnchored(position, pivot, size, RectTools.Corner.TopLeft);

				// startIndex advances once per placed item and serves as the current item's index
				// for the next row's lookahead.
				startIndex++;
				x += size.x + m_space.x;
			});

			var sizeDelta = rectTransform.sizeDelta;

			// The loop never adds the last row's height, so it is added here together with the
			// bottom padding.
			sizeDelta.y = y + height.GetValueOrDefault() + m_offset.bottom;

			rectTransform.sizeDelta = sizeDelta;
		}

		Vector2 CalcSize(TItemViewModel itemModel) {
			var itemView = ResolveView(itemModel);
			return itemView.CalcSize(itemModel);
		}

		#endregion

		#region Public API

		[UsedImplicitly]
		public Vector2 CalcSize(IGridViewModel<TItemViewModel> model) {
			var rectSize = rectTransform.rect.size;
			float height = 0f, rowWidth = 0f, maxWidth = rectTransform.rect.size.x - m_offset.horizontal;
			var items = model.items.value;

			if (items.Length == 0) {
				return new Vector2(rectSize.x, m_offset.vertical);
			}

			var size = CalcSize(items[0]);
			float rowHeight = size.y;
			rowWidth = size.x;
			int rowsCount = 1;

			for (int i = 1; i < items.Length; i++) {
				size = CalcSize(items[i]);
				if (rowWidth + size.x + m_space.x <= maxWidth) {
					rowWidth += size.x + m_space.x;
					rowHeight = Mathf.Max(rowHeight, size.y);
				}
				else {
					height += rowHeight + m_space.y;
					rowWidth = size.x;
					rowHeight = size.y;
					rowsCount++;
				}
			}

			height += rowHeight + m_offset.vertical;

			return new Vector2(rectSize.x, height);
		}

		#endregion

		protected abstract TItemView ResolveView(TItemViewModel itemModel);
	}
}
