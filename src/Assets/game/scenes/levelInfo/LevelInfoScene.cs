/*
 * Shows a level's info screen: its number, three stars with their gold rewards, the level reward
 * and whether a rewarded ad is ready. The play action opens a loader that then opens the
 * playground with this level. The level's saved data is read once, when the view model is built.
 */
using System;
using System.Linq;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Assets.game.model.shared.award;
using Assets.game.logic.ads;
using Assets.game.logic.account;
using Assets.game.scenes;
using Assets.game.views.levelInfo;

namespace Assets.game.scenes.levelInfo
{
    internal class LevelInfoScene : SingleViewScene<Assets.game.views.levelInfo.LevelInfoView, ILevelInfo>
    {
        private readonly LevelInfoBundle m_bundle;

        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        /// <summary>
        /// A star is lit when the saved star count reaches its number: with 2 stars saved, stars 1
        /// and 2 are lit and star 3 is not; with no saved data none is lit.
        /// </summary>
        private ILevelInfoStar CreateStar(int num, LevelData data) {
            return new LevelInfoStar(
                Atom.Func(() => num),
                Atom.Func(() => data != null && data.stars >= num),
                Atom.Func(() => Localization.Localize("GAMERESULT_REWARD_RIGHT", "gold", m_bundle.levelDef.GetAwardForStars(num))));
        }

        public LevelInfoScene(LevelInfoBundle bundle) {
            m_bundle = bundle;
            
            SetHeader(new HeaderState {
                back = true,
                gold = true,
                ticket = true,
                settings = false,
                footer = false
            });

            CreateView(
                Defines.UI.LevelInfo,
                CreateLevelInfo()
            );
        }

        protected override void OnBack()
        {
            base.OnBack();
        }

        private ILevelInfo CreateLevelInfo() {
            // The data reference is captured once here; the star atoms read its stars field but
            // never fetch a new LevelData.
            LevelData data = m_account.GetDataForLevel(m_bundle.levelDef.key);

            // Range(1, 3).Reverse() builds the stars in the order 3, 2, 1.
            return new LevelInfo(
                Atom.Func(() => Localization.Localize("GAMERESULT_LEVEL_NUM", "level", m_bundle.levelNum)),
                Enumerable.Range(1, 3)
                    .Reverse()
                    .Select(num => CreateStar(num, data))
                    .ToArray(),
                Atom.Func(() => Localization.Localize("GAMERESULT_REWARD", "gold", m_bundle.levelDef.reward)),
                Atom.Func(() => m_ads.IsGameRewardedReady),
                () => {
                    // Ignores taps that arrive after the scene lost focus, preventing a second
                    // loader.
                    if (sceneState != SceneState.Focused) return;

                    // A struct declared without new, so every field must be assigned before it is
                    // captured; only the level number and definition are copied from the scene's
                    // bundle.
                    GameBundle bundle;
                    bundle.levelNum = m_bundle.levelNum;
                    bundle.levelDef = m_bundle.levelDef;

                    router.OpenLoader(p => router.OpenPlayground(p, bundle));
                }
            );
        }
    }
}
