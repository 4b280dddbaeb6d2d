// Stand-in for Unity's Graphic, Text and Image (UnityEngine.UI): they keep what is set on them and draw nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        /// <summary>Null is stored as an empty string, as in Unity.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
