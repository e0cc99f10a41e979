namespace battleServer.skill
{
    /// <summary>Makes a new stage processor for each skill object that asks for one.</summary>
    public interface IProcessorFactoryBase
    {
        SkillStageProcessorBase createProcessor();
    }
}
