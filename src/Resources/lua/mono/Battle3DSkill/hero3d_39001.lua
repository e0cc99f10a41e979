-- Skill behaviours of monster 39001 (see hero3d_31005.lua): a melee strike, the monster god's
-- sweep, and skill 1986, held on by touch.
hero3d_39001 = {
    [3900100] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 301 },
        _castEffectNameList = {},
        _castEffectBindPoints = {},
        _fDelayHurt = 0.1,
    },
    [3900101] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 401 },
        _castEffectNameList = {},
        _castEffectBindPoints = {},
        _fDelayHurt = 0.1,
    },
    [1986] = {
        TemplateClass = "SwitchSkillBehaviour",
        PreloadEffectList = {},
        _castEffectNameList = {},
        _animationList = { 401 },
        _castEffectBindPoints = {},
    },
}
return hero3d_39001
