/*
 * Wraps one open PDF for an editing view. It renders pages to bitmaps, lists the editable text and
 * signature fields, and writes XMP metadata for each field, each page and the document. Two PDF
 * libraries share the work: the live document is a Pdfium document, while barcode drawing,
 * content-stream stripping and form-field creation or deletion are done by saving that document to
 * memory, loading the bytes into the Debenu library, editing them there and returning a new
 * stream. None of the returned streams is applied here. Assigning a new document to PdfDoc is what
 * disposes the old one and recomputes the sealed flag, the activated flag and the cached field
 * list. Most failures are caught and shown in a message box, and the method then returns null or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text;
using System.Windows.Media.Imaging;
using Patagames.Pdf;
using Patagames.Pdf.Net;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net.BasicTypes;
using System.Windows;
using System.IO;
using System.Drawing;
using System.Windows.Input;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using BaXterX;
using CytaDex.CLBCreate.Settings;
using System.Windows.Media;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Only the PdfDoc setter raises a property-change notification, so the flags and the field
    /// list it recomputes change without notifying on their own.
    /// </summary>
    class EditorModel : ObservableObject
    {        
        private const string c_authoringToolName = "Ixnetec CLB Create";
        private const string c_clbOcgName = "Ixnetec CLB";

        private const string c_pdfiumKey = "YOUR_PDFIUM_LICENSE_KEY";
        private const string c_debenuKey = "YOUR_DEBENU_LICENSE_KEY";

        /// <summary>
        /// The barcode centre point, maximum width and height, in the units and origin that
        /// AddBarcode selects in the Debenu library before drawing.
        /// </summary>
        private const double c_barcodeOffsetX = 43.4;
        private const double c_barcodeOffsetY = 17.82;
        private const double c_barcodeMaxWidth = 28;
        private const double c_barcodeHeight = 8;

        /// <summary>
        /// Symbology codes passed unchanged to the Debenu GetBarcodeWidth and DrawBarcode calls.
        /// </summary>
        private const int c_barcodeTypeEAN13 = 2;
        private const int c_barcodeTypeCode128 = 3;
        private const int c_barcodeTypeI2of5 = 5;

        /// <summary>
        /// Owned by this model; replacing it through DocStream disposes the previous stream.
        /// </summary>
        MemoryStream  _docStream;
        PdfDocument _pdfDoc;
        /// <summary>
        /// Both flags are computed from root metadata when a document is set and cleared when it is
        /// removed, so they go stale if metadata is edited in between.
        /// </summary>
        bool _isDocumentActivated;
        bool _isDocumentSealed;
        /// <summary>
        /// Built by GetAllFormFields on each document load; UpdateFormField then edits its entries
        /// in place.
        /// </summary>
        List<FormField> _formFields;
        /// <summary>
        /// Calls into the Pdfium wrapper need its library initialised first; a failure is only
        /// shown, so later document calls may still fail.
        /// </summary>
        public static void Initialise()
        {            
            try
            {
                PdfCommon.Initialize(c_pdfiumKey);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// One Debenu instance per model; each editing operation below loads a fresh saved copy of
        /// the current document into it before working.
        /// </summary>
        DebenuPDFLibraryDLL1312.PDFLibrary DPL = new DebenuPDFLibraryDLL1312.PDFLibrary("DebenuPDFLibraryDLL1312.dll");

        /// <summary>
        /// Failure to find or unlock the Debenu library is reported but not thrown, so the model is
        /// still constructed and later Debenu calls may fail.
        /// </summary>
        public EditorModel()
        {
            _pdfDoc = null;

            // Check debenu library is linked and licensed.
            try
            {
                if (DPL.LibraryLoaded())
                {
                    DPL.UnlockKey(c_debenuKey);
                    if (DPL.Unlocked() == 0)
                    {
                        MessageBox.Show("License unlock failed. Licence key may need updating.");
                    }
                }
                else
                {
                    MessageBox.Show("Could not locate the Debenu PDF Library DLL, please check the path");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        public MemoryStream DocStream
        {
            set
            {
                // Assigning the same instance again does nothing; any different value, including
                // null, disposes the stream held before.
                if (value != _docStream)
                {
                    if (_docStream != null)
                        _docStream.Dispose();
                    _docStream = value;
                }
            }
            get
            {
                return _docStream;
            }
        }

        // Gets the pdf document and "owns" the object
        public PdfDocument PdfDoc
        { 
            // Returns null when no document is loaded; most members below check this before
            // touching the document.
            get
            {
                return _pdfDoc;

            }
            // When an old document exists, it is disposed and DocStream is then nulled, which
            // disposes the backing stream. A caller that loads a new document from a new stream
            // must therefore set DocStream after PdfDoc; in the other order the new stream would
            // be disposed here.
            set
            {
                if (value != _pdfDoc)
                {
                    if (_pdfDoc != null)
                    {
                        _pdfDoc.Dispose();
                        DocStream = null;
                    }
                    _pdfDoc = value;

                    if (_pdfDoc != null)
                    {
                        // Loading a non-null document recomputes the sealed and activated flags
                        // and rebuilds the field list before listeners are told.
                        OnDocumentLoad();
                    }
                    else
                    {
                        OnDocumentClose();
                    }

                    OnPropertyChanged("PdfDoc");
                }
            }
        }

        public int TotalPages
        {
            // Zero when no document is loaded.
            get { return (_pdfDoc != null) ? _pdfDoc.Pages.Count : 0; }
        }

        public bool IsDocumentActivated
        {
            get { return _isDocumentActivated; }
        }

        public bool IsDocumentSealed
        {
            get { return _isDocumentSealed; }
        }

        public List<FormField> FormFields
        {
            get { return _formFields; }
        }

        /// <summary>
        /// Writes a full, non-incremental copy into the caller's stream; returns false with no
        /// document or after a shown save error.
        /// </summary>
        public bool SaveToStream(MemoryStream stream)
        {
            bool succeeded = false;
            if (_pdfDoc != null)
            {
                try
                {
                    _pdfDoc.Save(stream, SaveFlags.NoIncremental);
                    succeeded = true;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString(), "Error during the Save");
                }
            }

            return succeeded;
        }

        public WriteableBitmap GetPageImage(int pageNumber, int dpi)
        {
            WriteableBitmap target = null;
            if (_pdfDoc != null)
            {
                // pageNumber is one-based. The bitmap size is the page size at dpi pixels per inch
                // (72 points), truncated to whole pixels.
                var page = _pdfDoc.Pages[pageNumber - 1];
                // The size is taken in points at 72 per inch and scaled to dpi, then truncated.
                // For example, a 612 x 792 point page at 96 dpi gives an 816 x 1056 pixel bitmap.
                int page_dev_width = (int)(page.Width * dpi / 72);
                int page_dev_height = (int)(page.Height * dpi / 72);

                using (PdfBitmap bmp = new PdfBitmap(page_dev_width, page_dev_height, true))
                {
                    // The bitmap is created with an alpha channel, so it is filled opaque white
                    // first; otherwise areas the page does not paint would stay transparent.
                    bmp.FillRect(0, 0, page_dev_width, page_dev_height, System.Drawing.Color.White);

                    page.Render(bmp, 0, 0, page_dev_width, page_dev_height, PageRotate.Normal,
                                        RenderFlags.FPDF_ANNOT | RenderFlags.FPDF_RENDER_NO_SMOOTHPATH | (RenderFlags)0x8000);

                    // The WPF bitmap is always tagged 96 dpi whatever dpi was requested, so the
                    // requested resolution shows only in its pixel count. The Pdfium buffer is
                    // copied in using the Pdfium stride.
                    target = new WriteableBitmap(bmp.Width,
                                                bmp.Height, 96, 96, PixelFormats.Bgra32, null);

                    target.WritePixels(new Int32Rect(0, 0, bmp.Width, bmp.Height),
                                      bmp.Buffer, bmp.Stride * bmp.Height, bmp.Stride, 0, 0);
                }
            }

            return target;
        }

        public MemoryStream AddBarcode(BarcodeSymbology barcodeSym, string barcodeStr)
        {
            // Returns a new barcoded stream, or null with no document or after a shown error. The
            // page metadata is written into the live document before the copy is drawn on, so the
            // live document changes even when drawing fails.
            MemoryStream barcodedStream = null;
            try
            {
                if (_pdfDoc != null)
                {
                    int barcodeType = c_barcodeTypeCode128;
                    int barcodeOpts = 0;

                    // Any unlisted symbology falls back to Code128. For EAN, a leading zero is
                    // stripped and option 4 is used, so "0123456789" becomes "123456789"; without
                    // a leading zero, option 2 is used and the prefix is kept.
                    switch (barcodeSym)
                    {
                        default:
                        case BarcodeSymbology.Code128:
                            barcodeType = c_barcodeTypeCode128;
                            barcodeOpts = 0;
                            break;
                        case BarcodeSymbology.EAN:
                            barcodeType = c_barcodeTypeEAN13;
                            if (barcodeStr.StartsWith("0"))
                            {
                                barcodeStr = barcodeStr.Remove(0, 1);
                                barcodeOpts = 4;
                            }
                            else
                            {
                                barcodeOpts = 2;
                            }
                            break;
                        case BarcodeSymbology.ITF:
                            barcodeType = c_barcodeTypeI2of5;
                            barcodeOpts = 1;
                            break;
                    }

                    // Create labels
                    int numPages = Math.Min(_pdfDoc.Pages.Count, 99);
                    // Codes are built for at most 99 pages because the page suffix is two digits;
                    // later pages get no barcode and no page metadata.
                    List<string> barcodes = new List<string>();
                    for (int iPage = 1; iPage <= numPages; iPage++)
                    {
                        // The code is the prefix plus the one-based page number padded to two
                        // digits. For example, prefix "1234567890" on page 1 gives "123456789001";
                        // for EAN a check digit of 2 is then appended, giving "1234567890012".
                        string barcode = string.Copy(barcodeStr + iPage.ToString().PadLeft(2, '0'));
                        if (barcodeSym == BarcodeSymbology.EAN)
                        {
                            barcode += EAN13ChecksumDigit(barcode);
                        }
                        else if (barcodeSym == BarcodeSymbology.ITF)
                        {
                            // Needs to have an even number of characters...
                            if (barcode.Length % 2 == 0)
                            {
                                // An even-length code gets a leading zero so that adding the check
                                // digit gives an even length. For example, "123401" becomes
                                // "0123401", then gains a check digit and has eight digits.
                                barcode = "0" + barcode;
                            }
                            // ...and also needs a checksum digit
                            barcode = barcode + EAN13ChecksumDigit(barcode);
                        }
                        barcodes.Add(barcode);
                    }
                    // The stored codes are the forms built above, so an EAN code whose leading
                    // zero was stripped is recorded without it, and an ITF code includes its check
                    // digit.
                    SetDocumentAndPageMetadata(barcodes, barcodeSym);

                    // Re-save PDF in memory, then pass to Debenu
                    MemoryStream tempStream = new MemoryStream();
                    _pdfDoc.Save(tempStream, SaveFlags.NoIncremental);

                    // A return value of 1 is treated as a successful load of the saved copy;
                    // anything else is reported and null is returned.
                    if (DPL.LoadFromString(tempStream.ToArray(), "") == 1)
                    {
                        // An existing group with the application's OCG name is reused by ID; 0
                        // means no such group exists yet.
                        int ocgRef = 0;
                        for (int i = 1; i <= DPL.OptionalContentGroupCount(); i++)
                        {
                            int ocgID = DPL.GetOptionalContentGroupID(i);
                            if (DPL.GetOptionalContentGroupName(ocgID) == c_clbOcgName)
                            {
                                ocgRef = ocgID;
                                break;
                            }
                        }

                        // A new group means the document has never been barcoded. Only then are
                        // pages normalised, and only when the group is reused is old barcode
                        // content stripped.
                        bool needOcgDef = (ocgRef == 0);
                        if (needOcgDef)
                        {
                            ocgRef = DPL.NewOptionalContentGroup(c_clbOcgName);
                        }

                        // Origin, units and the standard font apply to every DrawBarcode,
                        // GetTextHeight and DrawText call in the page loop.
                        DPL.SetOrigin(1);
                        DPL.SetMeasurementUnits(1);
                        DPL.AddStandardFont(4);

                        for (int iPage = 1; iPage <= numPages; iPage++)
                        {
                            string barcode = barcodes[iPage - 1];
                            // The drawn string differs from the stored one: an EAN code gets back
                            // the zero stripped earlier, and an ITF code drops the check digit
                            // that the metadata and the printed text keep.
                            if (barcodeType == c_barcodeTypeEAN13 && barcodeOpts == 4)
                            {
                                barcode = "0" + barcode;
                            }
                            else if (barcodeType == c_barcodeTypeI2of5)
                            {
                                barcode = barcode.Remove(barcode.Length - 1);
                            }

                            // The width is measured at a unit bar width and capped at
                            // c_barcodeMaxWidth, and the result is also used to centre the barcode
                            // horizontally.
                            double barcodeWidth = DPL.GetBarcodeWidth(1.0, barcode, barcodeType);
                            if (barcodeWidth > c_barcodeMaxWidth)
                            {
                                barcodeWidth = c_barcodeMaxWidth;
                            }

                            DPL.SelectPage(iPage);

                            if (needOcgDef)
                            {
                                DPL.NormalizePage(1);
                            }

                            // If we're adding a barcode to an existing Phase 3 CLB, first remove the CLB OCG content stream.
                            // Metadata is untouched and a new content stream created (later on).

                            double boxOffsetX = DPL.GetPageBox(2, 0) - DPL.GetPageBox(1, 0);
                            // The barcode position is shifted by the difference between two page
                            // boxes, so it follows that box's placement rather than the page's
                            // bare origin.
                            double boxOffsetY = DPL.GetPageBox(2, 1) - DPL.GetPageBox(1, 1);


                            if (!needOcgDef)
                            {
                                // The resource name is read from the live Pdfium page, which
                                // matches the Debenu copy because that copy was just saved from
                                // it. Content streams are searched from the last one back, and
                                // only the first stream that contains the marked section is
                                // rewritten.
                                string clbOcgResName = GetClbOcgResourceName(iPage - 1);
                                for (int iContentStream = DPL.ContentStreamCount(); iContentStream > 0; --iContentStream)
                                {
                                    DPL.SelectContentStream(iContentStream);
                                    byte[] bytes = DPL.GetContentStreamToString();
                                    string contentsStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                                    if (clbOcgResName != null && RemoveOcgFromContentsStream(ref contentsStr, "/" + clbOcgResName))
                                    {
                                        DPL.SetContentStreamFromString(Encoding.UTF8.GetBytes(contentsStr.Trim()));
                                        break;
                                    }
                                }
                            }


                            // The barcode is centred on the offset point plus the box shift, half
                            // its width to the left and half its height on the other axis.
                            DPL.DrawBarcode(
                                 c_barcodeOffsetX + boxOffsetX - barcodeWidth / 2,
                                 c_barcodeOffsetY + boxOffsetY - c_barcodeHeight / 2,
                                 barcodeWidth,
                                 c_barcodeHeight,
                                 barcode,
                                 barcodeType,
                                 barcodeOpts);

                            // Every symbology except EAN also gets its stored code printed as
                            // text, centred on the same X and placed half the barcode height plus
                            // one text height from the centre.
                            if (barcodeSym != BarcodeSymbology.EAN)
                            {
                                DPL.SetTextAlign(1);
                                DPL.SetTextSize(6.0);
                                DPL.DrawText(
                                    c_barcodeOffsetX + boxOffsetX,
                                    c_barcodeOffsetY + boxOffsetY + c_barcodeHeight / 2 + DPL.GetTextHeight(),
                                    barcodes[iPage-1]);

                            }

                            // The newest content stream, holding the barcode and the text just
                            // drawn, is made optional under the CLB group; a failure is only
                            // reported and the loop goes on to the next page.
                            if (DPL.SelectContentStream(DPL.ContentStreamCount()) == 0 
                                || DPL.SetContentStreamOptional(ocgRef) == 0)
                            {
                                MessageBox.Show("AddBarcode: OCG error");
                            }
                        }
                        // The result is a new stream over the Debenu output; nothing here loads it
                        // back into PdfDoc.
                        barcodedStream = new MemoryStream(DPL.SaveToString());
                    }
                    else
                    {
                        MessageBox.Show("AddBarcode: DPL load error");
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("AddBarcode: " + e.ToString());
            }
            return barcodedStream;
        }
        
        public MemoryStream RemoveBarcode()
        {
            // Returns null with no document or when the Debenu load fails; unlike AddBarcode, load
            // failures and exceptions are not caught or shown here.
            MemoryStream resultStream = null;
            if (_pdfDoc != null)
            {
                // If page 0 has no CLB group entry the name is null, no stream is edited, and an
                // unmodified re-saved copy is still returned.
                string clbOcgResName = GetClbOcgResourceName(0);    // (Same resname used for each page)

                // Re-save PDF in memory, then pass to Debenu
                MemoryStream tempStream = new MemoryStream();
                _pdfDoc.Save(tempStream, SaveFlags.NoIncremental);

                if (DPL.LoadFromString(tempStream.ToArray(), "") == 1)
                {
                    for (int i = 1; i <= DPL.PageCount(); i++)
                    {
                        DPL.SelectPage(i);
                        // Every content stream of every page is checked, but each stream loses
                        // only its first matching marked section, because
                        // RemoveOcgFromContentsStream removes a single occurrence.
                        for (int j = 1; j <= DPL.ContentStreamCount(); j++)
                        {
                            DPL.SelectContentStream(j);
                            byte[] bytes = DPL.GetContentStreamToString();
                            string contentsStr = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                            if (clbOcgResName != null && RemoveOcgFromContentsStream(ref contentsStr, "/" + clbOcgResName))
                            {
                                DPL.SetContentStreamFromString(Encoding.UTF8.GetBytes(contentsStr));
                            }
                        }
                    }
                    resultStream = new MemoryStream(DPL.SaveToString());
                }
            }
            return resultStream;
        }

        // Gets the resource name of the OCG, i.e. the page's /Properties entry of /Type /OCG whose /Name is the CLB OCG name.

        private string GetClbOcgResourceName(int iPage)
        {
            // Returns the /Properties key without a leading slash; callers add the slash. As
            // returns null for a mismatched type, so a page without Resources or Properties ends
            // in an exception and the result stays null.
            string resourceName = null;
            try
            {
                var resources = As<PdfTypeDictionary>(_pdfDoc.Pages[iPage].Dictionary["Resources"]);
                var properties = As<PdfTypeDictionary>(resources["Properties"]);
                foreach (var prop in properties)
                {
                    var propObj = As<PdfTypeDictionary>(prop.Value);
                    var propObjType = As<PdfTypeName>(propObj["Type"]);
                    var propObjName = As<PdfTypeString>(propObj["Name"]);
                    if (propObjType.Value == "OCG" && propObjName.UnicodeString == c_clbOcgName)
                    {
                        resourceName = prop.Key;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Shouldn't happen if we always write CLBs using this code!
            }
            return resourceName;
        }

        // Looks for /OC /<OCGRESNAME> BDC .... EMC in a content stream and removes it, together with any empty q Q pairs.
        // Returns true if the segment was found; the edited content stream text is passed back through contents.

        private static bool RemoveOcgFromContentsStream(ref string contents, string ocgResName)
        {
            // The name is found first, then the nearest "/OC" before it, then the first "EMC"
            // after that. Everything from "/OC" through "EMC" is cut, which also removes the BDC
            // operator between them.
            int p0 = contents.IndexOf(ocgResName);
            if (p0 < 0)
                return false;
            p0 = contents.LastIndexOf("/OC", p0);
            if (p0 < 0)
                return false;
            
            int p1 = contents.IndexOf("EMC", p0);
            if (p1 < 0)
                return false;

            p1 += 3;
            contents = contents.Remove(p0, p1-p0);
            // Any q followed only by whitespace and then Q is removed anywhere in the stream, not
            // just next to the cut. For example, "q\nQ" left around the removed section
            // disappears.
            contents = System.Text.RegularExpressions.Regex.Replace(contents, @"[q](\s*)[Q]", "");
            return true;
        }

        private bool IsSealed()
        {
            // A document counts as sealed only if it is also activated and its parsed document
            // metadata has a completion time.
            bool sealed_ = false;
            if (_pdfDoc != null)
            {
                if (_pdfDoc.Root.ContainsKey("Metadata"))
                {
                    string xml = GetMetadata(_pdfDoc.Root);
                    if (xml.Contains("cytadex.com/barbera"))
                    {
                        Document metaDoc = new Document(xml);
                        sealed_ = metaDoc.completionTime != null;
                    }
                }
            }
            return sealed_;
        }

        private bool IsActivated()
        {
            // Activation is a plain substring test for the application's namespace marker in the
            // root XMP metadata.
            bool activated = false;
            if (_pdfDoc != null)
            {
                if (_pdfDoc.Root.ContainsKey("Metadata"))
                {
                    string xml = GetMetadata(_pdfDoc.Root);
                    activated = xml.Contains("cytadex.com/barbera");
                }
            }
            return activated;
        }

        public bool HasUnactivatedFields()
        {
            // Any field without parsed metadata counts as unactivated; an empty field list gives
            // false.
            bool hasUnactivated = false;
            foreach (var formField in _formFields)
            {
                if (formField.metaData == null)
                {
                    hasUnactivated = true;
                    break;
                }
            }
            return hasUnactivated;
        }

        public bool HasLandscapePages()
        {
            // Only width greater than height counts, so square pages are not landscape. This
            // method needs a loaded document.
            bool hasLandscape = false;
            foreach (PdfPage page in _pdfDoc.Pages)
            {
                if (page.Width > page.Height)
                {
                    hasLandscape = true;
                    break;
                }
            }

            return hasLandscape;
        }

        public int GetVersionNumber()
        {
            // Returns -1 unless the document is activated and page 0 carries metadata. The version
            // is the two digits just before the two-digit page suffix of page 0's code. For
            // Code128, "AB0701" gives 7. EAN and ITF codes end in a check digit, so they are read
            // one place further left.
            int versionNumber = -1;
            if (IsActivated())
            {
                var page = _pdfDoc.Pages[0];
                if (page.Dictionary.ContainsKey("Metadata"))
                {
                    Page metaPage = new Page(GetMetadata(page.Dictionary));
                    var uuid = metaPage.uuid;
                    BarcodeSymbology symbology = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), metaPage.uuid_type);
                    if (symbology == BarcodeSymbology.Code128)
                    {
                        versionNumber = Int32.Parse(uuid.Substring(uuid.Length - 4, 2));
                    }
                    else if (symbology == BarcodeSymbology.EAN || symbology == BarcodeSymbology.ITF)
                    {
                        versionNumber = Int32.Parse(uuid.Substring(uuid.Length - 5, 2));
                    }
                }
            }

            return versionNumber;
        }

        private List<FormField> GetAllFormFields()
        {
            // Controls are visited page by page in document order. A field with several widgets
            // yields one entry per widget, each with that widget's page and rectangle.
            var fieldList = new List<FormField>();

            if (_pdfDoc != null)
            {
                var interForm = _pdfDoc.FormFill.InterForm;

                foreach (PdfPage page in _pdfDoc.Pages)
                {
                    var controls = interForm.GetPageControls(page);

                    foreach (var control in controls)
                    {
                        var f = control.Field;

                        // Read-only fields are left out and never appear in the field list.
                        if (f.Flags.HasFlag(FieldFlags.ReadOnly))
                            continue;

                        // Text and signature fields only
                        if (f.FieldType != FormFieldTypes.FPDF_FORMFIELD_TEXTFIELD && f.FieldType != FormFieldTypes.FPDF_FORMFIELD_SIGNATURE)
                            continue;

                        // Page indexes stored here are zero-based, matching GetFormFieldAtPoint
                        // and SetDocumentAndPageMetadata.
                        FormField formField = new FormField();

                        formField.name       = f.FullName;
                        formField.type       = f.FieldType;
                        formField.page       = _pdfDoc.Pages.GetPageIndex(page);                        
                        formField.rect       = control.BoundRect;
                        formField.isRequired = f.Flags.HasFlag(FieldFlags.Required);
                        formField.objNumber  = f.Dictionary.ObjectNumber;
                        formField.metaData   = null;

                        if (f.Dictionary.ContainsKey("Metadata"))
                        {
                            // Only metadata containing the application's namespace marker is
                            // parsed; its required flag then overrides the PDF field's Required
                            // flag.
                            string meta = GetMetadata(f.Dictionary);
                            if (meta.Contains("cytadex.com/barbera/"))
                            {
                                formField.metaData = new Field(meta);
                                formField.isRequired = formField.metaData.required;
                            }
                        }
                        fieldList.Add(formField);
                    }   
                }
            }
            return fieldList;
        }

        public FormField GetFormFieldAtPoint(int iPage, System.Windows.Point pt)
        {
            // The point must be in the same page coordinates as the field rectangles; the first
            // field in list order whose rectangle strictly contains it wins.
            FormField retField = null;
            if (_pdfDoc != null)
            {
                foreach (var field in _formFields)
                {
                    if (field.page == iPage)
                    {
                        if (RectContainsPoint(field.rect, pt))
                        {
                            retField = field;
                            break;
                        }
                    }
                }
            }
            return retField;
        }

        void OnDocumentLoad()
        {
            // The field list is rebuilt from the document, so changes made only to earlier
            // FormField objects do not carry over.
            _isDocumentSealed = IsSealed();
            _isDocumentActivated = IsActivated();
            _formFields = GetAllFormFields();
        }

        void OnDocumentClose()
        {
            _isDocumentSealed = false;
            _isDocumentActivated = false;
            // The list is cleared in place rather than replaced, so anyone holding the FormFields
            // reference sees it empty.
            _formFields.Clear();
        }

        bool RectContainsPoint(FS_RECTF rect, System.Windows.Point pt)
        {
            // Edges are excluded, so a point exactly on a field's border hits nothing.
            return pt.X > rect.left &&
                   pt.X < rect.right &&
                   pt.Y > rect.bottom &&
                   pt.Y < rect.top;
        }

        PdfControl GetControlByIndex(int index)
        {
            PdfControl control = null;
            // An index of -1 means no control and returns null.
            if (index != -1)
            {
                control = _pdfDoc.FormFill.InterForm.Controls[index];
            }
            return control;
        }

        PdfControl GetControlByObjNumber(int number)
        {
            PdfControl control = null;

            // A linear search over every control; returns null when no control dictionary has that
            // object number.
            foreach (var control_ in _pdfDoc.FormFill.InterForm.Controls)
            {
                if (control_.Dictionary.ObjectNumber == number)
                {
                    control = control_;
                    break;
                }
            }

            return control;
        }

        private void SetDocumentAndPageMetadata(List<string> barcodes, BarcodeSymbology barcodeSym)
        {
            // Page metadata is written for pages 0 to barcodes.Count - 1, and existing page
            // metadata is parsed and updated rather than replaced wholesale.
            List<Tuple<string, string>> pageIdList = new List<Tuple<string, string>>();
            List<int> pageCompletionOrder = new List<int>();
            foreach (PdfPage page in _pdfDoc.Pages)
            {
                var pageIndex = _pdfDoc.Pages.GetPageIndex(page);
                // Only pages that carry a barcode get page metadata.
                if (pageIndex >= barcodes.Count)
                {
                    break;
                }

                Page xmlPage = null;
                if (page.Dictionary.ContainsKey("Metadata"))
                {
                    xmlPage = new Page(GetMetadata(page.Dictionary));
                }
                else
                {
                    xmlPage = new Page();
                }

                List<string> pageFieldList = new List<string>();
                foreach (var formField in _formFields)
                {
                    if(formField.page == pageIndex)
                    {
                        if(formField.metaData != null)
                        {
                            // A page's field list holds only the names of fields that already
                            // carry parsed metadata.
                            pageFieldList.Add(formField.name);
                        }
                    }
                }

                xmlPage.pdfPage = (pageIndex + 1).ToString();
                xmlPage.uuid = barcodes[pageIndex];
                xmlPage.uuid_type = Enum.GetName(typeof(BarcodeSymbology), barcodeSym);
                xmlPage.fieldIDList = pageFieldList;

                // The document keeps one pair per page, holding the one-based page number as text
                // and its code. The completion order is simply 1 to n in page order.
                pageIdList.Add(new Tuple<string, string>(xmlPage.pdfPage, xmlPage.uuid));
                pageCompletionOrder.Add(pageIndex + 1);

                SetMetadata(xmlPage.toXMP(), page.Dictionary);
            }

            Document xmlDoc = null;
            if (_pdfDoc.Root.ContainsKey("Metadata"))
            {
                xmlDoc = new Document(GetMetadata(_pdfDoc.Root));
            }
            else
            {
                xmlDoc = new Document();
            }

            xmlDoc.authoringToolName = c_authoringToolName;
            // The recorded tool version is the product version of the running assembly.
            xmlDoc.authoringToolVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            xmlDoc.pageIDList = pageIdList;
            xmlDoc.pageCompletionOrder = pageCompletionOrder;

            // The root metadata is replaced with the updated document record after all page
            // records are written.
            SetMetadata(xmlDoc.toXMP(), _pdfDoc.Root);
        }

        internal bool UpdateFormField(FormField currentField, string tag, FieldType type, FS_RECTF rect, bool isRequired)
        {
            bool succeeded = false;
            try
            {
                // A field without metadata is always treated as changed and gets new metadata
                // whose ID and UUID are both the field's full name.
                bool changed = true;                
                Field meta = null;

                if (currentField.metaData == null)
                {
                    meta = new Field();
                    meta.pdfID = currentField.name;
                    meta.UUID = currentField.name;
                    changed = true;
                }                
                else
                {
                    // A copy, so the field in memory keeps its metadata if the update fails.
                    meta = new Field(currentField.metaData.toXMP());
                    // Rectangle edges count as changed only when one moves by more than 0.5. For
                    // example, a left edge moving from 100.2 to 100.6 alone leaves the field
                    // unchanged, and nothing is written.
                    changed = (meta.tag != tag) ||
                              (meta.type != Enum.GetName(typeof(FieldType), type)) ||
                              (meta.required != isRequired) ||
                              (Math.Abs(currentField.rect.left - rect.left) > 0.5) ||
                              (Math.Abs(currentField.rect.bottom - rect.bottom) > 0.5) ||
                              (Math.Abs(currentField.rect.right - rect.right) > 0.5) ||
                              (Math.Abs(currentField.rect.top - rect.top) > 0.5);
                }

                if (changed)
                {
                    // The en-GB format fixes a point decimal separator whatever the machine
                    // culture, so 72.5 is stored as "72.50".
                    NumberFormatInfo format = CultureInfo.CreateSpecificCulture("en-GB").NumberFormat;

                    meta.locationX = rect.left.ToString("F2", format);
                    meta.locationY = rect.bottom.ToString("F2", format);
                    meta.locationW = rect.Width.ToString("F2", format);
                    meta.locationH = rect.Height.ToString("F2", format);
                    meta.type = Enum.GetName(typeof(FieldType), type);
                    meta.tag = tag;
                    meta.required = isRequired;

                    //update on the Document
                    var control = GetControlByObjNumber(currentField.objNumber);
                    // The metadata goes on the field dictionary while the new rectangle goes on
                    // the widget dictionary; the two may be the same object.
                    var fieldDic = control.Field.Dictionary;

                    SetMetadata(meta.toXMP(), fieldDic);

                    control.Dictionary.SetRectAt("Rect", rect);

                    // Switching between text and signature rewrites the PDF field type between Tx
                    // and Sig. Other type changes only alter the metadata type name.
                    if (currentField.type == FormFieldTypes.FPDF_FORMFIELD_TEXTFIELD && type == FieldType.Signature)
                    {
                        fieldDic.SetNameAt("FT", "Sig");
                        currentField.type = FormFieldTypes.FPDF_FORMFIELD_SIGNATURE;
                    }
                    else if (currentField.type == FormFieldTypes.FPDF_FORMFIELD_SIGNATURE && type != FieldType.Signature)
                    {
                        fieldDic.SetNameAt("FT", "Tx");
                        currentField.type = FormFieldTypes.FPDF_FORMFIELD_TEXTFIELD;
                    }

                    // The field in memory follows only once the document holds the change.
                    currentField.rect = rect;
                    currentField.isRequired = isRequired;
                    currentField.metaData = meta;
                    succeeded = true;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Error during the field update");
            }
            // An unchanged field, or one whose update failed and was shown, returns false.
            return succeeded;
        }

        private string GetMetadata(PdfTypeDictionary dictionary)
        {
            // Returns null when the stream length is zero or the read fails. The code expects
            // Metadata to be an indirect reference to a stream.
            string str = null;
            PdfTypeStream metaStream = (dictionary["Metadata"] as PdfTypeIndirect).Direct as PdfTypeStream;
            int length = (metaStream.Dictionary["Length"] as PdfTypeNumber).IntValue;
            // Length is the raw stored byte count and no decoding filter is applied, so the bytes
            // are read as UTF-8 text directly.
            if (length > 0)
            {
                var bytes = new byte[length];
                if (metaStream.Read(0, length, bytes))
                {
                    str = RemoveBom(Encoding.UTF8.GetString(bytes));
                    // A stream read without a Filter entry gets an empty Filter array added, so
                    // reading metadata also edits the document.
                    if (!metaStream.Dictionary.ContainsKey("Filter"))
                    {
                        metaStream.Dictionary.Add("Filter", PdfTypeArray.Create());
                    }
                }
            }

            return str;
        }

        private void SetMetadata(string metaString, PdfTypeDictionary dictionary)
        {
            // The new metadata stream is uncompressed, with an empty Filter array and the Type and
            // Subtype names that mark it as XML metadata.
            var stream = PdfTypeStream.Create();
            var streamDic = PdfTypeDictionary.Create();
            var bytes = Encoding.UTF8.GetBytes(RemoveBom(metaString));
            stream.Init(bytes, streamDic);
            streamDic.SetNameAt("Type", "Metadata");
            streamDic.SetNameAt("Subtype", "XML");
            streamDic.SetAt("Filter", PdfTypeArray.Create());

            if (dictionary.ContainsKey("Metadata"))
            {
                // The old metadata object is removed from both the cross-reference table and the
                // indirect list before the new stream is added, so each call replaces rather than
                // piles up objects.
                var index = (dictionary["Metadata"] as PdfTypeIndirect).Number;
                dictionary.Remove("Metadata");
                PdfCrossReferenceTable.FromPdfDocument(_pdfDoc).Remove(index);
                PdfIndirectList.FromPdfDocument(_pdfDoc).Remove(index);
            }

            var list = PdfIndirectList.FromPdfDocument(_pdfDoc);
            var i = list.Add(stream);

            // The dictionary then points at the new stream through an indirect reference to the
            // object number just added.
            dictionary.SetIndirectAt("Metadata", list, i);
        }

        private static string RemoveBom(string xml)
        {
            int paraStart = xml.IndexOf('<');
            if(paraStart > 0)
            {
                xml = xml.Substring(paraStart, xml.Length - paraStart);
            }
            return xml;
        }

        internal MemoryStream CreateFormField(FieldType type, int pageNumber, FS_RECTF rect, out string fullName)
        {
            MemoryStream resultStream = null;
            fullName = null;
            if (_pdfDoc != null)
            {
                // find an unused name 
                string baseName = (type == FieldType.Signature) ? "Signature" : "Text";
                // Names are tried as Text1, Text2, … (or Signature1, …) until no existing field's
                // last dotted segment matches. For example, existing "Text1" and "form.Text2" lead
                // to "Text3".
                int number = 1;
                string name = baseName + number;
                while (_pdfDoc?.FormFill?.InterForm?.Fields.Find(x =>
                {
                    string fieldName = x.FullName.Substring(x.FullName.LastIndexOf('.') + 1);
                    return fieldName == name;
                }) != null)
                {
                    name = baseName + (++number);
                }

                MemoryStream tempStream = new MemoryStream();
                _pdfDoc.Save(tempStream, SaveFlags.NoIncremental);

                if (DPL.LoadFromString(tempStream.ToArray(), "") == 1)
                {
                    // Bounds are passed as left, top, width and height in the origin and units set
                    // here, which differ from those AddBarcode uses.
                    DPL.SetOrigin(0);
                    DPL.SetMeasurementUnits(0);

                    // Debenu form field types: 6 = signature, 1 = text
                    int fieldType = (type == FieldType.Signature) ? 6 : 1;
                    // pageNumber is zero-based and is converted to Debenu's one-based page on the
                    // next step. fullName stays null unless the field was created and saved.
                    int field = DPL.NewFormField(name, fieldType);
                    if (field > 0)
                    {
                        DPL.SetFormFieldPage(field, pageNumber + 1);
                        DPL.SetFormFieldBounds(field, rect.left, rect.top, rect.Width, rect.Height);
                        resultStream = new MemoryStream(DPL.SaveToString());
                        fullName = name;
                    }
                }
                else
                {
                    MessageBox.Show("DPL load error");
                }
            }
            return resultStream;
        }

        internal FormField GetFieldByName(string name)
        {
            return _formFields.Find(x => x.name == name);
        }

        internal MemoryStream DeleteFieldByName(string name)
        {
            MemoryStream resultStream = null;
            if (_pdfDoc != null)
            {
                // Remove metadata for this field
                var acroForm = (_pdfDoc.Root["AcroForm"] as PdfTypeIndirect).Direct as PdfTypeDictionary;
                // Metadata is removed directly in the live document, and only from top-level
                // entries of the AcroForm Fields array whose T equals the whole name.
                var array = acroForm["Fields"] as PdfTypeArray;
                foreach (var item in array)
                {
                    var dictionary = (item as PdfTypeIndirect).Direct as PdfTypeDictionary;
                    if (dictionary.ContainsKey("T") && dictionary.GetStringBy("T") == name)
                    {
                        if (dictionary.ContainsKey("Metadata"))
                        {
                            var metaCount = (dictionary["Metadata"] as PdfTypeIndirect).Number;
                            dictionary.Remove("Metadata");
                            PdfCrossReferenceTable.FromPdfDocument(_pdfDoc).Remove(metaCount);
                            PdfIndirectList.FromPdfDocument(_pdfDoc).Remove(metaCount);
                        }
                        break;
                    }
                }

                // Remove field
                MemoryStream tempStream = new MemoryStream();
                // The document is saved after the metadata removal, so the Debenu copy lacks the
                // metadata even if deleting the field then fails.
                _pdfDoc.Save(tempStream, SaveFlags.NoIncremental);

                if (DPL.LoadFromString(tempStream.ToArray(), "") == 1)
                {
                    // Debenu looks the field up by the last dotted segment of the name, and the
                    // result is non-null only if a field is found and deleted.
                    string fieldName = name.Substring(name.LastIndexOf('.') + 1);
                    int field = DPL.FindFormFieldByTitle(fieldName);
                    if ( field > 0 && DPL.DeleteFormField(field) == 1)
                    {
                        resultStream = new MemoryStream(DPL.SaveToString());
                    }
                }
                else
                {
                    MessageBox.Show("DPL load error");
                }
            }

            return resultStream;
        }
            
        private bool HasSigField()
        {
            bool hasSigField = false;
            try
            {
                // Only top-level entries of the AcroForm Fields array are checked for a Sig field
                // type; any exception is shown and false is returned.
                if(_pdfDoc != null)
                {
                    if (_pdfDoc.Root.ContainsKey("AcroForm"))
                    {
                        var acroForm = (_pdfDoc.Root["AcroForm"] as PdfTypeIndirect).Direct as PdfTypeDictionary;
                        var array = acroForm["Fields"] as PdfTypeArray;
                        foreach (var item in array)
                        {
                            var dictionary = (item as PdfTypeIndirect).Direct as PdfTypeDictionary;
                            if (dictionary.ContainsKey("FT") && dictionary.GetStringBy("FT") == "Sig")
                            {
                                hasSigField = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            return hasSigField;
        }

        private int EAN13ChecksumDigit(string barcodeStr)
        {
            // The checksum is calculated by taking the complete barcode string and iterating
            // through the digits in order from right to left. Starting with one, at every 
            // odd position multiply the digit by three and add to the sum. For every even 
            // position, just add the digit. The sum of all these values subtracted from 
            // modulo 10 gives the checksum

            int barcodeSum = 0;
            // For example, "123456789001" read right to left gives odd-position digits 1, 0, 8, 6,
            // 4, 2 times three, which is 63, plus even-position digits 0, 9, 7, 5, 3, 1, which is
            // 25. The total is 88, so the check digit is (10 - 8) % 10 = 2. The final % 10 turns a
            // total that is a multiple of ten into 0 rather than 10. Any non-digit character makes
            // Convert.ToInt32 throw.
            int tempDigit = 0;
            
            for (int positionMultiplier = 1; positionMultiplier <= barcodeStr.Length; positionMultiplier++)
            {
                tempDigit = Convert.ToInt32(barcodeStr.Substring(barcodeStr.Length - positionMultiplier, 1));
                              

                if ((positionMultiplier % 2 != 0))
                {
                    barcodeSum += (tempDigit * 3);
                }
                else
                {
                    barcodeSum += (tempDigit);
                }
            }
            
            return (10 - (barcodeSum % 10)) % 10;
        }
        // Casting works only on a manually created PdfObject. It doesn't work for PdfObject of objects in a document.

        public static T As<T>(PdfTypeBase pdfType) where T : PdfTypeBase
        {
            // The type must match exactly, not just be a subclass. Indirect references are
            // followed recursively to their direct object, and any other mismatch gives null; a
            // null argument throws because GetType is called on it.
            if (typeof(T) == pdfType.GetType())
                return (T)pdfType;
            if (pdfType is PdfTypeIndirect)
                return As<T>((pdfType as PdfTypeIndirect).Direct);
            else
                return null;
        }
    }
}
