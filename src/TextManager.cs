/*
 * Splits a TextAsset's whole text on a separator string and drops empty pieces, so callers can
 * index the remaining sections, such as one per language.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class TextManager
    {
        /// <summary>
        /// テキストアセットから文字列配列を取得
        /// </summary>
        public static string[] GetStrArray(TextAsset textAsset, string splitWord)
        {
            // TextAssetを取得し、文字列を取得
            string textString = textAsset.text;

            // 文字列を分割して配列として格納
            return textString.Split(splitWord, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
