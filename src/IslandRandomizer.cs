using UnityEngine;
using EasyButtons;

public class IslandRandomizer : MonoBehaviour
{
    [Button()]
    private void RandomIsland() {
        // Draws 0 to 4 and times it by 60, so the rotation is one of five 60° turns.
        int rot = Random.Range(0, 5);
        rot *= 60;
        transform.rotation = Quaternion.Euler(new Vector3(-90, 0, rot));
    }
}
