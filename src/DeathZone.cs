/*
 * Destroys any RythmButton whose collider enters this trigger and ignores every other collider.
 */
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var rythmButton = collision.GetComponent<RythmButton>();
        if (rythmButton != null)
        {
            Destroy(rythmButton.gameObject);
        }
    }
}
