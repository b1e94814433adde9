/*
 * Wraps the sets list model passed to the constructor, for SetsView.
 */
namespace Assets.game.views.sets
{
    public class SetsViewModel : ISetsViewModel
    {
        public SetsViewModel(ISetsListModel setsListModel)
        {
            Sets = setsListModel;
        }

        public ISetsListModel Sets { get; private set; }
    }
}
