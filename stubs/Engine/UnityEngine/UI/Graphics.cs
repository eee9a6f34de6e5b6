// Stand-in for the Unity engine: the drawable UI components of UnityEngine.UI (Graphic,
// MaskableGraphic, Image, Text). Nothing is drawn: each keeps what it was given (colour, sprite,
// fill, text) for the game to read back and for the host's `show`. raycastTarget decides whether
// a pointer can hit it (see Pointer).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>The filled part, 0..1 (clamped).</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        /// <summary>Never null: setting null stores an empty string.</summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
