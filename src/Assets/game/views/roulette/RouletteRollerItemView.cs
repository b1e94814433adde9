/*
 * Renders one roulette cell by its type. Knife, character and box show the item sprite on a rarity
 * background. Gold and ticket show an amount with their icon on the default background. The
 * position property places the cell vertically inside the roller container.
 */
namespace Assets.game.views.roulette
{
    using TMPro;
    using UnityEngine.UI;

    public sealed class RouletteRollerItemView : UIView<IRouletteRollerItemModel>
    {
        public TMP_Text m_amountText;
        public Image m_knifeImage;
        public Image m_goldImage;
        public Image m_ticketImage;
        public ImageSet m_backgroundImageSet;

        public float position
        {
            get => rectTransform.anchoredPosition.y;
            // Setting this also resets x to 0, since the anchored position becomes (0, value).
            set => rectTransform.anchoredPosition = UnityEngine.Vector2.up * value;
        }

        public float height => rectTransform.sizeDelta.y;

        protected override void Render()
        {
            string type = model.type.value;

            bool isKnife = type == "knife" || type == "character" || type == "box";
            bool isCurrency = type == "gold";
            bool isTicket = type == "ticket";
            bool hasAmount = isCurrency || isTicket;

            m_knifeImage.gameObject.SetActive(isKnife);
            m_amountText.gameObject.SetActive(hasAmount);
            m_goldImage.gameObject.SetActive(isCurrency);
            m_ticketImage.gameObject.SetActive(isTicket);

            // Any other type hides all four elements and leaves the background and text as they
            // were.
            if (isKnife)
            {
                m_backgroundImageSet.SetImage(model.itemRarity.value);
                m_knifeImage.sprite = model.itemSprite.value;
            }
            else if (hasAmount)
            {
                m_backgroundImageSet.SetImage("default");
                m_amountText.text = model.amount.value;
            }
        }
    }
}
