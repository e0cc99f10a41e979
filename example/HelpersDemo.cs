/*
 * Drives six helpers in a fixed order, each section resetting the engine loop first. Heads points
 * the persistent data path at a fresh temp folder and loads avatars from a local PngServer three
 * ways: a first download, a repeat of the same key, and a key whose png and ini entry are already
 * on disk. The request counts printed show which loads reached the server. Levels and Heroes print
 * config read from files. EntityStates and ClickMove load model 31005 through LoadModel and step
 * frames so its animation events print. Spawn builds a PlayerSpawnInfo by hand and turns it into
 * hero data.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using battleClient.playerControl;
using battleConfig;
using battleServer.player;
using HeroData;
using player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static BattleScene;

/// <summary>
/// The remaining helpers' jobs: avatar loading, level config, hero data, entity states,
/// click-to-move and spawn info, driven as the game's scene and Lua scripts would drive them.
/// </summary>
public static class HelpersDemo
{
    // A 1 x 1 PNG, the avatar the local server hands out.
    private static readonly byte[] s_png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    public static void Run()
    {
        Heads();
        Levels();
        Heroes();
        EntityStates();
        ClickMove();
        Spawn();
    }

    /// <summary>
    /// Steps one 0.02 s frame between load and createModel.
    /// </summary>
    private static Model LoadModel(string id)
    {
        Model model = new Model(id, "Model" + id, Vector3.zero, null);
        model.load();
        Frames(1, 0.02f);
        model.createModel();
        return model;
    }

    private static void Heads()
    {
        Console.WriteLine("== GameHeadLoader (avatars from a server on 127.0.0.1)");
        EngineLoop.Reset();
        // A Guid in "N" format is 32 hex digits with no hyphens, so every run gets its own folder.
        string dir = Path.Combine(Path.GetTempPath(), "battle-demo-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        // A previous session left player-2's avatar on disk.
        Directory.CreateDirectory(dir + "/Icon");
        File.WriteAllBytes(dir + "/Icon/player-2.png", s_png);
        // The ini maps player-2 to the same URL used at the third LoadHead, matching the png
        // already written.
        File.WriteAllText(dir + "/Icon/IconConfig.ini", "[IconList]\nplayer-2=http://127.0.0.1:9/old.png\n");

        using (PngServer server = new PngServer(s_png))
        {
            string root = server.Root;

            GameHeadLoader loader = new GameObject("HeadLoader").AddComponent<GameHeadLoader>();
            RawImage head = new GameObject("Head1").AddComponent<RawImage>();
            loader.LoadHead(root + "player-1.png", head, "player-1");
            // Polls for at most 500 frames of 0.02 s, sleeping 5 ms of real time in each so the
            // listener's thread can answer; it stops as soon as a texture is set.
            for (int i = 0; i < 500 && head.texture == null; i++)
            {
                Frames(1, 0.02f);
                Thread.Sleep(5);
            }
            Console.WriteLine("player-1: downloaded = {0}, saved png = {1} bytes, requests = {2}", head.texture != null,
                new FileInfo(dir + "/Icon/player-1.png").Length, server.Served);
            Console.WriteLine("IconConfig.ini now:\n  " + File.ReadAllText(dir + "/Icon/IconConfig.ini").TrimEnd().Replace("\n", "\n  "));

            RawImage again = new GameObject("Head1b").AddComponent<RawImage>();
            // Same key again; the texture reference and the request count show whether a second
            // request was made.
            loader.LoadHead(root + "player-1.png", again, "player-1");
            Console.WriteLine("player-1 again: same texture from memory = {0}, requests = {1}", again.texture == head.texture, server.Served);

            RawImage old = new GameObject("Head2").AddComponent<RawImage>();
            loader.LoadHead("http://127.0.0.1:9/old.png", old, "player-2");
            Frames(2, 0.02f);
            Console.WriteLine("player-2: read from its png on disk = {0}, requests = {1}", old.texture != null, server.Served);
        }
        // Runs after the using block has closed the listener; the true flag removes the folder
        // with its files.
        Directory.Delete(dir, true);
    }

    private static void Levels()
    {
        Console.WriteLine("== LevelConfigData (Config/LevesDataConfig.xml)");
        EngineLoop.Reset();
        LevelConfigData levels = LevelConfigData.getInstance();
        foreach (LevelInfo level in levels._dictLevels.Values)
        {
            Console.WriteLine("level {0}: {1} hero spawn points, {2} triggers, {3} monsters", level, level.statisticInfoHero(),
                level.statisticInfoTrigger(), level.statisticInfoMonster());
            foreach (LevelInfo.TriggerInfo trigger in level.Triggers)
            {
                Console.WriteLine("  trigger {0} at {1} s: {2}", trigger.Info.Name, trigger.TriggerTime,
                    string.Join(", ", trigger.Monsters.Select(m => m.id + " at (" + m.Position + ")")));
            }
        }
        // Level 9's name is quoted so an empty result still shows.
        Console.WriteLine("map of level 1: {0}; of level 9: \"{1}\"", levels.getLevelMapName("1"), levels.getLevelMapName("9"));
        // The first hero spawn string of level 1 goes to a Vector3 and back, showing the round
        // trip.
        Vector3 born = LevelConfigData.xmlStringToVector3(levels.getLevelInfo("1").Heros[0].Position);
        Console.WriteLine("first hero spawn point: {0}, written back as \"{1}\"", born, LevelConfigData.vector3ToXmlString(born));
    }

    private static void Heroes()
    {
        Console.WriteLine("== DataHero (Config/HeroBaseConfig.json)");
        EngineLoop.Reset();
        DataHero hero = new DataHero(31005u);
        // Sets the level on the fourth entry before its SkillIdWithLv is read.
        hero.SkillList[3].Lv = 1;
        Console.WriteLine("hero {0}: model {1}, skills in order 2,3,4,1: {2}; skill 1 with level: {3}; hero[\"Category\"] = {4}",
            hero.Id, hero.ViewId, string.Join(", ", hero.SkillList.Select(s => s.Id)), hero.SkillList[3].SkillIdWithLv, hero["Category"]);
    }

    private static void EntityStates()
    {
        Console.WriteLine("== Entity.changeState");
        EngineLoop.Reset();
        Model model = LoadModel("31005");
        model.ModelRootObj.GetComponent<ModelObjectBehaviour>().onAnimationEvent +=
            (id, name, obj) => Console.WriteLine("  clip {0} event {1}", id, name);
        Entity entity = new Entity();
        entity.PlayerModel = model;
        // Idle is given twice in a row, with a frame stepped after each change, so any clip events
        // print per state.
        foreach (EntityState state in new[] { EntityState.Attack, EntityState.Idle, EntityState.Idle })
        {
            Console.WriteLine("changeState({0})", state);
            entity.changeState(state);
            Frames(1, 0.02f);
        }
    }

    private static void ClickMove()
    {
        Console.WriteLine("== ClickToMove");
        EngineLoop.Reset();
        Camera cam = new GameObject("SceneCamera").AddComponent<Camera>();
        cam.transform.position = new Vector3(3f, 10f, -6f);
        // The screen centre lies on the camera's view axis, which passes through (3, 0, 2).
        cam.transform.LookAt(new Vector3(3f, 0f, 2f));
        Scene.StartUpScene._sceneCamera = cam;
        Model model = LoadModel("31005");
        model.ModelRootObj.GetComponent<ModelObjectBehaviour>().onAnimationEvent +=
            (id, name, obj) => Console.WriteLine("  clip {0} event {1}", id, name);
        // A fighter with no AI gets ClickToMove from its controller; the controller stays
        // disabled here so that its Start does not build the rest of the battle fighter.
        GameObject player = new GameObject("Player");
        BattlePlayerController controller = player.AddComponent<BattlePlayerController>();
        controller.enabled = false;
        controller.ModelData = model;
        player.AddComponent<ClickToMove>();
        // The button is held for exactly one 0.02 s frame, then released: a single click.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.SetMouseButton(0, true);
        Frames(1, 0.02f);
        Input.SetMouseButton(0, false);
        Console.WriteLine("clicked the screen centre: agent destination {0}", player.GetComponent<NavMeshAgent>().destination);
        // Four samples of 25 frames of 0.02 s each, 0.5 s apart, 2 s in all.
        for (int i = 0; i < 4; i++)
        {
            Frames(25, 0.02f);
            Console.WriteLine("t = {0:F1} s: player at {1}", Time.time, player.transform.position);
        }
    }

    private static void Spawn()
    {
        Console.WriteLine("== PlayerSpawnInfo.New");
        EngineLoop.Reset();
        PlayerSpawnInfo info = PlayerSpawnInfo.New();
        // Prints New's defaults before any field is set.
        Console.WriteLine("new spawn info: scale {0}, position {1}, tables set = {2}", info.scale, info.v3Pos, info.hashAttr != null);
        PlayerDataManager players = new PlayerDataManager();
        info.camp = 1;
        info.idModel = 31005;
        info.hashAttr = new Hashtable { { "cur_hp", "900" }, { "hero_prop", "0" } };
        foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "20", "21", "22", "23", "24" })
        {
            // Attribute "1" gets 1000 and every other key 10, with cur_hp at 900.
            info.hashAttr[key] = key == "1" ? "1000" : "10";
        }
        info.hashSkills = new Hashtable { { "skill0", 0 }, { "skill1", 0 }, { "skill2", 0 }, { "skill3", 0 } };
        PlayerDataBase data = players.createHeroDataFromHashAttributes(info, 1);
        Console.WriteLine("hero data from it: camp {0}, hp {1}/{2}, attack bonus {3}", data.UserCamp,
            data.getAttribute<float>(HeroAttrType.HERO_ATTR_CURRENT_HP), data.getAttribute<float>(HeroAttrType.HERO_ATTR_HP_MAX),
            data.getAttribute<float>(HeroAttrType.HERO_ATTR_ATK_ADDITION));
    }
}
