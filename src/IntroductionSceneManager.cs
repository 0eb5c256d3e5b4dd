/*
 * Plays the intro as one timed coroutine: it shows the transition, alternates a walking animation
 * with three house scenes, shows a door and finally loads the Hub scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroductionSceneManager : MonoBehaviour
{
    public GameObject transition;
    public GameObject walking;
    public GameObject house1;
    public GameObject house2;
    public GameObject house3;
    public GameObject door;

    private void Start()
    {
        StartCoroutine(_DoAnimation());
    }

    private IEnumerator _DoAnimation()
    {
        // The waits add up to 1 + 1.55 + 3 + 4 + 3 + 4 + 3 + 4 + 2 = 25.55 seconds before Hub
        // loads.
        yield return new WaitForSeconds(1);
        transition.SetActive(true);
        yield return new WaitForSeconds(1.55f);
        walking.SetActive(true);
        yield return new WaitForSeconds(3);
        walking.SetActive(false);
        house1.SetActive(true);
        yield return new WaitForSeconds(4);
        house1.SetActive(false);
        walking.SetActive(true);
        yield return new WaitForSeconds(3);
        // The house is shown before walking is hidden, but both happen in the same frame, so the
        // order has no visible effect.
        house2.SetActive(true);
        walking.SetActive(false);
        yield return new WaitForSeconds(4);
        house2.SetActive(false);
        walking.SetActive(true);
        yield return new WaitForSeconds(3);
        house3.SetActive(true);
        walking.SetActive(false);
        yield return new WaitForSeconds(4);
        house3.SetActive(false);
        door.SetActive(true);
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Hub");
    }
}
