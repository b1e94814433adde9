// Stand-in for TMPro.TMP_Text / TextMeshProUGUI (TextMeshPro): holds the string the code sets.
namespace TMPro
{
    // Concrete here (abstract in TextMeshPro) so a prefab placeholder for a TMP_Text field can carry one.
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField]
        protected string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
