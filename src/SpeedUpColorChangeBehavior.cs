using UnityEngine;
using TMPro;

/// <summary>
/// Blends the text's bottom colour through colors in a loop, each step lasting changeColourTime
/// seconds; the top stays fixed.
/// </summary>
public class SpeedUpColorChangeBehavior : MonoBehaviour
{
    //Store the colors
    public Color[] colors;
    //Store the current and next indexes of colors[]
    public int currentIndex;
    private int nextIndex;
    //Time the current colour will last (measured in seconds)
    public float changeColourTime = 2.0f;
    private float lastChange;
    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        if (colors == null || colors.Length < 2)
        {
            Debug.Log("Need to setup colors array in inspector");
        }
        nextIndex = (currentIndex + 1) % colors.Length;
    }

    // Update is called once per frame
    void Update()
    {
        // timer/changeColourTime runs from 0 to 1, e.g. 1 s into a 2 s step is halfway.
        Color newColor = Color.Lerp(colors[currentIndex], colors[nextIndex], (timer / changeColourTime));
        VertexGradient vertexGradient;
        vertexGradient.bottomLeft = newColor;
        vertexGradient.bottomRight = newColor;
        vertexGradient.topLeft = new Color(255, 255, 255);
        vertexGradient.topRight = new Color(255, 255, 255);
        //This is the time the colour has been applied for
        timer += Time.deltaTime;

        if (timer > changeColourTime)
        {
            // Indexes wrap, so the last colour blends back into the first.
            currentIndex = (currentIndex + 1) % colors.Length;
            nextIndex = (currentIndex + 1) % colors.Length;
            timer = 0;
        }

        GetComponent<TextMeshProUGUI>().colorGradient = vertexGradient;
    }
}
