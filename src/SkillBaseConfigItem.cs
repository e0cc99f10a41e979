/// <summary>
/// One skill row. Times: cooling, area_action_time and conjure_time in milliseconds; delay and
/// action in seconds. cast_area_param is "a,b,c" (radius, angle, offset for a sector; length,
/// width, offset for a rectangle) and moment the stages the skill has, e.g. "1,3,5".
/// </summary>
public class SkillBaseConfigItem
{
    public int cast_area_type;
    public string cast_area_param = "";
    public int goal;
    public int goal_need;
    public int scope;
    public int area_action_type;
    public int area_action_time;
    public int trigger_type;
    public int cooling;
    public int hp_need;
    public float delay;
    public float action;
    public int effect_1;
    public int effect_2;
    public int effect_3;
    public int effect_4;
    public int effect_5;
    public int effect_6;
    public int move;
    public int add_skill;
    public int skill_pro;
    public string moment = "";
    public int conjure_time;
    public int stop;
}
