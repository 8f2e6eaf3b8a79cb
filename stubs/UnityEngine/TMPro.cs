// Stand-in for the TextMesh Pro plug-in (TMPro): texts keep their string; nothing is rendered.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Strikethrough = 64 }

    public enum TextAlignmentOptions { TopLeft, MidlineLeft, MidlineRight }

    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract class TMP_Text : Graphic
    {
        // rich-text tags (<b>, </b>, <size=..>, <color=#..>, <#..>, <sprite=N> ...); a sprite tag shows one character
        static readonly Regex richTextTag = new Regex(@"<(/?[a-zA-Z][^<>]*|#[0-9a-fA-F]+|/)>");

        public string text = string.Empty;
        public FontStyles fontStyle;
        public float fontSize = 36;
        public Vector4 margin;
        public int maxVisibleCharacters = 99999;
        public TextAlignmentOptions alignment;

        public float alpha { get => color.a; set => color.a = value; }
        public void SetText(string sourceText) { text = sourceText; }

        /// <summary>
        /// This is counted afresh from text on each read, where TMP fills textInfo when it builds
        /// the mesh; this pattern strips any tag-shaped text, while TMP shows unknown tags as
        /// characters.
        /// </summary>
        public TMP_TextInfo textInfo => new TMP_TextInfo
        {
            characterCount = richTextTag.Replace(text ?? string.Empty, m => m.Value.StartsWith("<sprite") ? "*" : string.Empty).Length
        };
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_SpriteAsset : UnityEngine.Object
    {
        public Texture spriteSheet;
        public Material material = new Material();
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string _text = string.Empty;

        public string text
        {
            get => _text;
            set
            {
                value = value ?? string.Empty;
                if (value == _text) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
