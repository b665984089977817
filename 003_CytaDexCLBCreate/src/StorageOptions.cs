namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Where the wizard keeps templates: the default folder or one the user picks.
    /// </summary>
    public enum StorageOptions
    {
        Default,
        Custom,
    }
}
