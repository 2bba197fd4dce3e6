/*
 * Ends the level once the player has stayed inside this trigger for holdTime and then a further
 * waitTime, filling a UI bar during the second phase. Leaving the trigger resets both timers and
 * the bar, so the stay must be unbroken. On completion it calls GameManager.LevelCompleted and
 * disables the BoxCollider so the trigger does not fire again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class EndPoint : MonoBehaviour
{
    [SerializeField] private Image timerFillBar;
    [SerializeField] private float waitTime = 5f;

    [SerializeField] private float holdTime = 3f;

    private float waitTimer = 0;
    private float holdTimer = 0;
    private bool isPlayerEnter = false;

    private void Start()
    {
        // The bar assigned in the inspector is replaced by the object tagged FillBarImage.
        timerFillBar = GameObject.FindGameObjectWithTag("FillBarImage").GetComponent<Image>();
        if (timerFillBar != null)
        {
            timerFillBar.fillAmount = 0;
        }
    }


    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            holdTimer = waitTimer = 0;
            timerFillBar.fillAmount = waitTimer;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            //hold thhe player at the end point for hold time.
            holdTimer += Time.deltaTime;
            // With the defaults, the bar starts after 3 seconds and the level completes after 8
            // seconds in total.
            if (holdTimer >= holdTime)
            {
                waitTimer += Time.deltaTime;
                UpdateFillBar();
                if (waitTimer >= waitTime)
                {
                    Debug.Log("level Completed");
                    GameManager.Instance.LevelCompleted();
                    transform.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
    }

    IEnumerator LevelCompletion()
    {
        yield return new WaitForSeconds(1);
        waitTimer += Time.deltaTime;
        UpdateFillBar();
        if (waitTimer >= waitTime)
        {
            {
            }
        }
    }


    void UpdateFillBar()
    {
        // The timers still run without a bar; only the display is skipped.
        if (timerFillBar == null)
        {
            return;
        }

        // Update the fill amount
        timerFillBar.fillAmount = waitTimer / waitTime;
        Debug.Log(waitTimer + " | " + (waitTimer / waitTime));
    }
}
