/*
 * Chest panel that shows a title, forwards unlock-button clicks to the model, and exposes the
 * unlock button's world position as unlockPoint.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game {

    public sealed class GameChestView : UIAnimatedView<IGameChestViewModel>, IGameChestView {
        public TMP_Text m_titleText;
        public Button m_unlockButton;

        public Vector3 unlockPoint => m_unlockButton.transform.position;
        
        protected override void Awake() {
            base.Awake();
            m_unlockButton.onClick.AddListener(() => model.OnUnlockClick());
        }

        protected override void Render() {
            // The base render runs first, and then the title text is refreshed from the model.
            base.Render();
            m_titleText.text = model.title.value;
        }
    }

}
