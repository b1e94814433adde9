/*
 * On render, sets the quest title from the model; also exposes the gold root's position.
 */
namespace Assets.game.views.questCompleted
{
    using UnityEngine;
    using TMPro;

    public class QuestCompletedView : UIAnimatedView<QuestCompletedViewModel>
    {
        [NotNull] public TMP_Text m_questTitle;
        [NotNull] public Transform m_goldRoot;

        /// <summary>
        /// This is read anew on every access, so it follows any movement of the gold root.
        /// </summary>
        public Vector3 goldRootPosition => m_goldRoot.position;

        protected override void Render()
        {
            m_questTitle.text = model.questTitle.value;
        }
    }
}
