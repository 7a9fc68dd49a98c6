// Stand-in for UnityEngine.UI: Graphic (colour, material, raycast target, mesh population),
// Image, RawImage, Text, Selectable, Button, Toggle/ToggleGroup, Slider, InputField, ScrollRect,
// Dropdown (a tap opens its list of items, a tap on an item picks it), layout groups,
// CanvasScaler and BaseMeshEffect. Nothing is drawn; the screen dump shows each one's text, input
// text, toggle state and sprite name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public int currentVertCount => m_Verts.Count;
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(Vector3 position, Color color, Vector2 uv0) => m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddTriangle(int a, int b, int c) { m_Indices.Add(a); m_Indices.Add(b); m_Indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Verts); }
        public void Dispose() { }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper vh); }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ?? defaultMaterial; set => m_Material = value; }
        public virtual Material defaultMaterial => s_Default ?? (s_Default = new Material { name = "Default UI Material" });
        static Material s_Default;
        public virtual Material materialForRendering => material;
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Builds the mesh at once and drops it; Unity only marks the graphic dirty and rebuilds it
        /// in the canvas update before rendering.
        /// </summary>
        public virtual void SetVerticesDirty() => Rebuild();

        /// <summary>Fills the mesh as Unity would, then lets the mesh effects on the object modify it.</summary>
        internal VertexHelper Rebuild()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in GetComponents<Component>())
                if (c is IMeshModifier m && (!(c is Behaviour b) || b.enabled)) m.ModifyMesh(vh);
            return vh;
        }

        protected virtual void OnPopulateMesh(VertexHelper toFill)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(-50, -50, 100, 100);
            toFill.Clear();
            toFill.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            toFill.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            toFill.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            toFill.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Filled = 3 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] Type m_Type;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public Type type { get => m_Type; set => m_Type = value; }
        public override void SetNativeSize()
        {
            if (m_Sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
        internal protected override string DumpInfo()
        {
            string s = m_Sprite != null ? "<" + m_Sprite.name + ">" : null;
            if (m_Type == Type.Filled && m_FillAmount < 1f) s += " fill " + m_FillAmount.ToString("0.##");
            if (color.a < 1f) s += (s != null ? " " : "") + "alpha " + color.a.ToString("0.##");
            return s;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        internal protected override string DumpInfo() => m_Texture != null ? "<" + m_Texture.name + ">" : null;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        public virtual string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; SetVerticesDirty(); }
        }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        /// <summary>
        /// Does nothing, so setting text builds no mesh; Unity's Text marks its vertices and layout
        /// for rebuilding.
        /// </summary>
        public override void SetVerticesDirty() { }

        /// <summary>One quad per visible character, laid out on a single line.</summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            // Every glyph is fontSize*0.6 wide and fontSize tall, so size 14 gives 8.4 by 14, with
            // no wrapping or alignment; Unity measures glyphs from the font and fits them to the
            // rect.
            float x = 0, w = m_FontSize * 0.6f, h = m_FontSize;
            foreach (char ch in m_Text)
            {
                if (char.IsWhiteSpace(ch)) { x += w; continue; }
                int i = toFill.currentVertCount;
                toFill.AddVert(new Vector3(x, 0), color, Vector2.zero);
                toFill.AddVert(new Vector3(x, h), color, Vector2.up);
                toFill.AddVert(new Vector3(x + w, h), color, Vector2.one);
                toFill.AddVert(new Vector3(x + w, 0), color, Vector2.right);
                toFill.AddTriangle(i, i + 1, i + 2);
                toFill.AddTriangle(i + 2, i + 3, i);
                x += w;
            }
        }
        internal protected override string DumpInfo() => "\"" + m_Text.Replace("\n", "\\n") + "\"";
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// An unset target is filled from the object's own Graphic on first read; Unity's getter
        /// just returns the field.
        /// </summary>
        public Graphic targetGraphic { get => m_TargetGraphic ?? (m_TargetGraphic = GetComponent<Graphic>()); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        /// <summary>
        /// Only the component's own flag counts here; Unity also turns interaction off when a
        /// parent CanvasGroup disallows it.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
        internal protected override string DumpInfo() => interactable ? null : "[disabled]";
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                // Turning off the last toggle of a group that forbids it returns here without an
                // event; Unity sets the toggle back on and still invokes onValueChanged with true.
                if (!value && m_Group != null && m_Group.isActiveAndEnabled && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                // Unity fades the graphic's alpha between 0 and 1 and keeps its object active;
                // here the graphic's GameObject is switched on and off instead.
                if (graphic != null) graphic.gameObject.SetActive(value);
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
            }
        }
        /// <summary>
        /// Registers once on Awake; Unity's Toggle joins its group in OnEnable and leaves it in
        /// OnDisable.
        /// </summary>
        void Awake() { if (m_Group != null) m_Group.RegisterToggle(this); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        internal protected override string DumpInfo() => m_IsOn ? "[x]" : "[ ]";
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) => m_Toggles.Remove(t);
        internal bool AnyOtherOn(Toggle t) => m_Toggles.Exists(x => x != t && x.isOn);
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
                if (t != toggle && t.isOn) { t.group = null; t.isOn = false; t.group = this; }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_WholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        internal protected override string DumpInfo() => "[" + m_Value.ToString("0.##") + "/" + m_MaxValue.ToString("0.##") + "]";
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Password = 7 }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] int m_CharacterLimit;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Text textComponent { get => m_TextComponent; set => m_TextComponent = value; }
        public Graphic placeholder { get => m_Placeholder; set => m_Placeholder = value; }
        public ContentType contentType { get => m_ContentType; set => m_ContentType = value; }
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                Refresh();
                m_OnValueChanged.Invoke(m_Text);
            }
        }
        void Awake() => Refresh();
        void Refresh()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }
        /// <summary>What typing ends with: the text set.</summary>
        public void TypeText(string value)
        {
            text = value;
        }
        internal protected override string DumpInfo() => "[input: " + (m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text) + "]";
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        Vector2 m_Normalized;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// Only stores the value and raises onValueChanged at once; Unity moves content to match
        /// and reports the change from LateUpdate.
        /// </summary>
        public Vector2 normalizedPosition { get => m_Normalized; set { m_Normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>A dropdown: tapping it opens a "Dropdown List" of items named "Item N: text"; tapping one picks it.</summary>
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text;
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] Text m_CaptionText;
        [SerializeField] int m_Value;
        List<OptionData> m_Options = new List<OptionData>();
        DropdownEvent m_OnValueChanged = new DropdownEvent();
        GameObject m_List;

        public Text captionText { get => m_CaptionText; set => m_CaptionText = value; }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value
        {
            get => m_Value;
            set
            {
                int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> texts) { foreach (string t in texts) m_Options.Add(new OptionData(t)); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (m_CaptionText != null) m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A second tap closes the list here; in Unity a tap only calls Show, which does
            // nothing while the list is open, and the list closes through its blocker or a pick.
            if (!IsActive() || !IsInteractable()) return;
            if (m_List != null) Hide(); else Show();
        }
        public void Show()
        {
            // Makes bare objects; Unity clones the template child for the list and its items and
            // puts a blocker over the canvas.
            m_List = new GameObject("Dropdown List");
            m_List.AddComponent<RectTransform>();
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i].text);
                item.AddComponent<RectTransform>();
                item.transform.SetParent(m_List.transform, false);
                item.AddComponent<DropdownItem>().Set(this, i);
            }
        }
        public void Hide()
        {
            if (m_List != null) Destroy(m_List);
            m_List = null;
        }
        internal void Pick(int index) { Hide(); value = index; }
        internal protected override string DumpInfo() => "[" + (m_Value < m_Options.Count ? m_Options[m_Value].text : "") + " v]";

        internal sealed class DropdownItem : MonoBehaviour, IPointerClickHandler
        {
            Dropdown m_Owner; int m_Index;
            internal void Set(Dropdown owner, int index) { m_Owner = owner; m_Index = index; }
            public void OnPointerClick(PointerEventData eventData) => m_Owner.Pick(m_Index);
            internal protected override string DumpInfo() => m_Owner.m_Value == m_Index ? "[x]" : "[ ]";
        }
    }
}
