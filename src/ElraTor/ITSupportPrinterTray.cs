/*
 * Makes one printer tray clickable. Start adds a disabled outline to each mesh under the tray and
 * finds the owning printer workstation in the parents. Press starts a coroutine that slides the
 * tray 0.4 units down to open it or up to close it and plays the matching sound. Only after the
 * slide ends does it report the new state through SetTrayOpen or SetTrayClosed with m_trayIndex. A
 * press made while a slide is running is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cakeslice;

namespace ElraTor
{
    public class ITSupportPrinterTray : MonoBehaviour, ISelectable
    {
        /// <summary>
        /// Index into the workstation's per-tray arrays. -1 means it was not set in the editor, and
        /// that case only produces a log message.
        /// </summary>
        public int m_trayIndex = -1;
        private bool m_trayOpen = false;
        public Transform m_printerTray = null;
        private float m_animationSpeed = 5.0f;
        private bool m_animationRunning = false;
        private CustomOutline[] m_outline;
        private ITSupportPrinterWorkstation m_owner = null;

        void Start()
        {
            if (m_printerTray != null)
            {
                MeshRenderer[] renderers = m_printerTray.GetComponentsInChildren<MeshRenderer>();

                if (renderers != null)
                {
                    m_outline = new CustomOutline[renderers.Length];

                    for (int i = 0; i < renderers.Length; i++)
                    {
                        // Every child mesh gets its own outline component, which stays off until
                        // selection or highlighting turns it on.
                        m_outline[i] = renderers[i].gameObject.AddComponent<CustomOutline>();
                        m_outline[i].enabled = false;
                        m_outline[i].color = CustomOutline.NOT_REMOVABLE;
                    }
                }
                else
                {
                    Debug.LogError("ITSupportPrinterTray: Assigned power switch object does not have a MeshRenderer");
                }

                if (m_trayIndex == -1)
                {
                    Debug.Log("ITSupportPrinterTray: Please set correct tray index in the editor");
                }

                // The workstation is found by walking up the hierarchy, so the tray must sit under
                // the workstation it reports to.
                m_owner = GetComponentInParent<ITSupportPrinterWorkstation>();

                if(m_owner == null)
                {
                    Debug.LogError("ITSupportPrinterTray: Owner workstation is not assigned");
                }
            }
        }

        public List<WorldInteraction> GetInteractions()
        {
            var _i = new List<WorldInteraction>();
            _i.Add(new WorldInteraction(I2.Loc.ScriptLocalization.InWorldActions.TRAY, WorldInteraction.Control.DEFAULT));
            return _i;
        }

        private void AnimateTo(float targetValue)
        {
            // Lerp by deltaTime times speed moves the tray a fixed fraction of the remaining gap
            // each frame. At 60 fps that fraction is 5/60, about 8 percent, so the tray eases in
            // and never lands exactly on the target.
            var _s = Time.deltaTime * m_animationSpeed;
            var _t = Mathf.Lerp(m_printerTray.transform.localPosition.y, targetValue, _s);
            m_printerTray.transform.localPosition = new Vector3(m_printerTray.transform.localPosition.x, _t, m_printerTray.transform.localPosition.z);
        }

        private IEnumerator PressAnimation()
        {
            m_animationRunning = true;
            if (m_trayOpen)
            {
                var _t = m_printerTray.transform.localPosition.y + 0.4f;
                SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerCloseTray, m_printerTray.transform);

                // Comparing values rounded to two decimals ends the loop once the eased position
                // is within rounding of the target, which exact equality would never reach.
                while (System.Math.Round(m_printerTray.transform.localPosition.y, 2) < System.Math.Round(_t, 2))
                {
                    AnimateTo(_t);
                    yield return null;
                }

                // The workstation state changes only after the slide ends, so a check made
                // mid-animation still sees the old tray state.
                m_owner.SetTrayClosed(m_trayIndex);
            }
            else
            {
                var _t = m_printerTray.transform.localPosition.y - 0.4f;
                SoundPlayer.Get().PlaySoundAtSource(SceneOnlySingleton<ITSupportStoryDLC>.Instance.Audio.m_printerOpenTray, m_printerTray.transform);

                while (System.Math.Round(m_printerTray.transform.localPosition.y, 2) > System.Math.Round(_t, 2))
                {
                    AnimateTo(_t);
                    yield return null;
                }

                m_owner.SetTrayOpen(m_trayIndex);
            }
            m_animationRunning = false;
        }

        public void Press()
        {
            if (! m_animationRunning)
            {
                // StartCoroutine runs PressAnimation up to its first yield before returning. So
                // the coroutine reads m_trayOpen before the flip below, and m_animationRunning is
                // already true when this call returns.
                StartCoroutine(PressAnimation());
                m_trayOpen = !m_trayOpen;
            }            
        }

        public void SetHighlighted(bool highlighted)
        {
            for (int i = 0; i < m_outline.Length; i++)
            {
                // The outlines are switched on either way; the argument only picks the colour.
                m_outline[i].color = highlighted ? CustomOutline.REMOVABLE : CustomOutline.NOT_REMOVABLE;
                m_outline[i].enabled = true;
            }
        }

        public void SetSelected(bool selected, bool showBlockingState)
        {
            for (int i = 0; i < m_outline.Length; i++)
            {
                m_outline[i].enabled = selected;
                m_outline[i].color = CustomOutline.REMOVABLE;
            } 
        }

        public void EnableHighlights(bool _enabled)
        {
            // Both calls run whatever the argument is, so the outlines end up enabled in the
            // NOT_REMOVABLE colour.
            SetSelected(false, false);
            SetHighlighted(false);
        }
    }
}
