// Stand-in for the Debenu PDF Library 13.12 (a licensed native PDF engine that no registry serves
// here): the members CLB Create calls. The library counts as loaded, but no key unlocks it, so
// every other call gives the library's failure value (0, 0.0 or empty).
namespace DebenuPDFLibraryDLL1312
{
    public class PDFLibrary
    {
        /// <summary>
        /// The DLL file name is ignored here; the real wrapper loads the native library from that
        /// path, and LibraryLoaded reports whether the load worked.
        /// </summary>
        public PDFLibrary(string dllFileName)
        {
        }

        public bool LibraryLoaded() { return true; }

        public int UnlockKey(string licenseKey) { return 0; }

        public int Unlocked() { return 0; }

        public int LoadFromString(byte[] source, string password) { return 0; }

        public byte[] SaveToString() { return new byte[0]; }

        public int PageCount() { return 0; }

        public int SelectPage(int pageNumber) { return 0; }

        public int NormalizePage(int normalizeOptions) { return 0; }

        public double GetPageBox(int boxType, int dimension) { return 0.0; }

        public int SetOrigin(int origin) { return 0; }

        public int SetMeasurementUnits(int measurementUnits) { return 0; }

        public int AddStandardFont(int standardFontId) { return 0; }

        public int OptionalContentGroupCount() { return 0; }

        public int GetOptionalContentGroupID(int index) { return 0; }

        public string GetOptionalContentGroupName(int optionalContentGroupId) { return ""; }

        public int NewOptionalContentGroup(string groupName) { return 0; }

        public int ContentStreamCount() { return 0; }

        public int SelectContentStream(int index) { return 0; }

        public byte[] GetContentStreamToString() { return new byte[0]; }

        public int SetContentStreamFromString(byte[] source) { return 0; }

        public int SetContentStreamOptional(int optionalContentGroupId) { return 0; }

        public double GetBarcodeWidth(double nominalWidth, string text, int barcode) { return 0.0; }

        public int DrawBarcode(double left, double top, double width, double height, string text, int barcode, int options) { return 0; }

        public int SetTextAlign(int textAlign) { return 0; }

        public int SetTextSize(double textSize) { return 0; }

        public double GetTextHeight() { return 0.0; }

        public int DrawText(double xPos, double yPos, string text) { return 0; }

        public int NewFormField(string title, int fieldType) { return 0; }

        public int SetFormFieldPage(int index, int newPage) { return 0; }

        public int SetFormFieldBounds(int index, double left, double top, double width, double height) { return 0; }

        public int FindFormFieldByTitle(string title) { return 0; }

        public int DeleteFormField(int index) { return 0; }
    }
}
