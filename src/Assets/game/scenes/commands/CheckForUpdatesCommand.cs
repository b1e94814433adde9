/*
 * Compares a build number from the server with the local build and, if the server is newer, shows
 * a localized update popup. Choosing the positive button opens the update link. Either way the
 * application then quits, and the chain ends in Future.Infitite() instead of a completed future.
 */
using DraneTro.Async;
using DraneTro.Config;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.commands
{

    sealed class CheckForUpdatesCommand
    {

        readonly IAppRouter m_router;
        readonly string m_updateLink;
        readonly int m_build;
        readonly IConfig m_config = Locator.Resolve<IConfig>();

        public CheckForUpdatesCommand(IAppRouter router, int build, string updateLink)
        {
            m_router = router;
            m_updateLink = updateLink;
            m_build = build;
        }


        public Future Execute(int serverBuild)
        {
            return Future
                .Value()
                .Then(() =>
                    {
                        // Equal or older server builds need no update. For example, server 12
                        // against local 12 completes at once with no popup.
                        if (serverBuild > m_build)
                        {
                            var title = Localization.Localize("GAMEUPDATE_POPUP_TITLE");
                            var message = Localization.Localize("GAMEUPDATE_POPUP_DESC");
                            var buttonOk = Localization.Localize("GAMEUPDATE_POPUP_OK");
                            var buttonNo = Localization.Localize("GAMEUPDATE_POPUP_NO");

                            return m_router.Alert(title, message, false, buttonOk, buttonNo)
                                .Then(button =>
                                    {
                                        if (button == AlertButton.Positive)
                                        {
                                            // The button choice only decides whether the link
                                            // opens; Quit runs in both cases.
                                            UnityEngine.Application.OpenURL(m_updateLink);
                                        }
                                    })
                                .Then(() =>
                                    {
                                        UnityEngine.Application.Quit();
                                        // Returns Future.Infitite() instead of Future.Value(), so
                                        // callers do not get the completed result the no-update
                                        // branch gives.
                                        return Future.Infitite();
                                    });
                        }
                        else
                        {
                            return Future.Value();
                        }
                    }
                );
        }
    }

}
