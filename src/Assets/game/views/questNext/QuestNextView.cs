/*
 * On each render, copies the next quest's description and number texts from the model into the two
 * labels.
 */
namespace Assets.game.views.questNext
{
    using UnityEngine;
    using TMPro;

    public class QuestNextView : UIAnimatedView<QuestNextViewModel>
    {
        [NotNull] public TMP_Text m_questDesc;
        [NotNull] public TMP_Text m_questNumber;

        protected override void Render()
        {
            m_questDesc.text = model.questDesc.value;
            m_questNumber.text = model.questNumber.value;
        }
    }
}
