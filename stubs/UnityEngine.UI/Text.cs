// Stand-in for UnityEngine.UI.Text (Unity UI): holds the string the code sets.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
        }
    }
}
