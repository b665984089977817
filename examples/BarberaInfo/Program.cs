/*
 * Sets the BaXterX licence, reads the named file into a Reader and prints the document metadata,
 * then each page and its fields with their stroke counts. Exit codes are 0 when all was printed, 1
 * without arguments and 2 on any exception, whose type and message are printed instead of a stack
 * trace.
 */
using System;
using System.IO;
using BaXterX;

// Prints the Barbera metadata of a file: BarberaInfo <file> [licence token, or a file holding it]
if (args.Length == 0)
{
    Console.WriteLine("usage: BarberaInfo <file> [licence]");
    return 1;
}

string licence = args.Length > 1 ? args[1] : null;
if (licence != null && File.Exists(licence))
{
    // A second argument naming an existing file is replaced by that file's trimmed text; otherwise
    // it is used as the token itself.
    licence = File.ReadAllText(licence).Trim();
}
// Also reached with a null licence when only the file is given.
Utility.setLicense(licence);

try
{
    var reader = new Reader();
    reader.readFromStream(File.OpenRead(args[0]));
    Document document = reader.document;

    Console.WriteLine($"Authoring tool: {document.authoringToolName} {document.authoringToolVersion}");
    Console.WriteLine($"Client app: {document.clientAppName} {document.clientAppVersion} ({document.clientAppOS})");
    Console.WriteLine($"Client device: {document.clientDeviceName} {document.clientDeviceClass} {document.clientDeviceID}");
    Console.WriteLine($"SmartPad: {document.smartPadDeviceName} {document.smartPadID}");
    Console.WriteLine($"Completed: {document.completionTime}");
    foreach (Page page in document.pages)
    {
        Console.WriteLine($"Page {page.pdfPage}: {page.uuid} ({page.uuid_type}), {page.penData.Count} strokes");
        foreach (Field field in page.fields)
        {
            Console.WriteLine($"  Field {field.name} [{field.type}] at {field.locationX},{field.locationY} {field.locationW}x{field.locationH}, required {field.required}, {field.penData.Count} strokes");
        }
    }
    return 0;
}
catch (Exception e)
{
    Console.WriteLine($"{e.GetType().Name}: {e.Message}");
    return 2;
}
