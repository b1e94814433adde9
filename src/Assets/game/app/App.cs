/*
 * Boots the game, then handles its app-wide events. The constructor registers analytics and
 * resources, sets the UI root and localization, hooks the global error handlers and shows the
 * preloader. Setup then runs one Future chain that moves the preloader's progress atom while it
 * loads audio, registers core services in the Locator, checks the server build, signs in,
 * registers game logic, starts the store, may show an intro interstitial, registers interactors
 * and commands, and finally builds the currency and footer panels and opens the main menu. Later
 * steps read fields that earlier steps set, so the chain's order matters. After boot, the class
 * turns unhandled exceptions into alerts, schedules or cancels local notifications on pause and
 * quit, and grants restored purchases.
 */
using System;
using System.Linq;
using DraneTro.Async;
using DraneTro.Ads;
using DraneTro.Ads.AdMob;
using DraneTro.Config;
using DraneTro.Config.Resources;
using DraneTro.HockeyApp;
using DraneTro.Localization;
using DraneTro.Purchasing;
using DraneTro.Purchasing.Unity;
using DraneTro.resources;
using DraneTro.Signals;
using DraneTro.Social;
using DraneTro.Storage.Json;
using DraneTro.Unity;
using Assets.game.commands;
using Assets.game.logic;
using Assets.game.logic.account;
using Assets.game.logic.account.local;
using Assets.game.logic.adsStore;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.itemRepo;
using Assets.game.logic.itemsSetsRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.quests;
using Assets.game.logic.roulette;
using Assets.game.logic.rateUs;
using Assets.game.logic.server;
using Assets.game.logic.storeRepo;
using Assets.game.logic.tutorial;
using Assets.game.model.adsTimeBonus;
using Assets.game.model.item;
using Assets.game.model.itemSet;
using Assets.game.model.levels;
using Assets.game.model.quests;
using Assets.game.model.roulette;
using Assets.game.model.shared.award;
using Assets.game.model.store;
using Assets.game.scenes;
using Assets.game.scenes.interators;
using Assets.game.views.preloader;
using Assets.game.views.currencies;
using Assets.game.views.footerPanel;
using Assets.game.logic.analytics;
using Assets.game.logic.ads;
using Assets.game.logic.starterpack;
using Assets.game.logic.stats;
using Assets.game.logic.weekBonus;
using Assets.game.scenes.commands;
using Assets.game.model.ads;
using Assets.game.model.starterpack;
using Assets.game.model.weekBonus;
using DraneTro.Audio;
using DraneTro.Quests;
using DraneTro.Security.Crypt;
using DraneTro.Storage;
using DraneTro.Switchers;
using DraneTro.Switchers.Probability;
using DraneTro.Switchers.Random;
using DraneTro.Switchers.Single;
using SimpleAndroidNotifications;
using UnityEngine;
using Object = UnityEngine.Object;
using Texture = UnityEngine.Texture;

namespace Assets.game.app
{
	/// <summary>
	/// Built with the router it uses for every alert and navigation call. The constructor starts
	/// the whole boot sequence, so creating an instance is enough to start the app.
	/// </summary>
	internal class App
	{
		public App(AppRouter router)
		{
			m_router = router;
			m_app = Resources.Load<AppSettings>(Defines.System.App);

			// Analytics is registered before anything else because every LogStartupStep call,
			// starting with the next line, goes through m_analytics.
			Locator.Register(m_analytics = GetAnalytics());

			LogStartupStep("ctor");

			Locator.Register(new ResourcesService(m_app.resourceAtlases));
			// The root canvas of the first Canvas found becomes the parent for resolved views, so
			// it must be set before the preloader is resolved below.
			UIViews.root = Object.FindObjectOfType<Canvas>().rootCanvas.transform;

			Localization.Initialize(Resources.Load<LocalizationSettings>(Defines.System.Localization));
			// Errors from futures that nothing observed and unhandled exceptions of the app domain
			// both go to HandleError, which reports them through router alerts.
			Future.UnobservedError += OnFutureUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
			// With false, both notification helpers only cancel by id. They never read
			// m_adsTimeBonus or m_weekBonus, which are still null at this point.
			RegisterNotifications(false);

			LogStartupStep("resolve_preloader");
			// The view model shares m_progressAtom, so each SetProgress call during Setup moves
			// the preloader's bar.
			m_view = UIViews.Resolve<PreloaderView, IPreloaderViewModel>(Defines.UI.Preloader, new PreloaderViewModel()
			{
				progress = m_progressAtom,
			});
			m_view.Show();
			m_view.ShowLoading();

			// m_view must be assigned before this call because ConnectToServices shows its auth
			// screen. Setup starts the boot chain and does not return its future.
			Setup();
		}

		/// <summary>
		/// These three are null until ConstructApp assigns them near the end of boot.
		/// </summary>
		public CurrenciesModel currenciesModel { get; private set; }
		public CurrenciesView currenciesView { get; private set; }
		public FooterPanelView footerPanelView { get; private set; }

		/// <summary>
		/// The substep tells apart the outcomes of a single step, for example "show_inter_ads" with
		/// "disabled", "viewed", "noads" or "cancelled".
		/// </summary>
		private void LogStartupStep(string stepName, string substep = null)
		{
			m_analytics.StartupStep(stepName, substep);
		}

		/// <summary>
		/// Each step starts only after the previous step's future completes. Progress goes 10, 30,
		/// 40, 50, 70, 80, then 80 to 100 while the menu loads. RegisterCore fills m_adsService,
		/// m_social and m_server, which InitAdsService and ConnectToServices use. RegisterLogic
		/// fills m_store, m_account and the switchers, which InitStore, ShowInterstitialAd and
		/// SetRouletteOverrides read.
		/// </summary>
		private void Setup()
		{
			Future.Value()
				.Then(() => { LogStartupStep("init_audio"); })
				.Then(() => SetProgress(10))
				.Then(() => InitAudio())
				.Then(() => { Audio.GetPlayer(Defines.Audio.MENU_THEME).Play(); })

				.Then(() => { LogStartupStep("reg_core"); })
				.Then(() => SetProgress(30))
				.Then(() => RegisterCore())
				.Then(() => { LogStartupStep("init_ads_service"); })
				.Then(() => InitAdsService())
				.Then(() =>
				{
					LogStartupStep("cache_inter_ads");
					// The caching request only starts here and is awaited later in
					// ShowInterstitialAd, so the ad can load during the update check, sign-in and
					// logic registration. Its AdsInvalidOperationException is swallowed so that
					// the later wait does not fail on it.
					m_interstitialCachingRequest = m_adsService.CacheInterstitial().Catch<AdsInvalidOperationException>(ex => { });
					return Future.Value();
				})

				.Then(() => { LogStartupStep("setup_hockeyapp"); })
				.Then(() => SetProgress(40))
				.Then(() => SetupHockeyApp(m_app))

				.Then(() => { LogStartupStep("check_updates"); })
				.Then(() => SetProgress(50))
				.Then(() => CheckForUpdates())

				.Then(() => { LogStartupStep("connect_services"); })
				.Then(() => SetProgress(70))
				.Then(() => ConnectToServices())

				.Then(() => { LogStartupStep("reg_logic"); })
				.Then(() => SetProgress(80))
				.Then(() => RegisterLogic())
				.Then(() => { LogStartupStep("init_store"); })
				.Then(() => InitStore())

				.Then(() => { LogStartupStep("pre_show_inter_ads"); })
				.Then(() => ShowInterstitialAd())

				.Then(() => { LogStartupStep("reg_commands"); })
				.Then(() => RegisterInterators())
				.Then(() => RegisterCommands())
				.Then(() => SetRouletteOverrides())

				.Then(() => { LogStartupStep("construct_app"); })
				.Then(() => ConstructApp())
				;
		}

		/// <summary>
		/// Shows a two-button alert and returns the pressed button; the caller decides what
		/// follows.
		/// </summary>
		private Future<AlertButton> AlertDlcAvailable()
		{
			var title = Localization.Localize("DLC_AVAILABLE_TITLE");
			var desc = Localization.Localize("DLC_AVAILABLE_DESC");
			var buttonOk = Localization.Localize("DLC_AVAILABLE_OK");
			var buttonNo = Localization.Localize("DLC_AVAILABLE_NO");

			return m_router.Alert(title, desc, false, buttonOk, buttonNo);
		}

		/// <summary>
		/// Any button other than the positive (retry) one quits the application and returns
		/// Future.Infitite, so the caller's chain never moves past this point. Retry only completes
		/// the future, and the caller repeats its own work.
		/// </summary>
		private Future AlertNoInternetWithRetry()
		{
			var title = Localization.Localize("BUNDLES_NOINTERNET_TITLE");
			var desc = Localization.Localize("BUNDLES_NOINTERNET_DESC");
			var buttonRetry = Localization.Localize("BUNDLES_NOINTERNET_OKRETRY");
			var buttonClose = Localization.Localize("BUNDLES_NOINTERNET_OKEXIT");

			return m_router.Alert(title, desc, false, buttonRetry, buttonClose).Then(b =>
			{
				if (b != AlertButton.Positive)
				{
					Application.Quit();
					return Future.Infitite();
				}

				return Future.Value();
			});
		}

		/// <summary>
		/// The main storage is created before the quest system, which takes it. The PlayerPrefs
		/// storage has the same IStorage type and is registered under its own service name.
		/// </summary>
		private void RegisterCore()
		{
			Locator.Register(m_app);
			Locator.Register(m_storage = GetStorage(m_app));
			Locator.Register(GetLocalStorage(), Defines.ServiceNames.LocalStorage);
			Locator.Register(m_social = GetSocial());
			Locator.Register(m_server = GetServer(m_app));
			Locator.Register(m_config = GetConfig(m_app));
			Locator.Register(m_adsService = GetAdsService(m_app));
			Locator.Register(m_tutorial = GetTutorial());

			Locator.Register(m_questSystem = GetQuestSystem(m_storage));

			// The AppContext receives this App. RegisterCommands, ConstructApp and the error
			// handlers use it later through m_context.
			Locator.Register<IAppContext>(m_context = new AppContext(this));
		}

		/// <summary>
		/// Fetches a "build/bundles" string and caches it in PlayerPrefs only after a successful
		/// fetch. On a WebException it uses the cached value, or "0/default" if none exists.
		/// Example: "12/base" gives serverBuild 12 and m_BUNDLESVERSION "base". "abc" has no slash,
		/// so it falls back to build 0 and "default". "x/base" gives build 0 and "base".
		/// </summary>
		private Future CheckForUpdates()
		{
			return Future.Value()
				.Then(() => WebApi.GetString(m_app.serverVersionUrl))
				.Then(versionString =>
					{
						PlayerPrefs.SetString("WebConfig.version", versionString);
					}
				)
				.Catch<WebException>(ex =>
				{
					// Only HTTP errors are logged, and only outside the editor; other
					// WebExceptions fall back silently.
					if (ex is HttpWebException && !Application.isEditor)
					{
						Debug.LogErrorFormat("CheckForUpdates: server unavailable ({0}: {1})", ex.Url, ex.Message);
					}

					return PlayerPrefs.GetString("WebConfig.version", "0/default");
				})
				.Then(versionString =>
				{
					var pair = versionString.Split('/');

					if (pair.Length < 2)
					{
						Debug.LogErrorFormat("CheckForUpdates: wrong versionString ({0})", versionString);
						pair = "0/default".Split('/');
					}

					var serverBuild = 0;

					if (!int.TryParse(pair[0], out serverBuild))
					{
						Debug.LogErrorFormat("CheckForUpdates: wrong serverBuild ({0})", pair[0]);
						serverBuild = 0;
					}

					m_BUNDLESVERSION = pair[1];

					// The command compares the server build with the app's own applicationBuild
					// and receives the update link for its prompt.
					return new CheckForUpdatesCommand(m_router, m_app.applicationBuild, m_app.updateLink).Execute(serverBuild);
				})
				;
		}

		/// <summary>
		/// Returns at once unless the server reports that the user data changed there. The positive
		/// button downloads the server copy over local progress; any other button uploads local
		/// progress instead.
		/// </summary>
		private Future CheckProgressChangedOnServer()
		{
			if (!m_server.isUserDataChangedOnServer)
			{
				return Future.Value();
			}

			var title = Localization.Localize("RESTOREPROGRESS_TITLE");
			var desc = Localization.Localize("RESTOREPROGRESS_DESC");
			var ok = Localization.Localize("RESTOREPROGRESS_OK");
			var no = Localization.Localize("RESTOREPROGRESS_NO");

			return m_router.Alert(title, desc, false, ok, no)
				.Then(button => { return button == AlertButton.Positive ? m_server.DownloadUserData() : m_server.UploadUserData(); });
		}

		/// <summary>
		/// "login_state" holds "none", "gplay" or "anon". For "gplay" the app first tries a silent
		/// sign-in; a social failure resets the state to "none" and a server failure is ignored. If
		/// the state is "none" when the chain reaches the last step, the auth screen is shown until
		/// the player picks anonymous play or the social sign-in goes through. "anon" skips all of
		/// it.
		/// </summary>
		private Future ConnectToServices()
		{
			var state = PlayerPrefs.GetString("login_state", "none");

			var result = Future.Value();

			if (state == "gplay")
			{
				result = result
					.Then(() => m_social.Authenticate(true))
					.Then(() => m_social.GetToken())
					.Then(token => m_server.AuthGooglePlay(token))
					.Then(() => CheckProgressChangedOnServer())
					.Catch<SocialException>(ex =>
					{
						PlayerPrefs.SetString("login_state", state = "none");
					})
					.Catch<ServerException>(ex => { })
					;
			}

			// The state is read again when the chain gets here: a failed silent sign-in above turns
			// "gplay" into "none".
			if (state != "anon")
			{
				// Declared as null first so that the lambda can call itself again after a failed
				// sign-in.
				Func<Future> authUntilSuccess = null;

				authUntilSuccess = () => Future.Value()
					.Then(() =>
					{
						var completer = new Completer<bool>();

						// The completer turns the view's callback into a future; gplay is true
						// when the player picked signing in.
						m_view.ShowAuth(gplay => { completer.Complete(gplay); });

						return completer.future;
					})
					.Then(gplay =>
					{
						m_view.ShowLoading();

						if (!gplay)
						{
							// Anonymous play is stored in the pref, so later launches skip both
							// the silent sign-in and this screen.
							PlayerPrefs.SetString("login_state", state = "anon");
							return Future.Value();
						}

						return Future.Value()
							.Then(() => m_social.Authenticate(false))
							.Then(() => m_social.GetToken())
							.Then(() => { PlayerPrefs.SetString("login_state", state = "gplay"); })
							.Then(token => m_server.AuthGooglePlay(token))
							.Then(() => CheckProgressChangedOnServer())
							.Catch<SocialException>(ex =>
							{
								var title = Localization.Localize("SOCIALAUTHFAIL_TITLE");
								var message = Localization.Localize("SOCIALAUTHFAIL_DESC", "service", "Google Play Services");
								var ok = Localization.Localize("SOCIALAUTHFAIL_OK");

								// After the failure alert the whole prompt runs again through
								// recursion, with no limit on attempts.
								return Future.Value()
									.Then(() => m_router.Alert(title, message, false, ok))
									.Then(() => authUntilSuccess());
							})
							.Catch<ServerException>(ex => { })
							;
					})
					;

				result = result.Then(() => state == "none" ? authUntilSuccess() : Future.Value());
			}

			return result;
		}

		/// <summary>
		/// Skipped when the account has ads disabled. Otherwise it shows the one-time ads info
		/// alert, remembered by "adalert.done", waits 1 second, then waits for the caching request
		/// or 5 seconds, whichever comes first, and tries to show the ad. A missing or cancelled ad
		/// is only logged, and WhenComplete turns the view's ad mode off again.
		/// </summary>
		private Future ShowInterstitialAd()
		{
			if (m_account.adsDisabled.value)
			{
				LogStartupStep("show_inter_ads", "disabled");
				return Future.Value();
			}

			return Future.Value()
				.Then(() => { m_view.SetAds(true); })
				.Then(() =>
				{
					var adAlertDone = PlayerPrefs.GetInt("adalert.done", 0);

					if (adAlertDone == 1)
					{
						return Future.Value();
					}

					return AlertAdsInfo().Then(() => { PlayerPrefs.SetInt("adalert.done", 1); });
				})
				.Then(() => Future.Delayed(1f))
				.Then(() => Future.Any(m_interstitialCachingRequest, Future.Delayed(5f)))
				.Then(() =>
				{
					return m_adsService.ShowInterstitialAd();

				})
				.Then(() => { LogStartupStep("show_inter_ads", "viewed"); })
				.Then(() => { m_analytics.WatchIntroInterstitialAd(); })
				.Catch<AdsInvalidOperationException>(ex =>
				{
					LogStartupStep("show_inter_ads", "noads");
				})
				.Catch<AdsCancelledExcepttion>(ex =>
				{
					LogStartupStep("show_inter_ads", "cancelled");
				})
				.WhenComplete(() => { m_view.SetAds(false); })
				;
		}

		private Future AlertAdsInfo()
		{
			var title = Localization.Localize("ADSINFO_TITLE");
			var message = Localization.Localize("ADSINFO_DESC", "appname", Application.productName);
			var ok = Localization.Localize("ADSINFO_OK");

			// A single OK button and AlertMode.Ads, so this alert has no negative choice.
			return m_router.Alert(title, message, false, ok, null, AlertMode.Ads);
		}

		/// <summary>
		/// The five switchers are registered by interface type and told apart by service name. The
		/// category, knife, character and box switchers are also kept in fields so that
		/// SetRouletteOverrides can override them. The account, store, ads, store repo and bonus
		/// services are kept in fields for the later boot steps and for the handlers below.
		/// </summary>
		private void RegisterLogic()
		{
			Locator.Register(m_stats = new Stats());

			Locator.Register(GetItemRepo(m_config));
			Locator.Register(GetLevelsRepo(m_config));
			Locator.Register<ISwitcher<RouletteCategory>>(m_categorySwitcher = GetRouletteCategorySwitcher(), Defines.ServiceNames.Switcher.ROULETTE_CATEGORY);
			Locator.Register<ISwitcher<RouletteItem>>(GetRouletteItemSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_ITEM);
			Locator.Register<ISwitcher<string>>(m_knifeSwitcher = GetRouletteKnifeSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_KNIVES);
			Locator.Register<ISwitcher<string>>(m_characterSwitcher = GetRouletteCharacterSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_CHARACTERS);
			Locator.Register<ISwitcher<string>>(m_boxSwitcher = GetRouletteBoxSwitcher(), Defines.ServiceNames.Switcher.ROULETTE_BOXES);
			Locator.Register(GetRoulette(m_config, m_storage));
			Locator.Register(m_account = GetAccount(m_config));
			Locator.Register(m_store = GetStore());
			Locator.Register(m_ads = GetAds(m_config));
			Locator.Register(m_storeRepo = GetStoreRepo(m_config));
			Locator.Register(m_adsTimeBonus = GetAdsTimeBonus(m_config));
			Locator.Register(m_weekBonus = GetWeekBonus(m_config));
			Locator.Register(m_starterpack = GetStarterpack(m_config));
			Locator.Register(GetAdsStore());
			Locator.Register(GetQuests(m_config));
			Locator.Register(GetRateUs());
			Locator.Register(GetItemSetsRepo(m_config));
		}

		/// <summary>
		/// Both chests are registered as ChestInteractor, so only their names tell them apart.
		/// </summary>
		private void RegisterInterators()
		{
			Locator.Register((ChestInteractor) new WoodenChestInteractor(), Defines.Interactors.Chest.Wooden);
			Locator.Register((ChestInteractor) new GoldenChestInteractor(), Defines.Interactors.Chest.Golden);
			Locator.Register(new UrnInteractor());
			Locator.Register(new SetsInteractor());
		}

		private void RegisterCommands()
		{
			m_context.RegisterCommandHandlers();
		}

		/// <summary>
		/// Loads every audio event listed in Defines.Audio.PATHES from Resources, in order, and
		/// passes them to Audio.Init. The menu theme is played right after this step in Setup.
		/// </summary>
		private Future InitAudio()
		{
			return Future.Run(() =>
			{
				Audio.Init(Defines.Audio.PATHES.Select(Resources.Load<AudioEvent>).ToArray());
			});
		}

		private Future SetupHockeyApp(AppSettings appSettings)
		{
			return Future.Run(() =>
			{
				var settings = Resources.Load<HockeyAppSettings>(Defines.System.HockeyApp);
				m_hockeyApp = new HockeyAppService(appSettings.hockeyAppID, settings);
			});
		}

		/// <summary>
		/// The restore handler is attached before initialization so that restores reported during
		/// Initialize reach OnProductRestored. Only a UnityStore that is not yet initialized is
		/// initialized; in every other case the step completes at once.
		/// </summary>
		private Future InitStore()
		{
			m_store.productRestored += OnProductRestored;

			var unityStore = m_store as UnityStore;

			if (unityStore != null && !unityStore.isInitialized)
			{
				var unityStoreProductsSettings = Resources.Load<UnityStoreProductsSettings>(Defines.System.UnityStore);
				return unityStore.Initialize(unityStoreProductsSettings);
			}

			return Future.Value();
		}

		Future InitAdsService()
		{
			return Future.Run(() =>
			{
				return m_adsService.Initialize();
			});
		}

		/// <summary>
		/// Builds the currency bar and the footer, then opens the main menu. Only once the menu is
		/// open does it start stats, connect the pause and quit handlers, hook banner checks to
		/// scene events, hide the preloader and raise appLoaded.
		/// </summary>
		private Future ConstructApp()
		{
			return Future.Run(() =>
				{
					currenciesModel = new CurrenciesModel(AddCurrency)
					{
						onBackClick = GameLoop.Back,
						onSettingsClick = () => m_router.OpenSettings()
					};
					currenciesView = UIViews.Resolve<CurrenciesView, ICurrenciesModel>(Defines.UI.Currencies, currenciesModel);
					currenciesView.Show();

					var footerPanelModel = new FooterPanelModel()
					{
						onShopClick = () => m_router.OpenStore(),
						onCollectionClick = () => m_router.OpenCollection(),
						onPlayClick = () => m_router.OpenHome(),
						onSetsClick = () => m_router.OpenSets(),
						onRouletteClick = () => m_router.OpenRoulette(),
						newCollection = Atom.Func(() => string.Empty),
						newSets = Atom.Func(() =>
						  {
							  var sets = Locator.Resolve<SetsInteractor>();
							  var sum = sets.newItemSets.value;
							  // The sets badge shows the number of new item sets, or nothing when
							  // that number is 0.
							  return sum == 0 ? string.Empty : sum.ToString();
						  }),
						canSpin = Atom.Func(() =>
						{
							TimerAtom timer = new TimerAtom(60f);
							timer.Get();
							// The roulette button counts as available when the account can spin or
							// a rewarded roulette ad is ready.
							return m_account.CanSpin() || m_ads.IsRouletteRewardedReady;
						})
					};
					footerPanelView = UIViews.Resolve<FooterPanelView, IFooterPaneModel>(Defines.UI.FooterPanel, footerPanelModel);

					m_context.SetActiveFooter(true);
				})
				.Then(() =>
				{
					LogStartupStep("load_menu");
					// The menu's 0 to 1 loading progress maps onto 80 to 100 on the preloader; for
					// example 0.5 becomes 80 + 10 = 90.
					return m_router.OpenMainMenu((progress, msg) => SetProgress(Mathf.RoundToInt(80f + progress * 20f)));
				})
				.Then(() =>
				{
					m_stats.Start();
					// The handlers are connected only here, after m_stats and m_storage exist, so
					// a pause or quit during boot does not reach them.
					Engine.applicationQuit.Connect(OnApplicationQuit);
					Engine.applicationPause.Connect(OnApplicationPause);

					// Every created or resumed scene rechecks whether the banner should show.
					m_router.onSceneCreated += scene =>
					{
						m_ads.CheckBanner();
					};
					m_router.onSceneResumed += scene =>
					{
						m_ads.CheckBanner();
					};

					m_view.HideAndDrop();

					m_router.appLoaded.TryInvoke();
					LogStartupStep("open_menu");
				})
				;
		}

		private void SetRouletteOverrides()
		{
			// While the account lacks "character_knight", the roulette's category and character
			// picks are overridden to that single common character.
			AddRouletteOverride("character", "character_knight", "common", c => !m_account.HasCharacter(c));
		}

		/// <summary>
		/// Nothing happens unless when(item) is true now. The same predicate then becomes the
		/// condition of both overrides. "knife" and "character" use their own switchers, and any
		/// other type uses the box switcher. The forced category holds one item def of that type
		/// with amount 1 and the given rarity, built on the shared storage.
		/// </summary>
		void AddRouletteOverride(string type, string item, string rarity, Func<string, bool> when)
		{
			if (when(item))
			{
				var roulette = Locator.Resolve<Roulette>();

				var switcher = type == "knife" ? m_knifeSwitcher : type == "character" ? m_characterSwitcher : m_boxSwitcher;
				switcher.Override(new SingleSwitcher<string>(item), () => when(item));
				var category = new RouletteCategory(roulette, string.Empty, new RouletteCategoryDef()
				{
					type = type,
					items = new[]
					{
						new RouletteItemDef() {type = type, amountType = "single", amount = 1, rarity = rarity}
					}
				}, m_storage);
				m_categorySwitcher.Override(new SingleSwitcher<RouletteCategory>(category), () => when(item));
			}
		}

		private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject is cast straight to Exception before it reaches the common handler.
			HandleError((Exception) e.ExceptionObject);
		}

		private void OnFutureUnhandledException(Exception ex)
		{
			HandleError(ex);
		}
		/// <summary>
		/// Returns true only when ex is a TException and its handler reports the error as handled.
		/// </summary>
		private bool TryHandle<TException>(Exception ex, Func<TException, bool> handler) where TException : Exception
		{
			var typed = ex as TException;
			return typed != null && handler(typed);
		}
		/// <summary>
		/// The || stops at the first handler that returns true, so the specific types must stay
		/// ahead of the Exception catch-all. A StoreException with an unmatched error returns false
		/// and moves on to the later handlers, ending at HandleException.
		/// </summary>
		private void HandleError(Exception ex)
		{
			if (
				TryHandle<NoAdsAvailableException>(ex, HandleNoAdsAvailableException) ||
				TryHandle<NoEnoughtGoldException>(ex, HandleNoEnoughtGoldException) ||
				TryHandle<NoEnoughtTicketException>(ex, HandleNoEnoughtTicketException) ||
				TryHandle<StoreException>(ex, HandleStoreException) ||
				TryHandle<OperationCanceledException>(ex, HandleOperationCanceledException) ||
				TryHandle<InvalidOperationException>(ex, HandleInvalidOperationException) ||
				TryHandle<Exception>(ex, HandleException)
			)
			{
			}
		}
		private bool HandleNoEnoughtGoldException(NoEnoughtGoldException ex)
		{
			string title = Localization.Localize("STORE_NO_GOLD_TITLE");
			string message = Localization.Localize("STORE_NO_GOLD_MESSAGE");
			string ok = Localization.Localize("STORE_NO_GOLD_OK");
			// The alert shows a single OK button and does not wait for the player's answer.
			m_router.Alert(title, message, true, ok, null);
			return true;
		}

		private bool HandleNoEnoughtTicketException(NoEnoughtTicketException ex)
		{
			var title = Localization.Localize("STORE_NO_TICKET_TITLE");
			var message = Localization.Localize("STORE_NO_TICKET_MESSAGE");
			var ok = Localization.Localize("STORE_NO_TICKET_OK");
			var no = Localization.Localize("STORE_NO_TICKET_NO");

			// Only the positive button opens the store; the handler returns before the player
			// answers.
			m_router.Alert(title, message, true, ok, no).Then(button =>
			{
				if (button == AlertButton.Positive)
				{
					m_router.OpenStore();
				}
			});
			return true;
		}

		private bool HandleNoAdsAvailableException(NoAdsAvailableException ex)
		{
			string title = Localization.Localize("NO_ADS_AVAILABLE_TITLE");

			// Uses the FAST text while a rewarded ad is still loading, and the normal text
			// otherwise.
			string message = m_ads.IsRewardedAdLoading ? Localization.Localize("NO_ADS_AVAILABLE_FAST_DESC") :
				Localization.Localize("NO_ADS_AVAILABLE_DESC");

			string ok = Localization.Localize("NO_ADS_AVAILABLE_OK");

			m_router.Alert(title, message, true, ok, null);
			return true;
		}

		private bool HandleStoreException(StoreException ex)
		{
			// Only Cancelled, NoConnection and Busy are handled here. Any other error returns
			// false, so HandleError moves on to the next handlers.
			switch (ex.error)
			{
				case StoreError.Cancelled:
				{
					string title = Localization.Localize("ERROR_TITLE");
					string message = Localization.Localize("ERROR_DESC", "message", ex.Message);
					m_router.Alert(title, message, true, null, null);
					return true;
				}

				case StoreError.NoConnection:
				case StoreError.Busy:
				{
					// This title is a fixed English string, while the message and button are
					// localized and name the social network.
					const string title = "Store not initialized";
					var message = Localization.Localize("NO_STORE_CONNECTION_DESC", "social", GetSocialNetworkLocalizedString());
					var ok = Localization.Localize("NO_STORE_CONNECTION_OK");

					m_router.Alert(title, message, true, ok, null);
					return true;
				}
			}

			return false;
		}

		private bool HandleInvalidOperationException(InvalidOperationException ex)
		{
			// The player sees a short toast, and the full exception goes to the log.
			m_context.Toast("Operation not available");
			Debug.LogException(ex);
			return true;
		}

		private bool HandleOperationCanceledException(OperationCanceledException ex)
		{
			// A cancelled operation counts as handled and shows nothing.
			return true;
		}

		/// <summary>
		/// Catch-all: logs the exception and shows the generic error alert with its message.
		/// </summary>
		private bool HandleException(Exception ex)
		{
			Debug.LogException(ex);
			var title = Localization.Localize("ERROR_TITLE");
			var message = Localization.Localize("ERROR_DESC", "message", ex.Message);
			m_router.Alert(title, message, true, null, null);
			return true;
		}

		private static string GetSocialNetworkLocalizedString()
		{
			return Localization.Localize("GOOGLEPLAY");
		}

		/// <summary>
		/// On quit, both bonus notifications are scheduled, stats stop and progress is saved.
		/// </summary>
		private void OnApplicationQuit(object[] args)
		{
			RegisterNotifications(true);
			m_stats.Stop();
			m_storage.Save();
		}
		private void OnApplicationPause(object[] args)
		{
			// args[0] carries the pause flag. Pausing schedules the notifications and stops stats;
			// resuming cancels the notifications and restarts stats. Storage is saved in both
			// cases.
			bool pause = (bool) args[0];

			RegisterNotifications(pause);

			if (pause)
			{
				m_stats.Stop();
			}
			else
			{
				m_stats.Start();
			}

			m_storage.Save();
		}
		private void RegisterNotifications(bool on)
		{
			RegisterAdsBonusNotification(on);
			RegisterWeekBonusNotification(on);
		}

		/// <summary>
		/// The delay is the time left on the ads bonus. A zero delay becomes 5 minutes so that the
		/// notification still fires later.
		/// </summary>
		private void RegisterAdsBonusNotification(bool on)
		{
			if (on)
			{
				var message = Localization.Localize("NOTIFICATION_BONUS");
				var delay = m_adsTimeBonus.timeLeft.value;

				if (delay == TimeSpan.Zero)
				{
					delay = TimeSpan.FromMinutes(5);
				}

				RegisterNotification(Defines.Notification.AdsTimeBonusId, message, delay);
			}
			else
			{
				CancelNotification(Defines.Notification.AdsTimeBonusId);
			}
		}

		private void RegisterWeekBonusNotification(bool on)
		{
			// When there is no next bonus time, the notification is cancelled instead. Day 1 uses
			// the first-bonus text, and a zero delay becomes 30 minutes.
			if (on && m_weekBonus.timeToNextBonus.value != null)
			{
				var message = m_weekBonus.currentDay.value == 1
					? Localization.Localize("NOTIFICATION_FIRST_DAILY_BONUS")
					: Localization.Localize("NOTIFICATION_DAILY_BONUS");
				var delay = m_weekBonus.timeToNextBonus.value.Value;

				if (delay == TimeSpan.Zero)
				{
					delay = TimeSpan.FromMinutes(30);
				}

				RegisterNotification(Defines.Notification.WeekBonusId, message, delay);
			}
			else
			{
				CancelNotification(Defines.Notification.WeekBonusId);
			}
		}

		private static void CancelNotification(int id)
		{
			NotificationManager.Instance.Cancel(id);
		}

		/// <summary>
		/// The product name is the title, and the message doubles as the ticker text. Sound is on,
		/// while vibration and light are off.
		/// </summary>
		private static void RegisterNotification(int id, string message, TimeSpan delay)
		{
			NotificationManager.Instance.Send(new NotificationParams()
			{
				Id = id,
				Delay = delay,
				Title = Application.productName,
				Message = message,
				Ticker = message,
				Sound = true,
				Vibrate = false,
				Light = false,
				SmallIcon = NotificationIcon.Bell,
				SmallIconColor = new Color(0.2f, 0.267f, 0.267f)
			});
		}

		/// <summary>
		/// Every restored product disables ads first; its type in the store repo then picks which
		/// award to grant.
		/// </summary>
		void OnProductRestored(string productId)
		{
			m_account.DisableAds();

			switch (m_storeRepo.GetProductType(productId))
			{
				case "knife":
					new GrantAwardCommand(AwardDef.NewKnifeAward(productId)).Execute();
					break;

				case "character":
					new GrantAwardCommand(AwardDef.NewCharacterAward(productId)).Execute();
					break;

				case "box":
					new GrantAwardCommand(AwardDef.NewBoxAward(productId)).Execute();
					break;

				case "level":
					new GrantAwardCommand(AwardDef.NewLevelAward(productId)).Execute();
					break;

				// A starter pack is restored by treating each award key as a product id and
				// recursing. Ads are disabled again on each call; gold and ticket awards have no key
				// and, like unknown types, grant nothing.
				case "starterpack":
					var starterpackItem = m_starterpack.GetItem(productId);
					foreach (var award in starterpackItem.awards.Where(a => !string.IsNullOrEmpty(a.awardKey)))
					{
						OnProductRestored(award.awardKey);
					}
					break;
			}
		}

		private void SetProgress(int progress)
		{
			// Writes the atom shared with the preloader's view model, which moves the progress
			// bar.
			m_progressAtom.value = progress;
		}

		private void AddCurrency(string name)
		{
			// The currency plus buttons open the store, except when the store scene is already
			// showing.
			if (m_router.currentSceneIsStore)
			{
				return;
			}

			m_router.OpenStore();
		}
		
		private static IStore GetStore()
		{
			return new UnityStore();
		}
		private static AdsStore GetAdsStore()
		{
			return new AdsStore();
		}

		private static QuestSystem GetQuestSystem(IStorage storage)
		{
			var settings = Resources.Load<QuestSystemSettings>(Defines.System.QuestSystem);
			return new QuestSystem(settings, storage);
		}
		
		private static IAnalytics GetAnalytics()
		{
			// Both analytics backends are wrapped in one MultiAnalytics, which is what the rest of
			// the app receives.
			var list = new System.Collections.Generic.List<IAnalytics>();
			list.Add(new Assets.game.logic.analytics.DevToDev.DevToDevAnalytics());
			list.Add(new Assets.game.logic.analytics.AppMetrica.AppMetricaAnalytics());
			return new MultiAnalytics(list);
		}

		private static IStorage GetLocalStorage()
		{
			return new PlayerPrefsStorage();
		}
		/// <summary>
		/// Example: a persistent path "/data/files" and progressPath "progress.json" give
		/// "/data/files/progress.json"; the slash is added only when it is missing. The file
		/// contents pass through XorCrypt keyed with progressCryptKey.
		/// </summary>
		private static IStorage GetStorage(AppSettings app)
		{
			var path = Application.persistentDataPath;

			if (!path.EndsWith("/"))
			{
				path += "/";
			}

			path = path + app.progressPath;

			return new JsonFileStorage(path, new XorCrypt(app.progressCryptKey));
		}
		public static ISocialManager GetSocial()
		{
			var settings = Resources.Load<DraneTro.Social.GooglePlay.GooglePlaySocialSettings>(Defines.System.GooglePlay);

			return new DraneTro.Social.GooglePlay.GooglePlaySocialManager(settings);
		}
		private static DraneTro.Config.IConfig GetConfig(AppSettings app)
		{
			return new ResourcesConfig();
		}
		/// <summary>
		/// The three ad unit ids come from the app settings, and the testing flag comes from
		/// isAdsTesting, which returns false.
		/// </summary>
		private static IAdsService GetAdsService(AppSettings app)
		{
			var adUnitIDs = new AdMobAdUnitIDs()
			{
				banner = app.admobBannerAdUnitID,
				interstitial = app.admobInerstitialAdUnitID,
				rewarded = app.admobRewardedAdUnitID
			};

			return new AdMobAdsService(app.admobAppID, adUnitIDs, isAdsTesting());
		}

		private static bool isAdsTesting()
		{
			return false;
		}
		private static IServer GetServer(AppSettings app)
		{
			return new OfflineServer(app.serverApiUrl, app.serverCryptKey, 5);
		}
		private static WeekBonus GetWeekBonus(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.WeekBonus);
			var def = new WeekBonusDef(raw);
			return new WeekBonus(def);
		}
		
		private static Starterpack GetStarterpack(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.Starterpack);
			var def = new StarterpackDef(raw);
			return new Starterpack(def);
		}

		private static StoreRepo GetStoreRepo(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.Store);
			var def = new StoreDef(raw);
			return new StoreRepo(def);
		}

		private static ItemRepo GetItemRepo(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.items);
			var def = new ItemRepoDef(raw);
			return new ItemRepo(def);
		}
		
		private static ItemSetsRepo GetItemSetsRepo(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.itemSets);
			var def = new ItemSetsDef(raw);
			return new ItemSetsRepo(def);
		}

		private static LevelsRepo GetLevelsRepo(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.Levels);
			var def = new LevelsRepoDef(raw);
			return new LevelsRepo(def);
		}

		private static IAccount GetAccount(DraneTro.Config.IConfig config)
		{
			var settings = config.GetScriptableObject<LocalAccountSettings>(Defines.Config.Account);
			return new LocalAccount(settings);
		}

		private static Ads GetAds(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.Ads);
			var def = new AdsDef(raw);
			return new Ads(def);
		}

		private static Tutorial GetTutorial()
		{
			return new Tutorial();
		}
		
		private static RateUs GetRateUs()
		{
			return new RateUs();
		}

		private static Quests GetQuests(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.Quests);
			var def = new QuestsDef(raw);
			return new Quests(def);
		}

		private static AdsTimeBonus GetAdsTimeBonus(DraneTro.Config.IConfig config)
		{
			var raw = config.GetRawNode(Defines.Config.AdsTimeBonus);
			var def = new AdsTimeBonusDef(raw);
			return new AdsTimeBonus(def);
		}

		/// <summary>
		/// The category and item pickers use probability switchers, and the knife, character and
		/// box pickers use random switchers. Each is wrapped in a SwitcherOverride so that
		/// AddRouletteOverride can replace its pick.
		/// </summary>
		private static SwitcherOverride<RouletteCategory> GetRouletteCategorySwitcher()
		{
			return SwitcherOverride.From<RouletteCategory>(new ProbabilitySwitcher<RouletteCategory>());
		}

		private static SwitcherOverride<RouletteItem> GetRouletteItemSwitcher()
		{
			return SwitcherOverride.From<RouletteItem>(new ProbabilitySwitcher<RouletteItem>());
		}
		private static SwitcherOverride<string> GetRouletteKnifeSwitcher()
		{
			return SwitcherOverride.From<string>(new RandomSwitcher<string>());
		}

		private static SwitcherOverride<string> GetRouletteCharacterSwitcher()
		{
			return SwitcherOverride.From<string>(new RandomSwitcher<string>());
		}
		private static SwitcherOverride<string> GetRouletteBoxSwitcher()
		{
			return SwitcherOverride.From<string>(new RandomSwitcher<string>());
		}

		private static Roulette GetRoulette(DraneTro.Config.IConfig config, IStorage storage)
		{
			var raw = config.GetRawNode(Defines.Config.Roulette);
			var def = new RouletteDef(raw);
			return new Roulette(def, storage);
		}

		private AppSettings m_app;
		private ISocialManager m_social;
		private IServer m_server;
		private DraneTro.Config.IConfig m_config;
		private IStorage m_storage;
		private Tutorial m_tutorial;
		private HockeyAppService m_hockeyApp;
		private QuestSystem m_questSystem;
		private IAdsService m_adsService;
		private AppRouter m_router;
		private Stats m_stats;
		private StoreRepo m_storeRepo;
		private IStore m_store;
		private IAccount m_account;
		private SwitcherOverride<string> m_knifeSwitcher;
		private SwitcherOverride<string> m_characterSwitcher;
		private SwitcherOverride<string> m_boxSwitcher;
		private SwitcherOverride<RouletteCategory> m_categorySwitcher;
		private AdsTimeBonus m_adsTimeBonus;
		private Ads m_ads;
		private Starterpack m_starterpack;
		private WeekBonus m_weekBonus;
		private AppContext m_context;
		private IAnalytics m_analytics;
		/// <summary>
		/// The preloader is shown in the constructor, reused for the auth and ad screens, and
		/// dropped in ConstructApp.
		/// </summary>
		private PreloaderView m_view;
		/// <summary>
		/// Set during Setup and awaited, with a 5-second limit, in ShowInterstitialAd.
		/// </summary>
		private Future m_interstitialCachingRequest;
		/// <summary>
		/// Holds the part after the slash of the version string; it is set in CheckForUpdates.
		/// </summary>
		private string m_BUNDLESVERSION;
		/// <summary>
		/// Starts at 0 and is shared with the preloader view model.
		/// </summary>
		private Atom<int> m_progressAtom = Atom.Value<int>(0);
	}
}
