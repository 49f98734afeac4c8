namespace Outlook.Dialogs.Models
{
    /// <summary>
    /// None is 0, the default value; each Not form follows its positive form.
    /// </summary>
    public enum FilterType
    {
        None,
        Contains,
        NotContains,
        StartsWith,
        NotStartsWith,
        EndsWith,
        NotEndsWith,
        RegexMatch,
        RegexNoMatch
    }
}
