/*
 * Collects a parent's direct children, in sibling order, into arrays of GameObjects, Images or
 * TextMeshProUGUI components. A child without the requested component leaves a null entry, since
 * Unity's GetComponent returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    public static class UiHelper_GetArrayFromParent
    {
        /// <summary>
        /// The item box slot selectors call this on each OnEnable to build their target arrays.
        /// </summary>
        public static GameObject[] GetGameObjectArray(Transform parent)
        {
            GameObject[] array = new GameObject[parent.childCount];
            for (int i = 0; i < array.Length; i++)
                array[i] = parent.GetChild(i).gameObject;
            return array;
        }

        public static Image[] GetImageArray(Transform parent)
        {
            Image[] array = new Image[parent.childCount];
            for (int i = 0; i < array.Length; i++)
                array[i] = parent.GetChild(i).GetComponent<Image>();
            return array;
        }

        public static TextMeshProUGUI[] GetTextArray(Transform parent)
        {
            TextMeshProUGUI[] array = new TextMeshProUGUI[parent.childCount];
            for (int i = 0; i < array.Length; i++)
                array[i] = parent.GetChild(i).GetComponent<TextMeshProUGUI>();
            return array;
        }
    }
}
