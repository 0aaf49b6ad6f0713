using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to lay out objects as the editor would.
/// </summary>
public static class Build
{
    public static GameObject Object(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    public static GameObject At(this GameObject go, float x, float y, float width = 0, float height = 0)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    public static GameObject Tagged(this GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    public static GameObject Text(string name, GameObject parent, string text = "", bool active = true)
    {
        GameObject go = Object(name, parent, active);
        go.AddComponent<Text>().text = text;
        return go;
    }

    public static GameObject Image(string name, GameObject parent, string sprite = null, bool active = true)
    {
        GameObject go = Object(name, parent, active);
        go.AddComponent<Image>().sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return go;
    }

    public static GameObject Button(string name, GameObject parent, string label = null, bool active = true)
    {
        GameObject go = Image(name, parent, null, active);
        go.AddComponent<Button>();
        if (label != null)
        {
            Text("Label", go, label);
        }
        return go;
    }

    public static GameObject Tmp(string name, GameObject parent, string text = "")
    {
        GameObject go = Object(name, parent);
        go.AddComponent<TextMeshProUGUI>().text = text;
        return go;
    }

    public static GameObject Input(string name, GameObject parent)
    {
        GameObject go = Image(name, parent);
        go.AddComponent<InputField>();
        return go;
    }

    public static GameObject Scrollbar(string name, GameObject parent)
    {
        GameObject go = Image(name, parent);
        go.AddComponent<Scrollbar>();
        return go;
    }

    /// <summary>
    /// Makes every Image and Text in a popup transparent, as AnimationManager leaves a hidden one.
    /// Call it once the popup's children are built.
    /// </summary>
    public static void Hide(GameObject popup)
    {
        foreach (Graphic graphic in popup.GetComponentsInChildren<Graphic>(true).Where(g => g is Image || g is Text))
        {
            Color color = graphic.color;
            color.a = 0;
            graphic.color = color;
        }
    }

    /// <summary>
    /// An Animator-driven panel (settings, booster shops, end of level popups): slid in by triggers.
    /// </summary>
    public static GameObject Animated(string name, GameObject parent)
    {
        GameObject go = Image(name, parent);
        go.AddComponent<Animator>();
        return go;
    }
}
