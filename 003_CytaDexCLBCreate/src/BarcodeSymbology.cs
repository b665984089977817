namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Barcode kinds a saved CLB can carry; the names are stored in the settings and the page
    /// metadata.
    /// </summary>
    public enum BarcodeSymbology
    {
        Code128,
        EAN,
        ITF,
    }
}
