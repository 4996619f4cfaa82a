// What the editor's scene view does for the scene builders: makes objects under a parent at a
// place, and the UI pieces the scenes are made of.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Layout
{
    /// <summary>
    /// Tag and layer are set as the object is made. SetParent with false keeps the local position,
    /// which is then set to (x, 0, z) in the parent's frame, so y is always 0. A null parent leaves
    /// the object at the scene root.
    /// </summary>
    public static GameObject Make(string name, GameObject parent, float x = 0, float z = 0, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        var sphere = go.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    public static TextMeshProUGUI Tmp(string name, GameObject parent, string text)
    {
        var tmp = Make(name, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    public static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, GameObject parent, Sprite sprite)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The name doubles as the caption: it becomes the text of the child Label, which is child 0 of
    /// the button.
    /// </summary>
    public static Button Button(string name, GameObject parent)
    {
        var button = Make(name, parent).AddComponent<Button>();
        Label("Label", button.gameObject, name);
        return button;
    }

    /// <summary>
    /// Toggles are tagged "Toggle" unless the caller gives another tag.
    /// </summary>
    public static Toggle Toggle(string name, GameObject parent, bool isOn, string tag = "Toggle")
    {
        var toggle = Make(name, parent, tag: tag).AddComponent<Toggle>();
        toggle.isOn = isOn;
        return toggle;
    }

    public static FadeCode Fade(GameObject parent)
    {
        // Alpha 1 makes the image opaque black at the start. FadeCode goes on the same object, and
        // the caller gets that component rather than the image.
        var image = Make("FadeImage", parent).AddComponent<Image>();
        image.color = new Color(0, 0, 0, 1);
        return image.gameObject.AddComponent<FadeCode>();
    }
}
