namespace CytaDex.CLBCreate
{
    /// <summary>
    /// A page that a PageNavigationObject can show.
    /// </summary>
    internal interface IPageViewModel
    {
        string Name { get; }
    }
}
