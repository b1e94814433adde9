/*
 * Hosts five main menu pages side by side in one scroll snap and routes scene events to them. The
 * constructor builds every page up front and adds each view in array order, so a ScreenType cast
 * to int is a page index. Load brings up the menu lighting scene if needed, finds the MenuControl
 * there and jumps to the start page. Page changes move focus from the old page to the new one and
 * switch the menu camera, but only while this scene is focused. Focus goes only to the active
 * page, while resume, pause and destroy reach every page.
 */
using System;
using System.Collections;
using Assets.game.logic.ads;
using Assets.game.logic.account;
using Assets.game.scenes.collection;
using Assets.game.scenes.main;
using Assets.game.scenes.roulette;
using Assets.game.scenes.store;
using Assets.game.views.MainScrollView;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.game.scenes.mainScrollView
{
    internal class MainScrollScene : SingleViewScene<MainScrollView, IMainScrollModel>
    {
		/// <summary>
		/// Index into m_scenes of the first page shown; the ScreenType passed in must fall within
		/// the five pages, or indexing m_scenes throws.
		/// </summary>
		readonly int m_startSceneIndex;

        readonly IAccount m_account = Locator.Resolve<IAccount>();
        readonly Ads m_ads = Locator.Resolve<Ads>();
		readonly ISceneWithView[] m_scenes;

        /// <summary>
        /// The page that holds focus; it starts as the start page before the scroll snap has moved
        /// there.
        /// </summary>
        ISceneWithView m_activeScene;
        /// <summary>
        /// Found in the loaded menu scene during Load and null before that.
        /// </summary>
        MenuControl m_menuController;

        public MainScrollScene(ScreenType screenType = ScreenType.Home)
        {
			m_startSceneIndex = (int)screenType;

			CreateView(Defines.UI.MainScrollView, CreateMainScrollModel());
			// This order fixes each page's index, which the constructor and GoToScreen reach by
			// casting a ScreenType to int; the sets and collection pages get
			// SetMenuControllActualProfile as a callback.
			m_scenes = new ISceneWithView[]
			{
				new StoreScene(),
				new SetsScene(SetMenuControllActualProfile),
				new MainMenuScene(),
				new CollectionScene(SetMenuControllActualProfile),
				new RouletteScene()
			};

			for (var i = 0; i < m_scenes.Length; i++)
            {
                var scene = m_scenes[i];
            	view.ScrollSnap.AddChild(scene.view.gameObject);
            }

			m_activeScene = m_scenes[m_startSceneIndex];
			// Each page change first updates focus here and then reports the new index through
			// context.
			view.ScrollSnap.OnSelectionPageChangedEvent.AddListener((pageIndex) => {
                OnSelectionPageChanged(pageIndex);
                context.MainMenuScroll(pageIndex);
            });
            view.ScrollSnap.UpdateLayout();
        }

        public Future Load(ProgressHandler progress)
        {
            return Future.Run(() =>
            {
                // The future completes only when the coroutine reaches its end, so callers wait
                // for the scene load, the profile setup and the jump to the start page.
                var completer = new Completer();
                Engine.StartCoroutine(LoadInternal(progress, completer));
                return completer.future;
            });
        }

        IEnumerator LoadInternal(ProgressHandler progress, Completer completer)
        {
            // The lighting scene is loaded only if it isn't already active; progress goes out as a
            // fraction and a percent label, so op.progress 0.456 gives "LOADING 46%".
            if (SceneManager.GetActiveScene().name != "Scene-Menu_Lightmap")
            {
                var op = SceneManager.LoadSceneAsync("Scene-Menu_Lightmap");
                while (!op.isDone)
                {
					progress(op.progress, $"LOADING {Mathf.RoundToInt(op.progress * 100f)}%");
					yield return null;
                }
            }

			m_ads.CheckBanner();

            m_menuController = UnityEngine.Object.FindObjectOfType<MenuControl>();
            SetMenuControllActualProfile();

            // Waits for the end of the frame before jumping to the start page and completing.
            yield return new WaitForEndOfFrame();
			view.ScrollSnap.GoToScreen(m_startSceneIndex, true);
            completer.Complete();
        }

		public void GoToScreen(ScreenType screenType)
        {
            // Ignored unless this scene is focused; an index outside the pages or equal to the
            // current page is skipped too.
            if (sceneState != SceneState.Focused)
                return;

			var index = (int)screenType;

			if (index >= 0 && index < m_scenes.Length && view.ScrollSnap.CurrentPage != index)
            {
                view.ScrollSnap.GoToScreen(index, false);
            }
        }

        void OnSelectionPageChanged(int index)
        {
            if (sceneState != SceneState.Focused)
                return;
			if (index >= 0 && index < m_scenes.Length)
            {
                // Focus moves only when the page really changed, but the camera is set either way:
                // focus view for the collection page, panorama for all others.
                if (m_activeScene != m_scenes[index])
                {
                    m_activeScene.ApplySceneEvent(SceneEvent.FocusLost);
                    m_activeScene = m_scenes[index];
                    m_activeScene.ApplySceneEvent(SceneEvent.Focus);
                }

				if (m_activeScene is CollectionScene)
                {
                    m_menuController.SetMainMenuCameraToFocus();
                }
                else
                {
                    m_menuController.SetMainMenuCameraToPanaram();
                }
            }
        }

        protected override void OnBack()
        {
            var title = Localization.Localize("EXITGAME_POPUP_TITLE");
            var text = Localization.Localize("EXITGAME_POPUP_DESC");
            var yesButton = Localization.Localize("EXITGAME_POPUP_OK");
            var noButton = Localization.Localize("EXITGAME_POPUP_NO");
            router
                .Alert(title, text, true, noButton, yesButton)
                .Then(button =>
                {
                    if (button == AlertButton.Negative)
                    {
                        Application.Quit();
                    }
                });
        }

		protected override void OnFocus()
		{
			base.OnFocus();
            // Focus on the whole menu is passed to the active page only.
            m_activeScene.ApplySceneEvent(SceneEvent.Focus);
        }

		protected override void OnFocusLost()
		{
			base.OnFocusLost();
            m_activeScene.ApplySceneEvent(SceneEvent.FocusLost);
        }

		protected override void OnResume()
		{
			base.OnResume();

			// Resume, pause and destroy go to every page, not only the active one, since all of
			// them stay alive together.
			foreach (var scene in m_scenes)
			{
				scene.ApplySceneEvent(SceneEvent.Resume);
			}
            // Refreshes the shown character from the account, since its choices may have changed
            // while another screen was on top, and checks the banner again.
            SetMenuControllActualProfile();
            m_ads.CheckBanner();
        }

		protected override void OnPause()
        {
			// Pages are paused before this scene's own pause runs.
			foreach (var scene in m_scenes)
			{
				scene.ApplySceneEvent(SceneEvent.Pause);
			}

			base.OnPause();
		}

		protected override void OnDrop()
		{
			// Every page is destroyed before this scene's own drop runs.
			foreach (var scene in m_scenes)
			{
				scene.ApplySceneEvent(SceneEvent.Destroy);
			}

			base.OnDrop();
		}

        void SetMenuControllActualProfile()
        {
            if (m_menuController == null)
                return;
            // Builds the profile from the account's active character, knife and box values; before
            // Load finds the controller there is nothing to update.
            var profile = new CharacterProfile(m_account.activeCharacter.value, m_account.activeKnife.value, m_account.activeBox.value);
            m_menuController.SetCharacterProfile(profile);
        }

        IMainScrollModel CreateMainScrollModel()
        {
            return new MainScrollModel();
        }
    }
}
