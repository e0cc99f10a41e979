/// <summary>
/// Joins the given strings in order into one, with no separator.
/// </summary>
public static class BetterString
{
    public static string Builder(params string[] parts)
    {
        return string.Concat(parts);
    }
}
