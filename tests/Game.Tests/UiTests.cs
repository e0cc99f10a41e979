/*
 * Tests of UI behaviour components: button clicks, presses and long presses, drag ghosts and
 * hand-off to a ScrollRect, swipes, a clamped joystick, camera following, outline mesh effects,
 * per-object parameters and labels placed over world targets. Each test builds its GameObjects by
 * hand, feeds pointer events made by UiDemo.Pointer straight into the handlers, and steps the
 * engine loop with BattleScene.Frames. The order of calls is part of each test: components first
 * get a frame to start, then events are sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static BattleScene;
using static UiDemo;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which matters because they all share the
/// engine loop and scene.
/// </summary>
[Collection("Engine")]
public class UiTests
{
    public UiTests()
    {
        // xUnit makes a new instance for each test, so every test starts from a reset loop.
        EngineLoop.Reset();
    }

    [Fact]
    public void ButtonClicksPassTheBoundParamsAndTwoQuickClicksAreADoubleClick()
    {
        GameObject go = new GameObject("OkButton");
        go.AddComponent<Button>();
        List<string> log = new List<string>();
        ButtonEventListener.Bind(go, "onClick", (g, i, s) => log.Add("click " + i + " " + s), 1, "a");
        ButtonEventListener.Bind(go, "onHover", (g, i, s) => log.Add("hover"), 7, "x");
        // After its first frame the listener is expected to have removed the Button component it
        // found.
        Frames(1, 1f);
        Assert.Null(go.GetComponent<Button>());

        ButtonEventListener listener = ButtonEventListener.Get(go);
        listener.OnPointerClick(Pointer(5, 5));
        listener.TriggerButton(3, null);
        // The params from the last Bind, 7 and "x", apply to every event. TriggerButton(3, null)
        // replaces the int but keeps "x" for the null string.
        Assert.Equal(new[] { "click 7 x", "click 3 x" }, log);

        log.Clear();
        ButtonEventListener.Bind(go, "onDoubleClick", (g, i, s) => log.Add("double"), 7, "x");
        Frames(1, 0.5f);
        listener.OnPointerClick(Pointer(5, 5));
        Frames(1, 0.2f);
        listener.OnPointerClick(Pointer(5, 5));
        Frames(1, 0.2f);
        listener.OnPointerClick(Pointer(5, 5));
        // Clicks 0.2 s apart: the second counts as a double click, and the third begins a new
        // sequence, so it is a plain click again.
        Assert.Equal(new[] { "click 7 x", "double", "click 7 x" }, log);
    }

    [Fact]
    public void ButtonHoldFiresLongPressAndPressTintsScaleAndHighlight()
    {
        GameObject go = new GameObject("SkillButton");
        Text label = go.AddComponent<Text>();
        label.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        List<string> log = new List<string>();
        ButtonEventListener.Bind(go, "onPress", (g, i, s) => log.Add("press"), 0, "");
        ButtonEventListener.Bind(go, "longPress", (g, i, s) => log.Add("long"), 0, "");
        ButtonEventListener.Bind(go, "onClick", (g, i, s) => log.Add("click"), 0, "");
        ButtonEventListener listener = ButtonEventListener.Get(go);
        // Both makes a press apply the scale change and the colour tint together.
        listener.actionType = ButtonEventListener.ButtonTransition.Both;
        Frames(1, 1f);

        listener.OnPointerDown(Pointer(5, 5));
        Frames(6, 0.1f);
        Assert.Equal(new Vector3(0.85f, 0.85f, 0.85f), go.transform.localScale);
        // After 0.6 s held, the scale is 0.85, the grey 0.5 label is lightened by 0.15, and the
        // long press has fired.
        Assert.Equal(new Color(0.65f, 0.65f, 0.65f, 1f), label.color);
        listener.OnPointerUp(Pointer(5, 5));
        // Release restores the colour at once; the scale goes back to one over the following
        // frames.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), label.color);
        Frames(1, 0.02f);
        // No click event came from the event system, so the release sends it at the end of the frame.
        Assert.Equal(new[] { "long", "click" }, log);
        Frames(20, 0.02f);
        Assert.Equal(Vector3.one, go.transform.localScale);

        log.Clear();
        listener.OnPointerDown(Pointer(5, 5));
        Frames(2, 0.1f);
        // The release comes 25 units from pressPosition, so it counts as moved: neither a click
        // nor a long press is sent, only the press.
        PointerEventData moved = Pointer(5, 30);
        moved.pressPosition = new Vector2(5, 5);
        listener.OnPointerUp(moved);
        Frames(1, 0.02f);
        Assert.Equal(new[] { "press" }, log);
    }

    [Fact]
    public void DragEventMovesTheGhostAndHandsHorizontalDragsToTheScrollRect()
    {
        GameObject list = UiObject("List", null, 0, 0, 800, 600);
        GameObject cell = UiObject("Cell", list.transform, 100, 50, 80, 80);
        GameObject ghost = UiObject("Ghost", list.transform, 0, 0, 80, 80);
        ghost.AddComponent<CanvasGroup>();
        ghost.SetActive(false);
        GameObject slot = UiObject("Slot", list.transform, 300, 300, 80, 80);
        GameObject icon = UiObject("Icon", slot.transform, 0, 0, 60, 60);
        DragEvent drag = cell.AddComponent<DragEvent>();
        drag.cellShow = ghost;
        drag.bFindParent = true;
        GameObject dropped = null;
        drag.onEndDrag = (start, end) => dropped = end;
        Frames(1, 0.02f);

        drag.OnBeginDrag(Pointer(110, 60, 3, 4));
        Assert.True(ghost.activeSelf);
        Assert.Equal(0.5f, ghost.GetComponent<CanvasGroup>().alpha);
        // The grab offset is kept: the drag starts at (110, 60) on a cell at (100, 50), so a
        // pointer at (300, 310) puts the ghost at (290, 300).
        drag.OnDrag(Pointer(300, 310));
        Assert.Equal(new Vector3(290, 300, 0), ghost.transform.position);
        PointerEventData end = Pointer(300, 310);
        end.pointerCurrentRaycast.gameObject = icon;
        drag.OnEndDrag(end);
        // The raycast hits icon, and with bFindParent set the drop reported is icon's parent,
        // slot.
        Assert.Same(slot, dropped);
        Assert.False(ghost.activeSelf);

        GameObject content = UiObject("Content", list.transform, 0, 0, 800, 80);
        drag.dragLisener = list.AddComponent<ScrollRect>();
        drag.dragLisener.content = content.GetComponent<RectTransform>();
        drag.sendToLisenerWhenDragHorizontal = true;
        dropped = null;
        drag.OnBeginDrag(Pointer(110, 60, 10, 4));
        drag.OnDrag(Pointer(60, 62));
        drag.OnEndDrag(end);
        // Sent to the ScrollRect, the drag moves its content by the pointer's movement, (60-110,
        // 62-60) = (-50, 2), and reports no drop.
        Assert.Equal(new Vector3(-50, 2, 0), content.transform.localPosition);
        Assert.Null(dropped);
    }

    [Fact]
    public void DragMonReportsOnlySwipesPastTheThreshold()
    {
        GameObject card = new GameObject("Card");
        DragMon mon = card.AddComponent<DragMon>();
        List<string> log = new List<string>();
        mon.onPress = g => log.Add("press");
        mon.onUp = g => log.Add("up");
        mon.onEndDrag = g => log.Add("swipe");

        foreach (float endY in new[] { 300f, 400f })
        {
            mon.OnPointerDown(Pointer(0, 100));
            mon.OnBeginDrag(Pointer(0, 100));
            mon.OnDrag(Pointer(0, endY));
            mon.OnEndDrag(Pointer(0, endY));
            mon.OnPointerUp(Pointer(0, endY));
        }
        // The 200-unit swipe reports press and up. The 300-unit swipe reports press and swipe, and
        // no up.
        Assert.Equal(new[] { "press", "up", "press", "swipe" }, log);

        // Without onPress bound, a tap after that swipe still reports up.
        mon.onPress = null;
        mon.OnPointerDown(Pointer(0, 100));
        mon.OnPointerUp(Pointer(0, 100));
        Assert.Equal("up", log[log.Count - 1]);
    }

    [Fact]
    public void DragToPointKeepsTheHandleInsideTheShrunkArea()
    {
        GameObject area = UiObject("Area", null, 0, 0, 400, 300);
        GameObject handle = UiObject("Handle", area.transform, 0, 0, 100, 100);
        GameObject knob = UiObject("Knob", handle.transform, 0, 0, 40, 40);
        DragToPoint joystick = handle.AddComponent<DragToPoint>();
        joystick.RectTransform = area.GetComponent<RectTransform>();
        joystick.Target = knob;
        int drags = 0;
        int ends = 0;
        joystick.onDrag = g => drags++;
        joystick.onEndDrag = g => ends++;
        Frames(1, 0.02f);
        // The area is expected to shrink by 50 on each axis, which leaves half-extents of 175 by
        // 125.
        Assert.Equal(new Vector2(350, 250), joystick.RectTransform.sizeDelta);

        joystick.OnDrag(Pointer(170, -120));
        Assert.Equal(new Vector3(170, -120, 0), knob.transform.position);
        joystick.OnDrag(Pointer(180, 0));
        // x = 180 is past the half-width of 175, so this drag leaves the knob in place and is not
        // counted.
        Assert.Equal(new Vector3(170, -120, 0), knob.transform.position);
        joystick.OnEndDrag(Pointer(180, 0));
        Assert.Equal(1, drags);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void FollowToSceneCameraCopiesTheCameraPosition()
    {
        GameObject cam = new GameObject("SceneCamera");
        FollowToSceneCamera follower = new GameObject("Sky").AddComponent<FollowToSceneCamera>();
        follower.camera_tf = cam.transform;
        cam.transform.position = new Vector3(1, 2, 3);
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        Frames(1, 0.02f);
        Assert.Equal(new Vector3(1, 2, 3), follower.transform.position);
        // Only the position is copied; the camera's 90° turn leaves the rotation at identity.
        Assert.Equal(Quaternion.identity, follower.transform.rotation);
    }

    [Fact]
    public void Outline8AddsEightShadowCopiesAndModifiedShadowKeepsTheMesh()
    {
        VertexHelper quad = new VertexHelper();
        float[,] corners = { { 0, 0 }, { 0, 10 }, { 10, 10 }, { 10, 0 } };
        for (int i = 0; i < 4; i++)
        {
            quad.AddVert(new UIVertex { position = new Vector3(corners[i, 0], corners[i, 1], 0), color = new Color32(255, 255, 255, 255) });
        }
        quad.AddTriangle(0, 1, 2);
        quad.AddTriangle(2, 3, 0);
        GameObject label = new GameObject("Label");
        label.AddComponent<ModifiedShadow>().ModifyMesh(quad);
        // The two triangles become six listed vertices, and the shadow adds no copies.
        Assert.Equal(6, quad.currentVertCount);

        Outline8 outline = label.AddComponent<Outline8>();
        outline.enabled = false;
        outline.ModifyMesh(quad);
        Assert.Equal(6, quad.currentVertCount);
        outline.enabled = true;
        outline.ModifyMesh(quad);
        // 54 = 9 × 6: eight copies shifted by one unit, then the original.
        Assert.Equal(54, quad.currentVertCount);
        UIVertex v = new UIVertex();
        float[,] shifts = { { 1, -1 }, { 1, 0 }, { 1, 1 }, { 0, 1 }, { -1, -1 }, { 0, -1 }, { -1, 1 }, { -1, 0 }, { 0, 0 } };
        for (int k = 0; k < 9; k++)
        {
            // Vertex k*6+2 is the (10, 10) corner of copy k. The copies carry alpha 128 and the
            // original keeps 255.
            quad.PopulateUIVertex(ref v, k * 6 + 2);
            Assert.Equal(new Vector3(10 + shifts[k, 0], 10 + shifts[k, 1], 0), v.position);
            Assert.Equal(k < 8 ? 128 : 255, v.color.a);
        }
    }

    [Fact]
    public void ComponentDataIsAddedOnceAndGivesEmptyParamsOutOfRange()
    {
        GameObject go = new GameObject("Item");
        ComponentData data = ComponentData.Get(go);
        // A second Get returns the component added by the first instead of adding another.
        Assert.Same(data, ComponentData.Get(go));
        data.Params = new[] { "gold" };
        Assert.Equal("gold", data.GetParam(0));
        Assert.Equal("", data.GetParam(1));
        Assert.Equal("", data.GetParam(-1));
    }

    [Fact]
    public void UIFollowTargetPlacesTheLabelOverTheTarget()
    {
        Camera game = new GameObject("SceneCamera").AddComponent<Camera>();
        game.transform.position = new Vector3(0, 0, -10);
        Camera ui = new GameObject("UICamera").AddComponent<Camera>();
        ui.orthographic = true;
        ui.orthographicSize = 360;
        Scene.StartUpScene._sceneCamera = game;
        GameObject hero = new GameObject("Hero");
        hero.transform.position = new Vector3(2, 1, 0);
        GameObject label = new GameObject("HpBar");
        new GameObject("Bar").transform.SetParent(label.transform);
        UIFollowTarget follow = label.AddComponent<UIFollowTarget>();
        follow.target = hero.transform;
        follow.uiCamera = ui;
        follow.bAdjustScale = true;
        follow.fDefaultDis = 10;
        follow.fScaleRate = 0.05f;
        List<float> distances = new List<float>();
        follow.updateCallback = (id, obj, dis) => distances.Add(dis);
        Frames(1, 0.02f);

        // (2, 1) at depth 10 in a 60° view is 0.597, 0.587 of a 1280 x 720 screen.
        Assert.Equal(new Vector3(124, 62, 0), label.transform.localPosition);
        Assert.True(label.transform.GetChild(0).gameObject.activeSelf);
        // The expected scale fits 1 - (distance - fDefaultDis) * fScaleRate. The hero is √105 ≈
        // 10.25 from the camera, which gives about 0.988.
        Assert.InRange(label.transform.localScale.x, 0.98f, 0.99f);
        hero.transform.position = new Vector3(0, 0, -20);
        Frames(1, 0.02f);
        // Moved behind the camera, the target hides the label's child, but the callback still
        // runs, once per frame.
        Assert.False(label.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(2, distances.Count);

        UIFollowTarget lost = new GameObject("Lost").AddComponent<UIFollowTarget>();
        Frames(1, 0.02f);
        // With no target set, the follower is expected to disable itself.
        Assert.False(lost.enabled);
    }
}
