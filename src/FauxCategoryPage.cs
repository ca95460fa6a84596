/*
 * Base for pages with a localized name, an image, a new-badge check and an activation hook.
 */
using UnityEngine;
using I2.Loc;

public abstract class FauxCategoryPage : MonoBehaviour
{
    public LocalizedString Name;
    public Sprite Image;

    public abstract bool ShowNewBadge();

    public abstract void OnActivated();
}
