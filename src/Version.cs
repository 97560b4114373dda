/// <summary>
/// Game version strings, such as "1.2.3" or "1.2.3b". A save can be loaded when it was written by
/// the same major.minor version as the running game; patch versions share a save format.
/// </summary>
public static class Version
{
    /// <summary>
    /// True when both versions name the same major and minor parts (the first two dot-separated
    /// parts, compared as numbers when both are numbers, so "1.02" matches "1.2"; a missing minor
    /// part counts as "0"). A missing or empty version on either side is never compatible.
    /// </summary>
    public static bool IsCompatible(string gameVersion, string saveVersion)
    {
        if (string.IsNullOrEmpty(gameVersion) || string.IsNullOrEmpty(saveVersion))
        {
            return false;
        }

        string[] game = gameVersion.Trim().Split('.');
        string[] save = saveVersion.Trim().Split('.');

        for (int i = 0; i < 2; i++)
        {
            string gamePart = i < game.Length ? game[i].Trim() : "0";
            string savePart = i < save.Length ? save[i].Trim() : "0";
            if (!SamePart(gamePart, savePart))
            {
                return false;
            }
        }
        return true;
    }

    private static bool SamePart(string a, string b)
    {
        int numberA;
        int numberB;
        if (int.TryParse(a, out numberA) && int.TryParse(b, out numberB))
        {
            return numberA == numberB;
        }
        return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
    }
}
