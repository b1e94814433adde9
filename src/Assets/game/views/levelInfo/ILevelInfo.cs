/*
 * Level info model: star entries, level number, reward text and a play handler.
 */
using DraneTro.Async;

namespace Assets.game.views.levelInfo
{
    public interface ILevelInfo
    {
        ILevelInfoStar[] stars { get; }

        IAtom<string> levelNum { get; }

        IAtom<string> reward { get; }

        void OnPlay();
    }
}
