-- Skill behaviours of hero 31005, by skill type id. TemplateClass names the behaviour class in
-- battleClient.skillBehaviour; PreloadEffectList the effects loaded before the battle; the other
-- keys fill the behaviour's public fields of the same name.
hero3d_31005 = {
    [310050] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/31005/31005bp_root_pugong", "Effects/3D_Effects/31005/31005bp_root_hit" },
        _animationList = { 301 },
        _castEffectNameList = { "Effects/3D_Effects/31005/31005bp_root_pugong" },
        _castEffectBindPoints = { "bp_weapon" },
        _fDelayHurt = 0.1,
        _hitEffectNameList = { "Effects/3D_Effects/31005/31005bp_root_hit" },
        _hitEffectsTime = { 1.0 },
        _hitEffectBindPoints = { "bp_body" },
    },
    [310051] = {
        TemplateClass = "TemplateSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/31005/31005bp_root_dazhao" },
        _animationList = { 401 },
        _castEffectNames = { "Effects/3D_Effects/31005/31005bp_root_dazhao" },
        _castEffectBindPoints = { "bp_body" },
        _effectsTime = { 1.5 },
        _fCastEffectDelay = 0.2,
    },
}
return hero3d_31005
