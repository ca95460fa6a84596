/*
 * UI layout helpers plus a serializable dictionary base. UIHelper.UpdateLayout forces a canvas
 * update, then walks a transform tree children first, recalculating layout groups, content size
 * fitters and UIMatchHeightOfChildren components. ElraTorSerializableDictionary keeps a runtime
 * Dictionary and mirrors it into parallel key and value arrays that Unity can serialize; callers
 * copy between the two forms explicitly.
 */
using UnityEngine;

namespace ElraTor
{
    public static class UIHelper
    {
        public static void UpdateLayout(Transform xform)
        {
            Canvas.ForceUpdateCanvases();
            UpdateLayout_Internal(xform);
        }

        private static void UpdateLayout_Internal(Transform xform)
        {
            if (xform == null || xform.Equals(null))
            {
                return;
            }

            for (int ii = 0; ii < xform.childCount; ++ii)
            {
                var child = xform.GetChild(ii);
                // Recursing before handling this node lets parent components see the children's
                // new sizes.
                UpdateLayout_Internal(child);
            }

            var lgs = xform.GetComponents<UnityEngine.UI.LayoutGroup>();
            foreach (var lg in lgs)
            {
                lg.CalculateLayoutInputVertical();
                lg.CalculateLayoutInputHorizontal();
            }

            var csfs = xform.GetComponents<UnityEngine.UI.ContentSizeFitter>();
            foreach (var csf in csfs)
            {
                csf.SetLayoutVertical();
                csf.SetLayoutHorizontal();
            }

            var mhocs = xform.GetComponents<UIMatchHeightOfChildren>();
            foreach (var mhoc in mhocs)
            {
                mhoc.ForceRefresh();
            }
        }
    };


    [ExecuteAlways]
    public class UIMatchHeightOfChildren : MonoBehaviour
    {
        public RectTransform m_rectTransform;
        public RectTransform[] m_children;       

        public void ForceRefresh()
        {
            Refresh();
        }

        /// <summary>
        /// Sets this RectTransform's height to the sum of sizeDelta.y over active children; for
        /// example, children of 40 and 60 plus an inactive one of 30 give 100. sizeDelta.y equals
        /// height only for children whose anchors don't stretch vertically.
        /// </summary>
        private void Refresh()
        {
            if (m_rectTransform == null)
            {
                return;
            }

            float totalheight = 0.0f;

            for (int i = 0; i < m_children.Length; ++i)
            {
                if (m_children[i] != null)
                {
                    if (m_children[i].gameObject.activeInHierarchy)
                    {
                        totalheight += m_children[i].sizeDelta.y;
                    }                   
                }
            }

            var delta = m_rectTransform.sizeDelta;
            delta.y = totalheight;
            m_rectTransform.sizeDelta = delta;
        }

        /// <summary>
        /// Runs every frame, and in edit mode too because of ExecuteAlways.
        /// </summary>
        public void LateUpdate()
        {
            Refresh();
        }
    };

    [System.Serializable]
    public abstract class ElraTorSerializableDictionary<K, V>
    {
        [SerializeField]
        private K[] keys;

        [SerializeField]
        private V[] values;

        [System.NonSerialized]
        private System.Collections.Generic.Dictionary<K, V> dictionary = new System.Collections.Generic.Dictionary<K, V>();

        public System.Collections.Generic.Dictionary<K, V> Dictionary
        {
            get { return dictionary; }
        }

        /// <summary>
        /// Call before serializing; Keys and Values of one Dictionary enumerate in matching order,
        /// so index i in both arrays is one entry.
        /// </summary>
        public void UpdateSerializationData()
        {
            keys = System.Linq.Enumerable.ToArray(dictionary.Keys);
            values = System.Linq.Enumerable.ToArray(dictionary.Values);
        }

        public void UpdateAfterDeserialization()
        {
            if (dictionary == null)
            {
                dictionary = new System.Collections.Generic.Dictionary<K, V>();
            }
            else
            {
                dictionary.Clear();
            }

            // Duplicate keys keep the later value; values needs at least as many entries as keys,
            // or indexing throws.
            if (keys != null)
            {
                for (int ii = 0; ii < keys.Length; ++ii)
                {
                    dictionary[keys[ii]] = values[ii];
                }
            }
        }
    }
}
