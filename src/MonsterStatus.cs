/// <summary>
/// A 2D monster's status number (MonsterComponent.status): 0 not spawned, 1 spawned and stopped,
/// 2 moving, 3 arrived at its point; heroes target statuses Run..Sleep, bullets hit 1..3, and
/// Battle2DManager counts every monster but the dead (6) as alive.
/// </summary>
public static class MonsterStatus
{
    public const int MonsterStatus_NULL = 0;
    public const int MonsterStatus_Stop = 1;
    public const int MonsterStatus_Move = 2;
    public const int MonsterStatus_Come = 3;
    public const int MonsterStatus_Back = 4;
    public const int MonsterStatus_Relift = 5;
    public const int MonsterStatus_Died = 6;
    public const int MonsterStatus_Del = 7;
    public const int MonsterStatus_rebirth = 8;
    public const int Run = MonsterStatus_Move;
    public const int Sleep = MonsterStatus_Relift;
}
