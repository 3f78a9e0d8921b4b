/*
 * Lays out size copies of the vertical prefab in a row. Even columns sit at offset, and odd
 * columns are moved by oddOffset. One randomly chosen column instead takes the opposite parity's
 * position. Each Up or Down press moves that column 2 units and reports a win or loss at once. For
 * example, if column 3 is picked, it starts at offset.y while its target is offset.y plus
 * oddOffset.y; with an oddOffset.y of 2, one Up press wins.
 */
using UnityEngine;

public class TilesMicrogameBehavior : MonoBehaviour
{
    public int size = 12;
    public GameObject verticalCheckerPatternPrefab;
    public GameObject horizontalCheckerPatternPrefab;
    public Vector3 offset;
    public Vector3 oddOffset;

    private int misalignedPosition;
    private MicrogameGetterBehavior microgameGetterBehavior;
    private bool won;
    private GameObject misalignedObject;

    // Start is called before the first frame update
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        // Integer Range excludes the upper bound, so the index is 0 to size−1.
        misalignedPosition = Random.Range(0, size);
        for (int i = 0; i < size; i++)
        {
            // Every branch below replaces this starting value.
            Vector3 instantiatePosition = new Vector3(i + offset.x, offset.y, 0);

            if (i % 2 == 0)
            {
                if (i == misalignedPosition)
                {
                    // The misaligned even column gets the odd layout. The x coordinates are
                    // multiplied by the prefab's x scale.
                    instantiatePosition = new Vector3((i + offset.x + oddOffset.x) * verticalCheckerPatternPrefab.transform.localScale.x, offset.y + oddOffset.y, 0);
                }
                else
                {
                    instantiatePosition = new Vector3((i + offset.x) * verticalCheckerPatternPrefab.transform.localScale.x, offset.y, 0);
                }
            }
            else
            {
                if (i == misalignedPosition)
                {
                    // The misaligned odd column gets the even layout, without oddOffset.
                    instantiatePosition = new Vector3((i + offset.x) * verticalCheckerPatternPrefab.transform.localScale.x, offset.y, 0);
                }
                else
                {
                    instantiatePosition = new Vector3((i + offset.x + oddOffset.x) * verticalCheckerPatternPrefab.transform.localScale.x, offset.y + oddOffset.y, 0);
                }
            }

            GameObject instantiated = Instantiate(verticalCheckerPatternPrefab, instantiatePosition, Quaternion.identity);
            if (i == misalignedPosition)
            {
                misalignedObject = instantiated;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This local hides the offset field, which is read below as this.offset.
        float offset = 0;
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            offset = 2f;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            offset = -2f;
        }
        // The two-argument Vector3 sets z to 0.
        misalignedObject.transform.position = new Vector3(misalignedObject.transform.position.x, misalignedObject.transform.position.y + offset);
        // Won while the column stands at its own parity's height; each press hands the result on.
        won = Mathf.Approximately(misalignedObject.transform.position.y, this.offset.y + misalignedPosition % 2 * oddOffset.y);
        // Only frames with a press report, so the last press decides the result.
        if (offset != 0 && microgameGetterBehavior.microgameHandlerBehavior)
        {
            if (won)
            {
                microgameGetterBehavior.microgameHandlerBehavior.Win();
            }
            else
            {
                microgameGetterBehavior.microgameHandlerBehavior.Lose();
            }
        }
    }
}
