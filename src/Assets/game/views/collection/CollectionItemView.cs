/*
 * Base for collection list cells, tying a specific item model type to the shared collection item
 * cell.
 */
using Assets.game.views.common.list;

namespace Assets.game.views.collection
{
	public abstract class CollectionItemView<TCollectionItemViewModel> : ListItemView<TCollectionItemViewModel, ICollectionItemViewModel>, ICollectionItemView
		where TCollectionItemViewModel : ICollectionItemViewModel
	{
		
	}
}
