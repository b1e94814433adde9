/*
 * Declares the analytics events the game reports. They cover purchases, rewarded and interstitial
 * ad views, roulette spins, tutorial steps, collection and daily or weekly bonuses, rate-us
 * answers, opening and buying chapters, starting and completing levels, and startup steps. Each
 * method takes only the data its event needs, such as an item key with its ItemRarity, a level
 * name or a day number.
 */
using Assets.game.model.item;

namespace Assets.game.logic.analytics
{
    public interface IAnalytics
    {
        void PurchaseTicket(string item);

        void PurchaseItem(string item, ItemRarity rarity);

        void PurchaseStarterpack(string item);

        void WatchRouletteRewardedAd();

        void WatchInterstitialAd();

        void GameTutorialStarted();
        void GameTutorialCompleted();

        void SpinRouletteTicket();

        void GameTrigger(string name, string step);

        void SpinRouletteGold(int gold);

        void GrabCollectionReward(string item);

        void GrabDailyBonus();

        void OpenStore();

        void OpenPvp();

        void WatchIntroInterstitialAd();

        void WatchGoldenChestRewardedAd();

        void WatchWoodenChestRewardedAd();

        void WatchGameCleaningRewardedAd();

        void WatchCollectionRewardedAd(string key, ItemRarity rarity);

        void WatchDailyBonusRewardedAd();

        void WatchGameDoubleRewardedAd(string level);

        void WatchGameReliveRewardedAd(string level);

        void GrabWeekBonus(int day);

        void RateUsCancelled();
        void RateUsSetRate(int rate);

        void OpenChapter(string chapter);

        void BuyChapter(string chapter);

        void StartLevel(string level);

        void BuyItem(string item, ItemRarity rarity);

        /// <summary>
        /// Takes the whole result bundle, a float time and a replay flag.
        /// </summary>
        void LevelCompleted(GameResultBundle result, float time, bool isReplay);

        void StartupStep(string step, string substep);
    }
}
