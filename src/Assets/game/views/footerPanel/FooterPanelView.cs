/*
 * Bottom navigation bar with five buttons, notification badges, a spin animation and a highlight
 * that slides under the selected button. Awake records the buttons in a fixed order and forwards
 * their clicks to the model. Start sizes the highlight to the play button after layout, and
 * OnScroll slides the highlight to a button by index. Render updates the badge texts, badge
 * visibility and the spin animation.
 */
using System.Collections;
using System.Collections.Generic;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.footerPanel {

    public sealed class FooterPanelView : UIAnimatedView<IFooterPaneModel> {
        public RectTransform Toggle;

        [Header("Buttons")]
        public Button m_rouletteButton;
        public Button m_playButton;
        public Button m_collectionButton;
        public Button m_shopButton;
        public Button m_SetsButton;

        [Header("Texts")]
        public TMP_Text m_newCollection;
        public TMP_Text m_newSets;


        [Header("Notifications")]
        public CanvasGroup m_newCollectionGroup;
        public CanvasGroup m_newSetsGroup;

        public GameObject m_spinAnimRoot;

         /// <summary>
         /// The order here is the index OnScroll uses: 0 shop, 1 sets, 2 play, 3 collection, 4
         /// roulette.
         /// </summary>
         private List<RectTransform> buttonList = new List<RectTransform>();

        protected override void Awake() {
            base.Awake();

            buttonList.Add(m_shopButton.transform as RectTransform);
            buttonList.Add(m_SetsButton.transform as RectTransform);
            buttonList.Add(m_playButton.transform as RectTransform);
            buttonList.Add(m_collectionButton.transform as RectTransform);
            buttonList.Add(m_rouletteButton.transform as RectTransform);

            // Each lambda reads model at click time, so a later model change is picked up without
            // rewiring.
            m_rouletteButton.onClick.AddListener(() => model.OnRouletteClick());
            m_collectionButton.onClick.AddListener(() => model.OnCollectionClick());
            m_shopButton.onClick.AddListener(() => model.OnShopClick());
            m_SetsButton.onClick.AddListener(() => model.OnSetsClick());
            m_playButton.onClick.AddListener(() => model.OnPlayClick());
        }

        protected override void Start() {
            base.Start();
            StartCoroutine(YieldWidthButton());
        }

        IEnumerator YieldWidthButton() {
            // Waits until the end of the frame so that layout has given the play button its final
            // rect before the size is copied.
            yield return new WaitForEndOfFrame();
            Vector2 newSize = new Vector2(
                m_playButton.image.rectTransform.rect.width,
                m_playButton.image.rectTransform.rect.height
            );
            Toggle.sizeDelta = newSize;
        }

        public void OnScroll(int index) {
            // Indices outside 0 to 4 are ignored.
            if(index >=0 && index < buttonList.Count){
                ToggleMoveTo(buttonList[index]);
            }
        }

        protected override void Render() {
            m_newCollection.text = model.newCollection.value;
            // This badge hides only for an exactly empty string, while the sets badge below also
            // hides for null.
            m_newCollectionGroup.alpha = model.newCollection.value != string.Empty ? 1 : 0;
            
            m_newSets.text = model.newSets.value;
            m_newSetsGroup.alpha = string.IsNullOrEmpty(model.newSets.value) ? 0 : 1;
            
            var canSpin = model.canSpin.value;
            // SetActive is called only when the state differs.
            if (m_spinAnimRoot.activeSelf != canSpin) {
                m_spinAnimRoot.SetActive(canSpin);
            }
        }

        void ToggleMoveTo(RectTransform rect){
            // StopAllCoroutines ends every coroutine on this component, so a slide still in
            // progress stops before the new one begins.
            StopAllCoroutines();
            StartCoroutine(toggleMoveTo(rect));
        }

        IEnumerator toggleMoveTo(RectTransform rect){
            while(rect.localPosition != Toggle.localPosition){
                // The target keeps the highlight's own y and z and takes only the button's x.
                Vector3 newpos = new Vector3(rect.localPosition.x,Toggle.localPosition.y,Toggle.localPosition.z);
                float velocity = 20f;
                // The highlight moves at most 20 units per frame, not scaled by frame time, so a
                // 100-unit gap takes five frames.
                Toggle.localPosition = Vector3.MoveTowards(Toggle.localPosition,newpos,velocity);
                yield return null;
            }
        }

    }

}
