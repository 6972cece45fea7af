using UnityEngine;

/// <summary>
/// Removes the object delay seconds after it appears.
/// </summary>
public class DestroyEffect : MonoBehaviour
{

    public float delay;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(this.gameObject, delay);
    }

   
}
