/*
 * Five main scroll screens; Home is third, with value 2.
 */
namespace Assets.game.scenes.mainScrollView
{
    public enum ScreenType
    {
        Store,
        Sets,
        Home,
        Collection,
        Roulette,
    }
}
