/*
 * Scatters a random handful of tile prefabs over a small hex area around the origin and rebuilds
 * when X is pressed. Generate picks a tile count, GenPlace asks ValidCoord for each free
 * coordinate, and InstantiateHex spawns the tile and stages it in newHexes. Staged hexes reach
 * hexList only at the next UpdateHexList. CoordIsEmpty checks both lists, and CoordToPos maps
 * coordinates to world space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewMapGenerator : MonoBehaviour
{
  private string curSeed;
  public List<Hex> hexList = new List<Hex>();
  private List<Hex> newHexes = new List<Hex>();

  public List<GameObject> tiles = new List<GameObject>();

  public struct Hex
  {
    public Vector2 coord;
    public int rot;
    public GameObject tile;
    public int type;

    public Hex(Vector2 coord, int rot, GameObject tile, int type)
    {
      this.coord = coord; this.rot = rot; this.tile = tile; this.type = type;
    }
  }
  void Start()
  {
    CreateSeed();
    StartCoroutine("Generate");
  }
  void Update()
  {
    if (Input.GetKeyDown(KeyCode.X))
    {
      // The last Generate left its tiles in newHexes; committing them first lets DestroyMap remove
      // them.
      UpdateHexList();
      DestroyMap();
      CreateSeed();
      StartCoroutine("Generate");
    }
  }
  void DestroyMap()
  {
    foreach (Hex hex in hexList) Destroy(hex.tile);
    hexList.Clear();
  }
  void CreateSeed()
  {
    // Hour, then minute and second cut to tens by integer division: 14:47:23 gives "14"+"40"+"20"
    // = "144020".
    curSeed = System.DateTime.Now.Hour.ToString("00");
    curSeed += (Mathf.RoundToInt(System.DateTime.Now.Minute / 10) * 10).ToString("00");
    curSeed += (Mathf.RoundToInt(System.DateTime.Now.Second / 10) * 10).ToString("00");
    // GetInt returns 0 for a missing key, so until "tut" is stored as nonzero the map is built
    // from seed 100000.
    if(PlayerPrefs.GetInt("tut") == 0) curSeed = "100000";
    Random.InitState(int.Parse(curSeed));
    print(curSeed);
  }
  IEnumerator Generate()
  {
    UpdateHexList();
    // The float Random.Range includes both ends, so 18 * fill rounds to 4 to 11 tiles; fill 0.45
    // gives 8.1, so 8 tiles.
    float fill = Random.Range(0.2f, 0.6f);
    GenPlace(Mathf.RoundToInt(18 * fill));
    yield return new WaitForSeconds(0);
  }
  /// <summary>
  /// Hides each hex's wall child facing an occupied neighbour: a direction base from 6 to 11 minus
  /// the hex's rotation, wrapped into 1 to 6. With rot 3 the neighbour at (x-1, y) gives 9-3 = 6,
  /// hiding Walls/6.
  /// </summary>
  void ClearWalls()
  {
    foreach (Hex hex in hexList)
    {
      if (!CoordIsEmpty(Co(hex.coord.x + 1, hex.coord.y)))
      {
        int rot = 6 - hex.rot;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x, hex.coord.y + 1)))
      {
        int rot = 7 - hex.rot;
        if (rot > 6) rot -= 6;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x - 1, hex.coord.y + 1)))
      {
        int rot = 8 - hex.rot;
        if (rot > 6) rot -= 6;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x - 1, hex.coord.y)))
      {
        int rot = 9 - hex.rot;
        if (rot > 6) rot -= 6;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x, hex.coord.y - 1)))
      {
        int rot = 10 - hex.rot;
        if (rot > 6) rot -= 6;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x + 1, hex.coord.y - 1)))
      {
        int rot = 11 - hex.rot;
        if (rot > 6) rot -= 6;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
    }
  }
  void GenPlace(int fill)
  {
    for (int i = 0; i < fill; i++)
    {
      Vector2 random = ValidCoord();

      // The prefab index spans the whole tiles list, 0 included.
      InstantiateHex(Co(random.x, random.y), Random.Range(0, tiles.Count));
    }
  }
  /// <summary>
  /// Redraws until a candidate is free, not the origin and not one of the six listed cells; the
  /// loop has no other exit, so a free cell must remain.
  /// </summary>
  Vector2 ValidCoord()
  {
    bool cond = false;
    Vector2 random = Vector2.zero;
    while (!cond)
    {
      random = new Vector2(Random.Range(2, -3), Random.Range(2, -3));
      if (random != Co(2, 1) && random != Co(2, 2) &&
      random != Co(1, 2) && random != Co(-2, -1) &&
      random != Co(-2, -2) && random != Co(-1, -2) &&
      CoordIsEmpty(random) && random != Co(0, 0))      
        cond = true;
    }
    return random;
  }
  void UpdateHexList()
  {
    hexList.AddRange(newHexes);
    newHexes.Clear();
  }
  void InstantiateHex(Vector2 newCoord, int type)
  {
    if (CoordIsEmpty(newCoord))
    {
      int rotation = Random.Range(0, 6);
      GameObject tile = Instantiate(tiles[type], CoordToPos(newCoord), Quaternion.identity);
      Hex hex = new Hex(newCoord, rotation, tile, type);
      tile.transform.Rotate(new Vector3(-90, rotation * 60, 0));
      tile.name = rotation + string.Empty;
      newHexes.Add(hex);
    }
  }
  /// <summary>
  /// Needs at least one Terrain-tagged object for the material lookup; each merged object loses its
  /// MeshFilter and MeshRenderer.
  /// </summary>
  void MergeMeshes()
  {
    GameObject newMesh = new GameObject();
    newMesh.transform.parent = transform;
    newMesh.name = "Merged Meshes";
    newMesh.AddComponent<MeshFilter>();
    newMesh.AddComponent<MeshRenderer>();
    GameObject[] gameobjects = GameObject.FindGameObjectsWithTag("Terrain");
    CombineInstance[] combine = new CombineInstance[gameobjects.Length];

    Material originalMat = gameobjects[0].GetComponent<MeshRenderer>().material;

    int numMeshed = 0;
    for (int i = 0; i < gameobjects.Length; i++)
    {
      if (numMeshed < 65354)
      {
        numMeshed += gameobjects[i].GetComponent<MeshFilter>().sharedMesh.vertexCount;
        combine[i].mesh = gameobjects[i].GetComponent<MeshFilter>().sharedMesh;
        combine[i].transform = gameobjects[i].transform.localToWorldMatrix;
        Destroy(gameobjects[i].GetComponent<MeshFilter>());
        Destroy(gameobjects[i].GetComponent<MeshRenderer>());
      }
    }

    newMesh.GetComponent<MeshRenderer>().material = originalMat;
    newMesh.GetComponent<MeshFilter>().mesh = new Mesh();
    newMesh.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
  }
  bool CoordIsEmpty(Vector2 coord)
  {
    bool isEmpty = true;

    for (int i = 0; i < hexList.Count; i++)
    {
      if (hexList[i].coord == coord) isEmpty = false;
    }
    foreach (Hex hex in newHexes)
    {
      if (hex.coord == coord) isEmpty = false;
    }

    return isEmpty;
  }
  Vector3 ReturnPos(Vector2 coord)
  {
    for (int i = 0; i < hexList.Count; i++)
    {
      if (hexList[i].coord == coord) return hexList[i].tile.transform.position;
    }
    foreach (Hex hex in newHexes)
    {
      if (hex.coord == coord) return hex.tile.transform.position;
    }
    return Vector3.zero;
  }
  Vector3 CoordToPos(Vector2 coord)
  {
    float a = 13.856406f;
    float b = 12f;
    // (1,0) maps to (-12, 0, 6.928) and (0,1) to (0, 0, 13.856).
    Vector3 pos = new Vector3(-coord.x * b, 0, (coord.y + coord.x * 0.5f) * a);
    return pos;
  }
  Vector2 Co(float x, float y)
  {
    return new Vector2(x, y);
  }
}
