/*
 * Builds a tree of screen elements in Start: each element records the HUDElement components on its
 * direct child objects and the Graphics it owns, meaning those in its subtree that are not also
 * under a child element. SetColor walks this tree and SetSprite changes an Image on the element's
 * own object, and both rely on Start having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* This is the base class for all objects that need to be directly drawn on the screen */
public abstract class HUDElement : MonoBehaviour
{
    HUDElement[] children;
    Graphic[] graphics;

    Image mainImage;

    public HUD ParentHUD { get; private set; }

    public int ChildCount
    {
        get { return children.Length; }
    }

    public HUDElement GetChild(int index)
    {
        if (index >= children.Length)
        {
            throw new System.IndexOutOfRangeException();
        }
        return children[index];
    }

    protected virtual void Start()
    {
        ParentHUD = GetComponentInParent<HUD>();

        // get direct children that are HUD elements
        List<HUDElement> trueChildList = new List<HUDElement>();

        for (int i = 0; i < transform.childCount; i++)
        {
            // Inactive child objects are included here, because GetComponent finds components on
            // them, but the GetComponentsInChildren calls below skip inactive objects by default.
            HUDElement element = transform.GetChild(i).GetComponent<HUDElement>();
            if (element != null)
            {
                trueChildList.Add(element);
            }
        }

        children = trueChildList.ToArray();

        // get gfx
        List<Graphic> myGfx = new List<Graphic>();

        Graphic[][] childGfx = new Graphic[children.Length][];
        for (int child = 0; child < children.Length; child++)
        {
            childGfx[child] = children[child].GetComponentsInChildren<Graphic>();
        }

        // go through all the gfx and filter the ones that aren't owned by child elements
        foreach (Graphic gfx in GetComponentsInChildren<Graphic>())
        {
            bool isMine = true;
            for (int child = 0; child < childGfx.Length; child++)
            {
                for (int childGfxN = 0; childGfxN < childGfx[child].Length; childGfxN++)
                {
                    if (childGfx[child][childGfxN] == gfx)
                    {
                        isMine = false; break;
                    }
                }
                if (!isMine) break;
            }
            if (isMine)
            {
                myGfx.Add(gfx);
            }
        }

        graphics = myGfx.ToArray();

        // Kept only when the first Image found sits on this element's own GameObject; otherwise it
        // is null and SetSprite does nothing.
        mainImage = GetComponentInChildren<Image>();
        if (mainImage.gameObject.GetComponent<HUDElement>() != this)
        {
            mainImage = null;
        }
    }

    public void SetColor(Color color, bool includeChildren = true)
    {
        foreach (Graphic gfx in graphics)
        {
            gfx.color = color;
        }
        if (includeChildren)
        {
            foreach (HUDElement child in children)
            {
                // The call passes no second argument, so includeChildren defaults to true and the
                // whole subtree is colored.
                child.SetColor(color);
            }
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (mainImage != null)
        {
            mainImage.sprite = sprite;
        }
    }
}
