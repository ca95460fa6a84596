/*
 * Interactable that shows one text, stored by SetUp, as its only interaction entry; OnValidate
 * makes the object itself the interaction visual.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraTor {
    public class EsportsGiftWatch : MonoInteractable {
        private string m_infoString;
        
        public void OnValidate() {
            m_interactionVisuals = base.gameObject;
        }

        public void SetUp(string _infoString) {
            m_infoString = _infoString;
        }

        public override List<WorldInteraction> GetInteractions() {
            List<WorldInteraction> list = new List<WorldInteraction>();
            list.Add(new WorldInteraction(m_infoString));
            return list;
        }
    }
}
