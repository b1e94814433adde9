/*
 * Pause screen whose resume, exit and replay buttons run the model's matching actions. It also
 * hosts a backpack strip whose model is set when the view activates and cleared when it
 * deactivates.
 */
using Assets.game.views.collection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class GamePauseView : UIAnimatedView<GamePauseViewModel>
    {
        public CollectionHorizontalItemsView m_backpackView;
        public Button m_resumeButton;
        public Button m_exitButton;
        public Button m_replayButton;

        protected override void Awake()
        {
            base.Awake();
            // Each lambda reads model at click time, so the current model's action runs.
            m_resumeButton.onClick.AddListener(() => model.onResume.TryInvoke());
            m_exitButton.onClick.AddListener(() => model.onExit.TryInvoke());
            m_replayButton.onClick.AddListener(() => model.onReplay.TryInvoke());
        }

        protected override void Activate()
        {
            base.Activate();
            // The backpack is bound after base activation, and it is reset after base
            // deactivation.
            m_backpackView.SetModel(model.backpack);
        }
        protected override void Deactivate()
        {
            base.Deactivate();
            m_backpackView.ResetModel();
        }
    }
}
