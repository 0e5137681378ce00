using System.Text;

/// <summary>
/// Text helpers.
/// </summary>
public static class TextUtil
{
    /// <summary>
    /// Puts a space before each capital that follows another letter: "MakePar" gives "Make Par".
    /// </summary>
    public static string AddSpaceBetweenWords(string text)
    {
        var spaced = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (i > 0 && char.IsUpper(text[i]) && char.IsLetter(text[i - 1]) && !char.IsUpper(text[i - 1]))
            {
                spaced.Append(' ');
            }
            spaced.Append(text[i]);
        }
        return spaced.ToString();
    }
}
