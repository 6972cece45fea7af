/*
 * Classifies the first touch each frame. Direction is cleared on every Update and, while the touch
 * moves, is set from its whole displacement since it began, with one bit for each axis past 50 px.
 * So it is only non-None during frames where the touch is moving. Instance is set in Start and
 * stays null before then.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour {

    static SwipeManager instance;
    private Vector2 touchPosition;
    private float swipeRistX = 50;
    private float swipeRistY = 50;
    private float ytoZ;
    private Vector3 deltaDirection;
    public bool directionChosen;

    public static SwipeManager Instance
    {
        get
        {
            return instance;
        }
    }

    public SwipeDirection Direction
    {
        get;set;
    }

	void Start () {
        instance = this;
	}
	
	void Update () {
        Direction = SwipeDirection.None;

        ytoZ = touchPosition.y;


        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                touchPosition = touch.position;
                directionChosen = false;
            }

            if (touch.phase == TouchPhase.Moved)
            {
                deltaDirection = touch.position - touchPosition;

                if (Mathf.Abs(deltaDirection.x) > swipeRistX)
                {
                    // A displacement of (-80, 30) sets Left only, because y stays under the 50 px
                    // threshold.
                    Direction = Direction | (deltaDirection.x < 0 ? SwipeDirection.Left : SwipeDirection.Right);
                }

                if (Mathf.Abs(deltaDirection.y) > swipeRistY)
                {
                    Direction = Direction | (deltaDirection.y < 0 ? SwipeDirection.Down : SwipeDirection.Up);
                }
            }
            if (touch.phase == TouchPhase.Ended)
            {
                directionChosen = true;
            }
             

        }
    }

    public bool IsSwiping(SwipeDirection dir)
    {
        // True only when every flag in dir is set, so checking a diagonal needs both axes.
        return (Direction & dir) == dir;

    }
}
