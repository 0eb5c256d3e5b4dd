/*
 * Moves a marker rightward toward an injected RythmZone and adds up the path it travels each
 * physics step. It latches HasReachedRythmZone once that sum covers the straight-line distance
 * measured at injection.
 */
using UnityEngine;

public class RythmStartButton : MonoBehaviour
{
    public float speed;
    public bool HasReachedRythmZone { get; private set; }

    private Rigidbody2D rb2D;
    private RythmZone rythmZoneGoal;
    private float maxDistance;
    private float distance;
    private Vector2 lastPosition;

    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        lastPosition = transform.position;
    }

    /// <summary>
    /// Until this is called, the marker stays put and never reports arrival.
    /// </summary>
    public void InjectRythmZoneGoal(RythmZone rythmZone)
    {
        rythmZoneGoal = rythmZone;
        maxDistance = Vector2.Distance(rythmZoneGoal.transform.position, transform.position);
        distance = 0;
    }

    private void Update()
    {
        if(rythmZoneGoal != null)
        {
            if (distance >= maxDistance)
            {
                HasReachedRythmZone = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (rythmZoneGoal != null)
        {
            rb2D.velocity = speed * Vector2.right * Time.deltaTime;
            // lastPosition starts at the position held in Awake, so the first step measures from
            // the spawn point.
            distance += Vector2.Distance(transform.position, lastPosition);
            lastPosition = transform.position;
        }
    }
}
