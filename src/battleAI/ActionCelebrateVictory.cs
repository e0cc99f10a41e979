namespace battleAI
{
    /// <summary>
    /// Celebrates once when the tree enters it, then holds the tree while the victory lasts.
    /// </summary>
    public class ActionCelebrateVictory : AIPlayerAction
    {
        public ActionCelebrateVictory(AIPlayerData aiData, AIConditionNode condition)
            : base(aiData, condition)
        {
        }

        public override void onEnter()
        {
            if (Controller != null)
            {
                Controller.celebrateVictory();
            }
        }

        public override EAIActionStatus onExecute()
        {
            return EAIActionStatus.eActionRunning;
        }
    }
}
