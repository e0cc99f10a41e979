namespace player
{
    /// <summary>One event of an animation clip, at fTime seconds from the clip's start.</summary>
    public class ModelAnimationEventData
    {
        public float fTime;
        public int idAnimation;
        public string strEventName;
    }
}
