-- A skill module in the shape SkillBehaviourManager_2 reads: tables keyed by skill id under the
-- module's name, other entries skipped.
hero3d_demo = {
    version = 2,
    ["900001"] = {
        TemplateClass = "TrajectorySkillBehaviour",
        PreloadEffectList = { "fx_fire", "fx_hit" },
        speed = 7.5,
    },
    [900002] = { TemplateClass = "MeleeSkillBehaviour" },
}

function hero3d_demo_damage(atk, ratio)
    return atk * ratio
end
