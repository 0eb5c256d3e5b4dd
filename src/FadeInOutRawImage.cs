/*
 * Pulses a RawImage's alpha back and forth forever: it ramps down over fadeInTime and up over
 * fadeOutTime, and the initial alpha picks which way it goes first.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOutRawImage : MonoBehaviour
{
    public float fadeInTime;
    public float fadeOutTime;

    private RawImage rawImage;
    private float timer;
    private float direction;

    private void Awake()
    {
        rawImage = GetComponent<RawImage>();
    }

    private void Start()
    {
        // Only an exact alpha of 1 starts by fading down; any other start value jumps to 0 on the
        // first Update and ramps up.
        if(rawImage.color.a == 1)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }
    }

    private void Update()
    {
        var color = rawImage.color;

        if (direction == -1)
        {
            // Example: fadeInTime 2 and timer 0.5 give alpha 1 - 0.25 = 0.75.
            color.a = 1 - (timer / fadeInTime);
            if (timer >= fadeInTime)
            {
                timer = 0;
                direction = 1;
            }
        }
        else if (direction == 1)
        {
            color.a = timer / fadeOutTime;

            if (timer >= fadeOutTime)
            {
                timer = 0;
                direction = -1;
            }
        }

        rawImage.color = color;
        timer += Time.deltaTime;
    }
}
