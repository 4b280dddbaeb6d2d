/*
 * Makes a light swing between red and blue by moving 0.01 per frame from one channel to the other,
 * reversing at either end.
 */
using UnityEngine;

public class LightEffect : MonoBehaviour
{

    [SerializeField]
    private Light lightColor;

    private bool isIncreasing;
    private Color actualColor;

    // Start is called before the first frame update
    void Start()
    {
        actualColor = lightColor.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (isIncreasing)
        {
            actualColor.r += 0.01f;
            actualColor.b -= 0.01f;
            lightColor.color = actualColor;
            // Red rises to 0.99 or above, then falls to 0.01 or below; the flag starts false, so
            // the first frames lower red from the start colour.
            if (actualColor.r >= 0.99f)
            {
                isIncreasing = !isIncreasing;
            }
        }
        else
        {
            actualColor.r -= 0.01f;
            actualColor.b += 0.01f;
            lightColor.color = actualColor;
            if (actualColor.r <= 0.01f)
            {
                isIncreasing = !isIncreasing;
            }
        }
    }
}
