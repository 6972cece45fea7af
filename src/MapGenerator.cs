/*
 * Builds a hex map of tile prefabs at start and again whenever X is pressed, seeding Unity's
 * Random so the layout follows from a six-digit seed. InstantiateHex spawns a tile only on an
 * empty axial coordinate and stages it in newHexes. UpdateHexList later moves the staged hexes
 * into hexList, so a pass that loops over hexList can add neighbours without changing the list it
 * iterates. CoordIsEmpty, ReturnPos and ClearWalls search both lists. MergeMeshes folds the
 * Terrain-tagged meshes into one child that DestroyMap removes by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapGenerator : MonoBehaviour
{
  /// <summary>
  /// Seed text; GenRemove reads its characters at index 1 and 3, so it must hold at least four
  /// digits.
  /// </summary>
  private string curSeed;
  public List<Hex> hexList = new List<Hex>();
  /// <summary>
  /// Hexes created since the last UpdateHexList; CoordIsEmpty already treats them as occupied.
  /// </summary>
  private List<Hex> newHexes = new List<Hex>();
  
  public List<GameObject> tiles = new List<GameObject>();
  
  /// <summary>
  /// One placed tile: axial coordinate, rotation in 60-degree steps from 0 to 5, the spawned
  /// instance and its index into tiles.
  /// </summary>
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
      // Committing staged hexes first lets DestroyMap remove their tiles too.
      UpdateHexList();
      DestroyMap();
      CreateSeed();
      StartCoroutine("Generate");
    }
  }
  void DestroyMap()
  {
    foreach (Hex hex in hexList) Destroy(hex.tile);
    // The merged mesh exists only once a merge has run.
    Transform merged = transform.Find("Merged Meshes");
    if (merged) Destroy(merged.gameObject);
    hexList.Clear();
  }
  void CreateSeed()
  {
    curSeed = System.DateTime.Now.Day.ToString("00");
    curSeed += System.DateTime.Now.Hour.ToString("00");
    curSeed += (Mathf.RoundToInt(System.DateTime.Now.Minute/10) * 10).ToString("00");
    
    // The seed is built digit by digit from the ones place up, with ranges 0 or 5, 0-5, 0-9, 0-2,
    // 0-9 and 0-3. Draws 1,3,7,2,4,1 give 5+30+700+2000+40000+100000 = 142735, stored as "142735".
    int x = Random.Range(0, 2) * 5;
    x += Random.Range(0, 6) * 10;
    x += Random.Range(0, 10) * 100;
    x += Random.Range(0, 3) * 1000;
    x += Random.Range(0, 10) * 10000;
    x += Random.Range(0, 4) * 100000;

    curSeed = x.ToString("000000");
    Random.InitState(int.Parse(curSeed));
  }
  IEnumerator Generate()
  {
    // The origin hex uses prefab 1 and is committed at once, so it sits at hexList[0], the index
    // GenRemove skips.
    InstantiateHex(Co(0, 0), 1);
    UpdateHexList();

    yield return new WaitForSeconds(0);
  }
  /// <summary>
  /// For each occupied neighbour, hides the matching wall child. Each direction has a base from 6
  /// to 11; subtracting the hex's rotation turns it into the tile's own wall name, 1 to 6, and
  /// values over 6 wrap down by 6. With rot 2 the neighbour at (x, y+1) gives 7-2 = 5, hiding
  /// Walls/5; with rot 0 it gives 7, wrapped to 1.
  /// </summary>
  void ClearWalls()
  {
    foreach(Hex hex in hexList)
    {
      if(!CoordIsEmpty(Co(hex.coord.x + 1, hex.coord.y)))
      {
        int rot = 6 - hex.rot;
        hex.tile.transform.Find("Walls").Find(rot.ToString()).gameObject.SetActive(false);
      }
      if (!CoordIsEmpty(Co(hex.coord.x, hex.coord.y + 1)))
      {
        int rot = 7 - hex.rot;
        if(rot > 6) rot -= 6;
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
  void ClearSlipstreams()
  {
  }
  void GenExpand()
  {
    // New hexes go to newHexes, so hexList is not modified while this foreach runs; modifying it
    // would make the enumerator throw.
    foreach (Hex hex in hexList)
    {
        InstantiateHex(Co(hex.coord.x+1, hex.coord.y-1), Random.Range(1, tiles.Count));
        InstantiateHex(Co(hex.coord.x+1, hex.coord.y), Random.Range(1, tiles.Count));
        InstantiateHex(Co(hex.coord.x, hex.coord.y+1), Random.Range(1, tiles.Count));
        InstantiateHex(Co(hex.coord.x-1, hex.coord.y), Random.Range(1, tiles.Count));
        InstantiateHex(Co(hex.coord.x-1, hex.coord.y+1), Random.Range(1, tiles.Count));
        InstantiateHex(Co(hex.coord.x, hex.coord.y-1), Random.Range(1, tiles.Count));
    }
    UpdateHexList();
  }
  void GenRemove(int strength)
  {
    for(int i = 0; i < strength; i++)
    {
      // The digit sum, 0 to 18, is the same in every iteration; only the shrinking Count moves the
      // index.
      float rand = float.Parse(curSeed[3] + string.Empty) + float.Parse(curSeed[1] + string.Empty);

      // Maps the sum onto 1 to Count-1: seed 142735 gives 4+7 = 11, and with 7 hexes 1 + 11*5/18 =
      // 4.06 rounds to index 4.
      rand = 1 + (rand * (hexList.Count - 1 - 1) / 18);
      int index = Mathf.RoundToInt(rand);
      if(index != 0)
      {
        Destroy(hexList[index].tile);
        hexList.Remove(hexList[index]);        
      }      
    }
  }
  void GenExpandFill()
  {
    foreach (Hex hex in hexList)
    {
      InstantiateHex(Co(hex.coord.x + 1, hex.coord.y - 1), 0);
      InstantiateHex(Co(hex.coord.x + 1, hex.coord.y), 0);
      InstantiateHex(Co(hex.coord.x, hex.coord.y + 1), 0);
      InstantiateHex(Co(hex.coord.x - 1, hex.coord.y), 0);
      InstantiateHex(Co(hex.coord.x - 1, hex.coord.y + 1), 0);
      InstantiateHex(Co(hex.coord.x, hex.coord.y - 1), 0);
    }
    UpdateHexList();
  }
  void UpdateHexList()
  {
    hexList.AddRange(newHexes);
    newHexes.Clear();
  }
  void InstantiateHex(Vector2 newCoord, int type)
  {
    // Occupied coordinates are skipped before any random draw, so they do not consume Random
    // state.
    if (CoordIsEmpty(newCoord))
    {
      int rotation = Random.Range(0, 6);
      GameObject tile = Instantiate(tiles[type], CoordToPos(newCoord), Quaternion.identity);
      Hex hex = new Hex(newCoord, rotation, tile, type);
      tile.transform.Rotate(new Vector3(0, rotation * 60, 0));
      tile.name = rotation + string.Empty;
      newHexes.Add(hex);
    }
  }
  /// <summary>
  /// Takes the first Terrain object's material, so at least one must exist. Each object whose mesh
  /// is combined loses its MeshFilter and MeshRenderer and is drawn only through the merged child.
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
      // This keeps the combined mesh under the 16-bit index limit of about 65k vertices. Entries
      // that would pass the cap stay default in combine.
      if (numMeshed + gameobjects[i].GetComponent<MeshFilter>().sharedMesh.vertexCount < 65354)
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
  /// <summary>
  /// Returns Vector3.zero when no hex holds coord, the same value as the origin tile's position.
  /// </summary>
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
