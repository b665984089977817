/*
 * Keeps a list of strokes inside an XMP tree owned by a Field or Page, holding a reference to that
 * tree so every change lands in the owner's packet. Each stroke is turned into text with
 * Stroke.toString, compressed with zlib, base64-encoded and stored as one item of the ordered
 * CompressedPenData array; getStrokes reverses those steps. The constructor migrates an older
 * PenData array of point structs into the compressed form. CompressedStroke only carries the
 * compressed bytes between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XmpCore;
using Ionic.Zlib;
using XmpCore.Options;

namespace BaXterX
{
    internal class PenData
    {
		private const string WGSS_NAMESPACE_URI = "http://cytadex.com/barbera/1.0/";
        private IXmpMeta m_xmp;

        /// <summary>
        /// Both arrays are read before clearPenData deletes them, and converted strokes follow the
        /// already compressed ones, so 2 compressed plus 3 uncompressed strokes become 5 items with
        /// the old 2 first. With no uncompressed strokes the tree is left untouched.
        /// </summary>
        public PenData(IXmpMeta xmp)
        {
            m_xmp = xmp;

            List<Stroke> uncompressed_strokes = readUncompressedStrokes();
            List<CompressedStroke> compressed_strokes = readCompressedStrokes();

            if (uncompressed_strokes.Count() > 0)
            {
                // move uncompressed strokes to compressed area
                clearPenData();
                foreach (Stroke stroke in uncompressed_strokes)
                {
                    compressed_strokes.Add(compressStroke(stroke));
                }

                writeCompressedStrokes(compressed_strokes);
            }

        }

        private void clearPenData()
        {
            m_xmp.DeleteProperty(WGSS_NAMESPACE_URI, ElementNames.PEN_DATA);
            m_xmp.DeleteProperty(WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA);
        }

        /// <summary>
        /// A stroke whose decompressed text has no ";" is skipped without error, so the result can
        /// be shorter than the stored array.
        /// </summary>
        public List<Stroke> getStrokes()
        {
            List<Stroke> list = new List<Stroke>();
            List<CompressedStroke> compressed_strokes = readCompressedStrokes();
            foreach (CompressedStroke compressed_stroke in compressed_strokes)
            {
                Stroke stroke = decompressStroke(compressed_stroke);
                if (stroke != null)
                {
                    list.Add(stroke);
                }
            }

            return list;
        }

        /// <summary>
        /// Removes both arrays, then rewrites the compressed one from scratch in the given order.
        /// </summary>
        public void setStrokes(List<Stroke> strokes)
        {
            clearPenData();
            List<CompressedStroke> list = new List<CompressedStroke>();
            foreach (Stroke stroke in strokes)
            {
                list.Add(compressStroke(stroke));
            }
            writeCompressedStrokes(list);
        }

        public void appendStroke(List<Stroke> strokes)
        {
            // The ordered-array options let the first append create the array.
            PropertyOptions opt = new PropertyOptions ();
            opt.IsArrayOrdered = true;
            foreach (Stroke stroke in strokes)
            {
                CompressedStroke compressed_stroke = compressStroke(stroke);

                // Encoded the same way as in writeCompressedStrokes, so appended items and
                // bulk-written items read back alike.
                string enc = XmpUtils.EncodeBase64(compressed_stroke.compressed_stroke);
                m_xmp.AppendArrayItem (WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA, opt, enc, null);
            }
        }

        public void removeLastStroke()
        {
            // -1 is the XMP index for the last array item, so only the newest stroke is removed.
            m_xmp.DeleteArrayItem(WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA, -1);
        }

        private List<Stroke> readUncompressedStrokes()
        {
            List<Stroke> list = new List<Stroke>();

            int count = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, ElementNames.PEN_DATA);
            for (int i = 1; i <= count; i++) 
			{			
				// The legacy layout is PenData[i]/wgss:Stroke, an array of points whose x, y, w
				// and inkColor children are read as text and handed to Point unchanged; the path
				// spells out the prefix literally.
				string stroke_path = XmpPathFactory.ComposeArrayItemPath (ElementNames.PEN_DATA, i) + "/wgss:Stroke";
				int num_points = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, stroke_path);
				List<Point> point_list = new List<Point>();
				for (int j = 1; j <= num_points; j++)
				{
					string point_path = XmpPathFactory.ComposeArrayItemPath(stroke_path, j);
					string x_path = point_path +  "/wgss:x";
					string y_path = point_path +  "/wgss:y";
					string w_path = point_path +  "/wgss:w";
					string c_path = point_path +  "/wgss:inkColor";
					String x = m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, x_path);
					String y = m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, y_path);
					String w = m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, w_path);
					String c = m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, c_path);
					point_list.Add (new Point (x, y, w, c));
				}
				list.Add (new Stroke (point_list));
			}

            return list;
        }

        private List<CompressedStroke> readCompressedStrokes()
        {
            List<CompressedStroke> list = new List<CompressedStroke>();

			int count = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA);
			for (int i = 1; i <= count; i++)
			{		
				// Concatenation turns a null item into an empty string before base64 decoding.
				byte[] compressed_stroke = XmpUtils.DecodeBase64(""+m_xmp.GetArrayItem (WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA, i));
				list.Add (new CompressedStroke (compressed_stroke));
			}

            return list;
        }

        private void writeCompressedStrokes(List<CompressedStroke> strokes)
        {
			PropertyOptions opt = new PropertyOptions ();
			opt.IsArrayOrdered = true;
			// Creates the property as an ordered array first, so the later appends, which pass no
			// array options, add to that array.
			m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA, null, opt);

			foreach (CompressedStroke compressed_stroke in strokes)
			{
				string value = XmpUtils.EncodeBase64(compressed_stroke.compressed_stroke);
				m_xmp.AppendArrayItem (WGSS_NAMESPACE_URI, ElementNames.COMPRESSED_PEN_DATA, value);
            }
        }

        private CompressedStroke compressStroke(Stroke stroke)
        {

            return new CompressedStroke(ZlibStream.CompressString(stroke.toString()));
        }

        private Stroke decompressStroke(CompressedStroke stroke)
        {
            string stroke_string = ZlibStream.UncompressString(stroke.compressed_stroke);
            // The ";" check is the only test applied to decompressed text before it is parsed into
            // a Stroke.
            if (stroke_string.Contains(";"))
            {
                return new Stroke(stroke_string);
            }
            return null;

        }
    }

    internal class CompressedStroke
    {
        /// <summary>
        /// Raw zlib bytes, kept as the same array reference that was passed in.
        /// </summary>
        public byte[] compressed_stroke;

        internal CompressedStroke(byte[] compressed_stroke) 
        {
            this.compressed_stroke = compressed_stroke;
        }
    }
}
