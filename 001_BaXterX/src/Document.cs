/*
 * Keeps document-level metadata in an XMP tree under one namespace, alongside an in-memory list of
 * Page objects. Both constructors mark the PacketType struct with level "document", which is the
 * text Reader later matches to recognise this packet. Most string properties read or write one
 * field of a named struct through getXMPStructField and setXMPStructField. The two list properties
 * delete their array and rebuild it on every set. toXMP serialises only the XMP tree, so the pages
 * list never appears in its output.
 */
using System;
using System.Text.RegularExpressions;
using XmpCore;
using System.Collections.Generic;
using XmpCore.Options;

namespace BaXterX
{
	public class Document : LicensedConstructor
	{
		/// <summary>
		/// Every property of this class is read and written under this namespace; the same string
		/// is repeated in ElementNames and in Field, Page and PenData.
		/// </summary>
		private const string WGSS_NAMESPACE_URI = "http://cytadex.com/barbera/1.0/";
		private IXmpMeta m_xmp;
		/// <summary>
		/// Held only in memory; toXMP does not write these pages, so each Page has to be serialised
		/// on its own.
		/// </summary>
		private List<Page> m_pages;
		
		public Document (string xmp)
		{
			m_xmp = XmpMetaFactory.ParseFromString (xmp, null);
			m_pages = new List<Page> ();
			// Forces the level to "document" whatever the parsed packet held, so a page or field
			// packet passed here is relabelled.
			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "document");
		}

		public Document() 
		{
			m_pages = new List<Page> ();

			// Registers the prefix in the library's shared schema registry before the empty tree
			// is created; the parsing constructor does not do this.
			XmpMetaFactory.SchemaRegistry.RegisterNamespace(WGSS_NAMESPACE_URI, "wgss:");
			m_xmp = XmpMetaFactory.Create ();

			m_xmp.SetStructField (WGSS_NAMESPACE_URI, ElementNames.PACKET_TYPE, WGSS_NAMESPACE_URI, "level", "document");
		}

		/// <summary>
		/// Replaces any page with the same uuid, but the new page goes to the end rather than into
		/// the old slot: adding C with uuid u1 to [A(u1), B(u2)] gives [B, C]. Pages lacking a
		/// PageID struct have a null uuid, so they replace each other.
		/// </summary>
		public void addPage (Page page)
		{
			foreach (Page p in m_pages)
			{
				if (p.uuid == page.uuid)
				{
					m_pages.Remove (p);
					// Leaving the loop straight after Remove is required, since continuing a
					// foreach over a list it has just changed throws.
					break;
				}
			}
			m_pages.Add (page);
		}

		/// <summary>
		/// Returns the live list, so callers that add or remove through it change this document
		/// directly and skip the uuid check in addPage.
		/// </summary>
		public List<Page> pages
		{
			get { return m_pages; }
		}

		/// <summary>
		/// Tests only top-level properties in this namespace, such as a struct name, not fields
		/// inside a struct.
		/// </summary>
		public bool exists (string element_name)
		{
			return m_xmp.DoesPropertyExist (WGSS_NAMESPACE_URI, element_name);
		}

		public void eraseElement (string element_name)
		{
			m_xmp.DeleteProperty (WGSS_NAMESPACE_URI, element_name);
		}

		/// <summary>
		/// Returns an empty string when the struct is absent, whereas Page and Field return null in
		/// that case; the concatenation also turns a null field result into an empty string.
		/// </summary>
		private string getXMPStructField (string element_name, string field_name)
		{
			string ret = "";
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

		public string authoringToolVersion
		{
			get { return getXMPStructField (ElementNames.AUTHORING_TOOL, "version");}
			set { setXMPStructField (ElementNames.AUTHORING_TOOL, "version", value);} 
		}

		public string authoringToolName
		{
			get { return getXMPStructField (ElementNames.AUTHORING_TOOL, "toolName");}
			set { setXMPStructField (ElementNames.AUTHORING_TOOL, "toolName", value);} 
		}

		public string clientAppVersion
		{
			get { return getXMPStructField (ElementNames.CLIENT_APP, "version");}
			set { setXMPStructField (ElementNames.CLIENT_APP, "version", value);} 
		}

		public string clientAppOS
		{
			get { return getXMPStructField (ElementNames.CLIENT_APP, "os");}
			set { setXMPStructField (ElementNames.CLIENT_APP, "os", value);} 
		}

		public string clientAppName
		{
			get { return getXMPStructField (ElementNames.CLIENT_APP, "applicationName");}
			set { setXMPStructField (ElementNames.CLIENT_APP, "applicationName", value);} 
		}

		public string clientDeviceID
		{
			get { return getXMPStructField (ElementNames.CLIENT_DEVICE, "id");}
			set { setXMPStructField (ElementNames.CLIENT_DEVICE, "id", value);} 
		}

		public string clientDeviceClass
		{
			get { return getXMPStructField (ElementNames.CLIENT_DEVICE, "deviceClass");}
			set { setXMPStructField (ElementNames.CLIENT_DEVICE, "deviceClass", value);} 
		}

		public string clientDeviceName
		{
			get { return getXMPStructField (ElementNames.CLIENT_DEVICE, "deviceName");}
			set { setXMPStructField (ElementNames.CLIENT_DEVICE, "deviceName", value);} 
		}

		/// <summary>
		/// A simple top-level property rather than a struct field, so it is read directly instead
		/// of through getXMPStructField.
		/// </summary>
		public string completionTime
		{
			get { return m_xmp.GetPropertyString (WGSS_NAMESPACE_URI, ElementNames.DOCUMENT_COMPLETION_TIME); }
			set { m_xmp.SetProperty (WGSS_NAMESPACE_URI, ElementNames.DOCUMENT_COMPLETION_TIME, value); }
		}

		/// <summary>
		/// Stored as an ordered XMP array of integers written as text; setting [3, 1, 2] makes the
		/// array hold "3", "1", "2" in that order.
		/// </summary>
		public List<int> pageCompletionOrder
		{
			get
			{
				List<int> list = new List<int> ();
				int count = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, ElementNames.PAGE_COMPLETION_ORDER);
				// XMP array indices start at 1, hence the loop from 1 to count inclusive.
				for (int i = 1; i <= count; i++)
				{		
					int pageCompletion = XmpUtils.ConvertToInteger (""+ m_xmp.GetArrayItem (WGSS_NAMESPACE_URI, ElementNames.PAGE_COMPLETION_ORDER, i));
					list.Add (pageCompletion);
				}

				return list;
			}
			set 
			{
				PropertyOptions opt = new PropertyOptions ();
				opt.IsArrayOrdered = true;
				// The old array is deleted first so the setter replaces rather than extends; an
				// empty list leaves no array at all.
				m_xmp.DeleteProperty (WGSS_NAMESPACE_URI, ElementNames.PAGE_COMPLETION_ORDER);
				foreach (int completion in value)
				{
					m_xmp.AppendArrayItem (WGSS_NAMESPACE_URI, ElementNames.PAGE_COMPLETION_ORDER, opt, completion.ToString(), null);
				}
			}
		}

		/// <summary>
		/// An array of structs, one per page, each with pdfPage and uuid fields, returned as
		/// (pdfPage, uuid) pairs in array order.
		/// </summary>
		public List<Tuple<String, String>> pageIDList
		{
			get
			{
				List<Tuple<String, String>> list = new List<Tuple<String, String>> ();
				int count = m_xmp.CountArrayItems (WGSS_NAMESPACE_URI, ElementNames.PAGE_ID_LIST);
				for (int i = 1; i <= count; i++)
				{		
					string pagePath = XmpPathFactory.ComposeArrayItemPath (ElementNames.PAGE_ID_LIST, i);
					String pdfPage = m_xmp.GetStructField (WGSS_NAMESPACE_URI, pagePath, WGSS_NAMESPACE_URI, "pdfPage").Value;
					String uuid = m_xmp.GetStructField (WGSS_NAMESPACE_URI, pagePath, WGSS_NAMESPACE_URI, "uuid").Value;
					Tuple<String, String> tuple = new Tuple<String, String>(pdfPage, uuid);
					list.Add (tuple);
				}

				return list;
			}
			set 
			{
				PropertyOptions arrayPt = new PropertyOptions ();
				arrayPt.IsArray = true;
				PropertyOptions structPt = new PropertyOptions ();
				structPt.IsStruct = true;

				m_xmp.DeleteProperty (WGSS_NAMESPACE_URI, ElementNames.PAGE_ID_LIST);
				// count must follow the index of the item just appended; it starts at 1 because
				// the array was deleted above.
				int count = 1;
				foreach (Tuple<String, String> tuple in value)
				{
					// Appends an empty struct item first, then fills its two fields through that
					// item's index path.
					m_xmp.AppendArrayItem (WGSS_NAMESPACE_URI, ElementNames.PAGE_ID_LIST, arrayPt, null, structPt);
					string pagePath = XmpPathFactory.ComposeArrayItemPath (ElementNames.PAGE_ID_LIST, count);
					m_xmp.SetStructField (WGSS_NAMESPACE_URI, pagePath, WGSS_NAMESPACE_URI, "pdfPage", tuple.Item1);
					m_xmp.SetStructField (WGSS_NAMESPACE_URI, pagePath, WGSS_NAMESPACE_URI, "uuid", tuple.Item2);

					count++;
				}
			}
		}

		/// <summary>
		/// These SmartPad values, including width, height and points per unit, are kept as text and
		/// never parsed here.
		/// </summary>
		public string smartPadID
		{
			get { return getXMPStructField (ElementNames.SMARTPAD, "id");}
			set { setXMPStructField (ElementNames.SMARTPAD, "id", value);} 
		}

		public string smartPadDeviceName
		{
			get { return getXMPStructField (ElementNames.SMARTPAD, "deviceName");}
			set { setXMPStructField (ElementNames.SMARTPAD, "deviceName", value);} 
		}

		public string smartPadUnit
		{
			get { return getXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "unit");}
			set { setXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "unit", value);} 
		}

		public string smartPadPPU
		{
			get { return getXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "pointsPerUnit");}
			set { setXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "pointsPerUnit", value);} 
		}

		public string smartPadWidth
		{
			get { return getXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "width");}
			set { setXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "width", value);} 
		}

		public string smartPadHeight
		{
			get { return getXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "height");}
			set { setXMPStructField (ElementNames.SMARTPAD_CHARACTERISTICS, "height", value);} 
		}

		/// <summary>
		/// Omits the outer xmpmeta wrapper, uses the compact form and collapses every whitespace
		/// run, newlines included, into one space, so the packet comes out on a single line.
		/// </summary>
		public string toXMP ()
		{
			SerializeOptions opts = new SerializeOptions ();
			opts.OmitXmpMetaElement = true;
			opts.UseCompactFormat = true;
			return Regex.Replace (XmpMetaFactory.SerializeToString (m_xmp, opts), @"\s+", " ");
		}
	}
}
