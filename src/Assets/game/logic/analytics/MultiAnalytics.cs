/*
 * Fans each IAnalytics call out to every analytics object in a list, in list order, with the same
 * arguments unchanged. The list is kept by reference, so later additions or removals by whoever
 * holds it change which targets receive events. Exceptions are not caught, so a target that throws
 * stops the targets after it from getting that event, and the exception reaches the caller.
 */
using System.Collections.Generic;
using Assets.game.model.item;

namespace Assets.game.logic.analytics {
  public class MultiAnalytics : IAnalytics {

    /// <summary>
    /// The list is assigned directly, not copied; this class only reads it.
    /// </summary>
    readonly IList<IAnalytics> _analytics;

    /// <summary>
    /// An empty list makes every call do nothing; a null list is accepted here but makes the first
    /// event call throw.
    /// </summary>
    public MultiAnalytics(IList<IAnalytics> analytics) {
      _analytics = analytics;
    }

    public void StartupStep(string step, string substep) {
      // Each method uses the same loop. Targets are called one after another in list order, so the
      // first entry reports first.
      foreach (var analytics in _analytics) {
        analytics.StartupStep(step, substep);
      }
    }

    public void BuyChapter(string chapter) {
      foreach (var analytics in _analytics) {
        analytics.BuyChapter(chapter);
      }
    }

    public void BuyItem(string item, ItemRarity rarity) {
      foreach (var analytics in _analytics) {
        analytics.BuyItem(item, rarity);
      }
    }

    public void GameTrigger(string name, string step) {
      foreach (var analytics in _analytics) {
        analytics.GameTrigger(name, step);
      }
    }

    public void GameTutorialCompleted() {
      foreach (var analytics in _analytics) {
        analytics.GameTutorialCompleted();
      }
    }

    public void GameTutorialStarted() {
      foreach (var analytics in _analytics) {
        analytics.GameTutorialStarted();
      }
    }

    public void GrabCollectionReward(string item) {
      foreach (var analytics in _analytics) {
        analytics.GrabCollectionReward(item);
      }
    }

    public void GrabDailyBonus() {
      foreach (var analytics in _analytics) {
        analytics.GrabDailyBonus();
      }
    }

    public void GrabWeekBonus(int day) {
      foreach (var analytics in _analytics) {
        analytics.GrabWeekBonus(day);
      }
    }

    public void LevelCompleted(GameResultBundle result, float time, bool isReplay) {
      // The same result object goes to every target; a BaseAnalytics target reads result.levelDef,
      // and a DevToDevAnalytics target also reads its awards, so the result must not be null for
      // either.
      foreach (var analytics in _analytics) {
        analytics.LevelCompleted(result, time, isReplay);
      }
    }

    public void OpenChapter(string chapter) {
      foreach (var analytics in _analytics) {
        analytics.OpenChapter(chapter);
      }
    }

    public void OpenPvp() {
      foreach (var analytics in _analytics) {
        analytics.OpenPvp();
      }
    }

    public void OpenStore() {
      foreach (var analytics in _analytics) {
        analytics.OpenStore();
      }
    }

    public void PurchaseItem(string item, ItemRarity rarity) {
      foreach (var analytics in _analytics) {
        analytics.PurchaseItem(item, rarity);
      }
    }

    public void PurchaseStarterpack(string item) {
      foreach (var analytics in _analytics) {
        analytics.PurchaseStarterpack(item);
      }
    }

    public void PurchaseTicket(string item) {
      foreach (var analytics in _analytics) {
        analytics.PurchaseTicket(item);
      }
    }

    public void RateUsCancelled() {
      foreach (var analytics in _analytics) {
        analytics.RateUsCancelled();
      }
    }

    public void RateUsSetRate(int rate) {
      foreach (var analytics in _analytics) {
        analytics.RateUsSetRate(rate);
      }
    }

    public void SpinRouletteGold(int gold) {
      foreach (var analytics in _analytics) {
        analytics.SpinRouletteGold(gold);
      }
    }

    public void SpinRouletteTicket() {
      foreach (var analytics in _analytics) {
        analytics.SpinRouletteTicket();
      }
    }

    public void StartLevel(string level) {
      foreach (var analytics in _analytics) {
        analytics.StartLevel(level);
      }
    }

    /// <summary>
    /// The argument named key is passed on as the item argument of each target.
    /// </summary>
    public void WatchCollectionRewardedAd(string key, ItemRarity rarity) {
      foreach (var analytics in _analytics) {
        analytics.WatchCollectionRewardedAd(key, rarity);
      }
    }

    public void WatchDailyBonusRewardedAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchDailyBonusRewardedAd();
      }
    }

    public void WatchGameCleaningRewardedAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchGameCleaningRewardedAd();
      }
    }

    public void WatchGameDoubleRewardedAd(string level) {
      foreach (var analytics in _analytics) {
        analytics.WatchGameDoubleRewardedAd(level);
      }
    }

    public void WatchGameReliveRewardedAd(string level) {
      foreach (var analytics in _analytics) {
        analytics.WatchGameReliveRewardedAd(level);
      }
    }

    public void WatchGoldenChestRewardedAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchGoldenChestRewardedAd();
      }
    }

    public void WatchInterstitialAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchInterstitialAd();
      }
    }

    /// <summary>
    /// A DevToDevAnalytics target handles this through the generic Report, because it has no
    /// override for this event.
    /// </summary>
    public void WatchIntroInterstitialAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchIntroInterstitialAd();
      }
    }

    public void WatchRouletteRewardedAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchRouletteRewardedAd();
      }
    }

    /// <summary>
    /// A MultiAnalytics can itself be an entry in the list, which gives nested fan-out in the same
    /// order.
    /// </summary>
    public void WatchWoodenChestRewardedAd() {
      foreach (var analytics in _analytics) {
        analytics.WatchWoodenChestRewardedAd();
      }
    }
  }
}
