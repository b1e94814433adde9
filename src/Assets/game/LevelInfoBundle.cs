/*
 * Level number and definition passed to IAppRouter.OpenLevelInfo.
 */
using Assets.game.model.levels;

namespace Assets.game
{
    struct LevelInfoBundle
    {
        public int levelNum;
        public LevelDef levelDef;
    }
}
