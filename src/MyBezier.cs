/// <summary>
/// The path of a GoldCoin; the code only holds it and calls nothing on it.
/// </summary>
public class MyBezier
{
}
