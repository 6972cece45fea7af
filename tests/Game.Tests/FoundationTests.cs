/*
 * Tests three behaviours that each need only a tiny scene built in place through Play.Scene. Each
 * test advances that scene one frame at a time with Host.Frame. The swipe test feeds one finger's
 * touches through Host.SetTouches and reads SwipeManager.Direction after each frame. The button
 * test finds [Button] methods by reflection and invokes them. The indicator test moves an enemy
 * ahead of, beside and behind the camera and checks where its icon lands in screen pixels.
 */
using System.Reflection;
using EasyButtons;
using UnityEngine;
using Xunit;

/// <summary>The jobs that need no scene of the example: I2 swipes, E6 editor buttons, W2 enemy indicators.</summary>
public class FoundationTests
{
    /// <summary>
    /// Feeds one Moved touch for finger 0, then steps one frame so SwipeManager sees it, and
    /// returns the direction it reports. Distances are measured from the position of an earlier
    /// Began touch, so a call only makes sense after one.
    /// </summary>
    static SwipeDirection Swipe(SwipeManager swipe, float x, float y)
    {
        Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(x, y) });
        Host.Frame();
        return swipe.Direction;
    }

    [Fact]
    public void I2_SwipeReportsEachDirectionPastFiftyPixelsFromItsStart()
    {
        Play.Scene("Swipes", () => new GameObject("Input").AddComponent<SwipeManager>());
        var swipe = Play.Get<SwipeManager>("Input");
        // This Began touch at (500, 500) is the start point that every later swipe is measured
        // from.
        Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(500, 500) });
        Host.Frame();

        // (540, 540) is 40 pixels off on each axis, under fifty, so no direction; (600, 440) is
        // +100 in x and -60 in y, both past fifty, so right and down.
        Assert.Equal(SwipeDirection.None, Swipe(swipe, 540, 540));
        Assert.Equal(SwipeDirection.Right | SwipeDirection.Down, Swipe(swipe, 600, 440));
        Assert.True(swipe.IsSwiping(SwipeDirection.Right));
        // Down is set, yet a mask that also holds Left, which is not set, still gives false.
        Assert.False(swipe.IsSwiping(SwipeDirection.Left | SwipeDirection.Down));
        // (420, 600) is -80 in x and +100 in y, so left and up, again measured from the first
        // touch.
        Assert.Equal(SwipeDirection.Left | SwipeDirection.Up, Swipe(swipe, 420, 600));
    }

    // The inspector shows a button for each [Button] method and calls it on the component.
    static void PressButtons(Component target)
    {
        // Both public and non-public instance methods are searched, so private [Button] methods
        // are pressed too. Each one is invoked with no arguments.
        foreach (var method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (method.GetCustomAttribute<ButtonAttribute>() != null) method.Invoke(target, null);
    }

    [Fact]
    public void E6_EditorButtonsTurnTheIslandBySixtiesAndGreet()
    {
        Play.Scene("Buttons", () =>
        {
            new GameObject("Island").AddComponent<IslandRandomizer>();
            new GameObject("Example").AddComponent<CustomEditorButtonsExample>();
        });
        var island = Play.Get<IslandRandomizer>("Island");
        PressButtons(island);
        var angles = island.transform.eulerAngles;
        // After every button has run, x must be 270 and z a multiple of 60. For example, z = 240
        // rounds to 4 * 60 = 240, so DeltaAngle is 0.
        Assert.Equal(270, angles.x, 2);
        Assert.Equal(0, Mathf.Abs(Mathf.DeltaAngle(angles.z, Mathf.RoundToInt(angles.z / 60) * 60)), 2);
        // Play.Printed returns what the action logs, so this checks the example's button output.
        Assert.Contains("Hello from custom editor", Play.Printed(() => PressButtons(Play.Get<CustomEditorButtonsExample>("Example"))));
    }

    [Fact]
    public void W2_IndicatorFollowsItsEnemyAndWaitsAtTheEdgeWhileItIsOffScreen()
    {
        Play.Scene("Indicators", () =>
        {
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            new GameObject("Canvas").AddComponent<RectTransform>();
            var enemy = new GameObject("Enemy");
            enemy.transform.position = new Vector3(0, 0, 10);
            var indicator = enemy.AddComponent<UIIndicatorManager>();
            // The icon is expected to stop 9.5 pixels inside the screen edge, as the x of 9.5
            // below shows.
            indicator.m_edgeBuffer = 9.5f;
            indicator.m_targetIconScale = Vector3.one * 0.4f;
        });
        var enemy = GameObject.Find("Enemy");
        Host.Frame();
        var icon = enemy.GetComponent<UIIndicatorManager>().m_iconImage;
        Assert.Same(GameObject.Find("Canvas").transform, icon.transform.parent);
        // An enemy straight ahead at z 10 projects to the centre of the 1080 by 1920 screen, (540,
        // 960), and the icon is parented to the Canvas.
        Assert.Equal(540, icon.transform.position.x, 1);
        Assert.Equal(960, icon.transform.position.y, 1);

        enemy.transform.position = new Vector3(-100, 0, 10);
        Host.Frame();
        // Far off to the left, the icon is pinned at the edge buffer and keeps the centre height.
        Assert.Equal(9.5f, icon.transform.position.x, 1);
        Assert.Equal(960, icon.transform.position.y, 1);

        // Behind the camera, to the right: the icon waits at the right edge.
        enemy.transform.position = new Vector3(5, 0, -10);
        Host.Frame();
        // 1080 - 9.5 = 1070.5, the right edge less the buffer.
        Assert.Equal(1080 - 9.5f, icon.transform.position.x, 1);
        Assert.Equal(960, icon.transform.position.y, 1);
    }
}
