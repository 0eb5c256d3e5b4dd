/*
 * Runs the title screen. The first key press swaps the prompt for the options, Start plays the
 * character animation for two seconds before loading Introduction, and Exit quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleSceneManager : MonoBehaviour
{
    public GameObject pressAnyKey;
    public GameObject options;
    public Animator screenCharacterAnimator;
    private bool isShowingOptions;

    private void Update()
    {
        // isShowingOptions latches, so only the first key press switches the panels.
        if(!isShowingOptions && Input.anyKeyDown)
        {
            isShowingOptions = true;
            pressAnyKey.SetActive(false);
            options.SetActive(true);
        }
    }

    public void ButtonStart()
    {
        StartCoroutine(_DoAnimation());
    }

    private IEnumerator _DoAnimation()
    {
        screenCharacterAnimator.enabled = true;
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("Introduction");
    }

    public void ButtonExit()
    {
        Application.Quit();
    }

}
