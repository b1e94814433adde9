/*
 * Exposes one audio group's muted flag as a bool atom. The starting value is read from Audio.
 * While the atom is active, it listens to group-mute events and updates itself only when the event
 * names its own group.
 */
using DraneTro.Async;
using DraneTro.Audio;

namespace Assets.game.scenes.settings
{
    internal sealed class AudioGroupMutedAtom : Atom<bool>
    {

        public AudioGroupMutedAtom(string name) : base(() => Audio.isGroupMuted(name))
        {
            groupName = name;
        }

        public string groupName { get; private set; }

        protected override void OnActive()
        {
            // The handler is attached only while the atom is active and removed in OnInactive, so
            // an inactive atom holds no event subscription.
            Audio.groupMutedChanged += OnAudioGroupMutedChanged;
        }

        protected override void OnInactive()
        {
            Audio.groupMutedChanged -= OnAudioGroupMutedChanged;
        }

        private void OnAudioGroupMutedChanged(string name, bool muted)
        {
            if (name != groupName) {
                return;
            }
            this.value = muted;
        }
    }
}
