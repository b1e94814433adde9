/*
 * Pairs a level number with its level definition for IAppRouter.OpenPlayground.
 */
using Assets.game.model.levels;

namespace Assets.game
{
    struct GameBundle
    {
        public int levelNum;
        public LevelDef levelDef;
    }
}
