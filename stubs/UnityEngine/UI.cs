// Stand-in for Unity's UI (UnityEngine.UI) and Material/Shader (the engine is not rebuilt here): components keep their values; nothing is drawn, so a mesh effect works on a VertexHelper it is given.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Every name is found: the stand-in has no shader list.</summary>
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Keeps the values set on it; an unset one reads as default.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default(Color);

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Material m_Material;

        /// <summary>What was set, null included.</summary>
        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite overrideSprite { get; set; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] float m_Value;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>A real vertex list. The List constructor is the stand-in's (Unity builds one from a Mesh).</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public VertexHelper()
        {
        }

        public VertexHelper(List<UIVertex> vertices) => this.vertices.AddRange(vertices);

        public int currentVertCount => vertices.Count;

        public void AddVert(UIVertex v) => vertices.Add(v);

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];

        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
    }
}
