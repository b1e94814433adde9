/*
 * List cell for a bonus entry. It shows a grab group or a locked group depending on the model's
 * revealed atom, and passes grab and info clicks to the model's callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.collection
{
    public sealed class CollectionBonusView : CollectionItemView<ICollectionBonusViewModel>
    {
        public Button m_grabButton;
        public Button m_infoButton;
        public GameObject m_grabGroup;
        public GameObject m_lockedGroup;

        protected override void Awake()
        {
            base.Awake();

            m_grabButton.onClick.AddListener(() => { model.OnGrabClick(); });
            m_infoButton.onClick.AddListener(() => { model.OnInfoClick(); });
        }

        /// <summary>
        /// Ignores the model and returns the cell's own rect size, so every bonus cell keeps the
        /// prefab's laid-out size.
        /// </summary>
        protected override Vector2 CalcSize(ICollectionBonusViewModel model)
        {
            return rectTransform.rect.size;
        }

        protected override void Render()
        {
            base.Render();

            // Revealed true shows the grab group and enables the grab button; false shows only the
            // locked group and disables grab, so a locked bonus can't be grabbed.
            bool revealed = model.revealed.value;

            m_grabGroup.SetActive(revealed);
            m_lockedGroup.SetActive(!revealed);

            m_grabButton.interactable = model.revealed.value;
        }
    }

    /// <summary>
    /// Plain settable model whose click methods forward to the onGrabClick and onInfoClick
    /// delegates.
    /// </summary>
    public class CollectionBonusViewModel : ICollectionBonusViewModel
    {
        public string key
        {
            get;
            set;
        }

        public DraneTro.Async.IAtom<bool> revealed
        {
            get;
            set;
        }

        public Action onGrabClick
        {
            get;
            set;
        }

        public Action onInfoClick
        {
            get;
            set;
        }

        public void OnGrabClick()
        {
            onGrabClick.TryInvoke();
        }

        public void OnInfoClick()
        {
            onInfoClick.TryInvoke();
        }
    }
}
