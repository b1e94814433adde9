/*
 * Groups three item collections: knives, characters and boxes.
 */
namespace Assets.game.views.collection
{
    public interface ICollection
    {
        ICollectionItems knives { get; }

        ICollectionItems characters { get; }

        ICollectionItems boxes { get; }
    }
}
