/*
 * Splits up to two touches into a shoot finger and a move finger, and records each finger's path
 * as points on a horizontal plane. In Update, a new touch above the bottom fifth of the screen
 * becomes the shoot touch, and one below becomes the move touch if no finger holds that role. Each
 * frame, a held touch adds its projected point to its list, and when the touch ends its list and
 * ID are reset. ShootDirection turns the collected shoot path into one unit vector and then
 * empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
public class InputManager : MonoBehaviour
{

    private float fireStartZone = 8.2f;
    /// <summary>
    /// Finger ID 2 means no finger is assigned; only finger IDs 0 and 1 are ever tracked.
    /// </summary>
    public int shootTouchID = 2;
    public int moveTouchID = 2;
    public Vector3 shootTouchDir;

    private bool inFireStartZone;

    public List<Vector3> shootPositions = new List<Vector3>();
    public List<Vector3> movePositions = new List<Vector3>();
    public Touch shootTouch;
    public Touch moveTouch;
    public float tapTimeCutoff;
    public float tapDistanceCutoff;
    private Touch blankTouch;

    private float shootTouchTime;
    private float moveTouchTime;
    private void Update() {
        int touchCount = Input.touchCount;
        // Both timers count up every frame and are set back to zero when their touch begins.
        shootTouchTime += Time.deltaTime;
        moveTouchTime += Time.deltaTime;


        if (touchCount > 0) {
            for(int i = 0; i < touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                

                if(touch.fingerId < 2 && touch.phase == TouchPhase.Began) {
                    inFireStartZone = false;

                    // Screen y starts at the bottom, so this is y > 0.2 × height: on a
                    // 1000-pixel-tall screen, a touch starting above y = 200 shoots.
                    if(touch.position.y > Screen.height - (Screen.height * 0.8f)) {
                        inFireStartZone = true;
                        // A new shoot touch always takes the shoot role, even from an earlier
                        // finger, while a move touch takes its role only when it is free.
                        shootTouchID = touch.fingerId;
                        shootTouchTime = 0;
                    }
                    else {
                        if(moveTouchID == 2) {

                            moveTouchID = touch.fingerId;
                        }
                        moveTouchTime = 0;
                    }
                }

                Vector3 finalTouchPos = Vector3.zero;
                // Casts the touch from the main camera onto a level plane at this object's height;
                // if the ray misses the plane, the point stays at zero.
                Plane plane = new Plane(Vector3.up, transform.position);
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                float dist = 0;
                
                if (plane.Raycast(ray, out dist)) {
                    finalTouchPos = ray.GetPoint(dist);
                }

                if(touch.fingerId < 2 && touch.fingerId == shootTouchID) {
                    shootPositions.Add(finalTouchPos);
                    shootTouch = touch;
                    if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        // A default Touch value clears the stored touch, and the ID goes back to 2
                        // so that a new finger can take the role.
                        shootTouch = blankTouch;
                        
                        shootPositions.Clear();

                        shootTouchID = 2;
                    }
                }

                if (touch.fingerId < 2 && touch.fingerId == moveTouchID) {
                    movePositions.Add(finalTouchPos);
                    moveTouch = touch;
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        
                        print(Vector2.Distance(movePositions[movePositions.Count-1], movePositions[0]));


                        moveTouch = blankTouch;
                        movePositions.Clear();

                        moveTouchID = 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Averages the steps between recorded shoot points. The steps add up to last minus first, so
    /// only the two ends set the direction: points (0,0,0), (1,0,0) and (3,0,1) give a sum of
    /// (3,0,1), halved and then scaled to unit length.
    /// </summary>
    public Vector3 ShootDirection() {
        
        Vector3 dir = Vector3.zero;
        
        List<Vector3> relativeDirs = new List<Vector3>();
        for(int i = 1; i < shootPositions.Count; i++) {
            relativeDirs.Add(shootPositions[i] - shootPositions[i - 1]);
        }
        for(int i = 0; i < relativeDirs.Count; i++) {
            dir += relativeDirs[i];
        }
        dir /= relativeDirs.Count;


        // Emptying the list means each call uses only the points recorded since the last call.
        shootPositions.Clear();



        return dir.normalized;
    }
}
