/*
 * Carries a level's number and definition, its old and new star counts and an award array, for
 * OpenGameResult and LevelCompleted.
 */
using Assets.game.model.levels;
using Assets.game.model.shared.award;

namespace Assets.game
{
    public struct GameResultBundle
    {
        public int levelNum;
        public LevelDef levelDef;
        public int oldStars;
        public int newStars;
        public AwardDef[] awards;
    }
}
