/*
 * Abstract analytics base that turns each game event into a call to one of seven abstract Report
 * overloads. Each overload takes an event name, then two to four positional arguments whose last
 * one is a string or an int; a single overload takes the event name alone. Subclasses supply
 * delivery by implementing Report. Every event method except GameOver is virtual, so a subclass
 * can send its own parameter shape for those. GameOver always goes through Report(evt, "flips",
 * count).
 */
using Assets.game.model.item;
using Assets.game.model.shared.award;

namespace Assets.game.logic.analytics {
  public abstract class BaseAnalytics : IAnalytics {
    /// <summary>
    /// Event names passed as the first Report argument; they are protected so subclasses that build
    /// their own parameters use the same names.
    /// </summary>
    protected const string EVENT_STARTUP = "Startup";
    protected const string EVENT_TUTORIAL = "Tutorial";
    protected const string EVENT_TRIGGER = "Trigger";

    protected const string EVENT_WATCHAD = "WatchAd";
    protected const string EVENT_PURCHASE = "Purchase";
    protected const string EVENT_BUY = "Buy";

    protected const string EVENT_SPINROULETTE = "SpinRoulette";
    protected const string EVENT_GRABROULETTEAWARD = "GrabRouletteAward";
    protected const string EVENT_GRABSETAWARD = "GrabSetAward";
    protected const string EVENT_GRABWEEKBONUS = "GrabWeekBonus";
    protected const string EVENT_GAMEOVER = "GameOver";
    protected const string EVENT_GRABDAILYBONUS = "GrabDailyBonus";
    protected const string EVENT_OPENSTORE = "OpenStore";
    protected const string EVENT_OPENPVP = "OpenPvp";
    protected const string EVENT_CHANGESPEED = "ChangeSpeed";
    protected const string EVENT_RATEUS = "RateUs";
    protected const string EVENT_UNLOCKCHAPTER = "UnlockChapter";
    protected const string EVENT_STARTLEVEL = "StartLevel";
    protected const string EVENT_COMPLETELEVEL = "CompleteLevel";
    protected const string EVENT_REPLAYLEVEL = "ReplayLevel";

    protected BaseAnalytics() {
    }

    public virtual void StartupStep(string step, string substep) {
      // A null or empty substep picks the shorter overload. StartupStep("load", null) reports step
      // with the value load, while StartupStep("load", "assets") passes all three parts, which
      // DevToDevAnalytics turns into the parameter "step.load" with the value "assets".
      if (string.IsNullOrEmpty(substep)) {
        Report(EVENT_STARTUP, "step", step);
      }
      else {
        Report(EVENT_STARTUP, "step", step, substep);
      }
    }

    /// <summary>
    /// Arguments are positional; the implementing class decides how they map to names and values.
    /// DevToDevAnalytics joins all but the last with '.' into one name and uses the last as the
    /// value.
    /// </summary>
    protected abstract void Report(string evt);
    protected abstract void Report(string evt, string p1, string p2);
    protected abstract void Report(string evt, string p1, int p2);
    protected abstract void Report(string evt, string p1, string p2, string p3);
    protected abstract void Report(string evt, string p1, string p2, int p3);
    protected abstract void Report(string evt, string p1, string p2, string p3, string p4);
    protected abstract void Report(string evt, string p1, string p2, string p3, int p4);

    public virtual void GameTrigger(string level, string step) {
      // The level is passed where other events pass a parameter name, and the step becomes its
      // value.
      Report(EVENT_TRIGGER, level, step);
    }

    public virtual void GameTutorialCompleted() {
      Report(EVENT_TUTORIAL, "step", "completed");
    }

    public virtual void GameTutorialStarted() {
      Report(EVENT_TUTORIAL, "step", "started");
    }

    public virtual void PurchaseStarterpack(string item) {
      Report(EVENT_PURCHASE, "starterpack", item);
    }

    public virtual void BuyItem(string item, ItemRarity rarity) {
      // The rarity key goes before the item name, so the four-argument overload receives "item",
      // the rarity key and the item.
      Report(EVENT_BUY, "item", ItemUtils.GetRarityKey(rarity), item);
    }

    public virtual void PurchaseItem(string item, ItemRarity rarity) {
      // Uses the five-argument overload: "knife", "item", the rarity key, then the item name.
      Report(EVENT_PURCHASE, "knife", "item", ItemUtils.GetRarityKey(rarity), item);
    }

    public virtual void PurchaseTicket(string item) {
      Report(EVENT_PURCHASE, "ticket", item);
    }

    public virtual void WatchRouletteRewardedAd() {
      Report(EVENT_WATCHAD, "rewarded", "roulette");
    }

    public virtual void WatchInterstitialAd() {
      Report(EVENT_WATCHAD, "interstitial", "game");
    }

    public virtual void WatchIntroInterstitialAd() {
      Report(EVENT_WATCHAD, "interstitial", "intro");
    }

    public virtual void SpinRouletteTicket() {
      // A ticket spin always reports a count of 1, while a gold spin reports the gold spent.
      Report(EVENT_SPINROULETTE, "ticket", 1);
    }

    public virtual void SpinRouletteGold(int gold) {
      Report(EVENT_SPINROULETTE, "gold", gold);
    }

    public void GameOver(int flips) {
      Report(EVENT_GAMEOVER, "flips", flips);
    }

    public virtual void GrabCollectionReward(string item) {
      Report(EVENT_GRABSETAWARD, "set", item);
    }

    public virtual void GrabDailyBonus() {
      // Events with no detail use the overload that takes only the event name.
      Report(EVENT_GRABDAILYBONUS);
    }

    public virtual void OpenStore() {
      Report(EVENT_OPENSTORE);
    }

    public virtual void OpenPvp() {
      Report(EVENT_OPENPVP);
    }

    public virtual void WatchGoldenChestRewardedAd() {
      Report(EVENT_WATCHAD, "rewarded", "goldenChest");
    }

    public virtual void WatchWoodenChestRewardedAd() {
      Report(EVENT_WATCHAD, "rewarded", "woodenChest");
    }

    public virtual void WatchGameCleaningRewardedAd() {
      Report(EVENT_WATCHAD, "rewarded", "gameCleaning");
    }

    public virtual void WatchDailyBonusRewardedAd() {
      Report(EVENT_WATCHAD, "rewarded", "dailybonus");
    }

    public virtual void WatchGameDoubleRewardedAd(string level) {
      // The level travels as a third argument, after the ad kind and the reward source.
      Report(EVENT_WATCHAD, "rewarded", "gamedouble", level);
    }

    public virtual void WatchGameReliveRewardedAd(string level) {
      Report(EVENT_WATCHAD, "rewarded", "gamerelive", level);
    }

    public virtual void WatchCollectionRewardedAd(string item, ItemRarity rarity) {
      Report(EVENT_WATCHAD, "rewarded", "item", ItemUtils.GetRarityKey(rarity), item);
    }

    public virtual void GrabWeekBonus(int day) {
      Report(EVENT_GRABWEEKBONUS, "day", day);
    }

    public virtual void RateUsCancelled() {
      Report(EVENT_RATEUS, "rate", "cancel");
    }

    public virtual void RateUsSetRate(int rate) {
      Report(EVENT_RATEUS, "rate", rate);
    }

    public virtual void OpenChapter(string chapter) {
      Report(EVENT_UNLOCKCHAPTER, "chapter", chapter);
    }

    public virtual void BuyChapter(string chapter) {
      Report(EVENT_BUY, "chapter", chapter);
    }

    public virtual void StartLevel(string level) {
      Report(EVENT_STARTLEVEL, "level", level);
    }

    public virtual void LevelCompleted(GameResultBundle result, float time, bool isReplay) {
      // Only the scene name is reported here; time and the result's other fields are ignored.
      // result.levelDef must not be null.
      var level = result.levelDef.scene;
      // A replay goes under its own event name, so replays and first completions are counted
      // apart.
      if (isReplay) {
        Report(EVENT_REPLAYLEVEL, "level", level);
      }
      else {
        Report(EVENT_COMPLETELEVEL, "level", level);
      }
    }
  }
}
