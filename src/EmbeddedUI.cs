using UnityEngine;
using UnityEngine.UIElements;

[RequireComponent(typeof(UIDocument))]
public class EmbeddedUI : MonoBehaviour
{
    public PanelSettings settingsTemplate;
    PanelSettings mySettings;
    public UIDocument myDocument;
    public RenderTexture renderTexture;
    public Vector2Int resolution = new Vector2Int(64, 64);
    public MeshRenderer screen;
    public Material ourMaterial;
    public string materialTargetProperty = "_EmissionMap";
    private Label myLabel;
    void Awake()
    {
        // Each screen gets its own render texture and panel settings copy, so labels on different
        // screens do not share output.
        renderTexture = new RenderTexture(resolution.x, resolution.y, 0, RenderTextureFormat.ARGB64);
        renderTexture.filterMode = FilterMode.Point;
        mySettings = Instantiate(settingsTemplate);
        mySettings.targetTexture = renderTexture;
        myDocument.panelSettings = mySettings;
        // Copies the material so setting the texture does not change other renderers that share
        // it.
        ourMaterial = new Material(screen.material);
        screen.material = ourMaterial;
        screen.material.SetTexture(materialTargetProperty, renderTexture);
        // Uses the first Label in the document. Set up in Awake, which runs before any Start, so a
        // connector's Start can already call SetText.
        myLabel = myDocument.rootVisualElement.Q<Label>();
    }
    private void OnDestroy()
    {
        // The copies made in Awake belong to this screen alone.
        Destroy(renderTexture);
        Destroy(ourMaterial);
        Destroy(mySettings);
    }
    public void SetText(string text)
    {
        myLabel.text = text;
    }
}
