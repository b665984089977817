/*
 * Models one page as its own XMP tree marked with level "page", together with an in-memory list of
 * Field objects and pen strokes kept in the same tree through PenData. Identifiers live in the
 * PageID struct, and uuid is the key Document.addPage uses to replace pages. fieldIDList lists the
 * pdfIDs that Reader uses to decide which fields belong here. toXMP writes only this page's tree,
 * never the attached Field objects.
 */
using System;
using XmpCore;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using XmpCore.Options;

namespace BaXterX
{
	public class Page : LicensedConstructor
	{
		private const string WGSS_NAMESPACE_URI = "http://cytadex.com/barbera/1.0/";
		private IXmpMeta m_xmp;
		private List<Field> m_fields;
		private PenData m_pen_data;
		
		public Page (string xmp)
		{
			m_fields = new List<Field> ();
			m_xmp = XmpMetaFactory.ParseFromString (xmp, null);
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "page");
			m_pen_data = new PenData (m_xmp);
		}

		public Page ()
		{
			m_fields = new List<Field> ();

			XmpMetaFactory.SchemaRegistry.RegisterNamespace (WGSS_NAMESPACE_URI, "wgss:");
			m_xmp = XmpMetaFactory.Create ();

			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "page");
			m_pen_data = new PenData (m_xmp);
		}

		/// <summary>
		/// A field whose UUID matches an existing one replaces it and moves to the end; fields with
		/// no FieldUUID struct all have a null UUID and replace each other.
		/// </summary>
		public void addField (Field field)
		{
			foreach (Field f in m_fields)
			{
				if (f.UUID == field.UUID)
				{
					m_fields.Remove (f);
					break;
				}
			}
			m_fields.Add (field);
		}

		public List<Field> fields
		{
			get { return m_fields; }
		}

		/// <summary>
		/// Linear search returning the first match or null; passing null finds the first field that
		/// lacks a FieldUUID struct.
		/// </summary>
		public Field getFieldByUUID (string uuid)
		{
			foreach (Field f in m_fields)
			{
				if (f.UUID == uuid)
				{
					return f;
				}
			}
			return null;
		}

		/// <summary>
		/// Same first-match search on pdfID, returning null when nothing matches.
		/// </summary>
		public Field getFieldByPdfID (string pdf_id)
		{
			foreach (Field f in m_fields)
			{
				if (f.pdfID == pdf_id)
				{
					return f;
				}
			}
			return null;
		}

		public bool exists (string element_name)
		{
			return m_xmp.DoesPropertyExist (WGSS_NAMESPACE_URI, element_name);
		}

		public void eraseElement (string element_name)
		{
			m_xmp.DeleteProperty (WGSS_NAMESPACE_URI, element_name);
		}

		/// <summary>
		/// Returns null, not an empty string, when the PageID struct is missing.
		/// </summary>
		private string getXMPStructField (string element_name, string field_name)
		{
			string ret = null;
			if (exists (element_name))
			{
				ret = m_xmp.GetStructField (WGSS_NAMESPACE_URI, element_name, WGSS_NAMESPACE_URI, field_name) + "";
			}
			return ret;
		}

		private void setXMPStructField (string element_name, string field_name, string value)
		{
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, element_name, WGSS_NAMESPACE_URI, field_name, value);
		}

		/// <summary>
		/// Entries are read at indices 1 to count because XMP arrays are 1-based, and each becomes
		/// text through concatenation, so no entry is null.
		/// </summary>
		public List<string> fieldIDList
		{
			get
			{
				List<string> list = new List<string> ();
				int count = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, ElementNames.FIELD_ID_LIST);
				for (int i = 1; i <= count; i++)
				{		
					string entry = m_xmp.GetArrayItem (WGSS_NAMESPACE_URI, ElementNames.FIELD_ID_LIST, i)+"";
					list.Add (entry);
				}

				return list;
			}
			set 
			{
				// Deleting before appending makes the setter a full replacement; this array is
				// created unordered, unlike the ordered arrays in Document and PenData.
				m_xmp.DeleteProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_ID_LIST);
				PropertyOptions options = new PropertyOptions ();
				options.IsArray = true;
				foreach (string id in value)
				{
					m_xmp.AppendArrayItem (WGSS_NAMESPACE_URI, ElementNames.FIELD_ID_LIST, options, id, null);
				}
			}
		}

		public string pdfPage
		{
			get { return getXMPStructField (ElementNames.PAGE_ID, "pdfPage");}
			set { setXMPStructField (ElementNames.PAGE_ID, "pdfPage", value);} 
		}

		public string uuid
		{
			get { return getXMPStructField (ElementNames.PAGE_ID, "uuid");}
			set { setXMPStructField (ElementNames.PAGE_ID, "uuid", value);} 
		}

		public string uuid_type
		{
			get { return getXMPStructField (ElementNames.PAGE_ID, "uuid_type");}
			set { setXMPStructField (ElementNames.PAGE_ID, "uuid_type", value);} 
		}

		public List<Stroke> penData
		{
			get { return m_pen_data.getStrokes (); }
			set { m_pen_data.setStrokes (value); }
		}

		public void penDataAppend (Stroke stroke)
		{
			m_pen_data.appendStroke (new List<Stroke>{ stroke });
		}

		public void penDataAppend (List<Stroke> strokes)
		{
			m_pen_data.appendStroke (strokes);
		}

		public void penDataRemoveLastStroke ()
		{
			m_pen_data.removeLastStroke ();
		}

		public string toXMP ()
		{
			SerializeOptions opts = new SerializeOptions ();
			opts.OmitXmpMetaElement = true;
			opts.UseCompactFormat = true;
			return Regex.Replace (XmpMetaFactory.SerializeToString (m_xmp, opts), @"\s+", " ");
		}
	}
}
