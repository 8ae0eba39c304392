// Stand-in for NGUI's helpers (NGUITools, NGUIText, NGUIMath), written for this project.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Attach(parent, go);
        }
        return go;
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = 0;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
        {
            depth = Mathf.Max(depth, w.depth + 1);
        }
        GameObject child = new GameObject(typeof(T).Name);
        Attach(go, child);
        T widget = child.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    private static void Attach(GameObject parent, GameObject child)
    {
        Transform t = child.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        child.layer = parent.layer;
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Left,
        Center,
        Right,
    }
}

public static class NGUIMath
{
    // The rectangle of the widget on this transform in world space (widgets are centred on their transform here).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        // Only this transform's own widget counts, unlike NGUI, which combines its children's
        // widgets and gives empty bounds where there are none.
        UIWidget w = trans.GetComponent<UIWidget>();
        Vector3 scale = w.transform.lossyScale;
        return new Bounds(w.transform.position, new Vector3(Mathf.Abs(w.width * scale.x), Mathf.Abs(w.height * scale.y), 0f));
    }
}
