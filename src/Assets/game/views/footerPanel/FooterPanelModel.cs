/*
 * Holds the footer's badge texts and spin flag as atoms plus one settable Action per button; the
 * footer view renders the atoms and its button listeners call these click methods, which forward
 * to the matching Action.
 */
using System;
using DraneTro.Async;

namespace Assets.game.views.footerPanel {

    /// <summary>
    /// Plain model for the footer; callbacks left null are skipped by TryInvoke.
    /// </summary>
    public class FooterPanelModel : IFooterPaneModel {
        public IAtom<string> newCollection { get; set; }
        public IAtom<string> newSets { get; set; }
        public IAtom<bool> canSpin { get; set; }
        public Action onCollectionClick { get; set; }
        public Action onRouletteClick { get; set; }
        public Action onShopClick { get; set; }
        public Action onSetsClick { get; set; }
        public Action onPlayClick { get; set; }
            
        /// <summary>
        /// Each call reads the property when the click happens, so assigning a new Action takes
        /// effect without rebinding the view.
        /// </summary>
        public void OnRouletteClick() => onRouletteClick.TryInvoke();
        public void OnCollectionClick() => onCollectionClick.TryInvoke();
        public void OnShopClick() => onShopClick.TryInvoke();
        public void OnSetsClick() => onSetsClick.TryInvoke();
        public void OnPlayClick() => onPlayClick.TryInvoke();
    }

}
