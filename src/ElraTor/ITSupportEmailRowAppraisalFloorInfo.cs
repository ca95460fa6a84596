/*
 * A UI entry for one floor in an appraisal email; SetInfo writes the floor's localised name into
 * its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraTor
{
  public partial class ITSupportEmailRowAppraisalFloorInfo : MonoBehaviour
  {
    [SerializeField]
    private Text m_floorName;
    [SerializeField]
    private Text m_floorHappiness;

    public void Initialise()
    {
      // Resets the anchored position, rotation and scale so the entry sits at its parent's origin
      // at normal size.
      RectTransform rectTrans = transform as RectTransform;
      rectTrans.anchoredPosition = Vector3.zero;
      rectTrans.localRotation = Quaternion.identity;
      rectTrans.localScale = Vector3.one;
    }

    public void SetInfo(ITSupportFloorDesc _floor)
    {
      m_floorName.text = _floor.GetNameLocalised();
    }
  }
}
