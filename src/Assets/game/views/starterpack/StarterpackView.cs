/*
 * View and model for the starter pack screen. The view animates in and out through UIAnimatedView,
 * shows the price text from the model's price atom, and forwards close and buy clicks to the
 * model. The model then calls the matching action properties through TryInvoke.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.starterpack
{
    public class StarterpackView : UIAnimatedView<IStarterpackViewModel>
    {
        [SerializeField]
        public Button m_closeButton;
        [SerializeField]
        public Button m_buyButton;
        [SerializeField]
        public TMP_Text m_priceText;

        protected override void Awake()
        {
            base.Awake();

            // The listeners read model at click time, so they use whichever model is bound then.
            m_closeButton.onClick.AddListener(() => model.OnCloseClick());
            m_buyButton.onClick.AddListener(() => model.OnBuyClick());
        }

        protected override void Render()
        {
            // Render sets only the price; the button handlers are wired once in Awake.
            m_priceText.text = model.price.value;
        }
    }

    public class StarterpackViewModel : IStarterpackViewModel
    {
        public DraneTro.Async.IAtom<string> price
        {
            get;
            set;
        }

        public Action onBuyClick
        {
            get;
            set;
        }

        public Action onCloseClick
        {
            get;
            set;
        }

        public void OnBuyClick()
        {
            onBuyClick.TryInvoke();
        }

        public void OnCloseClick()
        {
            onCloseClick.TryInvoke();
        }
    }
}
