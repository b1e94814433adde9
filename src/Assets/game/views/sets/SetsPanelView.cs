/*
 * List item for one set. On activation it passes its own model to the embedded ThreeItemSetView.
 * Render picks the revealed or locked background and fills the title, the revealed caption and the
 * preview sprite. The row's height comes from the three-item view's rect: Render writes it into
 * sizeDelta, and CalcSize returns it with the panel's current width.
 */
namespace Assets.game.views.sets
{
    using Assets.game.views.collection;
    using Assets.game.views.common.list;
    using DraneTro.Unity.Pools;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    public class SetsPanelView : ListItemView<ISetsPanelViewModel, ISetsPanelViewModel>
    {
        [SerializeField]
        private ThreeItemSetView threeItemSetView;
        [SerializeField]
        private TMP_Text collectionName;
        [SerializeField]
        private TMP_Text revealedText;
        [SerializeField]
        private ImageSet imageSet;
        [SerializeField]
        private Image m_preview;

        protected override void Activate()
        {
            base.Activate();

            // The panel and the three-item view share one model object, so both render from the
            // same atoms.
            threeItemSetView.SetModel(model);
        }
        protected override void Deactivate()
        {
            base.Deactivate();
            threeItemSetView.ResetModel();
        }

        protected override void Render()
        {
            imageSet.SetImage(model.revealed.value ? "revealed": "locked");
            collectionName.text = model.title.value;
            revealedText.text = model.revealedTitle.value;
            m_preview.sprite = model.preview.value;
            // Only the height changes here; the width already in sizeDelta is kept.
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, threeItemSetView.GetSizeVertical());
            base.Render();
        }

        protected override Vector2 CalcSize(ISetsPanelViewModel model)
        {
            return new Vector2(rectTransform.rect.size.x, threeItemSetView.GetSizeVertical());
        }
    }
}
