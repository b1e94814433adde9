using System.Collections.Generic;
using System.IO;
using DraneTro.Audio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Audio groups: mute per group, its event and its persistence.
    /// </summary>
    public class AudioTests
    {
        static AudioEvent Event(string name, string json)
        {
            var audioEvent = ScriptableObject.CreateInstance<AudioEvent>();
            JsonUtility.FromJsonOverwrite(json, audioEvent);
            audioEvent.name = name;
            return audioEvent;
        }

        static AudioEvent[] Events()
        {
            return new[]
            {
                Event("MenuTheme", @"{""m_group"": ""music"", ""m_loop"": true}"),
                Event("Currency", @"{""m_group"": ""effect""}")
            };
        }

        [Fact]
        public void Muting_a_group_raises_the_event_and_persists()
        {
            if (Isolated.Enter(this)) return;
            var dir = Path.Combine(Path.GetTempPath(), "framework-ui-tests", Path.GetRandomFileName());
            Application.persistentDataPath = dir;
            Audio.Init(Events());
            var changes = new List<string>();
            Audio.groupMutedChanged += (group, muted) => changes.Add(group + "=" + muted);

            Audio.SetGroupMuted("music", true);
            Audio.SetGroupMuted("music", true);

            Assert.Equal(new[] { "music=True" }, changes);
            Assert.True(Audio.isGroupMuted("music"));
            Assert.False(Audio.isGroupMuted("effect"));
            var theme = Audio.GetPlayer("MenuTheme");
            theme.Play();
            Assert.True(theme.isPlaying);

            // Another save folder starts unmuted; coming back, Init reads the saved state again.
            Application.persistentDataPath = Path.Combine(dir, "other");
            Audio.Init(Events());
            Assert.False(Audio.isGroupMuted("music"));
            Application.persistentDataPath = dir;
            Audio.Init(Events());
            Assert.True(Audio.isGroupMuted("music"));

            Audio.SetGroupMuted("music", false);
            Assert.Equal(new[] { "music=True", "music=False" }, changes);
        }
    }
}
