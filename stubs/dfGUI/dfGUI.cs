// Stand-in for the dfGUI UI kit: controls are MonoBehaviours whose hierarchy is the Transform's;
// nothing is drawn. The host lists the shown controls and clicks them by name (Pick, DoClick).
using System.Linq;
using UnityEngine;

public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

public class dfMouseEventArgs { }

public class dfControl : MonoBehaviour
{
    public event MouseEventHandler Click;
    public event PropertyChangedEventHandler<Vector2> SizeChanged;
    public Vector3 RelativePosition;
    public int zindex;
    public float Opacity = 1;
    private Vector2 size;

    public Vector2 Size
    {
        get { return size; }
        set
        {
            if (value == size)
                return;
            size = value;
            if (SizeChanged != null)
                SizeChanged(this, value);
        }
    }

    public float Width { get { return size.x; } set { Size = new Vector2(value, size.y); } }
    public float Height { get { return size.y; } set { Size = new Vector2(size.x, value); } }

    public dfGUIManager GUIManager
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<dfGUIManager>() != null)
                    return t.GetComponent<dfGUIManager>();
            return null;
        }
    }

    private dfControl Parent { get { return transform.parent == null ? null : transform.parent.GetComponent<dfControl>(); } }

    /// <summary>Enabled, active and under shown parents.</summary>
    public bool Shown { get { return this != null && enabled && gameObject.activeInHierarchy && (Parent == null || Parent.Shown); } }

    public void Focus() { }

    public dfControl AddControl(dfControl child)
    {
        child.transform.parent = transform;
        return child;
    }

    public dfControl Find(string name) { return Find<dfControl>(name); }

    /// <summary>The first descendant control of type T with that name.</summary>
    public T Find<T>(string name) where T : dfControl
    {
        return gameObject.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == name);
    }

    /// <summary>The host's click: raised here, then on each parent control, as dfGUI bubbles it.</summary>
    public void DoClick()
    {
        if (!Shown)
            return;
        var args = new dfMouseEventArgs();
        for (dfControl c = this; c != null; c = c.Parent)
            if (c.Click != null)
                c.Click(c, args);
    }

    internal override Component CloneFor(GameObject owner)
    {
        var c = (dfControl)base.CloneFor(owner);
        c.Click = null;
        c.SizeChanged = null;
        return c;
    }
}

public class dfPanel : dfControl
{
    public string BackgroundSprite;
}

public class dfTextControl : dfControl
{
    public string Text = "";
}

public class dfButton : dfTextControl { }
public class dfLabel : dfTextControl { }
public class dfRichTextLabel : dfTextControl { }

public class dfSprite : dfControl
{
    public class ItemInfo
    {
        /// <summary>A blank placeholder's size: there is no atlas.</summary>
        public Vector2 sizeInPixels = new Vector2(128, 128);
    }

    public string SpriteName;
    public float FillAmount = 1;
    public ItemInfo SpriteInfo { get { return new ItemInfo(); } }
}

public class dfGUIManager : MonoBehaviour
{
    public int FixedWidth = 1280, FixedHeight = 720;

    public Vector2 GetScreenSize() { return new Vector2(FixedWidth, FixedHeight); }

    /// <summary>The shown controls on the root panel, topmost first: higher zindex, then the later one.</summary>
    public dfControl[] Layers()
    {
        Transform panel = gameObject.GetComponentInChildren<dfPanel>().transform;
        return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<dfControl>())
            .Where(c => c != null && c.Shown).Reverse().OrderByDescending(c => c.zindex).ToArray();
    }

    /// <summary>The host's pointer: the shown control with that name or text in the topmost layer,
    /// as a dialog covers what is under it.</summary>
    public dfControl Pick(string name)
    {
        dfControl top = Layers().FirstOrDefault();
        if (top == null)
            return null;
        dfControl[] shown = top.gameObject.GetComponentsInChildren<dfControl>(false).Where(c => c.Shown).ToArray();
        return shown.FirstOrDefault(c => c.name == name) ?? shown.OfType<dfTextControl>().FirstOrDefault(c => c.Text == name);
    }
}
