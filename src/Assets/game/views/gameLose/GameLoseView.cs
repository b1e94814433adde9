/*
 * Lose screen that shows the level number, hosts a backpack strip, and forwards relive, replay and
 * quit clicks to the model. The backpack gets its model on activation and loses it on
 * deactivation, and the level text is refreshed on each Render after the base render.
 */
using Assets.game.views.collection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.gameLose {

    public sealed class GameLoseView : UIAnimatedView<IGameLose> {
        public TMP_Text m_levelNumText;
        public CollectionHorizontalItemsView m_backpack;
        public Button m_reliveButton;
        public Button m_replayButton;
        public Button m_quitButton;
        
        protected override void Awake() {
            base.Awake();
            m_reliveButton.onClick.AddListener(() => model.OnRelive());
            m_replayButton.onClick.AddListener(() => model.OnReplay());
            m_quitButton.onClick.AddListener(() => model.OnQuit());
        }

        protected override void Activate() {
            base.Activate();
            m_backpack.SetModel(model.backpack);
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_backpack.ResetModel();
        }

        protected override void Render() {
            base.Render();
            m_levelNumText.text = model.levelNum.value;
        }
    }

}
