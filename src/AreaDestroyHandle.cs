/// <summary>
/// Called by a collider area just before it destroys itself, with the skill it belongs to.
/// </summary>
public delegate void AreaDestroyHandle(battleServer.skill.SkillDynamicObject skillInfo);
