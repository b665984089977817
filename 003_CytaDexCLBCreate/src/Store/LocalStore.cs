/*
 * Reads and writes PDF files through IOService and keeps the last opened file's stream open
 * between calls. A read opens the file for writing too unless it is read-only, so a later write to
 * the same path reuses that stream. A write to any other path closes it and creates the new file.
 * The dialogs fall back to the Documents folder.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;

namespace CytaDex.CLBCreate.Store
{
    internal class LocalStore : IOService, IDisposable
    {
        /// <summary>
        /// Null until a read or a write to a new path opens a file, and null again after Dispose.
        /// </summary>
        private FileStream fileStream;
        private string filepath;

        public LocalStore()
        {
        }

        ~LocalStore()
        {
            fileStream?.Dispose();
        }

        /// <summary>
        /// Releases all resource used by the <see cref="LocalStore"/> class instance.
        /// </summary>
        public void Dispose()
        {
            fileStream?.Dispose();
            // Clearing filepath too means the next WriteToFile treats any non-null path as new and
            // opens it afresh.
            fileStream = null;
            filepath = null;
        }

        #region Load/Save Methods

        string IOService.OpenFileDialog(string initialDir)
        {
            // If no init folder provided use MyDocuments folder which turns to Documents in Win7
            if (initialDir == null || !Directory.Exists(initialDir))
            {
                initialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (!Path.IsPathRooted(initialDir))
            {
                initialDir = Path.GetFullPath(initialDir);
            }

            string path = null;
            var dlg = new OpenFileDialog
            {
                InitialDirectory = initialDir,
                Filter = "PDF Files (*.pdf)|*.pdf",
                DefaultExt = "pdf",
                Multiselect = false,
            };

            // Show the OpenFileDialog with the application's main window as its owner.
            bool? result = dlg.ShowDialog(Application.Current.MainWindow);
            // Anything other than true means the user cancelled, so null goes back to the caller.
            if (result == true)
            {
                // Load the selected file.
                path = dlg.FileName;
            }

            return path;
        }

        string IOService.SaveFileDialog(string initialPath)
        {
            string initialDir = null;
            string initialFilename = null;
            if (initialPath != null)
            {
                // For example "C:\Docs\a.pdf" gives folder "C:\Docs" and name "a.pdf"; a bare
                // "a.pdf" gives an empty folder, which fails the existence test below and falls
                // back to Documents while the name is kept.
                initialDir = Path.GetDirectoryName(initialPath);
                initialFilename = Path.GetFileName(initialPath);
            }

            // If no init folder provided use MyDocuments folder which turns to Documents in Win7
            if (initialDir == null || !Directory.Exists(initialDir))
            {
                initialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (!Path.IsPathRooted(initialDir))
            {
                initialDir = Path.GetFullPath(initialDir);
            }

            string path = null;
            var dlg = new SaveFileDialog
            {
                InitialDirectory = initialDir,
            };
            if (initialFilename != null)
            {
                dlg.FileName = initialFilename;
            }
            dlg.Filter = "PDF Files (*.pdf)|*.pdf";
            dlg.DefaultExt = "pdf";

            // Show the SaveFileDialog with the application's main window as its owner.
            bool? result = dlg.ShowDialog(Application.Current.MainWindow);
            if (result == true)
            {
                // Use the selected file.
                path = dlg.FileName;
            }

            return path;
        }

        bool IOService.ReadFromFile(MemoryStream stream, string path)
        {
            bool success = false;
            try
            {
                var fileInfo = new FileInfo(path);

                // FileShare.Read lets others read the file while it is held here; a read-only file
                // is opened for reading only, so a later write to the same path fails the CanWrite
                // test.
                fileStream = new FileStream(path, FileMode.Open, fileInfo.IsReadOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
                filepath = path;
                var bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, (int)fileStream.Length);
                stream.Write(bytes, 0, (int)fileStream.Length);
                success = true;
            }
            catch (Exception)
            {
            }

            // Any exception, such as a missing file or denied access, is swallowed and shows up
            // only as false.
            return success;
        }

        bool IOService.WriteToFile(MemoryStream stream, string path)
        {
            bool success = false;
            try
            {
                // A null path reuses the held stream; if none is held, the resulting null
                // reference is caught and false is returned.
                if (path != null && path != filepath)
                {
                    // Not using currently opened file so close it  if there is one and open the new one.
                    Dispose();
                    fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
                    filepath = path;
                }

                if (fileStream.CanWrite && fileStream.CanSeek)
                {
                    fileStream.Position = 0;
                    stream.WriteTo(fileStream);
                    fileStream.Flush();
                    // Truncates leftover bytes when the new content is shorter: 800 bytes written
                    // over a 1000-byte file leave an 800-byte file instead of 200 stale bytes at
                    // the end.
                    fileStream.SetLength(stream.Length);
                    success = true;
                }
            }
            catch (Exception)
            {
            }

            return success;
        }

        #endregion
    }
}
