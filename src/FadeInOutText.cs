using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both durations must be above zero; zero divides 0 by 0 on the first frame.
/// </summary>
public class FadeInOutText : MonoBehaviour
{
	// The duration over which the UI element fades in and out.
	public float fadeInTime;
	// The duration over which the UI element fades in and out.
	public float fadeOutTime;
	// A variable that stores the UI element's component.
	private Text text;
	// Used for calculating the amount of time that has passed since the start of the fade and calculating the opacity of the UI element.
	private float timer;
	// Should be 1 if the UI element is fading in or stay visible, or -1 if the UI element is fading out or staying invisible. 
	private float direction;

	private void Awake()
	{
		// Store the UI element's component into the text variable.
		text = GetComponent<Text> ();
	}


	/// <summary>
	/// Only an alpha of exactly 1 starts the fade-out; anything lower, such as 0.99, starts the
	/// fade-in, which sets alpha to 0 on the first frame.
	/// </summary>
	void Start()
	{
		// If the UI element is already visible, set direction to -1, otherwise, set direction to 1.
		if (text.color.a == 1)
			direction = -1;
		else
			direction = 1;
	}


	void Update()
	{
		// Store the UI element's color value into the variable "color".
		Color color = text.color;

		if (direction == -1)
		{
			// Calculate the UI element's opaqueness.
			color.a = 1 - (timer / fadeInTime);

			// If the time has past the duration of this fade, reset timer to 0 and set direction to 1 to stop fading out and start fading in.
			if (timer >= fadeInTime)
			{
				// Time past the duration is dropped, so each phase ends on the first frame at or
				// beyond its duration.
				timer = 0;
				direction = 1;
			}
		}
		else if (direction == 1)
		{
			// Calculate the UI element's opaqueness.
			color.a = timer / fadeOutTime;

			// If the time has past the duration of this fade, reset timer to 0 and set direction to -1 to stop fading in and start fading out again.
			if (timer >= fadeOutTime)
			{
				timer = 0;
				direction = -1;
			}
		}

		// Set the UI element's color value to equal the "color" variable, which stores the UI element's new color value.
		text.color = color;

		// Increase the value of the timer by the amount of time that has passed since the last frame.
		timer += Time.deltaTime;
	}
}
