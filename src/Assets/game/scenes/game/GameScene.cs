/*
 * Runs one playable level: loading the level's Unity scene, building the in-game, pause, lose and
 * chest views, and turning events raised by the scene's GameControl into pauses, view changes,
 * collected awards and saved results. Load must finish before any handler runs, because every
 * handler uses the GameControl and the views it sets up. Gold, tickets and other chest awards
 * gathered during the run live in atoms that feed the backpack list, the checkpoint text, the exit
 * warning and the result screen. Player, chest, query and death pauses are set and cleared under
 * separate PauseMask values, and short Timers delay hiding or showing views.
 * GameCheckpointViewModel formats the run's gold for the checkpoint display.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OEPFramework;
using DraneTro.Async;
using DraneTro.Unity;
using DraneTro.resources;
using DraneTro.Audio;
using DraneTro.Storage;
using DraneTro.Quests;
using Assets.game.logic.itemRepo;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.analytics;
using Assets.game.logic.quests;
using Assets.game.model.shared.award;
using Assets.game.model.levels;
using Assets.game.model.item;
using Assets.game.scenes.interators;
using Assets.game.views;
using Assets.game.views.currencies;
using Assets.game.views.game;
using Assets.game.views.gameLose;
using Assets.game.views.collection;
using Assets.game.views.chest;
using Assets.game.views.joystick;
using Assets.game.scenes.helpers;
using Assets.game.logic.rateUs;
using Localization = DraneTro.Localization.Localization;

namespace Assets.game.scenes.game {

	class GameScene: AppSceneBase {

		protected readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
		protected readonly ItemRepo m_knivesRepo = Locator.Resolve<ItemRepo>();
		protected readonly IAccount m_account = Locator.Resolve<IAccount>();
		protected readonly Assets.game.logic.ads.Ads m_ads = Locator.Resolve<Assets.game.logic.ads.Ads>();
		protected readonly IStorage m_storage = Locator.Resolve<IStorage>();
		protected readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
		protected readonly QuestSystem m_questSystem = Locator.Resolve<QuestSystem>();
		protected readonly Quests m_quests = Locator.Resolve<Quests>();
		protected readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
		protected readonly ItemRepo m_itemRepo = Locator.Resolve<ItemRepo>();
		readonly RateUs m_rateUs = Locator.Resolve<RateUs>();
		
		/// <summary>
		/// Two chest interactors resolved under different keys; UnlockChest picks one by the
		/// current chest type.
		/// </summary>
		ChestInteractor m_woodenChestInterator = Locator.Resolve<ChestInteractor>(Defines.Interactors.Chest.Wooden);
		ChestInteractor m_goldenChestInterator = Locator.Resolve<ChestInteractor>(Defines.Interactors.Chest.Golden);

		protected readonly QuestHelper m_questHelper = new QuestHelper();

		/// <summary>
		/// Set in LoadInternal once the scene has loaded and null until then, which the lifecycle
		/// overrides check before touching views.
		/// </summary>
		protected GameControl 
			m_game;
		
		protected GameView m_gameView;
		protected GamePauseView m_gamePauseView;
		protected GameLoseView m_loseView;
		protected ChestView m_chestView;
		protected JoystickView m_joystickView;

		GameQueryViewModel m_queryModel;

		readonly GameBundle m_bundle;
		
		/// <summary>
		/// Gold collected in this run, raised at once when coins are picked up or a chest gives
		/// gold.
		/// </summary>
		Atom<int> m_totalGold;
		/// <summary>
		/// Gold shown on the counter, which trails m_totalGold while coin particles fly and never
		/// exceeds it.
		/// </summary>
		Atom<int> m_visibleGold;
		Atom<int> m_totalTicket;
		/// <summary>
		/// Chest awards that are neither gold nor tickets; a new array is assigned when one is
		/// added rather than the old one being changed.
		/// </summary>
		readonly Atom<AwardDef[]> m_backpack;
		readonly Atom<Chest.CheastMode> m_chestType;
		readonly Atom<string> m_chestTitle;		

		AudioPlayer m_theme;

		/// <summary>
		/// Id of the chest that is open now; set by OnGameChestOpened and cleared after UnlockChest
		/// passes it to the game.
		/// </summary>
		System.Nullable<int> m_lastChestId;

		/// <summary>
		/// Pending delayed actions; a non-null value means a hide or show is still scheduled, and
		/// UpdateTimer or the callbacks reset it to null.
		/// </summary>
		Timer 
			m_chestHideTimer,
			m_queryHideTimer,
			m_loseShowTimer;

		public GameScene(GameBundle bundle) {
			m_bundle = bundle;
			m_totalGold = Atom.Value<int>(0);
			m_visibleGold = Atom.Value<int>(0);
			m_totalTicket = Atom.Value<int>(0);
			m_backpack = Atom.Value<AwardDef[]>(new AwardDef[0]);
			m_chestType = Atom.Value<Chest.CheastMode>(Chest.CheastMode.Wooden);
			// Recomputed from m_chestType, so the chest panel title follows whichever chest type
			// opened last.
			m_chestTitle = Atom.Func<string>(() => Localization.Localize(m_chestType.value == Chest.CheastMode.Golden ? "GAME_GOLDEN_CHEST_TITLE" : "GAME_WOODEN_CHEST_TITLE"));
			// The shared header is fully hidden during play.
			SetHeader(new HeaderState {
				back = false,
				gold = false,
				ticket = false,
				settings = false,
				footer = false
			});
		}

		/// <summary>
		/// Wraps the coroutine in a Future that resolves only when LoadInternal reaches its last
		/// line.
		/// </summary>
		public Future Load(ProgressHandler progress) {
			return Future.Run(() => {
				var completer = new Completer();
				Engine.StartCoroutine(LoadInternal(progress, completer));
				return completer.future;
			});
		}

		IEnumerator LoadInternal(ProgressHandler progress, Completer completer) {
			var chapter = m_levelsRepo.GetChapter(m_bundle.levelDef);
			string theme = chapter.audio;
			if(null != theme) {
				m_theme = Audio.GetPlayer(theme);
				m_theme.Play();
			}
			{
				// Reports progress each frame; for example op.progress 0.45 shows "LOADING 45%".
				var op = SceneManager.LoadSceneAsync(m_bundle.levelDef.scene);
				while(!op.isDone) {
					progress(op.progress, string.Format("LOADING {0}%", Mathf.RoundToInt(op.progress * 100)));
					yield return null;
				}
			}
			// Found only after the scene load finishes, since GameControl lives in the loaded
			// level; everything below relies on it.
			m_game = GameObject.FindObjectOfType<GameControl>();
			m_queryModel = new GameQueryViewModel();
			var gameModel = CreateGameModel();
			m_gameView = UIViews.Resolve<GameView, IGameViewModel>(Defines.UI.Game, gameModel);
			// The chest panel starts hidden and is shown only through OnGameChestOpened.
			m_gameView.chest.Hide();
			var gamePauseModel = CreateGamePauseModel();
			m_gamePauseView = UIViews.Resolve<GamePauseView, GamePauseViewModel>(Defines.UI.GamePause, gamePauseModel);
			var loseModel = CreateGameLoseModel();
			m_loseView = UIViews.Resolve<GameLoseView, IGameLose>(Defines.UI.GameLose, loseModel);
			m_gameView.Show();
			m_gameView.gold.Show();
			// Handlers are attached after the views exist because each one touches a view.
			m_game.coinsAdded += OnGameCoinsAdded;
			m_game.doorOpened += OnGameDoorOpened;
			m_game.chestOpened += OnGameChestOpened;
			m_game.chestClosed += OnGameChestClosed;
			m_game.queryOpened += OnGameQueryOpened;
			m_game.queryClosed += OnGameQueryClosed;
			m_game.characterDead += OnCharacterDead;
			m_game.checkpointSaved += OnGameCheckpointSaved;
			// Applies the account's current character, knife and box before play starts.
			OnChoiceCollection();

			m_quests.OnGameStart();
			m_ads.CheckBanner();
			// From here OnUpdate runs each frame and reads m_game.time.
			LoopOn(Loops.UPDATE, OnUpdate);

			m_analytics.StartLevel(m_bundle.levelDef.key);
			
			completer.Complete();
		}

		/// <summary>
		/// Unity's overloaded equality treats a destroyed GameControl as null, so nothing is hidden
		/// before loading finishes or after the level is gone.
		/// </summary>
		protected override void OnPause() {
			base.OnPause();
			if(null == m_game) {
				return;
			}
			m_gameView.Hide();
			m_gamePauseView.Hide();
			m_loseView.Hide();
		}

		/// <summary>
		/// Timers are cancelled first so no delayed callback reaches views that are being dropped.
		/// </summary>
		protected override void OnDrop() {
			base.OnDrop();
			if(null != m_theme) {
				m_theme.Stop();
			}
			UpdateTimer(ref m_chestHideTimer, null);
			UpdateTimer(ref m_queryHideTimer, null);
			UpdateTimer(ref m_loseShowTimer, null);
			// m_game stays unset until loading ends; the level's objects may already be gone, so the
			// check is on the reference only.
			if(null == (object)m_game) {
				return;
			}
			m_gameView.HideAndDrop();
			m_gamePauseView.HideAndDrop();
			m_loseView.HideAndDrop();
			m_chestView.HideAndDrop();
			m_quests.OnGameEnd();
		}

		/// <summary>
		/// Coming back to this scene always lands in the pause menu with gameplay paused, not in
		/// running play.
		/// </summary>
		protected override void OnResume() {
			base.OnResume();
			if(null == m_game) {
				return;
			}
			m_gameView.Show();
			m_ads.CheckBanner();
			PauseGame(showUI: true);
		}

		/// <summary>
		/// The back button opens the pause menu instead of leaving the level.
		/// </summary>
		protected override void OnBack() {
			if(null == m_game) {
				return;
			}
			PauseGame(showUI: true);
		}

		/// <summary>
		/// Example: timeForTwoStars 60 and time 45 give timeLeft 15 and a bar at 0.25; past 60
		/// seconds the bar stays at 0.
		/// </summary>
		void OnUpdate() {
			int starsCount = GetCurrentStarsCount();
			float twoStarsTime = m_bundle.levelDef.timeForTwoStars;
			float timeLeft = Math.Max(0, twoStarsTime - m_game.time);
			float timePercent = timeLeft / twoStarsTime;
			m_gameView.SetTime(timePercent, starsCount);
		}

		/// <summary>
		/// Only the Gameplay mask is set; chest, query and death pauses are left as they are.
		/// </summary>
		void PauseGame(bool showUI = true) {
			if(showUI) {
				m_gamePauseView.Show();
			}
			m_game.SetPaused(GameControl.PauseMask.Gameplay, true);
		}

		/// <summary>
		/// Re-applies the character profile because the active character, knife or box may have
		/// changed while paused.
		/// </summary>
		void ResumeGame() {
			m_gamePauseView.Hide();
			m_game.SetPaused(GameControl.PauseMask.Gameplay, false);
			OnChoiceCollection();
		}

		IGameChestViewModel CreateChest() {
			return new GameChestViewModel(
				m_chestTitle,
				onUnlock: () => UnlockChest()
			);
		}

		IGameJoystickViewModel CreateJoystick() {
			return new GameJoystickViewModel(
				onUnlock: () => UnlockJoystick()
			);
		}

		IGameLose CreateGameLoseModel() {
			return new GameLose(
				levelNum: Atom.Func<string>(() => 
					Localization.Localize("GAMERESULT_LEVEL_NUM", "level", m_bundle.levelNum)
				),
				backpack: CreateBackpack(),
				onRelive: () => {
					// Shows a rewarded ad, then revives, lifts only the Death pause, hides the
					// lose view and logs the ad. An InvalidOperationException in the chain skips
					// what is left and shows a no-ads alert whose text depends on whether a
					// rewarded ad is still loading; a cancellation is ignored and the lose view
					// stays up.
					Future.Value()
						.Then(() => m_ads.ShowGameReliveRewarded())
						.Then(() => {
							m_game.Relive();
							m_game.SetPaused(GameControl.PauseMask.Death, false);
							m_loseView.Hide();
						})
						.Then(() => {
							m_analytics.WatchGameReliveRewardedAd(m_bundle.levelDef.key);
							return;
						})
						.Catch<InvalidOperationException>(ex => {
							string title = Localization.Localize("NO_ADS_AVAILABLE_TITLE");
							string desc = m_ads.IsRewardedAdLoading
								? Localization.Localize("NO_ADS_AVAILABLE_FAST_DESC")
								: Localization.Localize("NO_ADS_AVAILABLE_DESC");
							string ok = Localization.Localize("NO_ADS_AVAILABLE_OK");
							return router.Alert(title, desc, cancellable: true, positive: ok, negative: null, alertMode: AlertMode.Default);
						})
						.Catch<OperationCanceledException>(ex => {
							//do nothing
						});
				},
				onReplay: () => ShowBackpackLoseAlert(() => router.OpenLoader(progress => router.OpenPlayground(progress, m_bundle))),
				onQuit: () => ShowBackpackLoseAlert(() => router.OpenLoader(progress => router.OpenMainMenu(progress)))
			);
		}

		/// <summary>
		/// Settings and backpack buttons both just open the pause menu; the gold counter binds to
		/// m_visibleGold, and its particle callbacks drive that value upward.
		/// </summary>
		IGameViewModel CreateGameModel() {
			return new GameViewModel(
				checkpoint: new GameCheckpointViewModel(m_totalGold),
				chest: CreateChest(),
				query: m_queryModel,
				gold: new CurrencyModel("gold_pack", m_visibleGold, true) {
					onParticleDestroyed = this.OnGameCoinSimulated,
					onParticlesStop = this.OnAllGameCoinsSimulated
				},
				joystick: CreateJoystick(),
				onSettingsClick: () => PauseGame(showUI: true),
				onBackpackClick: () => PauseGame(showUI: true)
			);
		}

		/// <summary>
		/// Gold and tickets become currency entries; knives, characters and boxes become item
		/// entries looked up in m_itemRepo with no price, requirement or tap action; any other type
		/// throws ArgumentException.
		/// </summary>
		ICollectionItemViewModel CreateItem(AwardDef award) {
			switch(award.type) {
				case AwardType.Gold:
				case AwardType.Ticket:
					return new CollectionCurrencyViewModel {
						key = award.type == AwardType.Gold ? "GOLD" : "TICKET",
						amount = Atom.Value<int>(award.amount),
						type = Atom.Value<string>(award.type == AwardType.Gold ? "gold" : "ticket")
					};
				case AwardType.Knife:
				case AwardType.Character:
				case AwardType.Box:
					var def = m_itemRepo.GetItem(award);
					string key = def.key;
					var price = Atom.Func<string>(() => string.Empty);
					return new CollectionKnifeViewModel(
						key: key,
						state: Atom.Func<KnifeState>(() => KnifeState.None),
						price: price,
						rarity: Atom.Func<string>(() => ItemUtils.GetRarityKey(def.rarity)),
						sprite: Atom.Func<Sprite>(() => m_resources.LoadSprite(def.icon)),
						requirement: Atom.Func<string>(() => string.Empty),
						onTap: () => {}
					);
				default:
					throw new ArgumentException("Unknown award type " + award.type);
			}
		}

		/// <summary>
		/// List order is gold, then tickets, then backpack awards, and gold or tickets at zero are
		/// left out. Union also drops entries equal to ones already in the sequence.
		/// </summary>
		ICollectionItems CreateBackpack() {
			// Built through Cached under the key "Backpack"; both the pause and the lose models
			// call this method.
			return Cached("Backpack", ()
				=> new CollectionItems(
					Atom.Func(() => {
						IEnumerable<ICollectionItemViewModel> items = Enumerable.Empty<ICollectionItemViewModel>();
						if(m_totalGold.value > 0) {
							items = items.Union(new [] {
								CreateItem(AwardDef.NewGoldAward(m_totalGold.value))
							});
						}
						if(m_totalTicket.value > 0) {
							items = items.Union(new [] {
								CreateItem(AwardDef.NewTicketAward(m_totalTicket.value))
							});
						}
						items = items.Union(m_backpack.value.Select(award => CreateItem(award)));
						return items.ToArray<ICollectionItemViewModel>();
					}),
					Atom.Func(() => int.MaxValue)
				)
			);
		}

		GamePauseViewModel CreateGamePauseModel() {
			return new GamePauseViewModel {
				backpack = CreateBackpack(),
				onResume = () => ResumeGame(),
				onExit = () => ShowBackpackLoseAlert(() => router.OpenLoader(progress => router.OpenMainMenu(progress))),
				onReplay = () => ShowBackpackLoseAlert(() => router.OpenLoader(progress => router.OpenPlayground(progress, m_bundle))),
			};
		}

		/// <summary>
		/// Reads the account atoms at call time, so it picks up whatever is active at that moment.
		/// </summary>
		void OnChoiceCollection() {
			m_game.SetCharacterProfile(new CharacterProfile(
				m_account.activeCharacter.value,
				m_account.activeKnife.value,
				m_account.activeBox.value));
		}

		/// <summary>
		/// When the matching interactor cannot unlock, a no-ads alert appears and the chest stays
		/// open with its pause in place.
		/// </summary>
		void UnlockChest() {
			var chestInteractor = m_chestType.value == Chest.CheastMode.Golden ? m_goldenChestInterator : m_woodenChestInterator;
			if(!chestInteractor.canUnlock) {
				string title = Localization.Localize("NO_ADS_AVAILABLE_TITLE");
				string desc = Localization.Localize("NO_ADS_AVAILABLE_FAST_DESC");
				string ok = Localization.Localize("NO_ADS_AVAILABLE_OK");
				router.Alert(title, desc, cancellable: true, positive: ok, negative: null);
				return;
			}
			// Needs an id recorded by OnGameChestOpened; Nullable.Value throws
			// InvalidOperationException when none is set, as on a second unlock of the same chest.
			m_game.UnlockChest(m_lastChestId.Value);
			m_lastChestId = null;
			// Cancels any pending close timer; the chest view is hidden in the chain below
			// instead, and the Chest pause that the timer would have lifted is lifted here.
			if(null != m_chestHideTimer) {
				m_game.SetPaused(GameControl.PauseMask.Chest, false);
			}
			UpdateTimer(ref m_chestHideTimer, null);
			// Hides the panel, waits for the interactor's award, adds it to the run totals, then
			// opens a ChestView listing that one award, which drops itself when closed. A
			// cancellation ends the chain without effect.
			Future.Value()
				.Then(() => m_gameView.chest.Hide())
				.Then<AwardDef>(() => chestInteractor.Unlock())
				.Then(award => {
				switch(award.type) {
					case AwardType.Gold:
						m_totalGold.value += award.amount;
						break;
					case AwardType.Ticket:
						m_totalTicket.value += award.amount;
						break;
					default:
						// Because of Union, an award equal to one already held is not added again.
						m_backpack.value = m_backpack.value.Union(new [] { award }).ToArray();
						break;
				}
				m_chestView = UIViews.Resolve<ChestView, IChestModel>(Defines.UI.Chest, new ChestModel(
					new CollectionItems(
						Atom.Func(() => new [] {
							CreateItem(award)
						}),
						Atom.Func(() => int.MaxValue)
					),
					() => m_chestView.HideAndDrop()
				));
				m_chestView.Show();
			}).Catch<OperationCanceledException>(ex => {
				// do nothing
			});
		}

		void UnlockJoystick() {
		}

		/// <summary>
		/// With nothing collected the callback runs at once; otherwise the player is warned, the
		/// callback runs only on the negative button, and any other choice resolves without
		/// leaving.
		/// </summary>
		Future ShowBackpackLoseAlert(Func<Future> callback) {
			if(m_totalGold.value == 0 && m_totalTicket.value == 0 && m_backpack.value.Any() == false) {
				return callback();
			}
			string title = Localization.Localize("GAMEBACKPACKLOSE_TITLE");
			string desc = Localization.Localize("GAMEBACKPACKLOSE_DESC");
			string ok = Localization.Localize("GAMEBACKPACKLOSE_OK");
			string no = Localization.Localize("GAMEBACKPACKLOSE_NO");
			return router.Alert(title, desc, true, ok, no).Then((AlertButton button) => {
				if(button != AlertButton.Negative) {
					return Future.Value();
				}
				return callback();
			});
		}

		/// <summary>
		/// Comparisons are strict: with timeForThreeStars 30 and timeForTwoStars 60, a time of 25
		/// gives 3, 45 gives 2, and exactly 60 gives 1.
		/// </summary>
		int GetCurrentStarsCount() {
			return m_game.time < m_bundle.levelDef.timeForThreeStars 
				? 3 
				: m_game.time < m_bundle.levelDef.timeForTwoStars 
					? 2 
					: 1;
		}

		void OnGameDoorOpened() {
			int newStars = GetCurrentStarsCount();
			int newSeconds = (int) m_game.time;
			var oldLevelData = m_account.GetDataForLevel(m_bundle.levelDef.key);
			// True when the level already had a stored result before this run.
			bool isCompleted = oldLevelData != null;
			int oldStars = oldLevelData != null ? oldLevelData.stars : 0;
			// With no stored result the old time is int.MaxValue, so the minimum below keeps the
			// new time.
			int oldSeconds = oldLevelData != null ? oldLevelData.seconds : int.MaxValue;
			// Saves when the level is new or when the time or the stars improved, keeping the best
			// of each: old 2 stars at 50 s and new 3 stars at 55 s store 3 stars and 50 s.
			if(null == oldLevelData || newSeconds < oldSeconds || newStars > oldStars) {
				m_rateUs.OnNewLevelComplete();
				m_account.SaveDataForLevel(m_bundle.levelDef.key, new LevelData {
					stars = Math.Max(newStars, oldStars),
					seconds = Mathf.Min(newSeconds, oldSeconds)
				});
			}

			// Unlocks the next level in the same chapter; at the end of a chapter nothing is
			// added.
			var nextLevelDef = m_levelsRepo.GetNextLevelInChapter(m_bundle.levelDef);
			if (null != nextLevelDef) {
				m_account.AddLevel(nextLevelDef.key);
			}
			// Carries both old and new stars, so the result screen can compare them, plus
			// everything collected.
			var resultBundle = new GameResultBundle {
				levelNum = m_bundle.levelNum,
				levelDef = m_bundle.levelDef,
				oldStars = oldStars,
				newStars = newStars,
				awards = GetAwards()
			};
			router.OpenGameResult(resultBundle);

			m_analytics.LevelCompleted(resultBundle, newSeconds, isCompleted);

		}

		/// <summary>
		/// Same order and zero filtering as the backpack list, but returns raw AwardDef values for
		/// the result screen.
		/// </summary>
		AwardDef[] GetAwards() {
			IEnumerable<AwardDef> ret = Enumerable.Empty<AwardDef>();
			if(m_totalGold.value > 0) {
				ret = ret.Union(new [] { AwardDef.NewGoldAward(m_totalGold.value) });
			}
			if(m_totalTicket.value > 0) {
				ret = ret.Union(new [] { AwardDef.NewTicketAward(m_totalTicket.value) });
			}
			ret = ret.Union(m_backpack.value);
			return ret.ToArray<AwardDef>();
		}

		/// <summary>
		/// The total rises at once; the visible counter catches up as particles land.
		/// </summary>
		void OnGameCoinsAdded(int coins, Vector3 screenPoint) {
			m_gameView.gold.Simulate(coins, screenPoint, CurrencyPositionType.ScreenPoint);
			m_totalGold.value += coins;
		}

		void OnGameCoinSimulated() {
			// Each landed particle adds one, capped at the total: collecting 3 coins at 10 moves
			// the counter to 11, 12, 13, and further particles leave it at 13.
			m_visibleGold.value = Mathf.Min(m_visibleGold.value + 1, m_totalGold.value);
		}

		/// <summary>
		/// Snaps to the total once all particles stop, covering any that never landed.
		/// </summary>
		void OnAllGameCoinsSimulated() {
			m_visibleGold.value = m_totalGold.value;
		}

		/// <summary>
		/// If the panel's close timer is still pending, meaning it reopened within a second,
		/// ShowView cancels the timer and the panel stays up without being shown again.
		/// </summary>
		void OnGameChestOpened(int id, Chest.CheastMode type) {
			m_game.SetPaused(GameControl.PauseMask.Chest, true);
			m_lastChestId = id;
			m_chestType.value = type;
			ShowView(m_gameView.chest, ref m_chestHideTimer);
		}

		void OnGameChestClosed(int id, Chest.CheastMode chestType) {
			// Waits one second before hiding and unpausing; a reopen in that window cancels this
			// through ShowView.
			UpdateTimer(ref m_chestHideTimer, Timer.Delayed(duration: 1, callback: () => {
				m_game.SetPaused(GameControl.PauseMask.Chest, false);
				m_gameView.chest.Hide();
				m_chestHideTimer = null;
			}));
		}
		
		/// <summary>
		/// A pending closing timer means the view is still visible, so cancelling the timer is
		/// enough.
		/// </summary>
		static void ShowView(IGameChestView view, ref Timer closingTimer) {
			if(null != closingTimer) {
				closingTimer.Dispose();
				closingTimer = null;
				return;
			}
			view.Show();
		}

		/// <summary>
		/// Passing null only cancels the current timer.
		/// </summary>
		static void UpdateTimer(ref Timer timer, Timer newTimer) {
			if(null != timer) {
				timer.Dispose();
			}
			timer = newTimer;
		}

		/// <summary>
		/// Title and message keys are built from the id, so id 3 gives GAME_QUERY_TITLE_3; the
		/// query panel then uses the same cancel-or-show pattern as ShowView.
		/// </summary>
		void OnGameQueryOpened(int id) {
			m_game.SetPaused(GameControl.PauseMask.Query, true);
			m_queryModel.SetID(id);
			m_queryModel.SetTitle("GAME_QUERY_TITLE_" + id);
			m_queryModel.SetMessage("GAME_QUERY_MESSAGE_" + id);
			if(null != m_queryHideTimer) {
				m_queryHideTimer.Dispose();
				m_queryHideTimer = null;
				return;
			}
			m_gameView.query.Show();
		}

		/// <summary>
		/// Hides and unpauses one second later, replacing any earlier pending hide.
		/// </summary>
		void OnGameQueryClosed(int id) {
			if(null != m_queryHideTimer) {
				m_queryHideTimer.Dispose();
			}
			m_queryHideTimer = Timer.Delayed(duration: 1, callback: () => {
				m_game.SetPaused(GameControl.PauseMask.Query, false);
				m_gameView.query.Hide();
				m_queryHideTimer = null;
			});
		}

		/// <summary>
		/// Gameplay freezes at once and the lose view follows two seconds later, replacing any
		/// earlier pending show.
		/// </summary>
		void OnCharacterDead() {
			m_game.SetPaused(GameControl.PauseMask.Death, true);
			UpdateTimer(ref m_loseShowTimer, Timer.Delayed(2, () => {
				m_loseView.Show();
			}));
		}

		void OnGameCheckpointSaved(int id) {
			m_gameView.checkpoint.Animate();
		}
	}

	/// <summary>
	/// Exposes the checkpoint gold text, recomputed from the given atom; GameScene passes its total
	/// gold, not the visible counter.
	/// </summary>
	class GameCheckpointViewModel: IGameCheckpointViewModel {

		public GameCheckpointViewModel(Atom<int> gold) {
			this.gold = Atom.Func<string>(() => Localization.Localize("GAME_CHECKPOINT_GOLD", "num", gold.value));
		}

		public IAtom<string> gold { get; private set; }

	}

}
