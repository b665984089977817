namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Kinds of form field the editor offers; only Signature makes a PDF signature field.
    /// </summary>
    public enum FieldType
    {
        Signature,
        Freehand,
        Annotation,
    }
}
