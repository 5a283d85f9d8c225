/*
 * Sets the background RectTransform's horizontal size to the given width, keeping its current
 * anchors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionController : MonoBehaviour
{
    public RectTransform background;
    private void Awake()
    {
    }

    public void SetResolution(int width, int height)
    {
        background.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }
}
