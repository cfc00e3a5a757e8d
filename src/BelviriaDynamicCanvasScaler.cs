/*
 * Fits the sibling CanvasScaler to the screen's aspect ratio. It runs on Start, and again whenever
 * the "UpdateDynamicCanvas" message arrives while the component is enabled. The aspect is clamped
 * to the range from minAspect to maxAspect and mapped to a 0–1 fraction. That fraction either
 * becomes the width/height match or sets one side of the reference resolution between minSize and
 * maxSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDynamicCanvasScaler : MonoBehaviour
{
    public bool matchWidthOrHeight;
    public bool updateWidthSize;

    public float minAspect = 0.5625f; //9.0 / 16f
    public float maxAspect = 0.75f; //3f / 4.0f;

    public float minSize = 640.0f;
    public float maxSize = 800.0f;
    
    void OnEnable()
    {
        Messenger.AddListener("UpdateDynamicCanvas", UpdateCanvas);
    }
    void OnDisable()
    {
        Messenger.RemoveListener("UpdateDynamicCanvas", UpdateCanvas);
    }
    void Start()
    {
        UpdateCanvas();
    }
    public void UpdateCanvas()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        // maxAspect must be greater than minAspect, because equal values make this zero and the
        // division below meaningless.
        float aspectDif = maxAspect - minAspect;

        aspect = Mathf.Clamp(aspect, minAspect, maxAspect);
        // Example: a 1080x1920 screen gives 0.5625, so the fraction is 0. A 3:4 screen, or
        // anything wider, gives 1.
        float clampedAspect = (aspect - minAspect) / aspectDif;

        // Round-trips through a string to round the fraction to three decimal places.
        string clampedAspectStr = clampedAspect.ToString("0.000");
        clampedAspect = float.Parse(clampedAspectStr);
        
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();

        if (matchWidthOrHeight == true)
        {
            canvasScaler.matchWidthOrHeight = clampedAspect;
        }
        else
        {
            Vector2 referenceResolution = canvasScaler.referenceResolution;

            float ratio = 0;

            if (updateWidthSize == true)
            {
                // With the defaults, fraction 0 gives a width of 640 and fraction 1 gives 800.
                ratio = (minSize + ((maxSize - minSize) * clampedAspect));

                referenceResolution.x = ratio;
            }
            else
            {
                // This is inverted against the width branch, so narrower screens get a taller
                // reference: fraction 0 gives 800 and fraction 1 gives 640.
                ratio = (minSize + ((maxSize - minSize) * (1 - clampedAspect)));

                referenceResolution.y = ratio;
            }            
   
            canvasScaler.referenceResolution = referenceResolution;
        }                   
    }
}
