using System.Text;

/// <summary>
/// Text helpers.
/// </summary>
public static class TextUtil
{
    /// <summary>
    /// Puts a space before each capital that follows a small letter or a digit: "MakePar" gives
    /// "Make Par", "Tier1Chest" gives "Tier1 Chest".
    /// </summary>
    public static string AddSpaceBetweenWords(string text)
    {
        var spaced = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (i > 0 && char.IsUpper(text[i]) && (char.IsLower(text[i - 1]) || char.IsDigit(text[i - 1])))
            {
                spaced.Append(' ');
            }
            spaced.Append(text[i]);
        }
        return spaced.ToString();
    }
}
