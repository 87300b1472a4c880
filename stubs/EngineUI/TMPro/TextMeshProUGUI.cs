// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and FontStyles: UI text that keeps
// its string and style. Nothing is laid out or drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0x0,
        Strikethrough = 0x40
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected FontStyles m_fontStyle = FontStyles.Normal;

        /// <summary>
        /// The text, rich-text tags included, as last set.
        /// </summary>
        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
