/*
 * Checkpoint panel that shows the model's gold text on Render and raises the m_onAnimated event
 * for its listeners when Animate is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.game.views.game {

    public sealed class GameCheckpointView : UIView<IGameCheckpointViewModel>,
                                                 IGameCheckpointView {
        public TMP_Text m_goldText;
        public UnityEvent m_onAnimated;

        protected override void Render() {
            m_goldText.text = model.gold.value;
        }

        public void Animate() {
            m_onAnimated.Invoke();
        }
    }

}
