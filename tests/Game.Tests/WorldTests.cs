/*
 * Checks the map, island, arrow and effect scripts, most of them on small scenes built in a lambda
 * through Play.Scene, by stepping frames and comparing positions, rotations, scales and alpha.
 * Cell turns a tile's position back into axial hex coordinates, and Layout turns a set of tiles
 * into one sorted string, so two builds can be compared. Near and Turned compare with Vector3's
 * ==, which in Unity is approximate, and print both values when the check fails. The tests read
 * the objects that the scripts create by name, tag or position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world and its effects: E1 scatter map, E2 hex map, E3 islands, E4 arrows, E5 ship and sea effects.</summary>
public class WorldTests
{
    // A tile's axial cell, read back from where the map put it: x = -12 q, z = 13.856 (r + q / 2).
    static (int q, int r) Cell(GameObject tile)
    {
        // The world position is the only record of the cell that is read back here.
        var p = tile.transform.position;
        int q = Mathf.RoundToInt(-p.x / 12);
        // A tile at x = -12 and z = 20.78 gives q = 1, and 20.78 / 13.856 - 0.5 = 1, so r = 1.
        return (q, Mathf.RoundToInt(p.z / 13.856406f - q * 0.5f));
    }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, expected + " != " + actual); }

    // The two rotations turn the forward and up axes alike.
    static void Turned(Quaternion expected, Quaternion actual)
    {
        // Two axes are compared rather than the quaternion's fields, because q and -q give the
        // same turn.
        Near(expected * Vector3.forward, actual * Vector3.forward);
        Near(expected * Vector3.up, actual * Vector3.up);
    }

    static List<GameObject> Tiles() { return GameObject.FindGameObjectsWithTag("Terrain").ToList(); }

    static string Layout(List<GameObject> tiles)
    {
        // Sorting makes the string independent of the order in which Find returns tiles.
        return string.Join(" ", tiles.Select(t => Cell(t) + "/" + t.name).OrderBy(s => s));
    }

    [Fact]
    public void E1_ScatterMapFillsFourToElevenFreeCellsTheSameWhileTutIsZeroAndXBuildsItAgain()
    {
        // With tut 0 Play.Scene leaves the map generator on, and the tutorial seed is fixed.
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var tiles = Tiles();
        Assert.InRange(tiles.Count, 4, 11);
        var cells = tiles.Select(Cell).ToList();
        // Equal counts before and after Distinct mean no two tiles share a cell.
        Assert.Equal(cells.Count, cells.Distinct().Count());
        // Hex distance 1 or 2 from the centre: this leaves out the centre and the two corner triples.
        Assert.All(cells, c => Assert.InRange(System.Math.Max(System.Math.Abs(c.q), System.Math.Max(System.Math.Abs(c.r), System.Math.Abs(c.q + c.r))), 1, 2));
        string layout = Layout(tiles);

        // X takes the old tiles away and scatters the map again from the fixed seed, at each press.
        Play.Do("key X 0.1");
        var rebuilt = Tiles();
        Play.Do("key X 0.1");
        Assert.All(tiles.Concat(rebuilt), t => Assert.True(t == null));
        Assert.Equal(layout, Layout(Tiles()));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void E2_HexMapPlacesTheSeededOriginTileAndXRebuildsIt()
    {
        Play.Scene("Hex map", () =>
        {
            var map = new GameObject("Map").AddComponent<MapGenerator>();
            // Three tile prefabs are given to a MapGenerator on an otherwise empty scene.
            for (int i = 0; i < 3; i++) map.tiles.Add(Scenes.Tile("Tile" + i));
        });
        var map = Play.Get<MapGenerator>("Map");
        // The origin tile carries its rotation index as its name, and its yaw is 60 degrees per
        // step, so rot 2 is named "2" and turned 120 degrees.
        System.Func<GameObject> originTile = () =>
        {
            var hex = map.hexList.Single();
            Assert.Equal(1, hex.type);
            Assert.Equal(Vector2.zero, hex.coord);
            Near(Vector3.zero, hex.tile.transform.position);
            Assert.Equal(hex.rot.ToString(), hex.tile.name);
            Assert.Equal(hex.rot * 60, hex.tile.transform.eulerAngles.y, 2);
            Assert.Single(Tiles());
            return hex.tile;
        };
        // One frame lets the generator build its single hex.
        Host.Frame();
        var first = originTile();
        Play.Do("key X 0.1");
        originTile();
        // Without a merged mesh X destroys the old tile and builds the new one.
        Assert.True(first == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void E3_IslandGroupsScatterAroundThePlayerHideBeyond75AndABlockingIslandFlattens()
    {
        Play.Scene("Islands", () =>
        {
            var player = new GameObject("Player");
            player.tag = "Player";
            var group = Scenes.Obj("IslandGroup");
            var islands = group.AddComponent<IslandGenerator>();
            islands.landmasses.Add(Host.Prefab(Scenes.Art(Scenes.Obj("Land"))));
            islands.rocks.Add(Host.Prefab(Scenes.Art(Scenes.Obj("Rock"))));
            var manager = new GameObject("Islands").AddComponent<IslandManager>();
            manager.islandGroup = Host.Prefab(group);
            // These values set the scatter the test expects: groups at least 20 apart, hidden
            // beyond 75, with hiding checked every 0.5 s.
            manager.density = 20;
            manager.scarcity = 4;
            manager.hideTimer = 0.5f;

            var cam = Scenes.Obj("Main Camera", null, 0, 10, -10);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.LookAt(player.transform);
            cam.AddComponent<IslandHider>().rayMask = 1 << Scenes.TerrainLayer;
            // At (0, 5, -5) the blocker sits halfway along the line from the camera at (0, 10,
            // -10) to the player at the origin, so the camera's ray hits it.
            var blocker = Scenes.Obj("Blocker", null, 0, 5, -5);
            blocker.layer = Scenes.TerrainLayer;
            blocker.AddComponent<BoxCollider>();
            Scenes.Obj("Model", blocker);
        });
        Play.Do("wait 0.1");
        var player = GameObject.Find("Player").transform;
        var groups = GameObject.Find("Islands").transform.Cast<Transform>().ToList();
        // Between 2 and 7 groups are placed.
        Assert.InRange(groups.Count, 2, 7);
        foreach (var g in groups)
        {
            float d = (g.position - player.position).magnitude;
            Assert.InRange(d, 15, 100);
            // Each group is active exactly when it lies within 75 of the player.
            Assert.Equal(d <= 75, g.gameObject.activeSelf);
            Assert.All(groups, o => Assert.True(o == g || (o.position - g.position).magnitude >= 20));
            var parts = g.Cast<Transform>().ToList();
            var land = parts.Where(t => t.name == "Land(Clone)").Select(t => t.position).ToList();
            var rocks = parts.Where(t => t.name == "Rock(Clone)").Select(t => t.position).ToList();
            Assert.NotEmpty(land);
            // Land lies within 12 of its group's centre and rocks from 4 to 5, land pieces at
            // least 4.2 apart, and rocks at least 2 from every earlier rock and from all land.
            Assert.All(land, l => Assert.InRange((l - g.position).magnitude, 0, 12));
            Assert.All(rocks, r => Assert.InRange((r - g.position).magnitude, 4, 5));
            for (int i = 0; i < land.Count; i++)
                for (int j = 0; j < i; j++) Assert.True((land[i] - land[j]).magnitude >= 4.2f);
            for (int i = 0; i < rocks.Count; i++)
                Assert.All(rocks.Take(i).Concat(land), o => Assert.True((rocks[i] - o).magnitude >= 2));
        }
        Assert.Contains(groups, g => g.gameObject.activeSelf);

        player.position = new Vector3(300, 0, 0);
        // Waiting 0.6 s, longer than hideTimer, lets the check run with the player 300 away, which
        // hides every group.
        Play.Do("wait 0.6");
        Assert.All(groups, g => Assert.False(g.gameObject.activeSelf));
        player.position = Vector3.zero;
        Play.Do("wait 0.6");
        Assert.All(groups, g => Assert.Equal(g.position.magnitude <= 75, g.gameObject.activeSelf));

        // The island between the camera and the player flattens, and comes back once out of the way.
        var model = GameObject.Find("Model").transform;
        // The blocking model is flattened to a z scale of 0.1.
        Assert.Equal(0.1f, model.localScale.z, 2);
        GameObject.Find("Blocker").transform.position = new Vector3(50, 0, 0);
        Play.Do("wait 0.5");
        // Once the blocker moves off the ray, the scale grows back toward 1, so it is checked
        // against a range.
        Assert.InRange(model.localScale.z, 0.95f, 1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void E4_ArrowsAtThePlayerFaceEachEnemyAndPickupAndEnemyArrowsAreClearWithoutLookout()
    {
        Play.Scene("Arrows", () =>
        {
            new GameObject("Player").tag = "Player";
            var arrows = new GameObject("Arrows").AddComponent<IndicatorManager>();
            arrows.indicator = Host.Prefab(Scenes.Art(Scenes.Obj("Arrow")));
            arrows.goldColor = new Color(1, 0.8f, 0, 1);
            Scenes.Obj("Enemy1", null, 10, 0, 0);
            Scenes.Obj("Enemy2", null, 0, 0, -10);
            Scenes.Obj("Chest", null, 5, 3, 5);
        });
        Host.Frame();
        var arrows = Play.Get<IndicatorManager>("Arrows");
        // The player is placed at (0, 1, 0) after the scene is built, so the arrows point down at
        // ground-level targets.
        GameObject.Find("Player").transform.position = new Vector3(0, 1, 0);
        // Enemy1 is added before lookout is on and Enemy2 after, so only Enemy2's arrow is opaque.
        arrows.NewEnemy(GameObject.Find("Enemy1"));
        arrows.lookout = true;
        arrows.NewEnemy(GameObject.Find("Enemy2"));
        arrows.NewPickup(GameObject.Find("Chest"));
        Host.Frame();
        Assert.Equal(0, arrows.indicators[0].GetComponent<MeshRenderer>().material.color.a);
        Assert.Equal(1, arrows.indicators[1].GetComponent<MeshRenderer>().material.color.a);
        Assert.All(arrows.indicators.Concat(arrows.indicatorsGold), a => Near(new Vector3(0, 1, 0), a.transform.position));
        // From (0, 1, 0) to Enemy1 at (10, 0, 0) the direction is (10, -1, 0).
        Near(new Vector3(10, -1, 0).normalized, arrows.indicators[0].transform.forward);
        Near(new Vector3(0, -1, -10).normalized, arrows.indicators[1].transform.forward);
        // The gold arrow is level, larger and gold.
        var gold = arrows.indicatorsGold.Single();
        // The chest is at (5, 3, 5), but the gold arrow ignores height and points along (1, 0, 1).
        Near(new Vector3(1, 0, 1).normalized, gold.transform.forward);
        Near(Vector3.one * 2.8f, gold.transform.localScale);
        Assert.Equal(arrows.goldColor, gold.GetComponent<MeshRenderer>().material.color);

        arrows.RemovePickup(GameObject.Find("Chest"));
        arrows.RemoveEnemy(GameObject.Find("Enemy1"));
        Host.Frame();
        // Removing the pickup destroys its gold arrow; removing Enemy1 leaves only Enemy2's arrow.
        Assert.True(gold == null);
        Near(new Vector3(0, -1, -10).normalized, arrows.indicators.Single().transform.forward);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void E5_WakePropellerSkirtRipplesEffectsPortraitAndDepthModes()
    {
        Play.Scene("Effects", () =>
        {
            var ship = new GameObject("Ship");
            ship.AddComponent<PlayerMovement>().enabled = false;
            var wake = Scenes.Obj("Wake", ship).AddComponent<WakeController>();
            wake.spinSpeed = 10;
            Scenes.Obj("Foam", wake.gameObject);
            Scenes.Obj("Propellor", ship).AddComponent<PropellorRotate>().rotateSpeed = 90;
            Scenes.Obj("Skirt", Scenes.Obj("SkirtMount", ship, 0, 0, 1)).AddComponent<ShipSkirtMover>();
            var ripples = new GameObject("Ripples").AddComponent<RippleEffect>();
            ripples.waitTime = 0.5f;
            ripples.scaleSpeed = 1.01f;
            ripples.destroySpeed = 1.2f;
            ripples.rippleMesh = new Mesh();
            ripples.rippleMat = new Material(Shader.Find("Standard"));
            new GameObject("Smoke").AddComponent<DestroyEffect>().delay = 1;

            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<EnableDepthBuffer>();
            // 2 is depth normals, a mode that no script sets.
            foreach (var mode in new[] { DepthTextureMode.None, (DepthTextureMode)2 })
            {
                var other = new GameObject(mode + "Cam");
                other.AddComponent<Camera>().depthTextureMode = mode;
                other.AddComponent<EnableCameraDepthInForward>();
            }
            var model = new GameObject("Model");
            Scenes.Obj("ModelCam", model).AddComponent<Camera>();
            var portrait = new GameObject("Portrait");
            portrait.AddComponent<UnityEngine.UI.Image>();
            portrait.AddComponent<RenderAnimatedMesh>().PrefabToRender = Host.Prefab(model);
        });
        var ship = GameObject.Find("Ship");
        Host.Frame();
        var wake = GameObject.Find("Wake").transform;
        // At rest the wake keeps its width of 1.3 and has no length or height.
        Near(new Vector3(1.3f, 0, 0), wake.localScale);
        // Speed 3 and a 10 degree roll are set before the timed waits, so the wake and the skirt's
        // mount react to them.
        ship.GetComponent<PlayerMovement>().curSpeed = 3;
        ship.transform.rotation = Quaternion.Euler(0, 0, 10);
        ship.transform.position = new Vector3(4, 0, 0);
        Play.Do("wait 0.8");
        Assert.True(GameObject.Find("Smoke") != null);
        Play.Do("wait 0.2");
        // The smoke still exists at 0.8 s and is gone at 1.0 s, which matches its delay of 1.
        Assert.True(GameObject.Find("Smoke") == null);

        // Half activity at speed 3: the wake is half as long, and the foam turned 60 frames of -5 degrees.
        Near(new Vector3(1.3f, 0.325f, 0.65f), wake.localScale);
        Assert.Equal(60, wake.GetChild(0).localRotation.eulerAngles.z, 1);
        // After 1 s at 90 degrees a second the propeller reads 90.
        Assert.Equal(90, GameObject.Find("Propellor").transform.localRotation.eulerAngles.z, 0);
        // The skirt leaves the ship and follows its mount, which counters the ship's roll.
        var skirt = GameObject.Find("Skirt").transform;
        var mount = GameObject.Find("SkirtMount").transform;
        Assert.Null(skirt.parent);
        Near(mount.position, skirt.position);
        // The mount's local turn of -100 degrees on x takes the ship's roll into account, and the
        // skirt takes the mount's world rotation.
        Turned(Quaternion.Euler(-100, 0, 0), mount.localRotation);
        Turned(mount.rotation, skirt.rotation);
        // A ripple every 0.5 s, growing by scaleSpeed each step, gone after destroySpeed.
        var ripples = Host.SceneObjects.Where(o => o.name == "Ripple").ToList();
        Assert.Equal(2, ripples.Count);
        // Two ripples in about 1 s of play; the older one has grown by 1.01 for 50 steps.
        Assert.Equal(Mathf.Pow(1.01f, 50), ripples[0].transform.localScale.x, 2);
        Assert.Same(Play.Get<RippleEffect>("Ripples").rippleMesh, ripples[0].GetComponent<MeshFilter>().sharedMesh);

        // Depth where no mode was set; a mode already set is kept.
        foreach (var c in new[] { "Main Camera", "NoneCam" }) Assert.Equal(DepthTextureMode.Depth, Play.Get<Camera>(c).depthTextureMode);
        Assert.Equal((DepthTextureMode)2, Play.Get<Camera>("2Cam").depthTextureMode);
        var image = Play.Get<UnityEngine.UI.Image>("Portrait").material;
        Assert.Equal("UI/Default", image.shader.name);
        // The portrait's texture is 1024 wide, and it is the same one the model camera renders
        // into.
        Assert.Equal(1024, image.mainTexture.width);
        Assert.Same(image.mainTexture, Play.Get<Camera>("ModelCam").targetTexture);
        // The model is placed at (500, 500, 500) to render it apart from the scene.
        Near(new Vector3(500, 500, 500), GameObject.Find("Model(Clone)").transform.position);

        // The skirt has no parent, yet it is gone once the ship is destroyed, and the older ripple
        // is gone within 0.3 s.
        Object.Destroy(ship);
        Play.Do("wait 0.3");
        Assert.True(skirt == null);
        Assert.True(ripples[0] == null);
        Assert.Empty(Host.Errors);
    }
}
