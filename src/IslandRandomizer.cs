using UnityEngine;
using EasyButtons;

public class IslandRandomizer : MonoBehaviour
{
    [Button()]
    private void RandomIsland() {
        // Draws 0 to 5 and times it by 60, so the rotation is one of six 60° turns.
        int rot = Random.Range(0, 6);
        rot *= 60;
        transform.rotation = Quaternion.Euler(new Vector3(-90, 0, rot));
    }
}
