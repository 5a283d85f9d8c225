/*
 * Resizes a UI RectTransform to fit its direct children, separately for width and height. For each
 * axis a FittingMode takes the first child's size, the largest child's size, the sum of active
 * children plus a per-child extra, a chosen RectTransform's size, or leaves the axis alone. An
 * applied size never drops below that axis's minimum. Afterwards the parent's SizeFitter is
 * recomputed, so changes climb a nested tree; with autoValidate on this runs every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SizeFitter : MonoBehaviour
{
    public enum FittingMode
    {
        FirstChildren = 0,
        BigChildren = 1,
        SumOfChildren = 2,
        SelectedChildren = 3,
        Ignore = 4
    }

    [Header("Object to add like children")]
    [ContextMenuItem("Add A Children", "AddAChild")]
    public GameObject newChildren;
    [Tooltip("Set On if you want create a tree in edit mode")]
    public bool runInEdit;
    [Tooltip("If disable you must call Validate every time you add a children to update size")]
    public bool autoValidate = true;

    [Header("Width Settings")]
    public float minWidth;
    public FittingMode widthFit;
    public RectTransform fitWidthWith;
    public float extraWidthForChildren;

    [Header("Height Settings")]
    public float minHeight;
    public FittingMode heighFit;
    public RectTransform fitHeightWith;
    public float extraHeightForChildren;

    [HideInInspector] public List<RectTransform> childrens = null;
    public bool drawLines = true;
    RectTransform rectTransform;
    
    [ExecuteAlways]
    void OnValidate()
    {
        if(rectTransform == null)
            rectTransform = GetComponent<RectTransform>();

        // Only direct children are read, so grandchildren affect the size only through a child's
        // own fitter resizing that child.
        childrens = gameObject.GetComponentsInDirectChildren<RectTransform>();

        float newWidth = 0f;
        switch (widthFit)
        {
            case FittingMode.FirstChildren:
                if (childrens.Count <= 0)
                    break;
                newWidth = childrens[0].sizeDelta.x;
                break;
            case FittingMode.BigChildren:
                foreach (var child in childrens)
                    newWidth = child.sizeDelta.x > newWidth ? child.sizeDelta.x : newWidth;
                break;
            case FittingMode.SelectedChildren:
                if (fitWidthWith != null)
                {
                    newWidth = fitWidthWith.sizeDelta.x;
                    break;
                }
                Debug.LogWarning("WARNING: If fit mode for width is Selected Children, \"Fit Width With\" variable must'nt be null!");
                // This return exits the whole method, skipping the height pass and the parent
                // update as well as the width.
                return;
            case FittingMode.SumOfChildren:
                foreach (var child in childrens)
                {
                    // Only this mode skips inactive children; two active children of widths 100
                    // and 50 with extra 10 give 170.
                    if (child.gameObject.activeSelf)
                    {
                        newWidth += child.sizeDelta.x + extraWidthForChildren;
                    }
                }
                     
                break;
        }

        if (!widthFit.Equals(FittingMode.Ignore))
        {
            // Mathf.Max makes minWidth a floor; 170 with minWidth 200 sets 200.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(newWidth, minWidth));
        }

        float newHeight = 0f;
        switch (heighFit)
        {
            case FittingMode.FirstChildren:
                if (childrens.Count <= 0)
                    break;
                newHeight = childrens[0].sizeDelta.y;
                break;
            case FittingMode.BigChildren:
                foreach (var child in childrens)
                    newHeight = child.sizeDelta.y > newHeight ? child.sizeDelta.y : newHeight;
                break;
            case FittingMode.SelectedChildren:
                if (fitHeightWith != null)
                {
                    newHeight = fitHeightWith.sizeDelta.y;
                    break;
                }
                Debug.LogWarning("WARNING: If fit mode for height is \"SelectedChildren\", Fit Height With variable must'nt be null!");
                // Same early return: the width set above stays, but the parent is not recomputed.
                return;
            case FittingMode.SumOfChildren:
                foreach (var child in childrens)
                { 
                    if (child.gameObject.activeSelf)
                        newHeight += child.sizeDelta.y + extraHeightForChildren;
                }
                     
                break;
        }

        if (!heighFit.Equals(FittingMode.Ignore))
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(newHeight, minHeight));
        }

        // Calling the parent's OnValidate lets a nested SizeFitter tree resize bottom-up; each
        // level then recomputes the one above, so a deep tree repeats work per level.
        if(transform != null && transform.parent != null)
        {
            SizeFitter parentSize = transform.parent.GetComponent<SizeFitter>();
            if (parentSize != null)
                parentSize.OnValidate();
        }
    }

    private void Update()
    {
        // With autoValidate false, size changes only when OnValidate is called directly, as
        // AddAChild does.
        if (autoValidate)
            OnValidate();
    }

    [ContextMenu("Add A Children")]
    public void AddAChild()
    {
        Instantiate(newChildren, transform);
        OnValidate();
        Debug.Log(newChildren.name+ "Added");
    }

}

/// <summary>
/// Child lookups used by SizeFitter; both look only one level below the object.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// Returns components from current gameObject and all childrens
    /// </summary>
    public static List<T> GetComponentsRecursive<T>(this GameObject gameObject) where T : Component
    {
        int childCount = gameObject.transform.childCount;

        // Capacity is the child count plus one for the object itself; only the object and its
        // direct children are searched, not deeper descendants.
        List<T> list = new List<T>(childCount + 1);

        T component = gameObject.transform.GetComponent<T>();
        if (component != null)
        {
            list.Add(component);
        }

        for (int i = 0; i < childCount; i++)
        {
            component = gameObject.transform.GetChild(i).GetComponent<T>();
            if (component != null)
            {
                list.Add(component);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns components only from direct childrens
    /// </summary>
    public static List<T> GetComponentsInDirectChildren<T>(this GameObject gameObject) where T : Component
    {
        int childCount = gameObject.transform.childCount;

        List<T> list = new List<T>(childCount);

        for (int i = 0; i < childCount; i++)
        {
            // Children lacking a T component are skipped, so list positions need not match sibling
            // indices.
            var component = gameObject.transform.GetChild(i).GetComponent<T>();
            if (component != null)
            {
                list.Add(component);
            }
        }
        return list;
    }
}
