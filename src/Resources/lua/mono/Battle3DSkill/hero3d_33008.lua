-- Skill behaviours of hero 33008 (see hero3d_31005.lua): a melee strike, a chain of cuts from
-- enemy to enemy, a buff on itself, the resurrection skill whose effects wait for the rising.
local cast = "Effects/3D_Effects/31005/31005bp_root_dazhao"
hero3d_33008 = {
    [3300800] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 301 },
        _castEffectNameList = {},
        _castEffectBindPoints = {},
        _fDelayHurt = 0.1,
    },
    [3300801] = {
        TemplateClass = "InvincibleCutSkillBehaviour",
        PreloadEffectList = {},
        _castEffectNames = {},
        _effectsTime = { 1.0 },
        _animationList = { 301 },
        _castEffectBindPoints = { "" },
        _times = 3,
        _interval = 0.2,
    },
    [3300802] = {
        TemplateClass = "ActiveBuffSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
    },
    [3300804] = {
        TemplateClass = "SwitchSkillBehaviour",
        PreloadEffectList = { cast },
        _castEffectNameList = { cast },
        _animationList = { 401 },
        _castEffectBindPoints = { "bp_body" },
    },
}
return hero3d_33008
