/*
 * Collects the property and struct names that the model classes pass as element names, plus the
 * namespace URI and prefix. The fields are public static but not readonly, so any code can
 * reassign one at run time and change the name that every class then reads and writes.
 */
using System;

namespace BaXterX
{
    public static class ElementNames
    {
        public static String WGSS_NAMESPACE_URI = "http://cytadex.com/barbera/1.0/";
        /// <summary>
        /// Reader and PenData's legacy stroke paths spell this prefix out as literal text, so it
        /// must stay in step with those strings.
        /// </summary>
        public static String WGSS_NAMESPACE_PREFIX = "wgss:";

        public static String AUTHORING_TOOL = "AuthoringTool";
        public static String COMPRESSED_PEN_DATA = "CompressedPenData";
        public static String CLIENT_APP = "ClientApp";
        public static String CLIENT_DEVICE = "ClientDevice";
        public static String DOCUMENT_COMPLETION_TIME = "DocumentCompletionTime";
        public static String FIELD_COMPLETION_TIME = "FieldCompletionTime";
        public static String FIELD_DATA = "Data";
        public static String FIELD_ENCRYPTED = "Encrypted";
        public static String FIELD_ID_LIST = "FieldIDList";
        public static String FIELD_KEY_NAME = "KeyName";
        public static String FIELD_LOCATION = "FieldLocation";
        public static String FIELD_NAME = "Name";
        public static String FIELD_REASON = "Reason";
        public static String FIELD_REQUIRED = "Required";
        public static String FIELD_TAG = "FieldTag";
        public static String FIELD_TYPE = "FieldType";
        public static String FIELD_UUID = "FieldUUID";
        /// <summary>
        /// Its level field marks a packet as document, page or field.
        /// </summary>
        public static String PACKET_TYPE = "PacketType";
        public static String PAGE_COMPLETION_ORDER = "PageCompletionOrder";
        public static String PAGE_ID = "PageID";
        public static String PAGE_ID_LIST = "PageIDList";
        public static String PEN_DATA = "PenData";
        public static String SMARTPAD = "SmartPad";
        public static String SMARTPAD_CHARACTERISTICS = "SmartPadCharacteristics";
    }
}
