-- The default hero: skill 300000 stands in for the skills of a hero that has no file of its own.
hero3d_30000 = {
    [300000] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = {},
        _animationList = { 301 },
        _castEffectNameList = {},
        _castEffectBindPoints = {},
        _fDelayHurt = 0.1,
    },
}
return hero3d_30000
