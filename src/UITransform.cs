using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One widget of a window, as TransContainer finds it: ["name"] finds the nearest object of that
/// name under it, and the properties reach the NGUI parts on its object (the label's text, the
/// sprite, the texture of an icon, the input, the slider ...) or the object itself (active, layer,
/// the renderers' sorting). A part the object lacks is left alone (reads give the default).
/// </summary>
public class UITransform
{
    private Transform m_trans;

    public UITransform(Transform trans)
    {
        m_trans = trans;
    }

    public UITransform this[string name]
    {
        get
        {
            return new UITransform(FindDeep(m_trans, name));
        }
    }

    public UITransform this[Transform trans]
    {
        get
        {
            return new UITransform(trans);
        }
    }

    /// <summary>
    /// The nearest object of that name under root (breadth first, inactive ones too); where there
    /// is none, root.Find(name), which makes a blank child on a placeholder.
    /// </summary>
    public static Transform FindDeep(Transform root, string name)
    {
        if (root == null || name == null)
        {
            return null;
        }
        Queue<Transform> queue = new Queue<Transform>();
        for (int i = 0; i < root.childCount; i++)
        {
            queue.Enqueue(root.GetChild(i));
        }
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            if (t.name == name)
            {
                return t;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                queue.Enqueue(t.GetChild(i));
            }
        }
        return root.Find(name);
    }

    public Transform transform
    {
        get { return m_trans; }
    }

    public GameObject gameObject
    {
        get { return m_trans != null ? m_trans.gameObject : null; }
    }

    public Transform parent
    {
        get { return m_trans.parent; }
        set { m_trans.parent = value; }
    }

    /// <summary>
    /// Shown in the window: set switches the object on or off; get is true when it and all its
    /// parents are on.
    /// </summary>
    public bool active
    {
        get { return m_trans != null && m_trans.gameObject.activeInHierarchy; }
        set
        {
            if (m_trans != null)
            {
                NGUITools.SetActive(m_trans.gameObject, value);
            }
        }
    }

    /// <summary>
    /// The object's own switch, whatever its parents are.
    /// </summary>
    public bool selfActive
    {
        get { return m_trans != null && m_trans.gameObject.activeSelf; }
        set
        {
            if (m_trans != null)
            {
                m_trans.gameObject.SetActive(value);
            }
        }
    }

    public int layer
    {
        get { return m_trans.gameObject.layer; }
        set { SetLayer(m_trans, value); }
    }

    /// <summary>
    /// Shows this object and hides its siblings (the pages or states of one tab group).
    /// </summary>
    public void SetTab()
    {
        Transform parent = m_trans.parent;
        if (parent == null)
        {
            NGUITools.SetActive(m_trans.gameObject, true);
            return;
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child != m_trans)
            {
                NGUITools.SetActive(child.gameObject, false);
            }
        }
        NGUITools.SetActive(m_trans.gameObject, true);
    }

    /// <summary>
    /// Marks this button of a button group as the selected one: its tab_selected_bg shows and its
    /// tab_unselect_bg hides, the other way round for its siblings (as ButtonGroup does).
    /// </summary>
    public void SetButton()
    {
        Transform parent = m_trans.parent;
        int count = parent != null ? parent.childCount : 0;
        for (int i = 0; i < count; i++)
        {
            Transform child = parent.GetChild(i);
            if (child != m_trans)
            {
                ButtonGroup.ResetOneButton(child);
            }
        }
        Util.SetActive(Util.GetTrans(m_trans, "tab_selected_bg"), true);
        Util.SetActive(Util.GetTrans(m_trans, "tab_unselect_bg"), false);
    }

    // label

    /// <summary>
    /// The label's text; of an input whose label is a child, the text that label shows.
    /// </summary>
    public string text
    {
        get
        {
            UIInput[] inputs = m_trans != null ? m_trans.GetComponents<UIInput>() : new UIInput[0];
            UILabel label = inputs.Length > 0 && inputs[0].label != null ? inputs[0].label : Get<UILabel>();
            return label != null ? label.text : string.Empty;
        }
        set
        {
            UILabel label = Get<UILabel>();
            if (label != null)
            {
                label.text = value;
            }
        }
    }

    public LabelStyle labelStyle
    {
        set { UiUtil.SetLabelStyle(m_trans, value); }
    }

    public int fnt_size
    {
        get
        {
            UILabel label = Get<UILabel>();
            return label != null ? label.fontSize : 0;
        }
        set
        {
            UILabel label = Get<UILabel>();
            if (label != null)
            {
                label.fontSize = value;
            }
        }
    }

    /// <summary>
    /// The size of the label's text.
    /// </summary>
    public Vector2 lb_size
    {
        get
        {
            UILabel label = Get<UILabel>();
            return label != null ? new Vector2(label.width, label.height) : Vector2.zero;
        }
    }

    // widget

    public Color color
    {
        get
        {
            UIWidget widget = Get<UIWidget>();
            return widget != null ? widget.color : Color.white;
        }
        set
        {
            UIWidget widget = Get<UIWidget>();
            if (widget != null)
            {
                widget.color = value;
            }
        }
    }

    public float alpha
    {
        get
        {
            UIWidget widget = Get<UIWidget>();
            return widget != null ? widget.alpha : 1f;
        }
        set
        {
            UIWidget widget = Get<UIWidget>();
            if (widget != null)
            {
                widget.alpha = value;
            }
        }
    }

    public int depth
    {
        get
        {
            UIWidget widget = Get<UIWidget>();
            return widget != null ? widget.depth : 0;
        }
        set
        {
            UIWidget widget = Get<UIWidget>();
            if (widget != null)
            {
                widget.depth = value;
            }
        }
    }

    /// <summary>
    /// The widget's width and height.
    /// </summary>
    public Vector2 widget_size
    {
        get
        {
            UIWidget widget = Get<UIWidget>();
            return widget != null ? new Vector2(widget.width, widget.height) : Vector2.zero;
        }
        set
        {
            UIWidget widget = Get<UIWidget>();
            if (widget != null)
            {
                widget.width = Mathf.RoundToInt(value.x);
                widget.height = Mathf.RoundToInt(value.y);
            }
        }
    }

    /// <summary>
    /// The width and height of the texture (or sprite) widget.
    /// </summary>
    public Vector2 tex_size
    {
        get
        {
            UIBasicSprite widget = GetBasicSprite();
            return widget != null ? new Vector2(widget.width, widget.height) : Vector2.zero;
        }
        set
        {
            UIBasicSprite widget = GetBasicSprite();
            if (widget != null)
            {
                widget.width = Mathf.RoundToInt(value.x);
                widget.height = Mathf.RoundToInt(value.y);
            }
        }
    }

    /// <summary>
    /// Fits the texture into a square of that size, keeping its proportions.
    /// </summary>
    public float limit_tex_size
    {
        set
        {
            UITexture tex = Get<UITexture>();
            if (tex == null)
            {
                return;
            }
            Texture main = tex.mainTexture;
            float w = main != null ? main.width : 0f;
            float h = main != null ? main.height : 0f;
            if (w <= 0f || h <= 0f)
            {
                tex.width = Mathf.RoundToInt(value);
                tex.height = Mathf.RoundToInt(value);
                return;
            }
            float scale = value / Mathf.Max(w, h);
            tex.width = Mathf.RoundToInt(w * scale);
            tex.height = Mathf.RoundToInt(h * scale);
        }
    }

    /// <summary>
    /// Draws the texture at that part of its own size.
    /// </summary>
    public float limit_relative_size
    {
        set
        {
            UITexture tex = Get<UITexture>();
            if (tex == null || tex.mainTexture == null)
            {
                return;
            }
            tex.width = Mathf.RoundToInt(tex.mainTexture.width * value);
            tex.height = Mathf.RoundToInt(tex.mainTexture.height * value);
        }
    }

    public void MakePixelPerfect()
    {
        UIWidget widget = Get<UIWidget>();
        if (widget != null)
        {
            widget.MakePixelPerfect();
        }
    }

    // sprite, texture, icon

    public string sprite
    {
        get
        {
            UISprite sp = Get<UISprite>();
            return sp != null ? sp.spriteName : string.Empty;
        }
        set
        {
            UISprite sp = Get<UISprite>();
            if (sp != null)
            {
                sp.spriteName = value;
            }
        }
    }

    public Texture texture
    {
        get
        {
            UITexture tex = Get<UITexture>();
            return tex != null ? tex.mainTexture : null;
        }
        set
        {
            UITexture tex = Get<UITexture>();
            if (tex != null)
            {
                tex.mainTexture = value;
            }
        }
    }

    /// <summary>
    /// The icon of that name, loaded into the object's texture (IconCtrl); empty clears it.
    /// </summary>
    public string icon
    {
        get
        {
            UITexture tex = Get<UITexture>();
            return tex != null && tex.mainTexture != null ? tex.mainTexture.name : string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                UITexture tex = Get<UITexture>();
                if (tex != null)
                {
                    tex.mainTexture = null;
                }
                return;
            }
            IconCtrl.LoadIcon(m_trans, value);
        }
    }

    /// <summary>
    /// Shows the reward (its icon, frame and number) in this object (RewardUtil).
    /// </summary>
    public Reward reward
    {
        set { RewardUtil.SetReward(m_trans, value); }
    }

    public Color spriteRendercolor
    {
        get
        {
            SpriteRenderer sr = Get<SpriteRenderer>();
            return sr != null ? sr.color : Color.white;
        }
        set
        {
            SpriteRenderer sr = Get<SpriteRenderer>();
            if (sr != null)
            {
                sr.color = value;
            }
        }
    }

    // renderers

    /// <summary>
    /// The sorting order of the renderers in the object and under it (effects, spine models).
    /// </summary>
    public int sortingOrder
    {
        get
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            return list.Length > 0 ? list[0].sortingOrder : 0;
        }
        set
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < list.Length; i++)
            {
                list[i].sortingOrder = value;
            }
        }
    }

    public int sortingLayerID
    {
        get
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            return list.Length > 0 ? list[0].sortingLayerID : 0;
        }
        set
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < list.Length; i++)
            {
                list[i].sortingLayerID = value;
            }
        }
    }

    /// <summary>
    /// The render queue of the renderers' materials in the object and under it.
    /// </summary>
    public int renderQueue
    {
        get
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            return list.Length > 0 && list[0].sharedMaterial != null ? list[0].sharedMaterial.renderQueue : 0;
        }
        set
        {
            Renderer[] list = m_trans.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].sharedMaterial != null)
                {
                    list[i].sharedMaterial.renderQueue = value;
                }
            }
        }
    }

    // other parts

    public UIPanel panel
    {
        get { return Get<UIPanel>(); }
    }

    public BoxCollider boxcollider
    {
        get { return Get<BoxCollider>(); }
    }

    public UIDraggableCamera draggableCamera
    {
        get { return Get<UIDraggableCamera>(); }
    }

    /// <summary>
    /// Whether the object takes taps: its colliders on or off.
    /// </summary>
    public bool clickable
    {
        get
        {
            BoxCollider bc = Get<BoxCollider>();
            return bc != null && bc.enabled;
        }
        set
        {
            BoxCollider[] list = m_trans.GetComponents<BoxCollider>();
            if (list.Length == 0)
            {
                BoxCollider bc = Get<BoxCollider>();
                if (bc != null)
                {
                    bc.enabled = value;
                }
                return;
            }
            for (int i = 0; i < list.Length; i++)
            {
                list[i].enabled = value;
            }
        }
    }

    /// <summary>
    /// Plays the object's tweens forward or back (UIPlayTween), calling finish when they end.
    /// </summary>
    public void PlayTween(bool forward = true, EventDelegate.Callback finish = null)
    {
        UIPlayTween play_tween = Get<UIPlayTween>();
        if (play_tween == null)
        {
            return;
        }
        if (finish != null)
        {
            EventDelegate.Set(play_tween.onFinished, finish);
        }
        play_tween.Play(forward);
    }

    // input and slider

    public UIInput input
    {
        get { return Get<UIInput>(); }
    }

    /// <summary>
    /// Called when the text is handed in.
    /// </summary>
    public EventDelegate.Callback inputCallBack
    {
        set { SetDelegate(input != null ? input.onSubmit : null, value); }
    }

    /// <summary>
    /// Called on every change of the text.
    /// </summary>
    public EventDelegate.Callback inputChange
    {
        set { SetDelegate(input != null ? input.onChange : null, value); }
    }

    /// <summary>
    /// Called when the input is touched (gets the focus).
    /// </summary>
    public EventDelegate.Callback touchCallBack
    {
        set { SetDelegate(input != null ? input.onSelect : null, value); }
    }

    /// <summary>
    /// Called when the input loses the focus.
    /// </summary>
    public EventDelegate.Callback inputCancel
    {
        set
        {
            NativeEdit edit = nativeEdit;
            if (edit != null)
            {
                edit.SetCancelEvent(value);
            }
        }
    }

    /// <summary>
    /// The bridge of the input to the phone's own text box.
    /// </summary>
    public NativeEdit nativeEdit
    {
        get
        {
            if (m_trans == null)
            {
                return null;
            }
            NativeEdit[] list = m_trans.GetComponents<NativeEdit>();
            return list.Length > 0 ? list[0] : m_trans.gameObject.AddComponent<NativeEdit>();
        }
    }

    public float sliderValue
    {
        get
        {
            UISlider slider = Get<UISlider>();
            return slider != null ? slider.sliderValue : 0f;
        }
        set
        {
            UISlider slider = Get<UISlider>();
            if (slider != null)
            {
                slider.sliderValue = value;
            }
        }
    }

    /// <summary>
    /// Called when the slider's value changes; null removes the call.
    /// </summary>
    public EventDelegate.Callback sliderCallBack
    {
        set
        {
            UISlider slider = Get<UISlider>();
            SetDelegate(slider != null ? slider.onChange : null, value);
        }
    }

    private static void SetDelegate(List<EventDelegate> list, EventDelegate.Callback callback)
    {
        if (list == null)
        {
            return;
        }
        if (callback == null)
        {
            list.Clear();
            return;
        }
        EventDelegate.Set(list, callback);
    }

    private T Get<T>() where T : Component
    {
        if (m_trans == null)
        {
            return null;
        }
        return m_trans.GetComponent<T>();
    }

    private UIBasicSprite GetBasicSprite()
    {
        if (m_trans == null)
        {
            return null;
        }
        UIBasicSprite[] list = m_trans.GetComponents<UIBasicSprite>();
        if (list.Length > 0)
        {
            return list[0];
        }
        return m_trans.GetComponent<UITexture>();
    }

    private static void SetLayer(Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayer(trans.GetChild(i), layer);
        }
    }
}
