namespace AlroDor.Lantalix
{
    /// <summary>
    /// Carried by IDocumentArchiver.SetButtonVisibility.
    /// </summary>
    internal enum IconState
    {
        Active,
        InActive
    }
}
