using System;
using System.Collections.Generic;
using DraneTro;
using DraneTro.Unity;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The router's scene stack and the scene events each scene receives.
    /// </summary>
    public class RouterTests
    {
        private readonly List<string> m_log = new List<string>();

        private class TestScene : IScene
        {
            private readonly string m_name;
            private readonly List<string> m_log;

            public TestScene(string name, List<string> log)
            {
                m_name = name;
                m_log = log;
            }

            public SceneState sceneState
            {
                get { return SceneState.Running; }
            }

            public void ApplySceneEvent(SceneEvent sceneEvent)
            {
                m_log.Add(m_name + " " + sceneEvent);
            }

            public override string ToString()
            {
                return m_name;
            }
        }

        private class TestRouter : Router<TestScene>
        {
            private readonly List<string> m_log;

            public TestRouter(List<string> log)
            {
                m_log = log;
            }

            protected override void OnCreated(TestScene scene) { m_log.Add("created " + scene); }
            protected override void OnDropped(TestScene scene) { m_log.Add("dropped " + scene); }
            protected override void OnPaused(TestScene scene) { m_log.Add("paused " + scene); }
            protected override void OnResumed(TestScene scene) { m_log.Add("resumed " + scene); }
        }

        private Func<TestScene> Scene(string name)
        {
            return () => new TestScene(name, m_log);
        }

        [Fact]
        public void PushScene_takes_focus_from_the_top_and_an_overlay_also_pauses_it()
        {
            var router = new TestRouter(m_log);
            router.SetScene(Scene("menu"));
            m_log.Clear();

            router.PushScene(Scene("alert"), false);
            router.PushScene(Scene("store"), true);

            Assert.Equal(new[]
            {
                "menu FocusLost", "created alert", "alert Focus",
                "alert Pause", "paused alert", "created store", "store Focus"
            }, m_log);
            Assert.Equal("store", router.activeScene.ToString());
            Assert.Equal(typeof(TestScene), router.activeSceneType);
        }

        [Fact]
        public void RouteBack_destroys_the_scene_refocuses_the_one_below_then_runs_onClosed()
        {
            var router = new TestRouter(m_log);
            router.SetScene(Scene("menu"));
            router.PushScene(Scene("alert"), false, () => m_log.Add("closed alert"));
            var alert = router.activeScene;
            m_log.Clear();

            Assert.True(router.RouteBack(alert));
            Assert.False(router.RouteBack(alert));

            Assert.Equal(new[] { "alert Destroy", "dropped alert", "menu Focus", "resumed menu", "closed alert" }, m_log);
            Assert.Equal("menu", router.activeScene.ToString());
        }

        [Fact]
        public void RouteBack_of_a_covered_scene_leaves_the_top_alone()
        {
            var router = new TestRouter(m_log);
            router.SetScene(Scene("menu"));
            router.PushScene(Scene("quest"), false, () => m_log.Add("closed quest"));
            var quest = router.activeScene;
            router.PushScene(Scene("alert"), false);
            m_log.Clear();

            Assert.True(router.RouteBack(quest));

            Assert.Equal(new[] { "quest Destroy", "dropped quest", "closed quest" }, m_log);
            Assert.Equal("alert", router.activeScene.ToString());
        }

        [Fact]
        public void SetScene_destroys_the_whole_stack_top_first_and_opens_the_new_scene()
        {
            var router = new TestRouter(m_log);
            router.SetScene(Scene("menu"));
            router.PushScene(Scene("settings"), true);
            m_log.Clear();

            router.SetScene(Scene("game"));

            Assert.Equal(new[]
            {
                "settings Destroy", "dropped settings", "menu Destroy", "dropped menu", "created game", "game Focus"
            }, m_log);
            Assert.Equal("game", router.activeScene.ToString());
        }
    }
}
