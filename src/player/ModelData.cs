using System.Collections.Generic;

namespace player
{
    /// <summary>
    /// One model's entry in Models/ModelData.json: its collider type and, for each clip id, the
    /// clip's events by name with their times ("start", "9999", "10000" the hit key frame, "end").
    /// </summary>
    public class ModelData
    {
        public int nColliderType;
        public Dictionary<string, Dictionary<string, float>> clips = new Dictionary<string, Dictionary<string, float>>();
    }
}
