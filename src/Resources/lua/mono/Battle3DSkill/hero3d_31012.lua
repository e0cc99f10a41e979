-- Skill behaviours of hero 31012 (see hero3d_31005.lua): a volley shot from a looping clip, a
-- bolt that bounces between enemies, a hook that pulls its catch back, a beam held on a target.
local bolt = "Effects/3D_Effects/31006/31006bp_root_pugong"
hero3d_31012 = {
    [3101200] = {
        TemplateClass = "RepeatTrajectorySkillBehaviour_1",
        PreloadEffectList = { bolt },
        _startAction = 401,
        _repeatAction = 501,
        _endAction = 601,
        _trajEffectName = bolt,
        _trajEffectStartBindPointList = { "bp_weapon" },
        _hitEffectBindPoint = "bp_body",
        _trajectoryTimes = 2,
    },
    [3101201] = {
        TemplateClass = "EjectionSkillBehaviour",
        PreloadEffectList = { bolt },
        _actionList = { 401 },
        _castEffectList = { "" },
        _trajectoryEffect = bolt,
        _trajectoryBindList = { "bp_weapon" },
        _trajectoryHitBind = "bp_body",
        _nEjectionTimes = 3,
        _eEjectionType = "eShortestDistance",
    },
    [3101202] = {
        TemplateClass = "HookSkillBehaviour",
        PreloadEffectList = { bolt },
        _animationList = { 401 },
        _animationBack = 501,
        _trajEffectName = bolt,
        _trajEffectStartBindPoint = "bp_weapon",
        _chainCount = 2,
    },
    [3101203] = {
        TemplateClass = "AlwaysConnectedSkillBehaviour",
        PreloadEffectList = { bolt },
        _castEffectNameList = { bolt },
        _animationList = { 401 },
        _castEffectBindPoints = { "bp_weapon" },
        _targetBindPoints = { "bp_body" },
        _duration = 1.0,
    },
}
return hero3d_31012
