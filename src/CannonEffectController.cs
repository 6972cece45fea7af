using UnityEngine;

/// <summary>
/// Holds the cannon's starting local position; the update and reset methods do nothing yet.
/// </summary>
public class CannonEffectController : MonoBehaviour
{

    float scale;
    Vector3 startPos;


    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.localPosition;
    }

    void FixedUpdate()
    {
        

        
    }

    public void ResetCannon()
    {

    }
}
