/*
 * Adds SetVisible to NGUI widgets and widget containers, which shows or hides one by activating or
 * deactivating its GameObject through NGUITools.SetActive.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static void SetVisible(this UIWidget widget, bool visible)
    {
        NGUITools.SetActive (widget.gameObject, visible);
    }

    public static void SetVisible(this UIWidgetContainer widget, bool visible)
    {
        NGUITools.SetActive (widget.gameObject, visible);
    }
}
