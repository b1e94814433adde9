/*
 * Implements IAnalytics with empty bodies, so every event call returns at once and reports
 * nothing. It can be used wherever an IAnalytics is required and no backend should receive events.
 */
using Assets.game.model.item;

namespace Assets.game.logic.analytics.Dummy {
  /// <summary>
  /// Implements IAnalytics directly, not through BaseAnalytics, so no Report overloads or event
  /// name constants are involved.
  /// </summary>
  public sealed class DummyAnalytics : IAnalytics {
    /// <summary>
    /// Parameters are never read, so null or any other argument is accepted.
    /// </summary>
    public void StartupStep(string step, string substep) {
    }

    public void PurchaseStarterpack(string item) {
    }

    public void GameTutorialCompleted() {
    }

    public void GameTutorialStarted() {
    }

    public void GrabCollectionReward(string item) {
    }

    public void GrabDailyBonus() {
    }

    public void OpenStore() {
    }

    public void PurchaseItem(string item, ItemRarity rarity) {
    }

    public void PurchaseTicket(string item) {
    }

    public void SpinRouletteGold(int gold) {
    }

    public void SpinRouletteTicket() {
    }

    public void GameOver(int flips) {
    }

    public void WatchInterstitialAd() {
    }

    public void WatchIntroInterstitialAd() {
    }

    public void WatchRouletteRewardedAd() {
    }

    public void GameTrigger(string name, string step) {
    }

    public void WatchGoldenChestRewardedAd() {
    }

    public void WatchWoodenChestRewardedAd() {
    }

    public void WatchGameCleaningRewardedAd() {
    }

    public void WatchCollectionRewardedAd(string key, ItemRarity rarity) {
    }

    public void WatchDailyBonusRewardedAd() {
    }

    public void WatchGameDoubleRewardedAd(string level) {
    }

    public void WatchGameReliveRewardedAd(string level) {
    }

    public void GrabWeekBonus(int day) {
    }

    public void RateUsCancelled() {
    }

    public void RateUsSetRate(int rate) {
    }

    public void OpenChapter(string chapter) {
    }

    public void BuyChapter(string chapter) {
    }

    public void StartLevel(string level) {
    }

    public void OpenPvp() {
    }

    public void BuyItem(string item, ItemRarity rarity) {
    }

    /// <summary>
    /// The result is not read, so even a null result passes without error here.
    /// </summary>
    public void LevelCompleted(GameResultBundle result, float time, bool isReplay) {
    }
  }
}
