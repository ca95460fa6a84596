using UnityEngine;

// The top bar of the shop app; drop-downs inside it (DropdownOS) put their lists under it.
public class ShopHeader : MonoBehaviour
{
}
