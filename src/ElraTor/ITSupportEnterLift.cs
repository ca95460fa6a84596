/*
 * Invokes the lift controller's static close-door event when a collider tagged "Player" leaves
 * this object's trigger.
 */
using UnityEngine;

namespace ElraTor {
    public class ITSupportEnterLift : MonoBehaviour {


        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.transform.CompareTag("Player"))
            {
                ITSupportLiftController.m_closeDoorEvent.Invoke();
            }
        }
    }
}
