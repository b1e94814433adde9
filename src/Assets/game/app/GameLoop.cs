/*
 * Unity component that boots the app and drives the framework's update loops. Awake sets up the
 * loops, creates the router and registers it in Locator, builds App and the logger factory, and
 * then installs an empty PreloaderScene. Each Unity update phase forwards to the matching loop,
 * and Escape triggers Back on the active scene.
 */
using DraneTro;
using DraneTro.Logging;
using DraneTro.Logging.Unity;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.app
{
    public class GameLoop : MonoBehaviour
    {
        private void Awake()
        {
			OEPFramework.Loops.Setup();
			
            m_router = new AppRouter();

            // Registered before App is constructed, so code running during App's construction can
            // already resolve it from Locator.
            Locator.Register<IAppRouter>(m_router);
  
            m_app = new App(m_router);

            LogManager.factory = new UnityLoggerFactory
            {
                logType = UnityLoggerFactory.LogType.Global
            };

            m_router.SetScene(() => new PreloaderScene());
        }

        /// <summary>
        /// Static so that other code can trigger back navigation; it depends on Awake having set
        /// m_router.
        /// </summary>
        public static void Back()
        {
            m_router.activeScene.Back();
        }

        private void FixedUpdate()
        {
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.FIXED_UPDATE);
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Back runs before the UPDATE loop within the same frame.
                Back();
            }
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.UPDATE);
        }

        private void LateUpdate()
        {
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.LATE_UPDATE);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
        }

        private void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Initial placeholder scene that always reports Focused and ignores scene events and Back.
        /// </summary>
        private class PreloaderScene : DroppableBase, IAppScene
        {
            public SceneState sceneState
            {
                get { return SceneState.Focused; }
            }

            public void ApplySceneEvent(SceneEvent sceneEvent)
            {
            }

            public void Back()
            {
            }
        }
        
        /// <summary>
        /// Static, so a second GameLoop's Awake would replace the router and App for all callers.
        /// </summary>
        static AppRouter m_router;
        static App m_app;

        internal static AppRouter router
        {
            get { return m_router; }
        }

        internal static App app
        {
            get { return m_app; }
        }
    }
}
