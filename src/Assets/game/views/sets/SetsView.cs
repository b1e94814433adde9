/*
 * Hands the model's Sets list model to the scroll list on activation and resets the list on
 * deactivation.
 */
namespace Assets.game.views.sets
{
    using Assets.game.views.common.list;
    using UnityEngine;
    using UnityEngine.UI;

    public class SetsView : UIView<ISetsViewModel>
    {
        [SerializeField]
        private SetsPanelsView m_setsView;
        protected override void Activate()
        {
            base.Activate();
            m_setsView.SetModel(model.Sets);
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            m_setsView.ResetModel();
        }

    }
}
