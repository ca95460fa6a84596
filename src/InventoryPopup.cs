/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryPopup : MonoBehaviour {

}
