/*
 * Pulls XMP packets out of a text stream and rebuilds the Document, Page and Field objects from
 * them. getXMPIslandsFromStream gathers each packet line by line, collapses its whitespace and
 * sorts it by its PacketType level. readFromStream then builds the document, adds the pages, and
 * attaches each field to every page whose fieldIDList holds the field's pdfID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;

namespace BaXterX
{
	public class Reader : LicensedConstructor
	{
		private string m_xmp_doc_block;
		private List<string> m_xmp_page_blocks;
		private List<string> m_xmp_field_blocks;
		private Document m_document;

		public Reader ()
		{
			m_xmp_field_blocks = new List<string> ();
			m_xmp_page_blocks = new List<string> ();
		}

		public void readFromStream (Stream file_stream) 
		{
			// The using block disposes the caller's stream when reading ends, even if an exception
			// is thrown.
			using (file_stream)
			{
				getXMPIslandsFromStream (file_stream);

				// Without a document packet, the page and field packets that were found are
				// discarded and the exception is thrown.
				if (m_xmp_doc_block != null)
				{
					m_document = new Document (m_xmp_doc_block);
					foreach (string page_blob in m_xmp_page_blocks)
					{
						Page page = new Page (page_blob);
						m_document.addPage(page);

					}

					foreach (string field_blob in m_xmp_field_blocks)
					{
						Field field = new Field (field_blob);
						foreach (Page page in m_document.pages)
						{
							// A field may be attached to several pages, or to none and then
							// dropped; a field without FieldUUID has a null pdfID, which never
							// matches because fieldIDList entries are never null.
							if (page.fieldIDList.Contains(field.pdfID))
							{
								page.addField(field);
							}
						}
					}
				} else {
					throw new NonBarberaDocumentException ("Stream contains no Barbera Metadata");
				}
			}	
		}

		public Document document
		{
			get { return m_document;}
		}

		private void getXMPIslandsFromStream (Stream file_stream)
		{
			// Blocks from a previous stream are dropped, so each read starts afresh.
			m_xmp_doc_block = null;
			m_xmp_page_blocks.Clear ();
			m_xmp_field_blocks.Clear ();
			StreamReader reader = new StreamReader (file_stream);

			string line;

			while ((line = reader.ReadLine()) != null)
			{
				// A packet starts at the whole line containing the begin marker, so any text
				// before the marker on that line is kept too.
				if (line.Contains("<?xpacket begin"))
				{
					string complete_block;

					StringBuilder packet_block_builder = new StringBuilder();

					// The do-while stores the begin line before testing it, so a packet opened and
					// closed on one line is still captured; without an end marker the packet runs
					// to the end of the stream.
					do {
						packet_block_builder.AppendLine(line);

						if (line.Contains("<?xpacket end"))
						{
							break;
						}

					} while ((line = reader.ReadLine()) != null);

					complete_block = Regex.Replace(packet_block_builder.ToString(), @"\s+", " ");

					// Levels are matched as literal text, so a packet whose PacketType is written
					// in another form is ignored; a later document packet replaces an earlier one.
					if (complete_block.Contains("<wgss:PacketType wgss:level=\"document\"/>"))
					{
						m_xmp_doc_block = complete_block;
					}
					else if (complete_block.Contains("<wgss:PacketType wgss:level=\"page\"/>"))
					{
						m_xmp_page_blocks.Add(complete_block);
					}
					else if (complete_block.Contains("<wgss:PacketType wgss:level=\"field\"/>"))
					{
						m_xmp_field_blocks.Add(complete_block);
					}
				}
			}
		}
	}
}
