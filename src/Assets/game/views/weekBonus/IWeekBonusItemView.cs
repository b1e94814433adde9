/*
 * A view bound to one weekly bonus day's model, adding nothing to IView.
 */
namespace Assets.game.views.weekBonus
{
    public interface IWeekBonusItemView : IView<IWeekBonusItemViewModel>
    {
    }
}
