using System.Collections.Generic;
using System.Linq;
using player;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModelTests
{
    public ModelTests()
    {
        EngineLoop.Reset();
    }

    private static Model loadModel(string id)
    {
        Model loaded = null;
        Model model = new Model(id, "Model", Vector3.zero, m => loaded = m);
        model.load();
        Assert.Null(loaded);
        EngineLoop.Step(0.02f);
        Assert.Same(model, loaded);
        model.createModel();
        return model;
    }

    [Fact]
    public void LoadedModelGivesBindPointsAndSortedClipEvents()
    {
        Assert.True(Model.IsExist("36010"));
        Assert.False(Model.IsExist("99999"));
        Model model = loadModel("31005");

        Transform root = model.ModelRootObj.transform;
        Assert.Same(root, model.getBp(""));
        Assert.Same(root, model.getBp("bp_root"));
        Assert.Same(root, model.getBp("bp_body").parent);
        Assert.Null(model.getBp("bp_missing"));

        List<ModelAnimationEventData> events = model.getAnimEvents(401);
        Assert.Equal(new[] { "start", "9999", "10000", "end" }, events.Select(e => e.strEventName));
        Assert.Equal(0.7f, events[2].fTime);
        Assert.Empty(model.getAnimEvents(999));
    }

    [Fact]
    public void PlayedClipFiresItsEventsAsEngineTimePasses()
    {
        Model model = loadModel("31005");
        List<string> fired = new List<string>();
        model.ModelRootObj.GetComponent<ModelObjectBehaviour>().onAnimationEvent +=
            (id, name, obj) => fired.Add(id + ":" + name);

        // Clip 301: "10000" at 0.4 s and "end" at 0.8 s; twice as fast they come at 0.2 s and 0.4 s.
        model.setAnimationSpeed(301, 2f);
        model.playAnimationsAndReset(new[] { 301 }, 0, 0.3f);
        EngineLoop.Step(0.1f);
        Assert.Equal(new[] { "301:start" }, fired);
        EngineLoop.Step(0.15f);
        Assert.Equal("301:10000", fired.Last());

        model.pauseAnimation(true);
        EngineLoop.Step(1f);
        Assert.Equal(2, fired.Count);
        model.pauseAnimation(false);
        // After its last event the model goes back to looping the idle clip.
        EngineLoop.Step(0.2f);
        Assert.Equal(new[] { "301:end", "101:start" }, fired.Skip(2));
        EngineLoop.Step(1f);
        Assert.Equal(new[] { "101:end", "101:start" }, fired.Skip(4));

        model.playAnimation(601, WrapMode.Once);
        EngineLoop.Step(2f);
        EngineLoop.Step(2f);
        Assert.Equal(new[] { "601:start", "601:end" }, fired.Skip(6));
    }
}
