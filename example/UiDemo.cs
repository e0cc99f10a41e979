/*
 * Builds an orthographic UI camera and a scene camera and stores them on Scene.StartUpScene. It
 * then runs each UI helper in turn by calling its pointer and drag handlers directly and printing
 * what changes. Pointer makes the event objects those handlers take, and UiObject makes
 * RectTransform objects placed in their parent's local space. Each section creates its own objects
 * and moves time on with BattleScene.Frames between calls, so the order of calls inside a section
 * is the order of events the helper sees.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static BattleScene;

/// <summary>
/// The UI helpers' jobs, driven as Unity's event system and the Lua UI scripts would drive them.
/// </summary>
public static class UiDemo
{
    public static void Run()
    {
        EngineLoop.Reset();
        Camera ui = new GameObject("UICamera").AddComponent<Camera>();
        ui.orthographic = true;
        // orthographicSize is half the view height, so the UI camera sees 720 units from top to
        // bottom: the height of the 1280 by 720 bag in DragGhost.
        ui.orthographicSize = 360;
        Camera scene = new GameObject("SceneCamera").AddComponent<Camera>();
        scene.transform.position = new Vector3(0, 5, -10);
        // These must be set before any section runs: Pointer reads _uiCamera on every call, and
        // CameraFollower moves _sceneCamera.
        Scene.StartUpScene._uiCamera = ui;
        Scene.StartUpScene._sceneCamera = scene;
        Frames(1, 1f);

        Buttons();
        DragGhost();
        Swipe();
        Joystick();
        FollowTarget(ui);
        CameraFollower();
        TextOutline();
        Data();
    }

    /// <summary>
    /// The press position equals the position, so only delta tells a handler which way the pointer
    /// went: in DragGhost, (2, 6) is mostly upward and (12, 2) mostly sideways.
    /// </summary>
    public static PointerEventData Pointer(float x, float y, float dx = 0f, float dy = 0f)
    {
        return new PointerEventData
        {
            position = new Vector2(x, y),
            pressPosition = new Vector2(x, y),
            delta = new Vector2(dx, dy),
            pressEventCamera = Scene.StartUpScene._uiCamera
        };
    }

    /// <summary>
    /// With a parent the position is local to it; with a null parent, as for Bag and StickArea, it
    /// is a world position. A new RectTransform has its anchors at one point, so sizeDelta here is
    /// the plain width and height.
    /// </summary>
    public static GameObject UiObject(string name, Transform parent, float x, float y, float w, float h)
    {
        GameObject go = new GameObject(name);
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.SetParent(parent);
        rt.localPosition = new Vector3(x, y, 0f);
        rt.sizeDelta = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// This has the callback shape Bind takes: the object, then the int and string given to Bind
    /// (101 and "shop" for the shop button).
    /// </summary>
    private static void Print(GameObject go, int iParam, string sParam)
    {
        Console.WriteLine("  Lua callback on {0}: iParam {1}, sParam \"{2}\"", go.name, iParam, sParam);
    }

    private static void Buttons()
    {
        Console.WriteLine("== ButtonEventListener");
        GameObject shop = new GameObject("ShopButton");
        // The grey start colour (0.5, 0.5, 0.5) makes any change in the colour printed after press
        // and release easy to spot.
        shop.AddComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
        ButtonEventListener.Bind(shop, "onClick", Print, 101, "shop");
        ButtonEventListener.Bind(shop, "onDoubleClick", (g, i, s) => Console.WriteLine("  double click on " + g.name), 101, "shop");
        ButtonEventListener listener = ButtonEventListener.Get(shop);
        listener.actionType = ButtonEventListener.ButtonTransition.Both;
        Frames(1, 0.5f);
        Console.WriteLine("click:");
        listener.OnPointerClick(Pointer(640, 360));
        // This one step puts the two clicks 0.2 s apart, the gap the next printed line names.
        Frames(1, 0.2f);
        Console.WriteLine("a second click 0.2 s later:");
        listener.OnPointerClick(Pointer(640, 360));

        Frames(1, 0.5f);
        listener.OnPointerDown(Pointer(640, 360));
        // Five steps of 0.02 s give the press 0.1 s before its scale and colour are read.
        Frames(5, 0.02f);
        Console.WriteLine("pressed: scale {0:F2}, colour {1}", shop.transform.localScale.x, shop.GetComponent<Text>().color);
        Console.WriteLine("released without a click event (the click comes at the end of the frame):");
        listener.OnPointerUp(Pointer(640, 360));
        // Three steps (0.06 s) after release, then ten more (0.26 s in all), show the scale
        // part-way and later, with the colour.
        Frames(3, 0.02f);
        Console.WriteLine("  scale {0:F2}", shop.transform.localScale.x);
        Frames(10, 0.02f);
        Console.WriteLine("  scale {0:F2}, colour {1}", shop.transform.localScale.x, shop.GetComponent<Text>().color);

        GameObject skill = new GameObject("SkillButton");
        ButtonEventListener.Bind(skill, "onPress", (g, i, s) => Console.WriteLine("  onPress"), 0, "");
        ButtonEventListener.Bind(skill, "longPress", (g, i, s) => Console.WriteLine("  longPress"), 0, "");
        ButtonEventListener held = ButtonEventListener.Get(skill);
        Frames(1, 0.02f);
        // The step is 0.1 s, so the holds last 0.2 s and 0.6 s, and the output shows which of
        // onPress and longPress each one fires.
        foreach (int frames in new[] { 2, 6 })
        {
            Console.WriteLine("hold for {0:F1} s:", frames * 0.1f);
            held.OnPointerDown(Pointer(100, 100));
            Frames(frames, 0.1f);
            held.OnPointerUp(Pointer(100, 100));
        }
    }

    private static void DragGhost()
    {
        Console.WriteLine("== DragEvent (bag cell onto a slot)");
        // Bag sits at the world origin, so its children's local positions are also world
        // positions: Cell is centred at (-200, 100) and Slot at (200, -100).
        GameObject bag = UiObject("Bag", null, 0, 0, 1280, 720);
        GameObject cell = UiObject("Cell", bag.transform, -200, 100, 80, 80);
        GameObject ghost = UiObject("Ghost", bag.transform, 0, 0, 80, 80);
        // The ghost starts hidden with a CanvasGroup; the line after OnBeginDrag prints whether it
        // was shown and at what alpha.
        ghost.AddComponent<CanvasGroup>();
        ghost.SetActive(false);
        GameObject slot = UiObject("Slot", bag.transform, 200, -100, 80, 80);
        GameObject icon = UiObject("Icon", slot.transform, 0, 0, 60, 60);
        GameObject content = UiObject("Content", bag.transform, 0, 0, 1280, 80);
        // The ScrollRect is the drag's listener; the content position printed at the end shows
        // whether the sideways drag moved the list.
        ScrollRect scroll = bag.AddComponent<ScrollRect>();
        scroll.content = content.GetComponent<RectTransform>();
        DragEvent drag = cell.AddComponent<DragEvent>();
        drag.cellShow = ghost;
        drag.bFindParent = true;
        drag.sendToLisenerWhenDragHorizontal = true;
        drag.dragLisener = scroll;
        drag.onBeginDrag = g => Console.WriteLine("  onBeginDrag " + g.name);
        drag.onEndDrag = (g, target) => Console.WriteLine("  onEndDrag {0} onto {1}", g.name, target.name);
        Frames(1, 0.02f);

        // Screen (450, 470) is world (-190, 110): 10 units right of and above the cell's centre.
        drag.OnBeginDrag(Pointer(450, 470, 2, 6));
        Console.WriteLine("  ghost shown {0} at alpha {1}", ghost.activeSelf, ghost.GetComponent<CanvasGroup>().alpha);
        // By the mapping in the comment above (screen minus (640, 360)), screen (850, 270) is
        // world (210, -90), which is 10 right of and above Slot's centre: the same offset the drag
        // began with from the cell.
        drag.OnDrag(Pointer(850, 270));
        Console.WriteLine("  ghost at {0}", ghost.transform.position);
        PointerEventData drop = Pointer(850, 270);
        // The drop reports Icon, a child of Slot, as under the pointer. bFindParent was set to
        // true, and onEndDrag prints whichever target it is given.
        drop.pointerCurrentRaycast.gameObject = icon;
        drag.OnEndDrag(drop);
        Console.WriteLine("a sideways drag scrolls the list instead:");
        // The delta (12, 2) is mostly sideways. The move to (350, 472) is 100 left and 2 up from
        // the press.
        drag.OnBeginDrag(Pointer(450, 470, 12, 2));
        drag.OnDrag(Pointer(350, 472));
        // The same drop event, still pointing at Icon, ends the sideways drag.
        drag.OnEndDrag(drop);
        Console.WriteLine("  list content at {0}", content.transform.localPosition);
    }

    private static void FollowTarget(Camera ui)
    {
        Console.WriteLine("== UIFollowTarget (HP label over a hero)");
        GameObject hero = new GameObject("Hero");
        // The hero moves 2 units right after each print, so the three frames show it at (2, 1, 0),
        // (4, 1, 0) and (6, 1, 0).
        hero.transform.position = new Vector3(2, 1, 0);
        GameObject label = new GameObject("HpLabel");
        // Bar is the label's only child, the one GetChild(0) reads for the shown flag.
        new GameObject("Bar").transform.SetParent(label.transform);
        UIFollowTarget follow = label.AddComponent<UIFollowTarget>();
        follow.target = hero.transform;
        follow.uiCamera = ui;
        for (int i = 0; i < 3; i++)
        {
            Frames(1, 0.1f);
            Console.WriteLine("  hero at {0}: label at {1}, shown {2}", hero.transform.position, label.transform.localPosition, label.transform.GetChild(0).gameObject.activeSelf);
            hero.transform.position += new Vector3(2, 0, 0);
        }
    }

    private static void Swipe()
    {
        Console.WriteLine("== DragMon (swipe a card up by more than 250 px)");
        DragMon mon = new GameObject("Card").AddComponent<DragMon>();
        mon.onPress = g => { };
        mon.onUp = g => Console.WriteLine("  onUp");
        mon.onEndDrag = g => Console.WriteLine("  onEndDrag (swiped up)");
        // Both drags start at y 100, so they go up 200 px and 300 px. Only the second is beyond
        // the 250 px the header names.
        foreach (float y in new[] { 300f, 400f })
        {
            Console.WriteLine("drag from y 100 to y {0}:", y);
            mon.OnPointerDown(Pointer(0, 100));
            mon.OnBeginDrag(Pointer(0, 100));
            mon.OnDrag(Pointer(0, y));
            mon.OnEndDrag(Pointer(0, y));
            mon.OnPointerUp(Pointer(0, y));
        }
    }

    private static void Joystick()
    {
        Console.WriteLine("== DragToPoint (joystick)");
        // As created, the area is 400 by 300 and centred at world (-440, -160). The size printed
        // after the first frame shows what it shrinks to.
        GameObject area = UiObject("StickArea", null, -440, -160, 400, 300);
        GameObject handle = UiObject("Stick", area.transform, 0, 0, 100, 100);
        GameObject knob = UiObject("Knob", handle.transform, 0, 0, 40, 40);
        DragToPoint stick = handle.AddComponent<DragToPoint>();
        stick.RectTransform = area.GetComponent<RectTransform>();
        stick.Target = knob;
        stick.onDrag = g => Console.WriteLine("  onDrag: knob at " + knob.transform.position);
        stick.onEndDrag = g => Console.WriteLine("  onEndDrag");
        Frames(1, 0.02f);
        Console.WriteLine("  area shrunk to {0}", stick.RectTransform.sizeDelta);
        // Screen (300, 250) is world (-340, -110), which is 100 left of and 50 above the area's
        // centre. Screen (600, 250) is world (-40, -110), which is 400 right of the centre.
        stick.OnDrag(Pointer(300, 250));
        Console.WriteLine("pointer outside the area: the knob stays");
        stick.OnDrag(Pointer(600, 250));
        stick.OnEndDrag(Pointer(600, 250));
    }

    private static void CameraFollower()
    {
        Console.WriteLine("== FollowToSceneCamera");
        FollowToSceneCamera sky = new GameObject("SkyBox").AddComponent<FollowToSceneCamera>();
        // The follower gets the camera's transform before the camera moves, so the one frame that
        // follows shows it tracking the new position.
        sky.camera_tf = Scene.StartUpScene._sceneCamera.transform;
        Scene.StartUpScene._sceneCamera.transform.position = new Vector3(3, 5, -12);
        Frames(1, 0.02f);
        Console.WriteLine("  camera moved to (3, 5, -12): sky box at {0}", sky.transform.position);
    }

    private static void TextOutline()
    {
        Console.WriteLine("== Outline8 and ModifiedShadow (one glyph quad)");
        GameObject label = new GameObject("Title");
        // Both effects sit on one label, but each gets its own fresh quad. The vertex count
        // printed therefore shows what that effect alone made of the 4 vertices put in.
        foreach (BaseMeshEffect effect in new BaseMeshEffect[] { label.AddComponent<ModifiedShadow>(), label.AddComponent<Outline8>() })
        {
            VertexHelper quad = new VertexHelper();
            // The quad is a white 20 by 20 square. The first vertex printed shows where the effect
            // left vertex 0 and what colour it gave it.
            quad.AddVert(new UIVertex { position = new Vector3(0, 0, 0), color = new Color32(255, 255, 255, 255) });
            quad.AddVert(new UIVertex { position = new Vector3(0, 20, 0), color = new Color32(255, 255, 255, 255) });
            quad.AddVert(new UIVertex { position = new Vector3(20, 20, 0), color = new Color32(255, 255, 255, 255) });
            quad.AddVert(new UIVertex { position = new Vector3(20, 0, 0), color = new Color32(255, 255, 255, 255) });
            quad.AddTriangle(0, 1, 2);
            quad.AddTriangle(2, 3, 0);
            effect.ModifyMesh(quad);
            UIVertex first = new UIVertex();
            quad.PopulateUIVertex(ref first, 0);
            Console.WriteLine("  {0}: {1} vertices, the first at {2} in {3}", effect.GetType().Name, quad.currentVertCount, first.position, first.color);
        }
    }

    private static void Data()
    {
        Console.WriteLine("== ComponentData");
        GameObject item = new GameObject("Item");
        ComponentData data = ComponentData.Get(item);
        data.Params = new[] { "gold", "100" };
        // The first check shows whether a second Get returns the same component. Index 5 lies past
        // the two params set, so the third value printed shows what GetParam gives out of range.
        Console.WriteLine("  same component on a second Get: {0}; params: \"{1}\", \"{2}\", out of range \"{3}\"",
            ComponentData.Get(item) == data, data.GetParam(0), data.GetParam(1), data.GetParam(5));
    }
}
