/*
 * Holds a query's title, message and numeric id as observable atoms for the game view. The title
 * and message setters pass text through localization before storing it, so observers only ever see
 * localized strings. The id is stored unchanged.
 */
namespace Assets.game.scenes.game
{
    using DraneTro.Async;
    using DraneTro.Localization;
    using Assets.game.views.game;

    internal class GameQueryViewModel : IGameQueryViewModel
    {
        private Atom<string> m_title;
        private Atom<string> m_message;
        private Atom<int> m_id;

        public GameQueryViewModel()
        {
            m_title = Atom.Value<string>(null);
            m_message = Atom.Value<string>(null);
            m_id = Atom.Value<int>(0);

            // The public properties start out as the private atoms, so the setter methods change
            // what readers observe unless a property is reassigned.
            title = m_title;
            message = m_message;
            id = m_id;
        }

        public IAtom<string> title { get; set; }
        public IAtom<string> message { get; set; }
        public IAtom<int> id { get; set; }

        public void SetTitle(string title)
        {
            m_title.value = Localization.Localize(title);
        }

        public void SetMessage(string message)
        {
            m_message.value = Localization.Localize(message);
        }

        public void SetID(int _id)
        {
            m_id.value = _id;
        }
    }
}
