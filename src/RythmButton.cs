/*
 * Moves a note rightward by physics, records the RythmZone it enters and grades a push by how
 * close its centre is to the zone's centre. If the note leaves a zone without a push, it is graded
 * RIP and the miss is reported to GameManager. A push grades the note and hides its sprite, but
 * the object keeps moving.
 */
using UnityEngine;

public class RythmButton : MonoBehaviour
{
    public enum RythmQuality
    {
        PERFECT,
        GOOD,
        REGULAR,
        BAD,
        RIP,
        WTF,
        NONE
    }

    public float speed;
    public bool IsInRythmZone { get; private set; }
    public bool WasInRythmZone { get; private set; }
    public bool WasPushed { get; private set; }
    public float QualityNumber { get; private set; }
    public string QualityText { get; private set; }
    public RythmQuality Quality { get; set; }

    private Rigidbody2D rb2D;
    private CircleCollider2D circleCollider2D;
    private SpriteRenderer spriteRenderer;
    private RythmZone currentRythmZone;

    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        circleCollider2D = GetComponent<CircleCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        QualityNumber = 0;
        QualityText = "NONE";
        Quality = RythmQuality.NONE;
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so speed 120 with a 0.02 step
        // gives 2.4 units per second.
        rb2D.velocity = speed * Vector2.right * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var rythmZone = collision.GetComponent<RythmZone>();

        if(rythmZone != null)
        {
            currentRythmZone = rythmZone;
            IsInRythmZone = true;
            WasInRythmZone = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.GetComponent<RythmZone>() != null)
        {
            IsInRythmZone = false;

            // Pushed notes leave without a report, since Push already set their grade.
            if (!WasPushed)
            {
                QualityNumber = 0;

                ProcessQualityNumber(QualityNumber);

                GameManager.Instance.OnMissedRythmButton(this);
            }
        }
    }

    public void Push()
    {
        WasPushed = true;
        // Needs currentRythmZone from an earlier trigger entry; both radii are scaled by x only,
        // which treats the circles as uniformly scaled.
        var maxSumOfRadius = (circleCollider2D.radius * transform.localScale.x) + (currentRythmZone.circleCollider2D.radius * currentRythmZone.transform.localScale.x);
        // Example: radii 0.5 and 1 give a sum of 1.5; a centre distance of 0.15 yields 0.9
        // (Perfect), and a distance of 0.6 yields 0.6 (Regular).
        QualityNumber = 1 - Vector2.Distance(transform.position, currentRythmZone.transform.position) / maxSumOfRadius;

        ProcessQualityNumber(QualityNumber);

        var temp = spriteRenderer.color;
        temp.a = 0;
        spriteRenderer.color = temp;
    }

    public void Miss()
    {
        QualityNumber = 0;
        ProcessQualityNumber(QualityNumber);
    }

    public void ProcessQualityNumber(float quality)
    {
        // While the circles overlap, the distance stays below the radius sum, so a push scores
        // above 0 and exactly 0 comes only from a miss; values outside 0..1 match no branch and
        // keep the old grade.
        if (quality == 0)
        {
            QualityText = "RIP";
            Quality = RythmQuality.RIP;
        }
        else if (quality > 0 && quality < 0.45f)
        {
            QualityText = "Bad";
            Quality = RythmQuality.BAD;
        }
        else if (quality >= 0.45f && quality < 0.75f)
        {
            QualityText = "Regular";
            Quality = RythmQuality.REGULAR;
        }
        else if (quality >= 0.75f && quality < 0.9f)
        {
            QualityText = "Good";
            Quality = RythmQuality.GOOD;
        }
        //0.9  - 1
        else if (quality >= 0.9f && quality <= 1f)
        {
            QualityText = "Perfect";
            Quality = RythmQuality.PERFECT;
        }
    }
}
