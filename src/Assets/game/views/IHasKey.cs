/*
 * Anything identified by a string key; many view models here implement it.
 */
namespace Assets.game.views
{
    public interface IHasKey
    {
        string key { get; }
    }
}
