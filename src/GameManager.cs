/*
 * Runs the scoring for one song: each frame it turns mouse clicks into pushes on the head note of
 * a rhythm zone and adjusts a focus gauge from note quality. Misses reported by RythmButton and
 * clicks with no note present also change the gauge. The gauge starts at 5 and is clamped to
 * 0..15; reaching 0 fails the song, SongManager calls OnSongFinished on success, and both outcomes
 * return to the Hub scene. Once either outcome fires, isPlaying stops all input handling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    [SerializeField]
    private UIManager uiManager = null;
    [SerializeField]
    private SongManager songManager = null;

    private bool isPlaying;
    private int focusGauge, maxFocusGauge;

    void Start()
    {
        isPlaying = true;
        focusGauge = 5;
        maxFocusGauge = 15;
        uiManager.UpdateFocusGaugeText(focusGauge);
    }

    private void Update()
    {
        if(isPlaying)
        {
            // Right click acts on rythmZone1 and left click on rythmZone2.
            if (Input.GetMouseButtonDown(1))
            {
                var poppedRythmButton = songManager.rythmZone1.GetCurrentRythmButton();

                if(poppedRythmButton != null)
                {
                    // A head note that was already pushed but not yet dequeued by its zone is
                    // ignored, so a double click costs nothing.
                    if (!poppedRythmButton.WasPushed)
                    {
                        poppedRythmButton.Push();
                        uiManager.UpdateQualityText(poppedRythmButton.QualityText);
                        OnPushedRythmButton(poppedRythmButton, poppedRythmButton.Quality);
                    }
                }
                else
                {
                    // Clicking while the zone holds no note counts as rushing: minus one focus,
                    // the WTF text and an error sound.
                    OnRushedRythmButton();
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                var poppedRythmButton = songManager.rythmZone2.GetCurrentRythmButton();

                if (poppedRythmButton != null)
                {
                    if (!poppedRythmButton.WasPushed)
                    {
                        poppedRythmButton.Push();
                        uiManager.UpdateQualityText(poppedRythmButton.QualityText);
                        OnPushedRythmButton(poppedRythmButton, poppedRythmButton.Quality);
                    }
                }
                else
                {
                    OnRushedRythmButton();
                }
            }

            // This runs after input handling, so a penalty taken this frame fails the song at
            // once.
            if(focusGauge <= 0)
            {
                OnSongFailed();
            }
        }
    }

    public void OnPushedRythmButton(RythmButton pushedRythmButton, RythmButton.RythmQuality rythmQuality)
    {
        // Example: gauge 14 plus PERFECT's 2 gives 16, which clamps to 15.
        focusGauge = Mathf.Clamp(focusGauge + GetUtilityFromQuality(rythmQuality), 0, maxFocusGauge);
        // A successful push restores the main layer that a miss muted.
        songManager.mainMusicSource.volume = 1;
        uiManager.UpdateFocusGaugeText(focusGauge);
    }

    public void OnMissedRythmButton(RythmButton missedRythmButton)
    {
        // Miss forces quality 0, so every miss grades RIP and costs 3 focus.
        missedRythmButton.Miss();

        focusGauge = Mathf.Clamp(focusGauge + GetUtilityFromQuality(missedRythmButton.Quality), 0, maxFocusGauge);
        songManager.mainMusicSource.volume = 0;
        uiManager.UpdateQualityText(missedRythmButton.QualityText);
        uiManager.UpdateFocusGaugeText(focusGauge);
    }

    public void OnRushedRythmButton()
    {
        focusGauge = Mathf.Clamp(focusGauge - 1, 0, maxFocusGauge);
        uiManager.UpdateQualityText("WTF");
        uiManager.UpdateFocusGaugeText(focusGauge);
        songManager.PlayRandomErrorEffect();
    }

    public void OnSongFinished()
    {
        isPlaying = false;
        Debug.Log("YOU WON!");
        SceneManager.LoadScene("Hub");
    }

    public void OnSongFailed()
    {
        isPlaying = false;
        Debug.Log("YOU LOST!");
        SceneManager.LoadScene("Hub");
    }

    private int GetUtilityFromQuality(RythmButton.RythmQuality rythmQuality)
    {
        // WTF and NONE match no case and keep utility 0.
        var utility = 0;

        switch(rythmQuality)
        {
            case RythmButton.RythmQuality.PERFECT:
                utility = 2;
                break;
            case RythmButton.RythmQuality.GOOD:
                utility = 1;
                break;
            case RythmButton.RythmQuality.REGULAR:
                utility = 0;
                break;
            case RythmButton.RythmQuality.BAD:
                utility = -1;
                break;
            case RythmButton.RythmQuality.RIP:
                utility = -3;
                break;
        }

        return utility;
    }
}
