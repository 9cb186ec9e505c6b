/*
 * Base for every grid occupant: it stores the logical cell and the entity kind, and animates the
 * transform toward a new cell. SetPosition records the cell at once, then either snaps the
 * transform or starts a timed slide. Update advances the slide each frame and drives the walk
 * animator until the slide ends. Subclasses supply Step.
 */
using UnityEngine;

public abstract class Entity : MonoBehaviour
{
    public readonly Type type;

    public Map map;
    public Animator walkAnimator;

    public Vector2Int position;
    private LerpInfo lerpInfo;

    protected Entity(Type type)
    {
        this.type = type;
    }

    public abstract void Step();

    public void SetPosition(Vector2Int position, bool lerp)
    {
        this.position = position;
        
        if (lerp)
        {
            if (type == Type.PLAYER)
            {
                // Journey time scales with the game manager's speed value. The player's slide
                // takes 1 times that value and every other entity's takes 0.8 times, so shoppers
                // arrive sooner.
                lerpInfo = new LerpInfo(transform.position,
                    new Vector3(position.x, position.y, 0),
                    Time.time, 1 * FindObjectOfType<GameManager>().gameSpeed);
            }
            else
            {
                lerpInfo = new LerpInfo(transform.position,
                 new Vector3(position.x, position.y, 0),
                 Time.time, 0.8f * FindObjectOfType<GameManager>().gameSpeed);
            }
        } 
        else
        {
            transform.position = new Vector3(position.x, position.y, 0);
        }
    }


    protected void Update()
    {
        if (lerpInfo != null)
        {
            // This is the fraction of the journey done: 0.4 s into a 0.8 s journey gives 0.5. Lerp
            // clamps values past 1, so the entity rests on the target cell.
            float current = (Time.time - lerpInfo.startTime) / lerpInfo.journeyTime;
            // Moves along the straight line between the two cells.
            transform.position = Vector3.Lerp(lerpInfo.start, lerpInfo.end, current);

            if (walkAnimator != null)
            {
                Vector3 dir = lerpInfo.end - lerpInfo.start;
                walkAnimator.SetFloat("Horizontal", dir.x);
                walkAnimator.SetFloat("Vertical", dir.y);
                walkAnimator.SetFloat("Speed", 1);
            }

            if (current >= 1)
            {
                lerpInfo = null;

                if (walkAnimator != null)
                {
                    walkAnimator.SetFloat("Speed", 0);
                }
            }
        }
    }

    private class LerpInfo
    {
        public readonly Vector3 start;
        public readonly Vector3 end;
        public readonly float startTime;
        public readonly float journeyTime;

        public LerpInfo(Vector3 start, Vector3 end, float startTime, float journeyTime)
        {
            this.start = start;
            this.end = end;
            this.startTime = startTime;
            this.journeyTime = journeyTime;
        }
    }

    public enum Type
    {
        ITEM, SHOPPER, PLAYER
    }
}
