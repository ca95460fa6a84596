/*
 * Loads mothership item descriptions from a table asset, shows one item of the configured slot
 * type at a time under a spawn point, and saves a PNG icon of it. Next and previous navigation
 * both go through GoToNextItemInList, which spawns the matching item and records it as current. A
 * screenshot request only sets a flag. LateUpdate consumes the flag, renders the main camera
 * offscreen and writes a file named after the item's asset ID. The batch coroutine steps through
 * matching items, waiting for each capture before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElraTor
{
    public class ITSupportItemIconTool : MonoBehaviour
    {
        [SerializeField] ITSupportMothershipCustomisationSlot.CustomisationSlotType m_slotType;

        [Header("Data and Setup")]
        [SerializeField] TextAsset m_mothershipItemsData = null;
        [SerializeField] TextAsset m_kudosLevelData = null;
        [SerializeField] GameObject m_itemSpawnPos = null;
        [SerializeField] Text m_itemName = null;

        List<ITSupportMothershipItemDesc> m_itemDescs = null;
        ITSupportMothershipItemDesc m_currItem = null;
        GameObject m_currObject = null;

        bool m_takeScreenShot = false;
        /// <summary>
        /// -1 means nothing is shown yet, so the first forward search from Awake starts at index 0.
        /// </summary>
        int m_currItemIndex = -1;

        [Header("Camera and Icon Settings")]
        [SerializeField] int m_resWidth = 550;
        [SerializeField] int m_resHeight = 330;
        [SerializeField] int m_photoFrameDelay = 10;

        //-------------------------------------------------------------------------
        public void Awake()
        {
            LevelProgression.Load(m_kudosLevelData);

            // asset descs
            m_itemDescs = HTMLTableReader.GetContents<ITSupportMothershipItemDesc>(m_mothershipItemsData).Values.ToList();
            foreach (ITSupportMothershipItemDesc desc in m_itemDescs)
            {
                desc.Initialise();
            }

            // show the first item
            GoToNextItemInList(1);
        }

        //-------------------------------------------------------------------------
        void SpawnObject(ITSupportMothershipItemDesc _item)
        {
            m_currItem = _item;

            if (m_currObject != null)
            {
                Destroy(m_currObject);
            }

            // The copy is parented and given a zero local position, zero rotation and unit scale,
            // so every icon is framed from the same pose relative to the spawn point.
            m_currObject = Instantiate(_item.AssetVisual.gameObject);
            m_currObject.transform.SetParent(m_itemSpawnPos.transform);
            m_currObject.transform.localPosition = Vector3.zero;
            m_currObject.transform.localEulerAngles = Vector3.zero;
            m_currObject.transform.localScale = Vector3.one;
            m_itemName.text = _item.assetID;
        }

        //-------------------------------------------------------------------------
        bool GoToNextItemInList(int _direction)
        {
            // inc index, wrapping if need be
            for (int i = m_currItemIndex + _direction, steps = 0; i != m_currItemIndex && steps < m_itemDescs.Count; i += _direction, ++steps)
            {
                // Wraps the search index. With 5 descriptions and the current index at 4,
                // direction 1 gives 5, which becomes 0. Direction -1 from 0 gives -1, which
                // becomes 4. The steps counter caps the search at one pass over the list.
                if (i >= m_itemDescs.Count)
                {
                    i = 0;
                }
                if (i < 0)
                {
                    i = m_itemDescs.Count - 1;
                }

                // Only items whose slot type equals the serialized m_slotType are shown. If none
                // is found, the current index and object stay unchanged.
                if (m_itemDescs[i].SlotType == m_slotType)
                {
                   m_currItemIndex = i;
                   SpawnObject(m_itemDescs[i]);
                   return true;
                }
            }

            Debug.LogWarning("No other objects found in this category");
            return false;
        }

        //-------------------------------------------------------------------------
        public void OnNextItem()
        {
            GoToNextItemInList(1);
        }

        //-------------------------------------------------------------------------
        public void OnPrevItem()
        {
            GoToNextItemInList(-1);
        }

        //-------------------------------------------------------------------------
        public void OnTakeOneScreenshot()
        {
            m_takeScreenShot = true;
        }

        //-------------------------------------------------------------------------
        public void OnTakeAllScreenshots()
        {
            // Go through every item in the list, waiting a bit for the rendering to catch up
            StartCoroutine(TakeAllScreenshots());
        }
        IEnumerator TakeAllScreenshots()
        {
            // The loop stops once navigation brings the index back to where it started.
            int initialItemIndex = m_currItemIndex;
            do
            {
                // Go to the next object
                GoToNextItemInList(1);

                // Wait to ensure the rendering passes are complete
                for (int i = 0; i < m_photoFrameDelay; ++i)
                {
                    // Gives the newly spawned object m_photoFrameDelay frames to render before the
                    // capture is requested.
                    yield return new WaitForEndOfFrame();
                }

                // ...so the last thing we do is to take the screenshot
                m_takeScreenShot = true;

                // ...and wait until it's been taken before moving onto the next item
                while (m_takeScreenShot)
                {
                    // LateUpdate clears the flag after capturing, so this wait yields exactly one
                    // screenshot per step.
                    yield return new WaitForEndOfFrame();
                }
            }
            while (m_currItemIndex != initialItemIndex);
        }

        //-------------------------------------------------------------------------
        void TakeSingleScreenshot(ITSupportMothershipItemDesc _item)
        {
            Camera renderCamera = Camera.main;
            GenericAssetWrangler.AssetDirectory dir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory("MothershipIcons");

            // The camera renders into this offscreen texture at the icon size, with a 24-bit depth
            // buffer, instead of to the screen.
            RenderTexture rt = new RenderTexture(m_resWidth, m_resHeight, 24);
            
            renderCamera.targetTexture = rt;
            Texture2D screenshot = new Texture2D(m_resWidth, m_resHeight, TextureFormat.RGB24, false);
            renderCamera.Render();
            // ReadPixels copies from RenderTexture.active, so the target must be made active
            // first. The camera and active target are reset afterwards so normal screen rendering
            // resumes.
            RenderTexture.active = rt;
            screenshot.ReadPixels(new Rect(0, 0, m_resWidth, m_resHeight), 0, 0);
            renderCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenshot.EncodeToPNG();
            // Removes "Assets" from the project-relative directory, because Application.dataPath
            // already points at the Assets folder. For example, "Assets/Icons" becomes "/Icons".
            string projPath = dir.m_path.Replace("Assets", string.Empty);
            string dirPath = Application.dataPath + "/" + projPath + "/";
            string filename = dirPath + _item.assetID +".png";

            // An icon that already exists for the same asset ID is overwritten.
            System.IO.File.WriteAllBytes(filename, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", filename));

        }


        void LateUpdate()
        {
            // The flag is cleared even when no item is current, so a waiting batch coroutine does
            // not stall.
            if (m_takeScreenShot)
            {
                if (m_currItem != null)
                {
                    TakeSingleScreenshot(m_currItem);
                }
                m_takeScreenShot = false;
            }
        }
    }
}
