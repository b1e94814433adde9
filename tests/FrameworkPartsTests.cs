using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AssetBundles;
using DraneTro.Achievements;
using DraneTro.Storage;
using UnityEngine;
using Utilities.CameraShake;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The maker's framework parts the game doesn't reach, each through its public calls.
    /// </summary>
    public class FrameworkPartsTests
    {
        static T Set<T>(T target, string field, object value)
        {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }

        static AchievementSettings Achievement(string id, int steps, string property, bool hidden = false, AchievementSettings next = null)
        {
            var settings = ScriptableObject.CreateInstance<AchievementSettings>();
            Set(settings, "m_id", id);
            Set(settings, "m_totalSteps", steps);
            Set(settings, "m_property", property);
            Set(settings, "m_hidden", hidden);
            Set(settings, "m_next", next);
            return Set(settings, "m_tags", new[] { "daily" });
        }

        [Fact]
        public void AchievementsAreRevealedIncrementedUnlockedAndResetByTag()
        {
            if (Isolated.Enter(this)) return;
            Application.persistentDataPath = ServerTests.NewDir();
            var wins = Achievement("wins", 3, "wins", hidden: true);
            var kills = Achievement("kills", 2, "kills", next: wins);
            var manager = new AchievementManager();
            manager.Initialize(Set(ScriptableObject.CreateInstance<AchievementsSettings>(), "m_achievements", new[] { kills, wins }), new PlayerPrefsStorage());
            var incremented = new List<string>();
            manager.achievementIncremented += a => incremented.Add(a.settings.id);
            manager.CheckAchevements();
            Assert.True(manager.GetAchievement("kills").revealed);
            Assert.False(manager.GetAchievement("wins").revealed); // hidden until "kills" unlocks

            manager.IncrementProperty("kills", 1);
            manager.IncrementProperty("kills", 1);
            Assert.Equal(new[] { "kills", "kills", "wins" }, incremented);
            Assert.True(manager.GetAchievement("kills").unlocked);
            Assert.Equal(2, manager.GetAchievement("wins").value); // revealed at the unlocked value

            manager.ResetAchievements("daily");
            Assert.Equal(2, manager.GetAchievement("kills").value); // unlocked ones stay
            Assert.Equal(0, manager.GetAchievement("wins").value);
        }

        [Fact]
        public void TheBundleManifestIsDownloadedOncePerVersionAndSimulatedAssetsAreAtHand()
        {
            if (Isolated.Enter(this)) return;
            Application.persistentDataPath = ServerTests.NewDir();
            var texture = new Texture2D(1, 1);
            var simulated = new AssetBundleLoadAssetOperationSimulation(texture);
            Assert.True(simulated.IsDone());
            Assert.False(simulated.Update());
            Assert.Same(texture, simulated.GetAsset<Texture2D>());
            Assert.Null(simulated.GetAsset<Material>());

            using (var server = ServerTests.Serve("manifest")) // any file the server answers stands for the manifest
            {
                var download = new AssetBundleLoadManifestOperation("bundles", server.versionUrl, "v1");
                Assert.Equal(AssetBundleLoadState.Downloading, download.state);
                while (download.Update())
                {
                    EngineRunner.Frame();
                }
                Assert.Equal("manifest", File.ReadAllText(Path.Combine(Application.persistentDataPath, "AssetBundleCache.cache")));
                Assert.Equal("v1", PlayerPrefs.GetString("AssetBundleManager.version"));
                // The engine stand-in has no bundles, so reading the manifest out of the file fails cleanly.
                Assert.True(download.IsDone());
                Assert.StartsWith("Failed to read AssetBundleManifest", download.error);

                var cached = new AssetBundleLoadManifestOperation("bundles", server.versionUrl, "v1");
                Assert.Equal(AssetBundleLoadState.Creating, cached.state);
            }
        }

        [Fact]
        public void CameraShakeShakesTheRectAndPutsItBack()
        {
            if (Isolated.Enter(this)) return;
            var camera = new GameObject("camera");
            var rect = camera.AddComponent<RectTransform>();
            var shake = camera.AddComponent<CameraShake>();
            var settings = ScriptableObject.CreateInstance<CameraShakeSettings>();
            settings.name = "hit";
            Set(shake, "m_Props", new List<CameraShakeSettings> { settings });

            var done = false;
            shake.Shake("hit", () => done = true);
            EngineRunner.Frame();
            Assert.NotEqual(Vector2.zero, rect.anchoredPosition);
            Assert.InRange(rect.anchoredPosition.y, -settings.distance, settings.distance);
            Assert.True(EngineRunner.RunUntil(() => done, 5f));
            Assert.Equal(Vector2.zero, rect.anchoredPosition);

            shake.Shake("unknown", () => done = false); // logs an error and never calls back
            EngineRunner.RunSeconds(1f);
            Assert.True(done);
        }
    }
}
