// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements): a UIDocument builds its element tree from a UXML file (Label and plain elements only; no styles, layout or drawing).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class PanelSettings : ScriptableObject
    {
        public RenderTexture targetTexture { get; set; }
    }

    public class VisualElement
    {
        readonly List<VisualElement> children = new List<VisualElement>();

        public string name { get; set; }

        public void Add(VisualElement child) => children.Add(child);

        // Depth first, this element included, as Unity's query does.
        public T Q<T>(string name = null) where T : VisualElement => Tree().OfType<T>().FirstOrDefault(e => name == null || name == e.name);

        internal IEnumerable<VisualElement> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
    }

    public class Label : VisualElement
    {
        public string text { get; set; } = "";
    }

    public class UIDocument : MonoBehaviour
    {
        // The stand-in's own field: the UXML file, found as StandIn.Engine.FindFile finds it, e.g. "src/EmbeddedUI.uxml".
        public string uxml;

        public PanelSettings panelSettings { get; set; }
        public VisualElement rootVisualElement { get; private set; }

        // As in Unity, the tree is made anew each time the document is enabled.
        void OnEnable() => rootVisualElement = Build(uxml);

        static VisualElement Build(string file)
        {
            var root = new VisualElement();
            if (string.IsNullOrEmpty(file))
            {
                return root;
            }
            var path = StandIn.Engine.FindFile(file);
            if (path == null)
            {
                Debug.LogError("UIDocument: UXML file not found: " + file);
                return root;
            }
            var top = XDocument.Load(path).Root;
            foreach (var element in top.Name.LocalName == "UXML" ? top.Elements() : new[] { top })
            {
                root.Add(Convert(element));
            }
            return root;
        }

        static VisualElement Convert(XElement element)
        {
            var result = element.Name.LocalName == "Label" ? new Label { text = (string)element.Attribute("text") ?? "" } : new VisualElement();
            result.name = (string)element.Attribute("name");
            foreach (var child in element.Elements())
            {
                result.Add(Convert(child));
            }
            return result;
        }

        internal override string Show()
        {
            var labels = rootVisualElement?.Tree().OfType<Label>().Select(l => "\"" + l.text + "\"").ToList();
            return labels == null || labels.Count == 0 ? "no labels" : "label " + string.Join(", ", labels);
        }
    }
}
