-- Skill behaviours of hero 31010 (see hero3d_31005.lua): a bolt whose hits take effect at the
-- trajectory stage, a fan of three bolts, the passive that follows its normal attack, a volley.
local bolt = "Effects/3D_Effects/31006/31006bp_root_pugong"
hero3d_31010 = {
    [3101000] = {
        TemplateClass = "TrajectorySkillBehaviour",
        PreloadEffectList = { bolt },
        _animationList = { 301 },
        _trajEffectName = bolt,
        _trajEffectStartBindPointList = { "bp_weapon" },
        _hitEffectBindPoint = "bp_body",
        _eEffectiveStage = "eTrajectory",
    },
    [3101001] = {
        TemplateClass = "MultiTrajectorySkillBehaviour",
        PreloadEffectList = { bolt },
        _animationList = { 401 },
        _trajEffectName = bolt,
        _trajEffectStartBindPointList = { "bp_weapon" },
        _trajCount = 3,
    },
    [3101002] = {
        TemplateClass = "PassiveSkillBehaviour",
        PreloadEffectList = {},
        _eCastType = "eNormalAttack",
    },
    [3101003] = {
        TemplateClass = "RepeatTrajectorySkillBehaviour",
        PreloadEffectList = { bolt },
        _animationList = { 401 },
        _trajEffectName = bolt,
        _trajEffectStartBindPointList = { "bp_weapon" },
        _hitEffectBindPoint = "bp_body",
        _trajectoryTimes = 3,
        _trajectoryInteval = 0.2,
    },
}
return hero3d_31010
