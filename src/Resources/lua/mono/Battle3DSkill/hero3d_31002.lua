-- Skill behaviours of hero 31002 (see hero3d_31005.lua): a two-key strike, a blink to the
-- target, a dash through whoever stands ahead, a leap onto the target.
hero3d_31002 = {
    [3100200] = {
        TemplateClass = "MutiAtkBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
    },
    [3100201] = {
        TemplateClass = "BlinkSkillBehaviour",
        PreloadEffectList = {},
        _castEffectNames = {},
        _castEffectBindPoints = { "" },
        _effectsTime = { 1.0 },
        _animationList = { 301 },
        _bNeedGoBack = false,
    },
    [3100202] = {
        TemplateClass = "AssualtSkillBehaviour",
        PreloadEffectList = {},
        _fMoveSpeedRatio = 10,
        _castEffectNames = {},
        _effectsTime = { 1.0 },
        _animationList = { 401 },
        _castEffectBindPoints = { "" },
        _footprintsCreateDistance = 1,
    },
    [3100203] = {
        TemplateClass = "JumpAtkSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
        _fModelOffset = -1,
    },
}
return hero3d_31002
