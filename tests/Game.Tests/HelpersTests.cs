using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using battleBaseDefine;
using battleClient.playerControl;
using battleConfig;
using battleServer.player;
using HeroData;
using player;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class HelpersTests
{
    // A 1 x 1 PNG.
    private static readonly byte[] s_png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test.
    /// </summary>
    public HelpersTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// Steps 0.02 s frames until the condition holds, at most 500 frames. The 5 ms sleep gives real
    /// time to background work such as the local server's reply, so a wait can last about 2.5 s of
    /// wall time.
    /// </summary>
    private static void stepUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            EngineLoop.Step(0.02f);
            Thread.Sleep(5);
        }
        // Checking once more after the loop makes a timeout fail here, rather than letting later
        // asserts fail with a less clear message.
        Assert.True(done());
    }

    private static string freshDataPath()
    {
        // A new GUID per call gives each test its own Icon folder and IconConfig.ini. Callers
        // delete the directory when they finish.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "heads-" + Guid.NewGuid().ToString("N"));
        return Application.persistentDataPath;
    }

    private static Model loadModel(string id)
    {
        // One frame is stepped between load and createModel. The callers then hook ModelRootObj,
        // so it must exist once this returns.
        Model model = new Model(id, "Model", Vector3.zero, null);
        model.load();
        EngineLoop.Step(0.02f);
        model.createModel();
        return model;
    }

    [Fact]
    public void HeadIsDownloadedSavedRecordedThenServedFromMemory()
    {
        string dir = freshDataPath();
        using (PngServer server = new PngServer(s_png))
        {
            string root = server.Root;
            GameHeadLoader loader = new GameObject("HeadLoader").AddComponent<GameHeadLoader>();
            RawImage head = new GameObject("Head").AddComponent<RawImage>();
            // The first request for this player has no record, so it goes to the server. It writes
            // the bytes to Icon/p1.png and records the URL under [IconList].
            loader.LoadHead(root + "a.png", head, "p1");
            stepUntil(() => head.texture != null);
            Assert.Equal(s_png, File.ReadAllBytes(dir + "/Icon/p1.png"));
            Assert.Equal("[IconList]\np1=" + root + "a.png\n", File.ReadAllText(dir + "/Icon/IconConfig.ini"));

            RawImage again = new GameObject("Again").AddComponent<RawImage>();
            // No frame is stepped before the assert. A repeat of the same URL for the same player
            // must hand back the cached texture instance at once.
            loader.LoadHead(root + "a.png", again, "p1");
            Assert.Same(head.texture, again.texture);

            // A new URL for the player downloads again and replaces the record.
            loader.LoadHead(root + "b.png", again, "p1");
            stepUntil(() => again.texture != head.texture);
            Assert.Equal("[IconList]\np1=" + root + "b.png\n", File.ReadAllText(dir + "/Icon/IconConfig.ini"));
            // Two fetches in all show that the repeated a.png request never reached the server.
            Assert.Equal(2, server.Served);
        }
        Directory.Delete(dir, true);
    }

    [Fact]
    public void HeadRecordedOnDiskIsReadFromThePngNotDownloaded()
    {
        string dir = freshDataPath();
        Directory.CreateDirectory(dir + "/Icon");
        File.WriteAllBytes(dir + "/Icon/p2.png", s_png);
        // Port 9 has no server: a download could not give a texture.
        File.WriteAllText(dir + "/Icon/IconConfig.ini", "[IconList]\np2=http://127.0.0.1:9/p2.png\n");
        GameHeadLoader loader = new GameObject("HeadLoader").AddComponent<GameHeadLoader>();
        RawImage head = new GameObject("Head").AddComponent<RawImage>();
        // Only two frames are stepped. A texture appearing shows it came from the saved p2.png,
        // because the recorded URL matches the requested one.
        loader.LoadHead("http://127.0.0.1:9/p2.png", head, "p2");
        EngineLoop.Step(0.02f);
        EngineLoop.Step(0.02f);
        Assert.NotNull(head.texture);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void LevelConfigIsParsedFromTheXml()
    {
        LevelConfigData levels = LevelConfigData.getInstance();
        LevelInfo first = levels.getLevelInfo("1");
        Assert.Equal("Battle3DWalk", levels.getLevelMapName("1"));
        // An unknown id gives an empty map name from getLevelMapName but null from getLevelInfo.
        Assert.Equal("", levels.getLevelMapName("9"));
        Assert.Null(levels.getLevelInfo("9"));
        Assert.Equal(2, first.statisticInfoHero());
        Assert.Equal(3, first.statisticInfoMonster());
        Assert.Equal(10.5f, first.Triggers[1].TriggerTime);
        Assert.Equal(0f, levels.getLevelInfo("2").Triggers[0].TriggerTime);
        // An id already present is rejected, and the first entry is kept, as the Same check below
        // confirms.
        Assert.False(levels.addLevelInfo(new LevelInfo { _idLevel = "1" }));
        Assert.Same(first, levels.getLevelInfo("1"));

        // Positions parse from the XML string and format back to the identical string.
        Vector3 born = LevelConfigData.xmlStringToVector3(first.Heros[1].Position);
        Assert.Equal(new Vector3(-4f, 0f, -1f), born);
        Assert.Equal(first.Heros[1].Position, LevelConfigData.vector3ToXmlString(born));
    }

    [Fact]
    public void HeroDataTakesItsSkillsFromTheConfig()
    {
        DataHero hero = new DataHero(31005u);
        Assert.Equal("31005", hero.ViewId);
        Assert.Equal(310051, hero.SkillList[3].Id);
        Assert.Equal(31005u, hero["Id"]);
        // The indexer gives the requested name back when no field of that name exists.
        Assert.Equal("Nothing", hero["Nothing"]);
        hero.SkillList[3].Lv = 2;
        // The skill id with level appends the level as three digits: 310051 * 1000 + 2 =
        // 310051002.
        Assert.Equal(310051002, hero.SkillList[3].SkillIdWithLv);

        HeroBaseConfigItem config = new HeroBaseConfigItem { skill_1 = 1, skill_2 = 2, skill_3 = 3, skill_4 = 4 };
        // Skills 1 to 4 come out as 2, 3, 4, 1, so skill_1 takes the last slot.
        Assert.Equal(new[] { 2, 3, 4, 1 }, new DataHero(1u, config).SkillList.Select(s => s.Id));
        // An id with no config entry leaves SkillList null and ViewId empty instead of throwing.
        DataHero unknown = new DataHero(1u);
        Assert.Null(unknown.SkillList);
        Assert.Equal("", unknown.ViewId);
    }

    [Fact]
    public void EntityPlaysTheIdleClipWhenItTurnsIdle()
    {
        Model model = loadModel("31005");
        string played = "";
        model.ModelRootObj.GetComponent<ModelObjectBehaviour>().onAnimationEvent += (id, name, obj) => played += id + ":" + name + " ";
        Entity entity = new Entity();
        entity.PlayerModel = model;
        // A new entity is already Idle, so it goes through Attack first.
        entity.changeState(EntityState.Idle);
        entity.changeState(EntityState.Attack);
        EngineLoop.Step(0.02f);
        // Entering Attack raises no animation event.
        Assert.Equal("", played);
        entity.changeState(EntityState.Idle);
        EngineLoop.Step(0.02f);
        // Returning to Idle raises event 101 named "start" within one frame.
        Assert.Equal("101:start ", played);

        // An entity with no model still records its state changes.
        Entity bare = new Entity();
        bare.changeState(EntityState.Die);
        bare.changeState(EntityState.Idle);
        Assert.Equal(EntityState.Idle, bare.State);
    }

    [Fact]
    public void ClickToMoveSendsTheAgentToTheClickedGroundAndRuns()
    {
        Camera cam = new GameObject("SceneCamera").AddComponent<Camera>();
        // Looking from (2, 10, -8) at (2, 0, 2) puts that ground point at the screen centre, where
        // the mouse is placed below.
        cam.transform.position = new Vector3(2f, 10f, -8f);
        cam.transform.LookAt(new Vector3(2f, 0f, 2f));
        Scene.StartUpScene._sceneCamera = cam;
        Model model = loadModel("31005");
        string played = "";
        model.ModelRootObj.GetComponent<ModelObjectBehaviour>().onAnimationEvent += (id, name, obj) => played += id + ":" + name + " ";
        GameObject player = new GameObject("Player");
        BattlePlayerController controller = player.AddComponent<BattlePlayerController>();
        // Its Start would build the whole battle fighter; ClickToMove only reads its model.
        controller.enabled = false;
        controller.ModelData = model;
        player.AddComponent<ClickToMove>();
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        // A shift-click is left to other input.
        Input.SetKey(KeyCode.LeftShift, true);
        // Releasing and then pressing gives a fresh press edge, so the click is seen during the
        // stepped frame.
        Input.SetMouseButton(0, false);
        Input.SetMouseButton(0, true);
        EngineLoop.Step(0.02f);
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetMouseButton(0, false);
        EngineLoop.Step(0.02f);
        // The destination stays at zero, so the shift-click set no target.
        Assert.Equal(Vector3.zero, player.GetComponent<NavMeshAgent>().destination);

        Input.SetMouseButton(0, true);
        // A hundred frames is 2 s of game time, enough for the agent to reach the target.
        for (int i = 0; i < 100; i++)
        {
            EngineLoop.Step(0.02f);
        }
        Input.SetMouseButton(0, false);
        Assert.True(Vector3.Distance(new Vector3(2f, 0f, 2f), player.GetComponent<NavMeshAgent>().destination) < 0.001f);
        Assert.True(Vector3.Distance(new Vector3(2f, 0f, 2f), player.transform.position) < 0.001f);
        // The run animation, event 201, must be the first one played.
        Assert.StartsWith("201:start ", played);
    }

    [Fact]
    public void SpawnInfoFromNewMakesHeroDataOnceLuaFillsItsTables()
    {
        PlayerSpawnInfo info = PlayerSpawnInfo.New();
        PlayerDataManager players = new PlayerDataManager();
        // New leaves the attribute and skill tables to the Lua caller.
        Assert.Null(players.createHeroDataFromHashAttributes(info, 7));

        info.camp = 2;
        info.idModel = 35025;
        // cur_hp "80" is read as 80f. Every other numbered key is set to "25", and ATK_ADDITION
        // later reads back as 0.25f, which is the stored value divided by 100.
        info.hashAttr = new Hashtable { { "cur_hp", "80" }, { "hero_prop", "1" } };
        foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "20", "21", "22", "23", "24" })
        {
            info.hashAttr[key] = "25";
        }
        info.hashSkills = new Hashtable { { "skill0", 0 }, { "skill1", 0 }, { "skill2", 0 }, { "skill3", 0 } };
        PlayerDataBase data = players.createHeroDataFromHashAttributes(info, 7);
        // The new data is registered under the id passed in, here 7.
        Assert.Same(data, players.getPlayerData(7));
        Assert.Equal(EUserCamp.eCamp2, data.UserCamp);
        Assert.Equal(80f, data.getAttribute<float>(HeroAttrType.HERO_ATTR_CURRENT_HP));
        Assert.Equal(0.25f, data.getAttribute<float>(HeroAttrType.HERO_ATTR_ATK_ADDITION));
        // New gives a scale of 1, and the Lua-side fields set here leave it unchanged.
        Assert.Equal(1f, info.scale);
    }
}
