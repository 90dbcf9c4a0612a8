/*
 * Tests the library components and the store rules one piece at a time. Each test clears the game
 * statics with Game.Reset and builds only the objects it needs. It then drives them with simulated
 * mouse input and Host frames, and checks positions, mesh data, index lists or PlayerPrefs. World
 * relies on Camera.main, so the tests that convert screen points call MainCamera first. The store
 * tests call Thumbs because the fill methods build their lists from the thumbnail lists.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>The library parts, then the store rules that gifts and purchases rest on.</summary>
public class LibraryTests
{
    /// <summary>
    /// Adds a camera tagged MainCamera so that Camera.main, which World uses, can find it.
    /// </summary>
    static void MainCamera()
    {
        var cam = new GameObject("cam");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
    }

    /// <summary>
    /// Converts a screen pixel at depth 0 to world space, so expected values can be written in
    /// pixels and compared with world-space results.
    /// </summary>
    static Vector3 World(float x, float y) { return Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0)); }

    [Fact]
    public void InputKeepsTenPointsAndChaikinSimplifiesAndSmooths()
    {
        Game.Reset();
        MainCamera();
        PlayerManager.CAN_PLAY = true;
        input swipe = new GameObject("Input").AddComponent<input>();
        swipe.minDistance = 0.5f;      // inspector values in world units; 40 px is 0.56 units
        swipe.initialDistance = 0;
        // The private point buffer is read by reflection so its size can be watched frame by
        // frame.
        var points = (List<Vector2>)typeof(input).GetField("inputPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(swipe);
        int most = 0;
        // Thirty frames, each moving 40 px (0.56 units) and so farther than minDistance. Every
        // frame would add a point if nothing capped the buffer.
        for (int i = 0; i < 30; i++)
        {
            Input.SetMouse(new Vector3(40 * i, 300, 0), true);
            Host.Frame();
            most = Mathf.Max(most, points.Count);
        }
        Assert.Equal(10, most);
        Vector3 last = World(40 * 29, 300);
        // The newest point is the position from the last frame, so the buffer drops the oldest
        // points rather than refusing new ones.
        Assert.Equal(new Vector2(last.x, last.y), points[points.Count - 1]);
        // A release without moving ends the drag, and the next touch starts where it lands.
        Input.SetMouse(new Vector3(40 * 29, 300, 0), false);
        // Lets a few frames pass so the release is seen before the next touch.
        Host.RunSeconds(0.2f);
        Input.SetMouse(new Vector3(100, 100, 0), true);
        Host.Frame();
        Vector3 start = World(100, 100);
        // After the new touch the buffer starts again at the touch point instead of keeping the
        // old drag.
        Assert.Equal(new Vector2(start.x, start.y), points[0]);

        // A single Chaikin pass. The field is static, and Game.Reset restores it for later tests.
        ResolverRadialChaikin.iterations = 1;
        var stroke = new List<Vector2> { new Vector2(0, 0), new Vector2(100, 0), new Vector2(110, 0), new Vector2(200, 0), new Vector2(200, 100) };
        var output = new List<Vector2>();
        // After (110, 0) is dropped, each of the three segments is cut at its quarter and
        // three-quarter points, for example (0,0)-(100,0) gives (25,0) and (75,0). The two ends
        // stay, giving 2 + 6 = 8 points.
        new ResolverRadialChaikin().resolve(stroke, output);
        // (110, 0) lies within 35 of (100, 0) and goes; the four left give eight.
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(25, 0), new Vector2(75, 0), new Vector2(125, 0), new Vector2(175, 0),
            new Vector2(200, 25), new Vector2(200, 75), new Vector2(200, 100) }, output);
        // The input stroke is left as it was, because resolve writes only to the output list.
        Assert.Equal(5, stroke.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MeshGeneratedBuildsTheStripAndColliderAndParksShortStrokes()
    {
        Game.Reset();
        MeshGenerated trail = new GameObject("Sword").AddComponent<MeshGenerated>();
        // One frame lets MeshGenerated create its Trail object, which is then found by name.
        Host.Frame();
        GameObject made = GameObject.Find("Trail");
        Mesh mesh = made.GetComponent<MeshFilter>().mesh;
        EdgeCollider2D edge = made.GetComponent<EdgeCollider2D>();

        trail.GenerateAndUpdate(new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), new Vector2(4, 0) });
        Assert.Equal(14, mesh.vertices.Length);                       // 8 on one side, 6 back
        Assert.Equal(new Vector3(-8.5f, 0, 0), mesh.vertices[0]);     // the end cap ahead of the stroke
        Assert.Equal(new Vector3(12.5f, 0, 0), mesh.vertices[7]);     // and past its tip, on both sides
        Assert.Equal(mesh.vertices[7], mesh.vertices[8]);
        Assert.Equal(mesh.vertices[0], mesh.vertices[13]);
        Assert.Equal(36, mesh.triangles.Length);                      // a strip of 14 gives 12 triangles
        Assert.All(mesh.triangles, t => Assert.InRange(t, 0, 13));
        // The edge collider takes only two points from the middle of the stroke, in reverse order.
        Assert.Equal(new[] { new Vector2(2, 0), new Vector2(1, 0) }, edge.points);

        // A one-point stroke builds nothing; the collider is moved to a far point rather than
        // emptied.
        trail.GenerateAndUpdate(new List<Vector2> { new Vector2(1, 1) });
        Assert.Equal(new[] { new Vector2(10000, 10000), new Vector2(10000, 10000) }, edge.points);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Half the 2D cross product of ab and ac: positive when a, b, c turn counter-clockwise. For
    /// example, (0,0), (1,0), (0,1) gives (1·1 − 0·0) / 2 = 0.5.
    /// </summary>
    static float SignedArea(Vector2 a, Vector2 b, Vector2 c) { return ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2f; }

    [Fact]
    public void TriangulatorCutsAConcavePolygonOfEitherWinding()
    {
        Game.Reset();
        // This L runs counter-clockwise and has area 2·2 − 1·1 = 3.
        var lShape = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        var reversed = (Vector2[])lShape.Clone();
        System.Array.Reverse(reversed);
        // Both windings go through the same checks, so the output must not depend on input order.
        foreach (Vector2[] polygon in new[] { lShape, reversed })
        {
            int[] indices = new Triangulator(polygon).Triangulate();
            Assert.Equal(12, indices.Length);                          // n - 2 = 4 triangles
            float area = 0;
            for (int i = 0; i < indices.Length; i += 3)
            {
                float a = SignedArea(polygon[indices[i]], polygon[indices[i + 1]], polygon[indices[i + 2]]);
                Assert.True(a < 0);                                    // all wound the same way
                area += a;
            }
            // The signed areas add up to minus the L's area, so the triangles leave no gap and add
            // no extra area.
            Assert.Equal(-3f, area, 4);                                // they cover the L exactly
        }
        // Two points cannot form a triangle, so the result is empty.
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 0) }).Triangulate());
    }

    [Fact]
    public void BoundTooltipStartsHiddenShowsAtOffsetAndHides()
    {
        Game.Reset();
        var go = new GameObject("Tooltip");
        Text label = go.AddComponent<Text>();
        BoundTooltipItem tip = go.AddComponent<BoundTooltipItem>();
        // Adding BoundTooltipItem switches its own object off at once.
        Assert.False(go.activeSelf);

        tip.ToolTipOffset = new Vector3(1, 2, 0);
        tip.ShowTooltip("Sharp", new Vector3(3, 4, 0));
        Assert.True(go.activeSelf);
        Assert.Equal("Sharp", label.text);
        // The position is the point plus the offset: (3,4) + (1,2) = (4,6).
        Assert.Equal(new Vector3(4, 6, 0), go.transform.position);

        tip.HideTooltip();
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void ScenePiecesPinDriftWrapSpinAndFollowThePointer()
    {
        Game.Reset();
        MainCamera();
        var top = new GameObject("Top");
        top.transform.position = new Vector3(2, 0, 1);
        top.AddComponent<StickToBorder>();
        // Only y moves to the border; x and z keep their values.
        Assert.Equal(new Vector3(2, 4.5f, 1), top.transform.position);
        var bottom = new GameObject("Bottom");
        // The object is inactive while direction is set, so the component's start-up code runs
        // with −1 already in place.
        bottom.SetActive(false);
        bottom.AddComponent<StickToBorder>().direction = -1;
        bottom.SetActive(true);
        Assert.Equal(-4.5f, bottom.transform.position.y, 4);

        GameObject cloud = new GameObject("Cloud");
        cloud.AddComponent<SimpleHorizontalMovement>();
        GameObject wheel = new GameObject("Wheel");
        wheel.AddComponent<Rotation>();
        GameObject pointer = new GameObject("Pointer");
        pointer.AddComponent<ObjectInputTracker>();
        Host.RunSeconds(1f);
        Assert.Equal(0.7f, cloud.transform.position.x, 3);
        Assert.Equal(10f, wheel.transform.rotation.eulerAngles.z, 2);
        Assert.Equal(Vector3.zero, pointer.transform.position);      // not held: stays

        // Just past the right edge, so the next frame has to wrap the cloud.
        cloud.transform.position = new Vector3(999.999f, 0, 0);
        Input.SetMouse(new Vector3(960, 540, 0), true);
        Host.Frame();
        Assert.Equal(World(0, 0).x - 100, cloud.transform.position.x, 3);   // wrapped to leftBorder
        Assert.Equal(new Vector3(4.4444447f, 2.5f, 0), pointer.transform.position);
        Input.SetMouse(new Vector3(320, 180, 0), true);
        Host.Frame();
        Assert.Equal(new Vector3(-4.4444447f, -2.5f, 0), pointer.transform.position);
        // The button is released here; the check after 0.1 s shows the tracker stays at its last
        // held position.
        Input.SetMouse(new Vector3(640, 360, 0), false);
        Host.RunSeconds(0.1f);
        Assert.Equal(new Vector3(-4.4444447f, -2.5f, 0), pointer.transform.position);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Setup.Awake loads 7 sword thumbs and 9 background thumbs; blank ones stand for them.</summary>
    static void Thumbs()
    {
        // Blank 1×1 textures are enough: they only need to be distinct objects so the thumbnail
        // lists can be compared by reference.
        for (int i = 0; i < 7; i++) Setup.smallBlads.Add(new Texture2D(1, 1));
        for (int i = 0; i < 9; i++) Setup.smallBackgrounds.Add(new Texture2D(1, 1));
    }

    [Fact]
    public void OnlyLockedItemsFillTheGiftListsInStepWithTheirIndices()
    {
        Game.Reset();
        Thumbs();
        // Index 0 is unlocked from the start for both swords and backgrounds.
        Assert.True(Setup.CheckUnlocked(0) && Setup.CheckUnlockedBackground(0));
        Assert.False(Setup.CheckUnlocked(3) || Setup.CheckUnlockedBackground(2));
        Setup.UnlockSword(3);
        Setup.UnlockBackground(2);
        Assert.True(Setup.CheckUnlocked(3) && Setup.CheckUnlockedBackground(2));
        // Sword 6 is still locked. Background 9 lies past the nine backgrounds and sword −1 before
        // the first; both read as locked.
        Assert.False(Setup.CheckUnlocked(6) || Setup.CheckUnlockedBackground(9) || Setup.CheckUnlocked(-1));

        // Each fill lists the locked indices in ascending order, together with the thumbnail at
        // each one, so the two lists stay aligned.
        Setup.FillInSwords();
        Setup.FillInBackgrounds();
        Assert.Equal(new[] { 1, 2, 4, 5 }, Setup.bladSelectionIndex);
        Assert.Equal(Setup.bladSelectionIndex.ConvertAll(i => Setup.smallBlads[i]), Setup.bladsThumps);
        Assert.Equal(new[] { 1, 3, 4, 5, 6, 7, 8 }, Setup.backgroundSelectionIndex);
        Assert.Equal(Setup.backgroundSelectionIndex.ConvertAll(i => Setup.smallBackgrounds[i]), Setup.backgroundThumps);
    }

    [Fact]
    public void GiftsNeedMoreThanOneHundredGoldAndSomethingLocked()
    {
        Game.Reset();
        Thumbs();
        // 100 is refused and 101 accepted, so gifts need strictly more than 100 gold.
        PlayerManager.goldNumberStatic = 100;
        Assert.False(Setup.CanHaveMoreGifts());
        PlayerManager.goldNumberStatic = 101;
        Assert.True(Setup.CanHaveMoreGifts());
        for (int i = 1; i < 9; i++) Setup.UnlockBackground(i);
        Assert.True(Setup.CanHaveMoreGifts());                        // swords are still locked
        // With swords 1 to 5 and every background unlocked, nothing remains to gift.
        for (int i = 1; i < 6; i++) Setup.UnlockSword(i);
        Assert.False(Setup.CanHaveMoreGifts());
    }

    [Fact]
    public void PurchaseIsRefusedAboveTheGoldAndTakesItOffOtherwise()
    {
        Game.Reset();
        // The gold is stored before the PlayerManager is added, so the manager starts from 120.
        PlayerPrefs.SetInt("GOLD_NUMBER", 120);
        new GameObject("Player").AddComponent<PlayerManager>();
        // 121 against 120 gold is refused, and the stored gold is left as it was.
        GlobalEventManager.Broadcast(GlobalEvent.CONFIRM_PURCHASE_ITEM, 0, 121);
        Assert.Equal(120, PlayerPrefs.GetInt("GOLD_NUMBER"));
        // A price equal to the gold is accepted and brings both the stored and the static gold to
        // 0.
        GlobalEventManager.Broadcast(GlobalEvent.CONFIRM_PURCHASE_ITEM, 0, 120);
        Assert.Equal(0, PlayerPrefs.GetInt("GOLD_NUMBER"));
        Assert.Equal(0, PlayerManager.goldNumberStatic);
    }
}
