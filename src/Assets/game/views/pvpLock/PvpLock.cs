/*
 * Model for the PvP lock popup. It holds the requirement text atom and a close action, and OnClose
 * runs that action through TryInvoke.
 */
namespace Assets.game.views.pvpLock
{
    using System;
    using DraneTro.Async;

    public class PvpLock : IPvpLock
    {
        public PvpLock(IAtom<string> requirement, Action onClose)
        {
            this.requirement = requirement;
            this.onClose = onClose;
        }

        public IAtom<string> requirement { get; private set; }

        public Action onClose { get; set; }

        public void OnClose()
        {
            onClose.TryInvoke();
        }
    }
}
