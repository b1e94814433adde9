/*
 * Runs the settings screen and serves as its own view model. The constructor builds atoms for the
 * audio labels, the social status, the language, the build info and the current quest, then sets
 * the header and creates the view with itself as the model. The click handlers toggle audio
 * groups, switch the locale, sign in to or out of the social service and the game server, restore
 * purchases, and wipe both storages before quitting. The social state is re-read from the social
 * manager on construction, on resume and after each sign-in or sign-out attempt.
 */
using System;
using DraneTro.Async;
using DraneTro.Audio;
using DraneTro.Config;
using DraneTro.Localization;
using DraneTro.Purchasing;
using DraneTro.Social;
using DraneTro.Storage;
using DraneTro.Unity;
using Assets.game.logic.server;
using Assets.game.scenes.helpers;
using Assets.game.views.settings;
using UnityEngine;
namespace Assets.game.scenes.settings
{
    class SettingsScene : SingleViewScene<SettingsView, ISettingsViewModel>, ISettingsViewModel
    {

        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        /// <summary>
        /// A second storage resolved by the LocalStorage service name; the reset flow clears both
        /// storages.
        /// </summary>
        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        private readonly IConfig m_config = Locator.Resolve<IConfig>();
        private readonly AudioGroupMutedAtom m_isEffectsMuted;
        private readonly AudioGroupMutedAtom m_isMusicMuted;
        private readonly ISocialManager m_social = Locator.Resolve<ISocialManager>();
        private readonly Atom<SocialState> m_socialState;
        private readonly IServer m_server = Locator.Resolve<IServer>();
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly QuestHelper m_questHelper = new QuestHelper();
        
        public SettingsScene()
        {
            m_isMusicMuted = new AudioGroupMutedAtom(Defines.AudioTags.MUSIC);
            m_isEffectsMuted = new AudioGroupMutedAtom(Defines.AudioTags.EFFECTS);
            // Starts as Disconnected and is corrected at once by UpdateSocialState on the next
            // line.
            m_socialState = Atom.Value(SocialState.Disconnected);
            UpdateSocialState();

            questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle());
            questText = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription());
            questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress());
            questProgress = Atom.Func(() => m_questHelper.GetQuestProgress01());
            questCanClose = Atom.Func(() => m_questHelper.CanClose());

            // Builds a key from the locale, for example "ru" becomes "LANG_RU".
            lang = Atom.Func(() => Localization.Localize("LANG_" + Localization.currentLocale.ToUpper()));
            // The label is inverted from the mute flag: an unmuted group shows SETTINGS_ON.
            effects = Atom.Func(() => GetLocalizedOnOff(!m_isEffectsMuted.value));
            sound = Atom.Func(() => GetLocalizedOnOff(!m_isMusicMuted.value));
            social = Atom.Func(() =>
            {
                // Connecting shows only while OnSocialClick is running its sign-in or sign-out
                // chain.
                switch (m_socialState.value)
                {
                    case SocialState.Connected: return Localization.Localize("SETTINGS_CONNECTED");
                    case SocialState.Connecting: return Localization.Localize("SETTINGS_CONNECTING");
                    default: return Localization.Localize("SETTINGS_DISCONNECTED");
                }
            });
            vk = Atom.Func(() => Localization.Localize("SETTINGS_DISCONNECTED"));
            versionInfo = Atom.Func(GetVersionInfo);
            
            SetHeader(new HeaderState
            {
                back = true,
                ticket = false,
                gold = false,
                settings = false,
                footer = false,
            });
            // Runs last because the view receives this object as its model and needs every atom
            // above to exist.
            CreateView(Defines.UI.Settings, this);
        }
        
        public IAtom<string> lang { get; private set; }
        public IAtom<string> effects { get; private set; }
        public IAtom<string> sound { get; private set; }
        public IAtom<string> social { get; private set; }
        public IAtom<string> vk { get; private set; }
        public IAtom<string> versionInfo { get; private set; }

        public IAtom<string> questTitle { get; private set; }
        public IAtom<string> questText { get; private set; }
        public IAtom<string> questNumber { get; private set; }
        public IAtom<float> questProgress { get; private set; }
        public IAtom<bool> questCanClose { get; private set; }

        private string GetVersionInfo()
        {
            // For example, Application.version "1.2", build 45 and config version 7 give "v.1.2
            // (45/7)".
            return string.Format("v.{0} ({1}/{2})", Application.version, m_config.build, m_config.version);
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            UpdateSocialState();
        }

        private void UpdateSocialState()
        {
            // Only Connected or Disconnected is set here, which replaces any Connecting left by a
            // click.
            m_socialState.value = m_social.isAuthenticated ? SocialState.Connected : SocialState.Disconnected;
        }
        
        void ISettingsViewModel.OnVkClick()
        {
            
        }
        
        /// <summary>
        /// Sets Connecting and then logs out or signs in depending on the current authentication. A
        /// SocialException shows a failure alert, a ServerException is swallowed, and WhenComplete
        /// re-reads the real state whatever the outcome.
        /// </summary>
        void ISettingsViewModel.OnSocialClick()
        {
            Future
                .Run(() =>
                {
                    m_socialState.value = SocialState.Connecting;
                    if (m_social.isAuthenticated)
                    {
                        // Logs out of the social service first, then the server, and finally
                        // records login_state "none".
                        return Future.Run(() => Future.Value()
                            .Then(() =>m_social.LogOut())
                            .Then(() => m_server.Logout())
                            .Then(() => { PlayerPrefs.SetString("login_state", "none"); }));
                    }
                    else
                    {
                        // Signs in without the silent flag, fetches a token, records login_state
                        // "gplay" and then authenticates with the server.
                        return Future.Run(() => 
                            Future
                                .Value()
                                .Then(() => m_social.Authenticate(false))
                                .Then(() => m_social.GetToken())
                                .Then(() => { PlayerPrefs.SetString("login_state", "gplay"); })
                                .Then(token => m_server.AuthGooglePlay(token))
                                .Then(() =>
                                {
                                    // If the server holds different user data, an alert is shown
                                    // and the application quits once the alert is answered.
                                    if (!m_server.isUserDataChangedOnServer)
                                    {
                                        return Future.Value();
                                    }
                                    string title = Localization.Localize("RESTOREPROGRESSDELAYED_TITLE");
                                    string desc = Localization.Localize("RESTOREPROGRESSDELAYED_DESC");
                                    string btn = Localization.Localize("RESTOREPROGRESSDELAYED_OK");
                                    return (Future) router.Alert(title, desc, false, btn).Then(button =>
                                    {
                                        Application.Quit();
                                    });
                                })
                        );
                    }
                })
                .Catch((SocialException ex) =>
                {
                    string title = Localization.Localize("SOCIALAUTHFAIL_TITLE");
                    // The service name is passed into the localized text through the "service"
                    // parameter.
                    string desc = Localization.Localize("SOCIALAUTHFAIL_DESC", "service", "Google Play Services");
                    string btn = Localization.Localize("SOCIALAUTHFAIL_OK");
                    return (Future) router.Alert(title, desc, true, btn);
                })
                .Catch((ServerException ex) =>
                {
                })
                .WhenComplete(() =>
                {
                    UpdateSocialState();
                });
        }
        
        void ISettingsViewModel.OnResetClick()
        {
            string title = Localization.Localize("RESETACCOUNT_TITLE");
            string desc = Localization.Localize("RESETACCOUNT_DESC");
            string ok = Localization.Localize("RESETACCOUNT_OK");
            string no = Localization.Localize("RESETACCOUNT_NO");
            router
                .Alert(title, desc, true, ok, no)
                .Then(button =>
                {
                    // Only the positive button wipes data; both storages are cleared and saved
                    // before quitting.
                    if (button == AlertButton.Positive)
                    {
                        m_storage.DeleteAll();
                        m_storage.Save();
                        m_localStorage.DeleteAll();
                        m_localStorage.Save();
                        Application.Quit();
                    }
                });
        }
        
        void ISettingsViewModel.OnAuthorsClick()
        {
            router.OpenAuthors();
        }
        
        void ISettingsViewModel.OnSoundClick()
        {
            // Toggles the music group by name; the mute atom picks up the change through Audio's
            // groupMutedChanged event while it is active.
            Audio.SetGroupMuted(m_isMusicMuted.groupName, !m_isMusicMuted.value);
        }
        
        void ISettingsViewModel.OnEffectsClick()
        {
            Audio.SetGroupMuted(m_isEffectsMuted.groupName, !m_isEffectsMuted.value);
        }
        
        void ISettingsViewModel.OnRestoreClick()
        {
            // The number of restored purchases is passed into the alert text through the "num"
            // parameter; a StoreException ends the chain with no message.
            m_store.RestorePurchases()
                .Then(restoredCount =>
                {
                    string title = Localization.Localize("RESTOREPURCHASES_TITLE");
                    string desc = Localization.Localize("RESTOREPURCHASES_DESC", "num", restoredCount);
                    string btn = Localization.Localize("RESTOREPURCHASES_OK");
                    return router.Alert(title, desc, true, btn);
                })
                .Catch((StoreException ex) => { });
        }

        void ISettingsViewModel.OnLangClick()
        {
            // Any locale other than "ru" switches to "ru", and "ru" switches to "en"; for example,
            // "de" becomes "ru".
            Localization.SetLocale(Localization.currentLocale == "ru" ? "en" : "ru");
            // Closes and reopens settings so the screen is rebuilt with the new locale.
            router.RouteBack(this);
            router.OpenSettings();
        }

        void ISettingsViewModel.OnHomeClick()
        {
            throw new NotSupportedException();
        }

        private static string GetLocalizedOnOff(bool on)
        {
            return Localization.Localize(on ? "SETTINGS_ON" : "SETTINGS_OFF");
        }

        public void OnSkipQuestClick()
        {
            new commands.CompleteQuestCommand(router)
                .SetTryBuyCompletion(true)
                .Execute();
        }
        
        /// <summary>
        /// Drives the social label; Connecting exists only while a sign-in or sign-out is running.
        /// </summary>
        enum SocialState
        {
            Disconnected,
            Connecting,
            Connected,
        }
    }
}
