/*
 * Sends BaseAnalytics events to the DevToDev SDK as custom events. The constructor sets the
 * application version and the current level from the active scene's build index, then follows
 * scene changes to keep that level current. The generic Report overloads flatten positional
 * arguments: all but the last are joined with '.' into one parameter name, and the last is its
 * value. Purchases, buys, most ad views and level completion are overridden to send named
 * parameters such as item_type, category and ads_type.
 */
using Assets.game.model.item;
using Assets.game.model.shared.award;
using UnityEngine.SceneManagement;

namespace Assets.game.logic.analytics.DevToDev {
  public sealed class DevToDevAnalytics : BaseAnalytics {
    public DevToDevAnalytics() {
      global::DevToDev.Analytics.ApplicationVersion = UnityEngine.Application.version;
      // The active scene's index is set here because activeSceneChanged fires only on later
      // changes.
      global::DevToDev.Analytics.CurrentLevel(SceneManager.GetActiveScene().buildIndex);
      SceneManager.activeSceneChanged += OnSceneChanged;
    }

    protected override void Report(string evt) {
      global::DevToDev.Analytics.CustomEvent(evt);
    }

    protected override void Report(string evt, string p1, string p2) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam(p1, p2);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    protected override void Report(string evt, string p1, int p2) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam(p1, p2);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    protected override void Report(string evt, string p1, string p2, string p3) {
      var parms = new global::DevToDev.CustomEventParams();
      // For example, StartupStep("load", "assets") arrives as Report("Startup", "step", "load",
      // "assets") and becomes the parameter "step.load" with the value "assets".
      parms.AddParam(p1 + '.' + p2, p3);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    protected override void Report(string evt, string p1, string p2, int p3) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam(p1 + '.' + p2, p3);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    protected override void Report(string evt, string p1, string p2, string p3, string p4) {
      var parms = new global::DevToDev.CustomEventParams();
      // The three leading parts are joined into a single name such as "a.b.c", and p4 becomes its
      // value.
      parms.AddParam(p1 + '.' + p2 + '.' + p3, p4);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    protected override void Report(string evt, string p1, string p2, string p3, int p4) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam(p1 + '.' + p2 + '.' + p3, p4);
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }

    void OnSceneChanged(Scene sceneOld, Scene sceneNext) {
      // Unity gives build index -1 to scenes that are not in the build list; a change to one of
      // those keeps the last reported level.
      if (sceneNext.buildIndex != -1) {
        global::DevToDev.Analytics.CurrentLevel(sceneNext.buildIndex);
      }
    }

    void Purchase(string type, string item, string rarity = null) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam("item_type", type);
      parms.AddParam("item", item);
      // Rarity is added only when given, so starter pack and ticket purchases carry just item_type
      // and item.
      if (rarity != null) {
        parms.AddParam("rarity", rarity);
      }
      global::DevToDev.Analytics.CustomEvent(EVENT_PURCHASE, parms);
    }

    public override void PurchaseItem(string item, ItemRarity rarity) {
      Purchase("knife", item, ItemUtils.GetRarityKey(rarity));
    }

    public override void PurchaseStarterpack(string item) {
      Purchase("starterpack", item);
    }

    public override void PurchaseTicket(string item) {
      Purchase("tickets", item);
    }

    void Buy(string category, string item, string rarity = null) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam("category", category);
      parms.AddParam("item", item);
      if (rarity != null) {
        parms.AddParam("rarity", rarity);
      }
      global::DevToDev.Analytics.CustomEvent(EVENT_BUY, parms);
    }

    public override void BuyItem(string item, ItemRarity rarity) {
      Buy("item", item, ItemUtils.GetRarityKey(rarity));
    }

    public override void BuyChapter(string chapter) {
      Buy("chapter", chapter);
    }

    /// <summary>
    /// Returns the parameters instead of sending them, so WatchCollectionRewardedAd can add more
    /// fields before sending.
    /// </summary>
    global::DevToDev.CustomEventParams GetWathAdParam(string type, string source) {
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam("ads_type", type);
      parms.AddParam("source_ads", source);
      return parms;
    }

    void WatchAd(string type, string source) {
      global::DevToDev.Analytics.CustomEvent(EVENT_WATCHAD, GetWathAdParam(type, source));
    }

    /// <summary>
    /// WatchIntroInterstitialAd is not overridden, so it still goes through the generic Report as
    /// the parameter interstitial with the value intro.
    /// </summary>
    public override void WatchInterstitialAd() {
      WatchAd("interstitial", "game");
    }
    public override void WatchDailyBonusRewardedAd() {
      WatchAd("rewarded", "dailybonus");
    }
    public override void WatchGameCleaningRewardedAd() {
      WatchAd("rewarded", "gameCleaning");
    }
    public override void WatchGoldenChestRewardedAd() {
      WatchAd("rewarded", "goldenChest");
    }
    public override void WatchWoodenChestRewardedAd() {
      WatchAd("rewarded", "woodenChest");
    }
    public override void WatchRouletteRewardedAd() {
      WatchAd("rewarded", "roulette");
    }

    void LevelWathAd(string type, string level) {
      var parms = new global::DevToDev.CustomEventParams();
      // Level ads always report ads_type "rewarded" and use "type" and "level" in place of
      // source_ads.
      parms.AddParam("ads_type", "rewarded");
      parms.AddParam("type", type);
      parms.AddParam("level", level);
      global::DevToDev.Analytics.CustomEvent(EVENT_WATCHAD, parms);
    }

    public override void WatchGameDoubleRewardedAd(string level) {
      LevelWathAd("gamedouble", level);
    }

    public override void WatchGameReliveRewardedAd(string level) {
      LevelWathAd("gamerelive", level);
    }

    public override void WatchCollectionRewardedAd(string item, ItemRarity rarity) {
      // The source is fixed to "collections", and the item and its rarity key are added as extra
      // fields.
      var parms = GetWathAdParam("rewarded", "collections");
      parms.AddParam("item", item);
      parms.AddParam("item_rarity", ItemUtils.GetRarityKey(rarity));
      global::DevToDev.Analytics.CustomEvent(EVENT_WATCHAD, parms);
    }

    public override void LevelCompleted(GameResultBundle result, float time, bool isReplay) {
      var evt = isReplay ? EVENT_REPLAYLEVEL : EVENT_COMPLETELEVEL;
      var parms = new global::DevToDev.CustomEventParams();
      parms.AddParam("level", result.levelDef.scene);
      parms.AddParam("time", time);
      parms.AddParam("star", result.newStars);
      // Gold and Ticket awards report their amount, while Knife, Character and Box awards report
      // their key. The parameter name is "reward_" plus the enum name, for example reward_Gold.
      // Other award types add nothing.
      foreach (var award in result.awards) {
        switch (award.type) {
          case AwardType.Gold:
          case AwardType.Ticket:
            parms.AddParam("reward_" + award.type, award.amount);
            break;
          case AwardType.Knife:
          case AwardType.Character:
          case AwardType.Box:
            parms.AddParam("reward_" + award.type, award.awardKey);
            break;
        }
      }
      // old_star is sent only for replays, next to the newStars sent as star.
      if (isReplay) {
        parms.AddParam("old_star", result.oldStars);
      }
      global::DevToDev.Analytics.CustomEvent(evt, parms);
    }
  }
}
