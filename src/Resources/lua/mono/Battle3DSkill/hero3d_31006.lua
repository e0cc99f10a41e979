-- Skill behaviours of hero 31006, by skill type id (see hero3d_31005.lua).
hero3d_31006 = {
    [310060] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/31006/31006bp_root_pugong", "Effects/3D_Effects/31006/31006bp_root_hit" },
        _animationList = { 301 },
        _castEffectNameList = { "Effects/3D_Effects/31006/31006bp_root_pugong" },
        _castEffectBindPoints = { "bp_weapon" },
        _fDelayHurt = 0.1,
        _hitEffectNameList = { "Effects/3D_Effects/31006/31006bp_root_hit" },
        _hitEffectsTime = { 1.0 },
        _hitEffectBindPoints = { "bp_body" },
    },
    [310061] = {
        TemplateClass = "TemplateSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/31006/31006bp_root_zhiliao" },
        _animationList = { 401 },
        _castEffectNames = { "Effects/3D_Effects/31006/31006bp_root_zhiliao" },
        _castEffectBindPoints = { "bp_body" },
        _effectsTime = { 1.5 },
        _fCastEffectDelay = 0,
    },
}
return hero3d_31006
