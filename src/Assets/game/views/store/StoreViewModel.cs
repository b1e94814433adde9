/*
 * Store screen model holding the array of item models, matched to item views by index.
 */
namespace Assets.game.views.store
{
	public class StoreViewModel : IStoreViewModel
	{
		public IStoreItemModel[] items
		{
			get;
			set;
		}
	}
}
