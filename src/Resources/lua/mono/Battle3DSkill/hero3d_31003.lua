-- Skill behaviours of hero 31003 (see hero3d_31005.lua): area skills. A box at the nearest enemy,
-- a circle that stays a second, boxes that grow twice, a spin that hits around the caster.
local cast = "Effects/3D_Effects/31005/31005bp_root_dazhao"
hero3d_31003 = {
    [3100300] = {
        TemplateClass = "SimpleAreaSkillBehaviour",
        PreloadEffectList = { cast },
        _castEffectNames = { cast },
        _effectsTime = { 1.0 },
        _animationList = { 401 },
        _castEffectBindPoints = { "" },
    },
    [3100301] = {
        TemplateClass = "StaticAreaSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
    },
    [3100302] = {
        TemplateClass = "DynamicAreaSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
        _fSpeed = 10,
        _times = 2,
        _fInterval = 0.5,
        _eWrapMode = "eClamp",
    },
    [3100303] = {
        TemplateClass = "WhirlwindSkillBehavior",
        PreloadEffectList = { cast },
        _castEffectName = cast,
        _animationList = { 401 },
    },
}
return hero3d_31003
