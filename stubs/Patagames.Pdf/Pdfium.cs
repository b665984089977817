// Stand-in for the Pdfium.Net SDK's PDF engine (a licensed native library that no registry serves
// here): the types and members CLB Create calls. No key initialises the engine, so no document can
// be loaded, and every member that only a loaded document reaches throws saying so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net.BasicTypes;

namespace Patagames.Pdf
{
    public struct FS_RECTF
    {
        public float left;
        public float top;
        public float right;
        public float bottom;

        public FS_RECTF(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public float Width { get { return right - left; } }

        public float Height { get { return top - bottom; } }
    }
}

namespace Patagames.Pdf.Enums
{
    [Flags]
    public enum RenderFlags
    {
        FPDF_ANNOT = 0x01,
        FPDF_RENDER_NO_SMOOTHPATH = 0x4000,
    }

    public enum SaveFlags
    {
        NoIncremental = 1,
    }

    public enum SizeModes
    {
        FitToHeight,
        FitToSize,
        FitToWidth,
        Zoom,
    }

    public enum PageRotate
    {
        Normal = 0,
    }

    public enum FormFieldTypes
    {
        FPDF_FORMFIELD_TEXTFIELD = 6,
        FPDF_FORMFIELD_SIGNATURE = 7,
    }

    [Flags]
    public enum FieldFlags
    {
        ReadOnly = 0x01,
        Required = 0x02,
    }
}

namespace Patagames.Pdf.Net
{
    public static class PdfCommon
    {
        /// <summary>
        /// The engine is licensed: this stand-in accepts no key.
        /// </summary>
        public static void Initialize(string licenseKey)
        {
            throw new InvalidOperationException("The Pdfium engine is not available: this stand-in accepts no licence key.");
        }

        internal static Exception NoDocument()
        {
            return new InvalidOperationException("The Pdfium engine is not available: no document is loaded.");
        }
    }

    public class PdfDocument : IDisposable
    {
        private PdfDocument()
        {
        }

        /// <summary>
        /// Refused: the engine was never initialised with a licence key.
        /// </summary>
        public static PdfDocument Load(Stream stream, PdfForms forms = null)
        {
            throw new InvalidOperationException("The PDF could not be loaded: the Pdfium engine is not initialised with a licence key.");
        }

        public PdfPageCollection Pages { get { throw PdfCommon.NoDocument(); } }

        public PdfTypeDictionary Root { get { throw PdfCommon.NoDocument(); } }

        public PdfForms FormFill { get { throw PdfCommon.NoDocument(); } }

        public void Save(Stream stream, SaveFlags flags) { throw PdfCommon.NoDocument(); }

        public void Dispose() { }
    }

    public class PdfPageCollection : IEnumerable<PdfPage>
    {
        private PdfPageCollection() { }

        public int Count { get { throw PdfCommon.NoDocument(); } }

        public PdfPage this[int index] { get { throw PdfCommon.NoDocument(); } }

        public int GetPageIndex(PdfPage page) { throw PdfCommon.NoDocument(); }

        public IEnumerator<PdfPage> GetEnumerator() { throw PdfCommon.NoDocument(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PdfPage
    {
        private PdfPage() { }

        public double Width { get { throw PdfCommon.NoDocument(); } }

        public double Height { get { throw PdfCommon.NoDocument(); } }

        public PdfTypeDictionary Dictionary { get { throw PdfCommon.NoDocument(); } }

        public void Render(PdfBitmap bitmap, int x, int y, int width, int height, PageRotate rotate, RenderFlags flags) { throw PdfCommon.NoDocument(); }
    }

    public class PdfBitmap : IDisposable
    {
        /// <summary>
        /// Throws in this stub even though no document is involved; the SDK's constructor creates a
        /// blank bitmap of that size without any loaded document.
        /// </summary>
        public PdfBitmap(int width, int height, bool useAlpha) { throw PdfCommon.NoDocument(); }

        public int Width { get { throw PdfCommon.NoDocument(); } }

        public int Height { get { throw PdfCommon.NoDocument(); } }

        public int Stride { get { throw PdfCommon.NoDocument(); } }

        public IntPtr Buffer { get { throw PdfCommon.NoDocument(); } }

        public void FillRect(int left, int top, int width, int height, System.Drawing.Color color) { throw PdfCommon.NoDocument(); }

        public void Dispose() { }
    }

    public class PdfForms
    {
        public PdfInteractiveForms InterForm { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfInteractiveForms
    {
        private PdfInteractiveForms() { }

        public List<PdfField> Fields { get { throw PdfCommon.NoDocument(); } }

        public List<PdfControl> Controls { get { throw PdfCommon.NoDocument(); } }

        public List<PdfControl> GetPageControls(PdfPage page) { throw PdfCommon.NoDocument(); }
    }

    public class PdfField
    {
        private PdfField() { }

        public string FullName { get { throw PdfCommon.NoDocument(); } }

        public FormFieldTypes FieldType { get { throw PdfCommon.NoDocument(); } }

        public FieldFlags Flags { get { throw PdfCommon.NoDocument(); } }

        public PdfTypeDictionary Dictionary { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfControl
    {
        private PdfControl() { }

        public PdfField Field { get { throw PdfCommon.NoDocument(); } }

        public FS_RECTF BoundRect { get { throw PdfCommon.NoDocument(); } }

        public PdfTypeDictionary Dictionary { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfIndirectList
    {
        private PdfIndirectList() { }

        public static PdfIndirectList FromPdfDocument(PdfDocument document) { throw PdfCommon.NoDocument(); }

        public int Add(PdfTypeBase obj) { throw PdfCommon.NoDocument(); }

        public void Remove(int objectNumber) { throw PdfCommon.NoDocument(); }
    }

    public class PdfCrossReferenceTable
    {
        private PdfCrossReferenceTable() { }

        public static PdfCrossReferenceTable FromPdfDocument(PdfDocument document) { throw PdfCommon.NoDocument(); }

        public void Remove(int objectNumber) { throw PdfCommon.NoDocument(); }
    }
}

namespace Patagames.Pdf.Net.BasicTypes
{
    using Patagames.Pdf.Net;

    public abstract class PdfTypeBase
    {
        internal PdfTypeBase() { }

        public int ObjectNumber { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfTypeDictionary : PdfTypeBase, IEnumerable<KeyValuePair<string, PdfTypeBase>>
    {
        private PdfTypeDictionary() { }

        /// <summary>
        /// Throws in this stub, unlike the SDK, where Create makes a new empty dictionary object
        /// with no document loaded; the Create methods of PdfTypeArray and PdfTypeStream below
        /// differ from the SDK in the same way.
        /// </summary>
        public static PdfTypeDictionary Create() { throw PdfCommon.NoDocument(); }

        public PdfTypeBase this[string key] { get { throw PdfCommon.NoDocument(); } }

        public bool ContainsKey(string key) { throw PdfCommon.NoDocument(); }

        public void Add(string key, PdfTypeBase value) { throw PdfCommon.NoDocument(); }

        public bool Remove(string key) { throw PdfCommon.NoDocument(); }

        public void SetAt(string key, PdfTypeBase value) { throw PdfCommon.NoDocument(); }

        public void SetNameAt(string key, string name) { throw PdfCommon.NoDocument(); }

        public void SetRectAt(string key, FS_RECTF rect) { throw PdfCommon.NoDocument(); }

        public void SetIndirectAt(string key, PdfIndirectList list, int objectNumber) { throw PdfCommon.NoDocument(); }

        public string GetStringBy(string key) { throw PdfCommon.NoDocument(); }

        public IEnumerator<KeyValuePair<string, PdfTypeBase>> GetEnumerator() { throw PdfCommon.NoDocument(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PdfTypeArray : PdfTypeBase, IEnumerable<PdfTypeBase>
    {
        private PdfTypeArray() { }

        public static PdfTypeArray Create() { throw PdfCommon.NoDocument(); }

        public IEnumerator<PdfTypeBase> GetEnumerator() { throw PdfCommon.NoDocument(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class PdfTypeStream : PdfTypeBase
    {
        private PdfTypeStream() { }

        public static PdfTypeStream Create() { throw PdfCommon.NoDocument(); }

        public PdfTypeDictionary Dictionary { get { throw PdfCommon.NoDocument(); } }

        public void Init(byte[] content, PdfTypeDictionary dictionary) { throw PdfCommon.NoDocument(); }

        public bool Read(int offset, int length, byte[] buffer) { throw PdfCommon.NoDocument(); }
    }

    public class PdfTypeIndirect : PdfTypeBase
    {
        private PdfTypeIndirect() { }

        public PdfTypeBase Direct { get { throw PdfCommon.NoDocument(); } }

        public int Number { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfTypeName : PdfTypeBase
    {
        private PdfTypeName() { }

        public string Value { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfTypeString : PdfTypeBase
    {
        private PdfTypeString() { }

        public string UnicodeString { get { throw PdfCommon.NoDocument(); } }
    }

    public class PdfTypeNumber : PdfTypeBase
    {
        private PdfTypeNumber() { }

        public int IntValue { get { throw PdfCommon.NoDocument(); } }
    }
}
