/*
 * Routes between app scenes on top of the generic Router<IAppScene> and re-raises scene creation
 * and resumption as events. Most Open methods pass a factory to PushScene or SetScene. Scenes that
 * load asynchronously start loading inside that factory and report through a Completer, whose
 * future the caller receives. Main-menu screens reuse the active MainScrollScene when there is
 * one; otherwise they go through OpenLoader, which pauses the current scene and shows a
 * LoaderScene while the work runs. Dialog-style scenes give the router a callback that completes
 * the returned future, and close themselves through RouteBack.
 */
using System;
using Assets.game.model.shared.award;
using Assets.game.scenes.alertBox;
using Assets.game.scenes.authors;
using Assets.game.scenes.dailyBonus;
using Assets.game.scenes.game;
using Assets.game.scenes.gameResult;
using Assets.game.scenes.levelInfo;
using Assets.game.scenes.loader;
using Assets.game.scenes.mainScrollView;
using Assets.game.scenes.missionMap;
using Assets.game.scenes.pvpLock;
using Assets.game.scenes.questCompleted;
using Assets.game.scenes.questNext;
using Assets.game.scenes.rateUs;
using Assets.game.scenes.settings;
using Assets.game.scenes.starterpack;
using Assets.game.scenes.store;
using Assets.game.scenes.storeGrab;
using DraneTro;
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.app
{
    class AppRouter : Router<IAppScene>, IAppRouter
    {
	    // -- Events ---
	    public event Action<IAppScene> onSceneCreated;
	    public event Action<IAppScene> onSceneResumed;

	    public Action appLoaded;

	    private IAppRouter appRouterImplementation;

	    /// <summary>
	    /// True only when the active scene's exact type is StoreScene. OpenStore shows the store
	    /// inside MainScrollScene, which does not count.
	    /// </summary>
	    public bool currentSceneIsStore 
	    {
		    get { return this.activeSceneType == typeof(StoreScene); }
	    }
	    
	    public bool currentSceneIsMainScroll
	    {
		    get { return this.activeSceneType == typeof(MainScrollScene); }
	    }

        protected override void OnDropped(IAppScene scene)
        {
            base.OnDropped(scene);
        }

        /// <summary>
        /// Subscribers are notified after the base hook has run.
        /// </summary>
        protected override void OnCreated(IAppScene scene)
        {
            base.OnCreated(scene);
            if (onSceneCreated != null) onSceneCreated(scene);
        }

        protected override void OnPaused(IAppScene scene)
        {
            base.OnPaused(scene);
        }

        protected override void OnResumed(IAppScene scene)
        {
            base.OnResumed(scene);
            if (onSceneResumed != null) onSceneResumed(scene);
        }

        // ---

        public Future OpenLoader(Func<ProgressHandler, Future> action)
        {
            this.activeScene.ApplySceneEvent(SceneEvent.Pause);

            var completer = new Completer();

            var loaderScene = new LoaderScene();
	      
            // The completer mirrors the action's outcome, whether success or exception, and
            // WhenComplete drops the loader in either case.
            loaderScene.Load(action)
                .Then(() => completer.Complete())
                .Catch(ex=> completer.CompleteException(ex))
                .WhenComplete(()=>loaderScene.Drop());
  
            return completer.future;
        }

        public void OpenAuthors()
        {
            this.PushScene(() => new AuthorsScene(), true);
        }

        public void OpenCollection()
        {
            openScreenInMainScroll(ScreenType.Collection);
        }

        public void OpenHome()
        {
            openScreenInMainScroll(ScreenType.Home);
        }

        private void openScreenInMainScroll(ScreenType screenType)
        {
            // If the main scroll is already active, the screen switches in place. Otherwise a
            // loader pushes a new MainScrollScene opened on the requested screen. The loader's
            // future is discarded here, so callers cannot await it.
            if (!currentSceneIsMainScroll)
            {
                OpenLoader((p) => OpenMainMenuInternal(p, screenType));
            }
            else
            {
                (activeScene as MainScrollScene).GoToScreen(screenType);
            }
        }

        public Future OpenWeekBonus()
        {
            return OpenLoader(p =>
            {
                this.PushScene(() => new WeekBonusScene(), true);
                return Future.Value();
            });
        }

        public Future OpenMainMenu(ProgressHandler progress)
        {
            return OpenMainMenuInternal(progress, ScreenType.Home);
        }

        private Future OpenMainMenuInternal(ProgressHandler progress, ScreenType screenType)
        {
            var completer = new Completer();

            // Load starts only when the router invokes this factory. The returned future completes
            // when that load succeeds or fails.
            this.PushScene(() =>
            {
                var mainScene = new MainScrollScene(screenType);

                mainScene.Load(progress)
                    .Then(() => completer.Complete())
                    .Catch(ex => completer.CompleteException(ex));

                return mainScene;
            }, true);

            return completer.future;
        }

        public void OpenPvpLock()
        {
            this.PushScene(() => new PvpLockScene(), true);
        }

        public Future OpenLevelsMap(ProgressHandler progress)
        {
            var completer = new Completer();

            // Uses SetScene rather than PushScene; the load is wired to the completer the same way
            // as in OpenMainMenuInternal.
            this.SetScene(() =>
            {
                var mapScene = new MissionMapScene();

                mapScene.Load(progress)
                    .Then(() => completer.Complete())
                    .Catch(ex => completer.CompleteException(ex));

                return mapScene;
            });

            return completer.future;
        }
        
        public Future OpenPlayground(ProgressHandler progress, GameBundle bundle)
        {
            var completer = new Completer();

            this.SetScene(() =>
            {
                var scene = new GameScene(bundle);

                scene.Load(progress)
                    .Then(() => completer.Complete())
                    .Catch(ex => completer.CompleteException(ex));

                return scene;
            });

            return completer.future;
        }

        public void OpenGameResult(GameResultBundle bundle)
        {
            this.SetScene(() => new GameResultScene(bundle));
        }

        public void OpenStarterpack()
        {
            this.PushScene(() => new StarterpackScene(), true);
        }

        public void OpenRoulette()
        {
            openScreenInMainScroll(ScreenType.Roulette);
        }

        public void OpenSettings()
        {
            this.PushScene(() => new SettingsScene(), true);
        }

        public void OpenStore()
        {
            openScreenInMainScroll(ScreenType.Store);
        }

        public void OpenLevelInfo(LevelInfoBundle bundle)
        {
            this.PushScene(() => new LevelInfoScene(bundle), false);
        }
        
		public void OpenSets()
		{
			openScreenInMainScroll(ScreenType.Sets);
		}

        public Future ShowQuestCompleted()
        {
            var completer = new Completer();
            // The future completes only when the router invokes the callback given to PushScene,
            // not when the scene is created.
            this.PushScene(() => new QuestCompletedScene(), false, () => completer.Complete());
            return completer.future;
        }

        public Future ShowQuestNext()
        {
            var completer = new Completer();
            this.PushScene(() => new QuestNextScene(), false, () => completer.Complete());
            return completer.future;
        }

        public Future OpenGrab(string title, AwardDef awardDef, bool overlay = true)
        {
            var completer = new Completer();
            IAppScene scene = null;

            // The lambda reads scene when it runs, so it sees the instance assigned inside the
            // factory below and routes back from that grab scene.
            Action onGrab = () => RouteBack(scene);
            // overlay serves both as the scene's own setting and as the flag passed to PushScene.
            this.PushScene(() => (scene = new StoreGrabScene(title, awardDef, onGrab, overlay)), overlay,
                () => completer.Complete());

            return completer.future;
        }

        public Future<int?> OpenRateUs()
        {
            var completer = new Completer<int?>();
            IAppScene scene = null;

            this.PushScene(() => scene = new RateUsScene(completer), false);

            // The scene resolves completer itself. Once it does, the router routes back from that
            // scene, and the caller receives this chained future.
            return completer.future.Then(() => RouteBack(scene));
        }

        public Future<AlertButton> Alert(string title, string message,
            bool cancellable, string positive = null, string negative = null, AlertMode alertMode = AlertMode.Default)
        {
            var completer = new Completer<AlertButton>();
            IAppScene scene = null;

            // Starts as Cancel, so if the PushScene callback fires before any button is pressed,
            // the result is Cancel.
            AlertButton b = AlertButton.Cancel;

            this.PushScene(() => scene = new AlertBoxScene(title, message, cancellable, positive, negative, alertMode,
                button =>
                {
                    // Maps the scene's button to the public AlertButton. Close becomes Cancel, and
                    // any other value keeps the previous b.
                    switch (button)
                    {
                        case AlertBoxButton.Positive:
                            b = AlertButton.Positive;
                            break;
                        case AlertBoxButton.Negative:
                            b = AlertButton.Negative;
                            break;
                        case AlertBoxButton.Close:
                            b = AlertButton.Cancel;
                            break;
                    }
                    // Closes the alert after the button is recorded. completer.Complete(b) runs
                    // later from the PushScene callback and reads b at that moment.
                    RouteBack(scene);
                }), false, () => completer.Complete(b));

            return completer.future;
        }

	    /// <summary>
	    /// This explicit interface implementation exposes the base RouteBack through IAppRouter.
	    /// </summary>
	    bool IAppRouter.RouteBack(IAppScene scene)
        {
        	return base.RouteBack(scene);
        }
    }
}
