/*
 * Popup that shows a title, a message and, for positive ids, a tip icon chosen from a sprite
 * array.
 */
using TMPro;
using UnityEngine;

namespace Assets.game.views.game {

    public sealed class GameQueryView : UIAnimatedView<IGameQueryViewModel>,
                                               IGameQueryView {
        public TMP_Text m_titleText;
        public TMP_Text m_messageText;

        public UnityEngine.UI.Image icon_tip;
        public UnityEngine.Sprite[] iconForTips;
        public int idTip;
        protected override void Awake() {
            base.Awake();

        }

        protected override void Render() {
            base.Render();
            idTip = model.id.value;
            // Ids index iconForTips starting from 1, so id 2 picks iconForTips[1], and an id of 0
            // or below leaves the current sprite in place.
            if(idTip>0){icon_tip.sprite = iconForTips[idTip-1];}
            m_titleText.text = model.title.value;
            m_messageText.text = model.message.value;
        }
    }

}
