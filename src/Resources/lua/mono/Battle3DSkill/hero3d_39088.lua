-- Skill behaviours of hero 39088 (see hero3d_31005.lua), a hero whose second skill puts states on
-- its target, and the display of magic effects 13908xx (InitMagicData takes the hero id from the
-- middle of the effect id): TemplateClass names the class in battleClient.magicEffect, the other
-- keys fill its public fields. An effect whose class comes from its state still needs its table.
hero3d_39088 = {
    [390880] = {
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
    [390881] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/31005/31005bp_root_dazhao" },
        _animationList = { 401 },
        _castEffectNameList = { "Effects/3D_Effects/31005/31005bp_root_dazhao" },
        _castEffectBindPoints = { "bp_body" },
        _fDelayHurt = 0.2,
    },
    [1390880] = {},
    [1390881] = { TemplateClass = "MagicEffect_Frozen" },
    [1390882] = { TemplateClass = "MagicEffect_Poison" },
    [1390883] = { TemplateClass = "JumpMagicEffect", JumpHight = 1.5 },
    [1390884] = {
        TemplateClass = "TemplateAddEffectState",
        _effectName = "Effects/3D_Effects/Buff_effect/bp_body_jiasu",
        _bindPoint = "bp_body",
    },
    [1390885] = {},
    [1390886] = {},
}
return hero3d_39088
