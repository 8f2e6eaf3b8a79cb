// Stand-in for UnityEngine.UI graphics and layout: Graphic, Image, RawImage, ScrollRect, LayoutElement,
// GridLayoutGroup, VerticalLayoutGroup, CanvasScaler, LayoutRebuilder. Nothing is drawn or laid out; the values are kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float _fillAmount = 1;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition = new Vector2(0, 1);   // (0, 1): scrolled to the top left
        public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight = -1;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public int constraintCount = 2;
    }

    // a column: automatic navigation finds nothing beside its children (Selectable)
    public class VerticalLayoutGroup : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1;
    }

    public static class LayoutRebuilder
    {
        // no layout is computed in the stand-in
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
