using System.IO;

namespace CytaDex.CLBCreate.Store
{
    /// <summary>
    /// File dialogs and whole-file reads and writes for the documents the program edits.
    /// </summary>
    internal interface IOService
    {
        /// <summary>Returns the chosen PDF path, or null when cancelled.</summary>
        string OpenFileDialog(string initialDir);

        /// <summary>Returns the chosen PDF path, or null when cancelled.</summary>
        string SaveFileDialog(string initialPath);

        bool ReadFromFile(MemoryStream stream, string path);

        bool WriteToFile(MemoryStream stream, string path);
    }
}
