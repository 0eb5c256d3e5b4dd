using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [Header("Quality")] 
    public Text qualityText;
    public float qualityTextTime;
    
    [Header("Focus Gauge")]
    public Text focusGaugeText;

    /// <summary>
    /// Seconds since the quality text was last shown, accumulated each frame.
    /// </summary>
    private float timer;

    private void Update()
    {
        timer += Time.deltaTime;
        
        // With qualityTextTime 2, the text hides on the first frame at or past two seconds.
        if (timer >= qualityTextTime)
        {
            qualityText.gameObject.SetActive(false);
        }
    }
    
    public void UpdateQualityText(string text)
    {
        // Restarting the countdown gives each new message the full display time.
        timer = 0;
        qualityText.text = text;
        qualityText.gameObject.SetActive(true);
    }

    public void UpdateFocusGaugeText(int focusGauge)
    {
        focusGaugeText.text = focusGauge.ToString();
    }
}
