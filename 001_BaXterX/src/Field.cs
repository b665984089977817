/*
 * Holds one field's metadata in its own XMP tree, and keeps the field's pen strokes in that same
 * tree through a PenData object. Both constructors mark the PacketType level as "field". Simple
 * values are top-level properties, while location and identifiers are fields of the FieldLocation
 * and FieldUUID structs. The two flags read as false when absent. Reader attaches a Field to pages
 * by matching its pdfID against each page's fieldIDList.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using XmpCore;
using XmpCore.Options;

namespace BaXterX
{
	public class Field : LicensedConstructor
	{
		private const string WGSS_NAMESPACE_URI = "http://cytadex.com/barbera/1.0/";
		private IXmpMeta m_xmp;
		private PenData m_pen_data;

		/// <summary>
		/// PenData is built from the parsed tree before the level is stamped, and its constructor
		/// may rewrite an uncompressed stroke array into compressed form, so parsing alone can
		/// change what toXMP later emits.
		/// </summary>
		public Field (string xmp)
		{
			m_xmp = XmpMetaFactory.ParseFromString (xmp, null);
			m_pen_data = new PenData (m_xmp);
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "field");
		}

		public Field()
		{
			XmpMetaFactory.SchemaRegistry.RegisterNamespace (WGSS_NAMESPACE_URI, "wgss:");
			m_xmp = XmpMetaFactory.Create ();
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "field");
			m_pen_data = new PenData (m_xmp);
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
		/// Returns null when the struct is absent, unlike Document's empty string; two fields
		/// without a FieldUUID struct therefore both have a null UUID and count as equal in
		/// Page.addField.
		/// </summary>
		private string getXMPStructField (string element_name, string field_name)
		{
			string ret = null;
			if (exists (element_name))
			{
				ret = ""+m_xmp.GetStructField (WGSS_NAMESPACE_URI, element_name, WGSS_NAMESPACE_URI, field_name);
			}
			return ret;
		}

		private void setXMPStructField (string element_name, string field_name, string value)
		{
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, element_name, WGSS_NAMESPACE_URI, field_name, value);
		}

		public string completionTime
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_COMPLETION_TIME); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_COMPLETION_TIME, value); }
		}

		public string data
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_DATA); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_DATA, value); }
		}

		public bool encrypted
		{
			// Checking existence first makes a missing flag read as false instead of calling
			// GetPropertyBoolean on a missing property.
			get { return m_xmp.DoesPropertyExist(WGSS_NAMESPACE_URI, ElementNames.FIELD_ENCRYPTED) ? m_xmp.GetPropertyBoolean (WGSS_NAMESPACE_URI, ElementNames.FIELD_ENCRYPTED) : false; }
			set { m_xmp.SetPropertyBoolean (WGSS_NAMESPACE_URI, ElementNames.FIELD_ENCRYPTED, value); }
		}

		public string keyName
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_KEY_NAME); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_KEY_NAME, value); }
		}

		/// <summary>
		/// The four location values are stored and returned as text with no numeric check.
		/// </summary>
		public string locationX
		{
			get { return getXMPStructField (ElementNames.FIELD_LOCATION, "x");}
			set { setXMPStructField (ElementNames.FIELD_LOCATION, "x", value);} 
		}

		public string locationY
		{
			get { return getXMPStructField (ElementNames.FIELD_LOCATION, "y");}
			set { setXMPStructField (ElementNames.FIELD_LOCATION, "y", value);} 
		}

		public string locationW
		{
			get { return getXMPStructField (ElementNames.FIELD_LOCATION, "w");}
			set { setXMPStructField (ElementNames.FIELD_LOCATION, "w", value);} 
		}

		public string locationH
		{
			get { return getXMPStructField (ElementNames.FIELD_LOCATION, "h");}
			set { setXMPStructField (ElementNames.FIELD_LOCATION, "h", value);} 
		}

		public string name
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_NAME); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_NAME, value); }
		}

		public string reason
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_REASON); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_REASON, value); }
		}

		public bool required
		{
			get { return m_xmp.DoesPropertyExist(WGSS_NAMESPACE_URI, ElementNames.FIELD_REQUIRED) ? m_xmp.GetPropertyBoolean (WGSS_NAMESPACE_URI, ElementNames.FIELD_REQUIRED) : false; }
			set { m_xmp.SetPropertyBoolean (WGSS_NAMESPACE_URI, ElementNames.FIELD_REQUIRED, value); }
		}

		public string tag
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_TAG); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_TAG, value); }
		}

		public string type
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.FIELD_TYPE); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.FIELD_TYPE, value); }
		}

		public string pdfID
		{
			// pdfID and UUID share the FieldUUID struct; Reader matches on pdfID, while
			// Page.addField compares UUID.
			get { return getXMPStructField (ElementNames.FIELD_UUID, "pdfID");}
			set { setXMPStructField (ElementNames.FIELD_UUID, "pdfID", value);} 
		}

		public string UUID
		{
			get { return getXMPStructField (ElementNames.FIELD_UUID, "fieldID");}
			set { setXMPStructField (ElementNames.FIELD_UUID, "fieldID", value);} 
		}

		/// <summary>
		/// Each read decompresses every stored stroke into a new list, so changing that list stores
		/// nothing until it is assigned back.
		/// </summary>
		public List<Stroke> penData
		{
			get { return m_pen_data.getStrokes (); }
			set { m_pen_data.setStrokes (value); }
		}

		public void penDataAppend (Stroke stroke)
		{
			// Wraps the single stroke in a list and appends it after the strokes already stored.
			m_pen_data.appendStroke (new List<Stroke> { stroke });
		}

		public void penDataAppend (List<Stroke> strokes)
		{
			m_pen_data.appendStroke (strokes);
		}

		public void penDataRemoveLastStroke ()
		{
			// Removes only the last compressed array item; earlier strokes are kept.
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
