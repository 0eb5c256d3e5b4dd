/*
 * Keeps the notes overlapping this trigger in arrival order so input can target the oldest. A note
 * is dropped from the queue when it is pushed or leaves, and dropped notes are remembered so none
 * is removed twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RythmZone : MonoBehaviour
{
    public CircleCollider2D circleCollider2D = null;

    private Queue<RythmButton> rythmButtonQueue = new Queue<RythmButton>();
    private HashSet<RythmButton> rythmButtonDequedMemory = new HashSet<RythmButton>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var rythmButton = collision.GetComponent<RythmButton>();

        if(rythmButton != null)
        {
            rythmButtonQueue.Enqueue(rythmButton);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        var rythmButton = collision.GetComponent<RythmButton>();

        if (rythmButton != null)
        {
            if(!rythmButtonDequedMemory.Contains(rythmButton))
            {
                // Dequeue drops the head, not necessarily this note, so this relies on notes
                // leaving in the order they entered.
                rythmButtonQueue.Dequeue();
                rythmButtonDequedMemory.Add(rythmButton);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        var rythmButton = collision.GetComponent<RythmButton>();

        if (rythmButton != null)
        {
            if (!rythmButtonDequedMemory.Contains(rythmButton))
            {
                // GameManager only pushes the head, so this removes the pushed note and the next
                // one becomes current.
                if(rythmButton.WasPushed)
                {
                    rythmButtonQueue.Dequeue();
                    rythmButtonDequedMemory.Add(rythmButton);
                }
            }
        }
    }

    public RythmButton GetCurrentRythmButton()
    {
        if(rythmButtonQueue.Count > 0)
        {
            return rythmButtonQueue.Peek();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Clears both collections, which also forgets which notes were already dropped.
    /// </summary>
    public void Restart()
    {
        rythmButtonQueue.Clear();
        rythmButtonDequedMemory.Clear();
    }
}
