/*
 * Drives the Hub menu from TextEventDetector callbacks. Clicking level -1, 0 or 1 switches which
 * panel and staring animation is shown, and clicking levels 2 to 5 starts the transition into the
 * Main scene. Hovering levels 0 and 1 toggles their staring animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HubSceneManager : MonoBehaviour
{
    [Header("UI Objects")]
    public GameObject stages;
    public GameObject childhoodMemories;
    public GameObject adolescenceMemories;

    [Header("Animations")]
    public GameObject kidStaring;
    public GameObject teenagerStaring;
    public GameObject hudTransition;

    public void OnLevelTextPointerClick(int level)
    {
        if(level == -1)
        {
            stages.SetActive(true);
            childhoodMemories.SetActive(false);
            adolescenceMemories.SetActive(false);

            kidStaring.SetActive(false);
            teenagerStaring.SetActive(false);
        }

        if(level == 0)
        {
            stages.SetActive(false);
            childhoodMemories.SetActive(true);
            adolescenceMemories.SetActive(false);

            kidStaring.SetActive(true);
            teenagerStaring.SetActive(false);
        }

        if (level == 1)
        {
            stages.SetActive(false);
            childhoodMemories.SetActive(false);
            adolescenceMemories.SetActive(true);

            kidStaring.SetActive(false);
            teenagerStaring.SetActive(true);
        }

        // Only levels 2 and 4 pick a song, as index 0 and 1; levels 3 and 5 keep whatever index
        // GlobalManager already holds.
        if (level == 2 || level == 3 || level == 4 || level == 5)
        {
            if (level == 2)
            {
                GlobalManager.Instance.songIndexToPlay = 0;
            }

            if(level == 4)
            {
                GlobalManager.Instance.songIndexToPlay = 1;
            }

            StartCoroutine(_DoAnimation());
        }
    }

    private IEnumerator _DoAnimation()
    {
        // Keeps the transition object active for 1.3 seconds before Main replaces this scene.
        hudTransition.SetActive(true);
        yield return new WaitForSeconds(1.3f);
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Hovering only affects the staring animations for levels 0 and 1; other levels do nothing
    /// here.
    /// </summary>
    public void OnLevelTextPointerEnter(int level)
    {
        if (level == 0)
        {
            kidStaring.SetActive(true);
        }

        if (level == 1)
        {
            teenagerStaring.SetActive(true);
        }
    }

    /// <summary>
    /// Leaving a level 0 or 1 text hides its animation, even if a click on that level had just
    /// shown it.
    /// </summary>
    public void OnLevelTextPointerExit(int level)
    {
        if (level == 0)
        {
            kidStaring.SetActive(false);
        }

        if (level == 1)
        {
            teenagerStaring.SetActive(false);
        }
    }
}
