/*
 * Settings model: observable labels for sound, effects, language, social, VK and version info, the
 * same quest fields as the main menu, and click handlers for each toggle, restore, authors, home,
 * reset and quest skip.
 */
using DraneTro.Async;

namespace Assets.game.views.settings
{
    public interface ISettingsViewModel
    {
        IAtom<string> sound { get; }
        IAtom<string> effects { get; }
        IAtom<string> lang { get; }
        IAtom<string> social { get; }
        IAtom<string> vk { get; }
        IAtom<string> versionInfo { get; }

        IAtom<string> questTitle { get; }

        IAtom<string> questText { get; }

        IAtom<string> questNumber { get; }

        IAtom<float> questProgress { get; }

        IAtom<bool> questCanClose { get; }

        void OnSoundClick();
        void OnEffectsClick();
        void OnLangClick();
        void OnRestoreClick();
        void OnSocialClick();
        void OnVkClick();
        void OnAuthorsClick();
        void OnHomeClick();
        void OnResetClick();
        void OnSkipQuestClick();
    }
}
