using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia.Start
{
    /// <summary>
    /// What the screen shows, as text: the current mode, then every visible text in order, the
    /// one under a shown highlight marked with "*".
    /// </summary>
    public static class ScreenText
    {
        /// <summary>The highlight images of the menus, registered by the scene builders.</summary>
        public static readonly List<Image> Highlights = new List<Image>();

        public static IEnumerable<TextMeshProUGUI> Visible() =>
            UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>(false)
                .Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text) && t.color.a > 0f);

        public static string Show()
        {
            var sb = new StringBuilder();
            sb.Append("[").Append(ModeManager.instance == null ? "-" : ModeManager.m_CurMode.ToString()).Append("] ")
              .AppendLine(Engine.ActiveSceneName);
            foreach (TextMeshProUGUI text in Visible())
                sb.Append(Highlighted(text) ? " * " : "   ").AppendLine(text.text.Replace("\r", "").Replace("\n", " / "));
            return sb.ToString();
        }

        static bool Highlighted(TextMeshProUGUI text) =>
            Highlights.Any(h => h != null && h.isActiveAndEnabled && (h.transform.position - text.transform.position).sqrMagnitude < 1f);

        /// <summary>The screen position of the visible text that matches (whole text first, then a part of it).</summary>
        public static Vector3 Find(string wanted)
        {
            TextMeshProUGUI[] texts = Visible().ToArray();
            TextMeshProUGUI match = texts.LastOrDefault(t => string.Equals(t.text.Trim(), wanted, StringComparison.OrdinalIgnoreCase))
                ?? texts.LastOrDefault(t => t.text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0);
            if (match == null) throw new ArgumentException("no visible text \"" + wanted + "\"");
            return match.transform.position;
        }
    }
}
