-- Skill behaviours of monster 35025, by skill type id (see hero3d_31005.lua).
hero3d_35025 = {
    [350250] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/35025/35025bp_root_pugong" },
        _animationList = { 301 },
        _castEffectNameList = { "Effects/3D_Effects/35025/35025bp_root_pugong" },
        _castEffectBindPoints = { "bp_weapon" },
        _fDelayHurt = 0.1,
    },
    [350251] = {
        TemplateClass = "MeleeSkillBehaviour",
        PreloadEffectList = { "Effects/3D_Effects/35025/35025bp_root_zhongji" },
        _animationList = { 401 },
        _castEffectNameList = { "Effects/3D_Effects/35025/35025bp_root_zhongji" },
        _castEffectBindPoints = { "bp_weapon" },
        _fDelayHurt = 0.2,
    },
}
return hero3d_35025
