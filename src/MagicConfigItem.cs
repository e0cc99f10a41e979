/// <summary>
/// One magic effect row: its state (status_id, 0 for none), target rule, stage, hurt type
/// (1 hurt, 2 cure), hurt numbers (calculate_type 0 damage, above 0 heal) and the state's data.
/// </summary>
public class MagicConfigItem
{
    public int status_id;
    public int cast_area_type;
    public string cast_area_param = "";
    public int goal;
    public int stage;
    public int hurt_type;
    public int goal_num;
    public int calculate_type;
    public float hurt_skill;
    public int hurt_num;
    public float hurt_base;
    public float hurt_add;
    public int status_pro;
    public string data_1 = "";
    public string data_2 = "";
    public string data_3 = "";
    public string data_4 = "";
    public string data_5 = "";
    public string data_6 = "";
}
