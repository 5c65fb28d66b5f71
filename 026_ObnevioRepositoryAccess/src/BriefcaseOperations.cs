/*
 * Imports a chain of briefcases from a stream into a repository through IBriefcaseOperation
 * callbacks. ImportBriefcase first validates the first header. SetupTemplateInfo then walks the
 * chain of briefcases linked by next offsets to load and match templates, and seeks back.
 * ImportFiles then reads each briefcase's objects, relations and page or location data in turn.
 * Reads go through BrRead and its typed wrappers, which feed a running checksum in Sum; the
 * template, object, relation and per-document sections reset it with Hash(null, 0) and compare it
 * with a stored value when the version is 3 or later. The template, object, name and
 * treated-object maps are shared across these passes, so later sections resolve LFBs recorded by
 * ReadBrObjects.
 */
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Encapsulates Briefcase operations.
    /// </summary>
    internal class BriefcaseOperations
    {
        /// <summary>
        /// The 48-character text that a header of version 3 or later must carry right after its
        /// version; ValidateBriefcaseHeader compares it after UTF-8 decoding.
        /// </summary>
        public const string CLEAN_MESSAGE = "UNENCRYPTEDUNENCRYPTEDUNENCRYPTEDUNENCRYPTEDUNEN";
        /// <summary>
        /// Five-byte marker that must open every briefcase header; it is checked before the version
        /// is read.
        /// </summary>
        public const string BRIEFCASE_HEADER = "LFWIN";

        /// <summary>
        /// Object type codes compared with BrObject.Type; ReadBrPages uses FOLDER and DOCUMENT to
        /// decide whether template and page data follow an object record.
        /// </summary>
        public const byte FOLDER = (byte)65; /* 'A' */
        public const byte DOCUMENT = (byte)66; /* 'B' */
        public const byte BATCH = (byte)69; /* 'E' */
        public const byte LOC = (byte)76; /* 'L' */
        public const byte SEARCH = (byte)83; /* 'S' */
        public const byte REF = (byte)82; /* 'R' */

        /// <summary>
        /// Section marks located with ScanForMark. DONE_MARK is instead compared against a 4-byte
        /// peek, so it must stay four characters long to be matched.
        /// </summary>
        private const string OBJECTS_MARK = "OBJECTS";
        private const string RELATIONS_MARK = "RELATIONS";
        private const string DONE_MARK = "DONE";
        private const string DOC_MARK = "DOC";
        private const string PAGE_MARK = "PAGE";
        private const string LOCATIONS_MARK = "LOC";
        
        /// <summary>
        /// Bounds for length-prefixed or fixed-size fields. ReadElectDoc rejects lengths above
        /// MAX_EXTENSION and MAX_MIMETYPE, and from version 3 template, object and field names are
        /// read as fixed blocks of these sizes.
        /// </summary>
        private const int MAX_EXTENSION = 16;
        private const int MAX_MIMETYPE = 64;
        private const int SIZE_TEMPLATE_NAME = 31;
        private const int SIZE_OBJECT_NAME = 31;
        private const int MAX_FIELDNAMELENGTH = 64;
        /// <summary>
        /// Size of the reusable annotation buffer; a stamp whose data is larger makes
        /// CopyAnnotationsFromStream throw.
        /// </summary>
        private const int ANNOTATION_BUFFER = 10000;
        /// <summary>
        /// Chunk size CopyImageFromStream uses when copying or skipping stream data.
        /// </summary>
        private const int BUFFER_SIZE = 2000;
        /// <summary>
        /// Generator from which CrcInit derives each table entry.
        /// </summary>
        private const int POLY = (unchecked((int)0x48000000));

        /// <summary>
        /// Running checksum that Hash updates on every BrRead. It is shared by all sections, so
        /// each section must reset it before its first read.
        /// </summary>
        private int Sum;
        /// <summary>
        /// Filled once by the static constructor and only read by Hash.
        /// </summary>
        private static readonly int[] CrcTable = new int[128];

        private BriefcaseStreamReader inputStream;

        private IBriefcaseOperation iBrOperations;
        private ITemplateMatcher iTempMatcher;

        /// <summary>
        /// Version of the briefcase being read; GoToNextBriefcase overwrites it as ImportFiles
        /// moves along the chain, and most readers branch on it.
        /// </summary>
        private short version;
        /// <summary>
        /// Offset of the next chained briefcase header from the stream start, where zero means
        /// none; only headers of version 3 or later set it.
        /// </summary>
        private long nextBriefcaseOffset;

        /// <summary>
        /// Templates keyed by id, filled by ReadTemplateFromStream and used by ReadBrPages to
        /// decode field data.
        /// </summary>
        private SortedList<int, BrTemplate> bTemplates;
        /// <summary>
        /// Names kept for shortcuts and for entries whose created name differs from the briefcase
        /// name, keyed by LFB; ReadBrRelations passes them to MoveEntry.
        /// </summary>
        private SortedList<int, BrObjName> objNames;
        /// <summary>
        /// Objects read so far keyed by LFB, each carrying its repository id in DB.
        /// </summary>
        private SortedList<int, BrObject> objects;
        /// <summary>
        /// Used as a set of LFBs whose page or location data has been seen; its values are always
        /// null.
        /// </summary>
        private SortedList<int, object> treatedObjects;

        static BriefcaseOperations()
        {
            // Builds the shared table once, before any instance can call Hash.
            CrcInit();
        }

        public BriefcaseOperations()
        {
            // The maps start empty. ImportVersion4OrLess clears three of them for each briefcase
            // of version 4 or less, while later versions keep adding to them.
            bTemplates = new SortedList<int, BrTemplate>();
            objNames = new SortedList<int, BrObjName>();
            objects = new SortedList<int, BrObject>();
            treatedObjects = new SortedList<int, object>();
        }
        
        public void ImportBriefcase(IBriefcaseStream iStream,
                                    ITemplateMatcher iTempMatcher,
                                    IBriefcaseOperation iBrOperation)
        {
            // The three steps must run in this order. The header read sets version and
            // nextBriefcaseOffset, SetupTemplateInfo relies on them to walk the chain and then
            // seeks back into the first briefcase, and only then does ImportFiles read objects and
            // pages.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            inputStream = new BriefcaseStreamReader(iStream);
            this.iBrOperations = iBrOperation;
            this.iTempMatcher = iTempMatcher;

            OpenBriefcaseFile();
            SetupTemplateInfo();
            ImportFiles();

            if (inputStream != null)
            {
                inputStream.Close();
            }
        }

        /// <summary>
        /// Reads a header at the current position: the 5-byte marker and a 2-byte version, then for
        /// version 3 and later the 48-byte clean text and a 4-byte next offset. The marker and
        /// version are read straight from inputStream, so they bypass the checksum. Below version 3
        /// nextOffset is left as passed in, so the caller's value must already be zero for the
        /// chain to end.
        /// </summary>
        private void ValidateBriefcaseHeader(ref short version, 
                                             ref long nextOffset, 
                                             short maxVersion)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] marker = new byte[5];
            byte[] dirty = new byte[48];

            if (inputStream.Read(marker, 0, 5) != 5)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }
            if (System.Text.Encoding.UTF8.GetString(marker) != BRIEFCASE_HEADER)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            short curVersion = inputStream.ReadInt16();
            // The version is assigned before the range check, so the caller's variable holds the
            // rejected value even when this throws.
            version = curVersion;
            // OpenBriefcaseFile passes 4 as the upper bound and GoToNextBriefcase passes 8, so
            // only later links of a chain may use versions 5 to 8.
            if ( curVersion < 1 || 
                 curVersion > maxVersion)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            if ( curVersion >= 3)
            {
                if ( BrRead(dirty, 0, dirty.Length) != dirty.Length )
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                if (System.Text.Encoding.UTF8.GetString(dirty) != CLEAN_MESSAGE)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                nextOffset = BrReadInt32();
            }
        }

        /// <summary>
        /// Reads one page's annotation block and hands each stamp to AddAnnotation, or only
        /// consumes the block when isIgnore is true. The annotation stream is opened even when
        /// ignoring. The finally block closes it on every path, including the early return and any
        /// throw.
        /// </summary>
        private void CopyAnnotationsFromStream(int pageNum, bool isIgnore)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
          
            try
            {
                byte[] anno = new byte[ANNOTATION_BUFFER];

                iBrOperations.OpenAnnotationStream(pageNum);

                // Before version 3 the block starts with its total byte length, so an ignored
                // block is passed over with a single seek, which leaves those bytes out of the
                // checksum.
                if (version < 3) // older formats
                {
                    int n = 0;
                    int len = BrReadInt32();

                    if (isIgnore)
                    {
                        BrSeek(len, SeekOrigin.Current);
                        return;
                    }

                    int skip = 0; 
                    int stampLen = 0;

                    AnnotationHeader header = new AnnotationHeader();

                    while (skip < len)
                    {
                        BrReadInt32(); // precalculate the offset

                        stampLen = BrReadInt32();
                        header.Version = BrReadByte();
                        header.Layer = BrReadByte();
                        header.Type = (StampAnnotType) BrReadByte();

                        // Eleven bytes of the stamp length are its two 4-byte integers and three
                        // header bytes, so a stampLen of 50 leaves 39 data bytes. Lengths under 11
                        // or above the buffer size throw.
                        n = stampLen - 11;
                        if (n < 0 || n > anno.Length)
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        if (BrRead(anno, 0, n) != n  )
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }
                        // The loop ends once the summed stamp lengths reach or pass the block
                        // length.
                        skip += stampLen;
                       
                        // The same header instance and anno buffer are passed for every stamp and
                        // are overwritten by the next one; bytes past n still hold data from
                        // earlier stamps.
                        iBrOperations.AddAnnotation(header, anno);
                    }
                }
                else
                {
                    // From version 3 each stamp is size-prefixed and a size of zero or less ends
                    // the list. There is no total length, so even ignored stamps are read one by
                    // one.
                    int size = BrReadInt32();
                    AnnotationHeader header = new AnnotationHeader();

                    for (; size > 0; size = BrReadInt32())
                    {
                        BrReadInt32();
                       
                        header.Version = BrReadByte();
                        header.Layer = BrReadByte();
                        header.Type = (StampAnnotType) BrReadByte();

                        // The size counts the discarded 4-byte integer and the three header bytes,
                        // so a size of 27 leaves 20 data bytes.
                        if (size < 7 || size - 7 > anno.Length)
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }

                        if (BrRead(anno, 0, size - 7) != size - 7)
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }

                        if (!isIgnore)
                        {
                            iBrOperations.AddAnnotation(header, anno);
                        }
                    }
                }
            }
            finally
            {
                iBrOperations.CloseAnnotationStream();
            }       
        }


        /// <summary>
        /// Reads numPages pages of one document, storing image, text, flags and annotations, or
        /// only consuming them when isIgnore is true. Pages reach iBrOperations with one-based
        /// numbers, curPage + 1. The document is opened only when not ignoring, and the finally
        /// block closes it in that case even after a throw.
        /// </summary>
        private void ReadPages( int docId, 
                                bool isIgnore,
                                int numPages)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            try
            {
                if (!isIgnore)
                {
                    iBrOperations.OpenDocument(docId);
                }

                int flags = 0;
                int size = 0;
                bool isPageAdded = false;

                for (int curPage = 0; curPage < numPages; curPage++)
                {
                    // From version 3 each page begins at a PAGE mark followed by its zero-based
                    // index.
                    if (version >= 3 && !ScanForMark(PAGE_MARK))
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    // isPageAdded limits AddPage to one call per page, whether the page was added
                    // with its flags, its image, its text or at the end.
                    isPageAdded = false;

                    // A page whose stored index differs from curPage is not read. The scan moves
                    // past the next PAGE mark and the loop goes on with the next index, which then
                    // scans for another mark.
                    if ( version >= 3 && BrReadInt16() != curPage)
                    {
                        ScanForMark(PAGE_MARK); // bad page number, move on
                        continue;
                    }

                    if (version >= 3)
                    {
                        // From version 3 the flags come before the image length, and the page is
                        // added right away so it exists even when image and text are empty.
                        flags = BrReadInt32();
                        if (!isIgnore)
                        {
                            iBrOperations.AddPage(curPage + 1);
                            isPageAdded = true;
                        }
                    }

                    // Image
                    size = BrReadInt32();
                    // Up to version 2 a 4-byte flags value sits between the length and the data
                    // and is not counted in size, which is why the skip adds 4. Skipping seeks, so
                    // these bytes do not enter the checksum.
                    if (isIgnore)
                    {
                        BrSeek(size + (version <= 2 ? 4 : 0), SeekOrigin.Current);
                    }
                    else
                    {
                        if (!isPageAdded)
                        {
                            iBrOperations.AddPage(curPage + 1);
                            isPageAdded = true;
                        }

                        if (size != 0)
                        {
                            iBrOperations.OpenImageStream(curPage + 1, size);

                            // in old version, flag is part of the image data
                            if (version <= (short) 2)
                            {
                                // Read after OpenImageStream but before the copy, so the image
                                // stream receives exactly size bytes.
                                flags = this.BrReadInt32();
                            }

                            CopyImageFromStream(true, size);
                            iBrOperations.CloseStream();
                        }

                        // Called for each page read when not ignoring, even when the image is
                        // empty.
                        iBrOperations.SetPageFlags(curPage + 1, flags);
                    }

                    // version 2 has annotations between image and text
                    if (version == (short) 2)
                    {
                        // Version 2 keeps annotations between image and text; for version 1 no
                        // annotation block is read.
                        CopyAnnotationsFromStream(curPage + 1, isIgnore);
                    }

                    // Text 
                    size = BrReadInt32();
                    if (isIgnore)
                    {
                        BrSeek(size + (version <= 2 ? 4 : 0), SeekOrigin.Current);
                    }
                    else
                    {
                        if (!isPageAdded)
                        {
                            iBrOperations.AddPage(curPage + 1);
                            isPageAdded = true;
                        }

                        if (size != 0)
                        {
                            iBrOperations.OpenTextStream(curPage + 1, size);

                            // in old version, flag is part of the text data
                            if (version <= (short) 2)
                            {
                                flags = this.BrReadInt32();
                            }

                            // Text data uses the same chunked copier as images.
                            CopyImageFromStream(true, size);
                            iBrOperations.CloseStream();
                        }
                    }

                    // version 3 has annotations between text and next page separator
                    if (version >= (short) 3)
                    {
                        // From version 3 the annotation block follows the text and comes before
                        // the next PAGE mark.
                        CopyAnnotationsFromStream(curPage + 1, isIgnore);
                    }

                    if (!isIgnore && !isPageAdded)
                    {
                        iBrOperations.AddPage(curPage + 1);
                    }
                }
            }
            finally
            {
                if (!isIgnore)
                {
                     iBrOperations.CloseDocument();
                }
            }
        }

        /// <summary>
        /// Reads exactly size bytes in BUFFER_SIZE chunks and writes them to the open stream when
        /// isCopyToDb is true, otherwise discards them. For size 4500 it reads two 2000-byte chunks
        /// and then a 500-byte remainder into its own array, so WriteStreamData receives arrays
        /// filled to their length. It reads rather than seeks, so even discarded bytes enter the
        /// checksum. A size of zero or less reads nothing.
        /// </summary>
        private void CopyImageFromStream(bool isCopyToDb, int size)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] data = new byte[ BUFFER_SIZE ];
            int read = 0;
            
            while ( size >= BUFFER_SIZE )
            {
                if (BrRead(data, 0, BUFFER_SIZE) != BUFFER_SIZE)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                if (isCopyToDb)
                {
                    iBrOperations.WriteStreamData(data);
                }

                size -= BUFFER_SIZE;
            }

            if (size > 0)
            {
                read = size;
                byte[] remainingData = new byte[read];
                if (BrRead(remainingData, 0, read) != read)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                if (isCopyToDb)
                {
                    iBrOperations.WriteStreamData(remainingData);
                }
            }
        }

        /// <summary>
        /// Reads an electronic document record, which exists only from version 3. The record holds
        /// a length-prefixed extension of up to 16 bytes, a length-prefixed MIME type of up to 64
        /// bytes, and then file data of the given size. For earlier versions nothing is read.
        /// </summary>
        private void ReadElectDoc( int entryId,  bool isIgnore)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            if (version >= 3)
            {
                byte[] extension = new byte[ MAX_EXTENSION ];
                byte[] mimeType = new byte[ MAX_MIMETYPE ];
                
                int read = BrReadInt32();
                if (read < 0 || read > extension.Length)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                if (BrRead(extension, 0, read) != read)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                
                read = BrReadInt32();
                if (read < 0 || read > mimeType.Length)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                if (BrRead(mimeType, 0, read) != read)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                int size = BrReadInt32();
                if (isIgnore)
                {
                    // The version is at least 3 here, so the added term is zero and the seek skips
                    // exactly size bytes, outside the checksum.
                    BrSeek(size + (version <= 2 ? 4 : 0), SeekOrigin.Current);
                }
                else
                {
                    // The buffers start zeroed and only the first read bytes are filled, so
                    // trimming trailing zeros leaves just the stored text. An extension length of
                    // 3 leaves 13 zero bytes to trim.
                    string extData = System.Text.Encoding.UTF8.GetString(extension).TrimEnd('\0');
                    string mimeData = System.Text.Encoding.UTF8.GetString(mimeType).TrimEnd('\0');
           
                    // The file is opened and its stream closed even when size is zero.
                    iBrOperations.OpenElectFile(entryId, extData, mimeData, size);

                    if (size != 0)
                    {
                        CopyImageFromStream(true, size);
                    }

                    iBrOperations.CloseStream();
                }

            }
        }

        /// <summary>
        /// Reads one template record: a 2-byte id, a name and a field-count byte. Each field then
        /// has a name, a 2-byte length, a type byte and, for CharList fields, its list values. From
        /// version 3 names are fixed zero-padded blocks; earlier versions store zero-terminated
        /// strings read with ReadString.
        /// </summary>
        private void ReadTemplateFromStream()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
           
            BrTemplate bTemp = new BrTemplate();
            bTemp.Fields = new List<BrField>();
            
            bTemp.Id = BrReadInt16();
            
            byte[] name = new byte[SIZE_TEMPLATE_NAME];
            if (version >= 3)
            {
                if (BrRead(name, 0, SIZE_TEMPLATE_NAME) != SIZE_TEMPLATE_NAME)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
            else 
            {
                if (ReadString(name))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
           
            // Only the bytes before the first zero form the name, and a block with no zero byte
            // yields an empty name.
            int validlen = GetValidValueLen(name);
            bTemp.Name =  System.Text.Encoding.UTF8.GetString(name, 0, validlen);
               
            // The count is a single unsigned byte, so a template holds at most 255 fields.
            int numField = BrReadByte();
            for (int count = 0; count < numField; count++)
            {
                BrField field = new BrField();
                field.ListItems = new List<string>();


                byte[] fieldName = new byte[MAX_FIELDNAMELENGTH];

                if (version >= 3)
                {
                    if (BrRead(fieldName, 0, MAX_FIELDNAMELENGTH) != MAX_FIELDNAMELENGTH)
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }
                }
                else
                {
                    ReadString(fieldName);
                }

                validlen = GetValidValueLen(fieldName);
               
                field.Name = System.Text.Encoding.UTF8.GetString(fieldName, 0, validlen);
                field.Length = BrReadInt16();
                field.Type = (LegacyFieldType)BrReadByte();

                if (field.Type == LegacyFieldType.CharList)
                {
                    string tmpDefaultVal = null;
                    short listSize = BrReadInt16();
                    byte[] data = new byte[listSize];

                    if (BrRead(data, 0, listSize) != listSize)
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    
                    // List values are separated by "\n\r", and a value of "###" marks the next
                    // value as the default without becoming an item itself. For
                    // "Red\n\r###\n\rBlue" the items are Red and Blue, and the default is Blue.
                    string[] listValues = System.Text.Encoding.UTF8.GetString(data).Split(new string[] { "\n\r" }, System.StringSplitOptions.None);
                   
                    bool isNextDefault = false;
                    foreach (String listVal in listValues)
                    {
                        if ("###" == listVal)
                        {
                            isNextDefault = true;
                        }
                        else
                        {
                            if (isNextDefault)
                            {
                                isNextDefault = false;
                                tmpDefaultVal = listVal;
                            }
                            
                            field.ListItems.Add(listVal);
                        }
                    }

                    // DefaultValue is left untouched when no marker is present; with several
                    // markers, the last marked value wins.
                    if (tmpDefaultVal != null)
                    {
                        field.DefaultValue = tmpDefaultVal;
                    }
                }
                
                bTemp.Fields.Add(field);
            }
 
            // A record whose id is already loaded is fully read but dropped, so the first record
            // with an id wins. This lets ImportFiles re-read templates that SetupTemplateInfo
            // loaded without registering them twice.
            if (!this.bTemplates.ContainsKey(bTemp.Id))
            {
                this.bTemplates.Add(bTemp.Id, bTemp);
                this.iBrOperations.InstantiateBriefcaseTemplate(bTemp);
            }
        }

        //
        // Version handlers and file readers
        //

        private void ImportVersion4OrLess()
        {
            // Up to version 4 each briefcase starts with empty object maps, so LFBs resolve only
            // within that briefcase. Entry creation, moves and field assignment are all enabled.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            objects.Clear();
            objNames.Clear();
            treatedObjects.Clear();

            ReadBrObjects(false);
            ReadBrRelations(false);
            ReadBrPages(false);
        }


        private void ImportVersion5()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            // Reads the same sections as version 4, but the maps keep objects from earlier
            // briefcases in the chain, so their LFBs stay resolvable; an LFB read a second time
            // makes objects.Add throw.
            ReadBrObjects(false);
            ReadBrRelations(false);
            ReadBrPages(false);
        }

        private void ImportVersion7()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            // Passing true reads the same sections without creating entries, shortcuts or moves.
            // ReadBrPages then stores page data for the ids already in objects, without assigning
            // fields or reading electronic documents.
            ReadBrObjects(true);
            ReadBrRelations(true);
            ReadBrPages(true);
        }

        private void ImportVersion8()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            // Version 8 replaces the page section with a locations section read by
            // ReadBrLocations.
            ReadBrObjects(true);
            ReadBrRelations(true);
            ReadBrLocations();
        }

        private void GoToNextBriefcase(long nextOffset , ref long nextNextOffset , ref short nextVersion )
        {
            // Seeks to nextOffset, measured from the stream start, and reads the header there.
            // nextNextOffset is zeroed first, so a header below version 3, which carries no
            // offset, ends the chain.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            BrSeek( nextOffset , SeekOrigin.Begin );
            nextNextOffset = 0;
            ValidateBriefcaseHeader(ref nextVersion, ref nextNextOffset, (short) 8 );
        }

        //
        // Template management
        //

        private void ReadBriefcaseTemplates()
        {
            // Reads a template list, a 4-byte count followed by that many template records, and
            // checks it against the stored checksum from version 3.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            // Resetting here makes the compared sum cover only the count and the template records.
            Hash(null, 0); /* reset crc begin tracking */

            if (iBrOperations.GetBriefcaseTemplateCount() == 0)
            {
                int listSize = BrReadInt32();

                for (int curTemplate = 0; curTemplate < listSize; curTemplate++)
                {
                    ReadTemplateFromStream();
                }
            }
            else
            {
                int listSize = BrReadInt32();
                
                for (int curTemplate = 0; curTemplate < listSize; curTemplate++)
                {
                    ReadTemplateFromStream();
                }
            }

            if (version >= 3)
            {
                // The sum is taken before the stored value is read, because reading it through
                // BrReadInt32 would add its own bytes.
                int localhash = Hash(null, 0);
                int crc = BrReadInt32();        /* look at stored */

                if (localhash != crc)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
        }

        private void ImportFiles()
        {
            // Imports the briefcase at the current position by version, then follows the next
            // offset. Below version 5 the templates follow the header, so after a jump to such a
            // briefcase they are read again only to move past them.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            /* go over the chains */
            long tempNextBrOffset = nextBriefcaseOffset;
            // Each pass reads the sections at the current position according to version;
            // GoToNextBriefcase changes both the position and the version field before the next
            // pass.
            do
            {
                if (this.version <= (short) 4)
                {
                    this.ImportVersion4OrLess();
                }
                else if (this.version == (short) 5)
                {
                    this.ImportVersion5();
                }
                else if (this.version == (short) 7)
                {
                    this.ImportVersion7();
                }
                else if (this.version == (short) 8)
                {
                    this.ImportVersion8();
                }

                /* do we have another briefcase in the stream */
                nextBriefcaseOffset = tempNextBrOffset;
                if (nextBriefcaseOffset != 0)
                {
                    GoToNextBriefcase(nextBriefcaseOffset, 
                                      ref tempNextBrOffset, 
                                      ref version);

                    /* newest versions has the template at the end of briefcase
                     * and they should be imported like any other briefcase item
                     */
                    if (this.version <= (short) 4)
                    {
                        ReadBriefcaseTemplates();
                    }
                }
            }
            while (tempNextBrOffset != 0);
        }

        private void SetupTemplateInfo()
        {
            // Walks the chain once, loading templates from each visited briefcase of version 4 or
            // less. It then matches and registers them, and finally seeks back to the end of the
            // first briefcase's templates so ImportFiles starts at its objects. Local copies of
            // version and offset leave the fields as ImportFiles needs them.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            /* scan for next briefcase */
            long nextBriefcaseFirst = 0L;
            // OpenBriefcaseFile caps the first briefcase at version 4, so the first pass always
            // reads templates and records this position.
            long curStreamPos = 0L;
            long newTempNextBriefcase = this.nextBriefcaseOffset;
            short newBriefcaseVersion = this.version;

            iBrOperations.LoadTemplateStructures();

            do
            {
                if (newBriefcaseVersion <= (short) 4)
                {
                    ReadBriefcaseTemplates();
                    // Only the first briefcase's position is kept: ImportFiles starts there.
                    if (nextBriefcaseFirst == 0L)
                    {
                        curStreamPos = this.inputStream.Position;
                    }
                }

                nextBriefcaseFirst = newTempNextBriefcase;
                if (nextBriefcaseFirst != 0)
                {
                    GoToNextBriefcase(nextBriefcaseFirst, 
                                      ref newTempNextBriefcase, 
                                      ref newBriefcaseVersion);
                }

            }
            while (newTempNextBriefcase != 0);

            // Matching and registering happen only after every template in the walk has been
            // loaded.
            iTempMatcher.MatchTemplates();
            iBrOperations.AddTemplates();
            BrSeek(curStreamPos, SeekOrigin.Begin);
        }

        //
        // Objects
        //

        private void ReadBrObjects(bool isGetExistingEdocs)
        {
            // Reads the objects section: a 4-byte count, then for each object its LFB, name, type
            // and, from version 3, a link and data position. An object whose link equals its own
            // LFB, or any object before version 3, is an entry and gets a repository id from
            // CreateEntry unless isGetExistingEdocs is true. The other objects are shortcuts,
            // resolved in a second pass.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            BrObject brObj = new BrObject();
            BrObjName brObjName = new BrObjName();
            // One byte more than the name size, so a fixed block is 32 bytes and ReadString keeps
            // room for its terminator.
            byte[] nameData = new byte[SIZE_OBJECT_NAME + 1];
            string name = null;
            string validname = null;

            Hash(null, 0); /* reset crc begin tracking */

            // From version 3 any bytes before the OBJECTS mark are skipped, and the mark enters
            // the freshly reset checksum.
            if (version >= 3 && !ScanForMark(OBJECTS_MARK)) /* scan for start of objects */
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            int listSize = BrReadInt32();
            for (int count = 0; count < listSize; count++)
            {
                brObj.LFB = BrReadInt32();

                if (version >= 3)
                {
                    if (BrRead(nameData, 0, SIZE_OBJECT_NAME + 1) != SIZE_OBJECT_NAME + 1)
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    int validlen = GetValidValueLen(nameData);
                    name = System.Text.Encoding.UTF8.GetString(nameData, 0, validlen);
                }
                else
                {
                    if (ReadString(nameData))
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    name = System.Text.Encoding.UTF8.GetString(nameData, 0, GetValidValueLen(nameData));
                }

                // Backslashes become underscores, so "a\b" is stored as "a_b".
                validname = ValidateDocName(name);
                /* set up for actual name */
                name = validname;

                brObj.Type = BrReadByte();
                if (version >= 3)
                {
                    brObj.Link = BrReadInt32(); /* for shortcuts */
                    brObj.DataPos = BrReadInt32();
                }

                if (brObj.Link == brObj.LFB || version <= 2 )
                {
                    if ( ! isGetExistingEdocs )
                    {
                        // CreateEntry may change name; the comparison below detects that.
                        brObj.DB = iBrOperations.CreateEntry(ref name, brObj.Type);    
                    }
                    
                } 
                
                // The briefcase name is kept in objNames for a shortcut or when CreateEntry
                // changed the name, so ReadBrRelations can hand it to MoveEntry.
                if ( version >= 3 && brObj.Link != brObj.LFB ||  /* not an entry? */
                    name != validname )
                {
                    /* shortcut or doc with name */
                    brObjName.LFB = brObj.LFB;
                    brObjName.Name = validname;
                    objNames.Add(brObjName.LFB, brObjName);
                }
                
                // Each LFB may appear once, since SortedList.Add throws on a duplicate key.
                objects.Add(brObj.LFB, brObj);
            }

            if (version >= 3)
            {
                int localhash = Hash(null, 0);
                int crc = BrReadInt32(); /* look at stored */

                if (localhash != crc)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }

            // Shortcuts are created only after all objects are read, because a link may name an
            // object that appears later in the list.
            if ( version >= 3 && !isGetExistingEdocs)
            {

                // Iterates a copy because assigning objects[entry.Key] while enumerating the
                // SortedList itself would invalidate the enumerator.
                foreach(KeyValuePair<int, BrObject> entry in new List<KeyValuePair<int, BrObject>>(objects))                 
                {
                    if (entry.Value.LFB != entry.Value.Link)
                    { /* shortcut? */                   
                        BrObject tempObj = entry.Value;
                        int key = entry.Value.Link;
                        // No shortcut is created when the target LFB is not among the objects
                        // read.
                        if(objects.ContainsKey(key))
                        {
                            tempObj.DB = iBrOperations.CreateShortcut(objects[key].DB);
                        }
                        
                        objects[entry.Key] = tempObj; 
                    }
                }
            }
        }

        /// <summary>
        /// Reads the relations section: a 4-byte pair count, the root LFB, then parent and child
        /// LFB pairs. Unless isGetExistingEDocIds is true, each child other than the root is moved
        /// under its parent with MoveEntry. The name comes from objNames when one was kept,
        /// otherwise it is empty.
        /// </summary>
        private void ReadBrRelations(bool isGetExistingEDocIds)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            int parent = 0;
            int child = 0;
            BrObject brShortcut = new BrObject();
            BrObject brParent = new BrObject();

            Hash(null, 0); /* reset crc begin tracking */

            if (version >= 3 && !ScanForMark(RELATIONS_MARK)) /* scan for start of relations */
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            BrObject brRoot = new BrObject();
            int listSize = BrReadInt32();
            int rootLFB = BrReadInt32();

            brRoot.LFB = rootLFB;

            for (int count = 0; count < listSize; count++)
            {
                parent = BrReadInt32();
                child = BrReadInt32();

                // Pairs whose child is the root are read and skipped, so the root is never moved.
                if (child != rootLFB)
                {
                    brShortcut.LFB = child;
                    brParent.LFB = parent;

                    // Both ends must have been read in the objects section, otherwise the import
                    // stops.
                    if (!objects.ContainsKey(brShortcut.LFB) || !objects.ContainsKey(brParent.LFB))
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }

                    string brName = "";
                    BrObjName brObjName = new BrObjName();
                    brObjName.LFB = brShortcut.LFB;

                    if (objNames.ContainsKey(brShortcut.LFB))
                    {
                        brName = objNames[brObjName.LFB].Name;
                    }

                    if ( ! isGetExistingEDocIds)
                    {
                        iBrOperations.MoveEntry(objects[brShortcut.LFB].DB, objects[brParent.LFB].DB, brName);
                    }
                }
            }

            if (version >= 3)
            {
                int localhash = Hash(null, 0);
                int crc = BrReadInt32(); /* look at stored */

                if (localhash != crc)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
            }
        }

        private void ReadBrPages( bool isAppendEdocPages)
        {
            // Reads the page section: zero or more document records ending where the next four
            // bytes are DONE. Each record gives an LFB and page count, optional template field
            // data, then the pages or an electronic document, each closed by its checksum from
            // version 3. hasNewPages is passed to the page readers as their ignore flag, so when
            // it is true the data is consumed but not stored.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            BrObject brObj = new BrObject();
            BrTemplate brTemp = new BrTemplate();
            BrTemplate brTempInstance = new BrTemplate();
            bool hasNewPages = false;
            ushort pages;
            bool passedEnd = false;

            short slen;

            const int len = 4;
            byte[] temp = new byte[len];
            // This peek happens before the checksum reset in the loop, so it does not affect any
            // compared sum.
            BrRead(temp, 0, len);
            if (System.Text.Encoding.UTF8.GetString(temp) == DONE_MARK)
            {
                passedEnd = true;
            }
            else
            {
                this.BrSeek(-len, SeekOrigin.Current);
            }
            while (!(passedEnd))
            {
                Hash(null, 0); /* reset crc begin tracking */
                if (version >= 3 && !ScanForMark(DOC_MARK))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                brObj.LFB = BrReadInt32();
                pages = BrReadUInt16();

                if (!objects.ContainsKey(brObj.LFB))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                brObj = objects[brObj.LFB];

                hasNewPages = false;

                // The first record for an LFB is stored. A later record for the same LFB is
                // consumed without storing, unless isAppendEdocPages is true.
                if (!treatedObjects.ContainsKey(brObj.LFB))
                {
                    treatedObjects.Add(brObj.LFB, null);
                }
                else if ( ! isAppendEdocPages)
                {
                    hasNewPages = true;
                }
                /* finish up pages */
                if ((version >= 3 && brObj.Type != FOLDER) ||
                    (version <= 2 && brObj.Type == DOCUMENT))
                {
                    // Only non-folders from version 3, or documents before version 3, carry
                    // template and page data. For other objects nothing more is read, and the loop
                    // scans for the next DOC mark.
                    brTemp.Id = BrReadInt16();

                    // A template id of 0 means the record has no field data.
                    if (brTemp.Id != 0) /* delete list? */
                    {
                        if (bTemplates.ContainsKey(brTemp.Id))
                        {
                            brTempInstance = bTemplates[brTemp.Id];
                        }
                        else
                        {
                            // Field data for an unknown template id is read but not decoded, and
                            // the document's pages are then consumed without storing.
                            hasNewPages = true;
                        }

                        // Field data requires version 3 or later; an earlier record with a nonzero
                        // template id throws.
                        if (version >= 3)
                        {
                            slen = BrReadInt16();  /* data is passed as 2-byte len, data */
                        }
                        else
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }

                        byte[] buffer = new byte[slen];
                        this.BrRead(buffer, 0, slen);

                        // Fields are decoded only for stored records when not appending. Values
                        // follow the template's field order with no separators.
                        if (!hasNewPages && !isAppendEdocPages)
                        {
                            List<object> fieldValues = new List<object>();

                            if (brTempInstance.Fields == null)
                            {
                                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                            }

                            using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer)))
                            {
                                for (int field = 0; field < brTempInstance.Fields.Count; field++)
                                {
                                    object value = null;
                                    if(reader.BaseStream.Position > slen)
                                    {
                                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                                    }

                                    switch (brTempInstance.Fields[field].Type)
                                    {
                                        case LegacyFieldType.String:
                                        case LegacyFieldType.Char:
                                        case LegacyFieldType.CharList:
                                            {
                                                // Text fields take exactly the template field length
                                                // in bytes and end at the first zero byte, so a
                                                // Length of 20 consumes 20 bytes even for a
                                                // 3-character value.
                                                byte[] char_data = new byte[brTempInstance.Fields[field].Length];
                                                if (StreamUtil.SafeRead(reader, char_data, 0, char_data.Length) != char_data.Length)
                                                {
                                                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                                                }
                                                int validlen = GetValidValueLen(char_data);
                                                value = System.Text.Encoding.UTF8.GetString(char_data, 0, validlen);
                                            }
                                            break;

                                        case LegacyFieldType.Long:
                                            value = reader.ReadInt32();
                                            break;

                                        case LegacyFieldType.Short:
                                            value = reader.ReadInt16();
                                            break;

                                        // A date takes four bytes: day, month, then a 2-byte year.
                                        case LegacyFieldType.Date:
                                            byte day = reader.ReadByte();
                                            byte month = reader.ReadByte();
                                            short year = reader.ReadInt16();
                                            // a zero component means no date is set
                                            if (day == 0 || month == 0 || year == 0)
                                            {
                                                value = null;
                                                
                                            }
                                            else
                                            {
                                                // DateTime throws ArgumentOutOfRangeException for
                                                // impossible values such as day 31 of month 2.
                                                value = new DateTime(year, month, day);
                                            }
                                            break;

                                        default:
                                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                                    }

                                    // A missing date reaches AssignFields as an empty string,
                                    // since null is replaced with "".
                                    fieldValues.Add(value ?? "");
                                }

                                // When AssignFields returns true, the entry is deleted and its DB
                                // is stored as -1 in objects. The pages that follow are then
                                // consumed without storing, and ReadLocations treats -1 the same
                                // way.
                                bool success = iBrOperations.AssignFields(brObj.DB, brTempInstance, fieldValues, false);
                                if (success)
                                {
                                    hasNewPages = true;
                                    iBrOperations.DeleteEntry(brObj.DB);
                                    brObj.DB = -1; /* update new docid */
                                    objects[brObj.LFB] = brObj;
                                }
                                
                            }
                        }
                    }

                    // A page count of 65535 marks an electronic document, except when appending,
                    // where it is read as a plain page count.
                    if (pages == 65535 && !isAppendEdocPages)
                    {
                        ReadElectDoc(brObj.DB, hasNewPages);
                    }
                    else
                    {
                        ReadPages(brObj.DB, hasNewPages, pages);
                    }

                    if (version >= 3)
                    {
                        int localhash = Hash(null, 0);
                        int crc = BrReadInt32(); /* look at stored */

                        if (localhash != crc)
                        {
                            throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                        }
                    }

                    // After the checksum comes either DONE, which ends the section, or the start
                    // of the next record, which is pushed back for the next ScanForMark.
                    if (BrRead(temp, 0, len) != len)
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                    }
                    if (System.Text.Encoding.UTF8.GetString(temp) == DONE_MARK)
                    {
                        passedEnd = true;
                    }
                    else
                    {
                        this.BrSeek(-len, SeekOrigin.Current);
                    }
                }
            }
        }

        private void ReadBrLocations()
        {
            const int len = 4;
            // Reads the version 8 locations section in the same shape as the page section. The LOC
            // mark and the checksum are required for each record, and the data are rectangles
            // handed to ReadLocations. Repeated records for one LFB are not skipped here.
            MethodTracer.GetMethodTracer().TraceMethod();
            BrObject brObj = new BrObject();

            ushort pages = 0;
            bool passedEnd = false;

            byte[] temp = new byte[len]; // Need a temporary byte array for comparison purposes
            if (BrRead(temp, 0, len) != len)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }
            if (System.Text.Encoding.UTF8.GetString(temp) == DONE_MARK)
            {
                passedEnd = true;
            }
            else
            {
                this.BrSeek(-len, SeekOrigin.Current);
            }
            while (!passedEnd)
            {
                Hash(null, 0); /* reset crc begin tracking */
                if (!ScanForMark(LOCATIONS_MARK))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                brObj.LFB = BrReadInt32();
                pages = BrReadUInt16();

                if (!objects.ContainsKey(brObj.LFB))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                if (!treatedObjects.ContainsKey(brObj.LFB))
                {
                    treatedObjects.Add(brObj.LFB, null);
                }

                brObj = objects[brObj.LFB];

                // DB may be -1 from an earlier deletion, which ReadLocations takes as a request to
                // consume without storing.
                ReadLocations(brObj.DB, pages);

                int localhash = Hash(null, 0);
                if (BrReadInt32() != localhash)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                if (BrRead(temp, 0, temp.Length) != temp.Length)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                if (System.Text.Encoding.UTF8.GetString(temp) == DONE_MARK)
                {
                    passedEnd = true;
                }
                else
                {
                    this.BrSeek(-len, SeekOrigin.Current);
                }
            }
        }

        private void OpenBriefcaseFile()
        {
            // Reads the first header at the current position and accepts only versions 1 to 4.
            MethodTracer.GetMethodTracer().TraceMethod();
            ValidateBriefcaseHeader(ref version, ref nextBriefcaseOffset, (short)4);
        }

        private void ReadLocations(int entryId, int numPages)
        {
            // Reads location data for up to numPages page versions of one entry and hands each
            // page's rectangles to AddLocations with one-based page numbers. An entryId of -1
            // means the data is consumed but not stored. Reading stops early at a peeked LOC or
            // DONE, or after the page numbered numPages - 1.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            short curPage = 0;
            int dataSize = 0;
            bool isIgnore = false;
            String nextMark = "";
            byte[] markerBuff = new byte[4];

            if (entryId == -1)
            {
                isIgnore = true;
            }

            try
            {
                if ( ! isIgnore)
                {
                    iBrOperations.OpenDocument(entryId);
                }

                for (int curHistory = 0; curHistory < numPages; curHistory++)   // curHistory is really the different page version
                {
                    if (curHistory > 0)
                    {
                        // Peeks ahead: it skips four bytes, reads the next four straight from
                        // inputStream so they bypass the checksum, then seeks back eight, which
                        // leaves the position unchanged.
                        BrSeek(4, SeekOrigin.Current);
                        inputStream.Read(markerBuff, 0, 4);
                        nextMark = System.Text.Encoding.UTF8.GetString(markerBuff);
                        BrSeek(-8, SeekOrigin.Current);

                        if (nextMark == LOCATIONS_MARK)
                        {
                            // Both this break and the return below still run the finally block.
                            break;
                        }
                        else if (nextMark == DONE_MARK)
                        {
                            return;
                        }
                    }

                    if ( ! ScanForMark(PAGE_MARK))
                    {
                        throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE); 
                    }

                    curPage = BrReadInt16();
                    // A count of 3 gives 24 bytes, read as three rectangles.
                    dataSize = BrReadInt16() * 8; // each location is four 2-byte values
                        
                    isIgnore = (entryId == -1);
                    // With no location data there is nothing to store for this page.
                    if (dataSize == 0)
                    {
                        isIgnore = true;
                    }

                    if (dataSize != 0 || !iBrOperations.IsTextEmpty(curPage + 1))
                    {
                        if ( ! isIgnore)
                        {
                            List<Common.LfRectangle> curLocList = new List<Common.LfRectangle>(dataSize / 8);

                            for (int curRecLoc = 0; curRecLoc < (dataSize / 8); curRecLoc++)
                            {
                                short left = BrReadInt16();
                                short top = BrReadInt16();
                                short width = BrReadInt16();
                                short height = BrReadInt16();
                                Common.LfRectangle tempLocation = new Common.LfRectangle(left, top, width, height);
                                curLocList.Add(tempLocation);
                            }

                            iBrOperations.AddLocations(curLocList, curPage + 1);
                        }
                        else
                        {
                            // Reading instead of seeking keeps the skipped bytes in the checksum
                            // that ReadBrLocations compares.
                            CopyImageFromStream(false, dataSize);
                        }
                    }

                    // curPage is zero-based, so the page numbered numPages - 1 ends the loop even
                    // when fewer versions were read.
                    if (curPage + 1 == numPages)
                    {
                        break;
                    }
                }
            }
            finally
            {
                iBrOperations.CloseDocument();
            }
        }

        private bool ReadString(byte[] loc)
        {
            // Reads a zero-terminated string byte by byte into loc and writes a terminating zero,
            // throwing when the string would leave no room for it. It returns true when the last
            // read hit the end of the stream, which most callers treat as an error. The bytes
            // bypass the checksum; callers use it only below version 3, where no checksum is
            // compared.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] data = new byte[1];
            int ret = 0;
            int len = 0;
            int p = 0;

            ret = inputStream.Read(data, 0, 1);
            do
            {
                // p must stay below loc.Length - 1, so a 32-byte buffer holds at most 31 bytes
                // before the terminator.
                if (p >= loc.Length - 1)
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                loc[p++] = data[0];
                len++;
                ret = inputStream.Read(data, 0, 1);
            }
            while (data[0] != 0 && ret != 0);
            loc[p] = 0;

            return (ret == 0);
        }

        private bool ScanForMark(String markStr)
        {
            // Reads single bytes until the mark's bytes arrive in sequence, leaving the stream
            // just after the mark. Bytes before the mark are discarded outside the checksum, and
            // only the mark itself is hashed once found. For PAGE on input PAPAGE, P and A match,
            // the second P breaks the run and restarts the match at itself, then A, G and E
            // complete it.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            try
            {
                byte[] marktobechecked = System.Text.Encoding.UTF8.GetBytes(markStr);
                byte[] marker = new byte[marktobechecked.Length];
                
                int i = 0;

                while (i != marktobechecked.Length)
                {
                    marker[i] = inputStream.ReadByte();
                    // On a mismatch the current byte is tried again as the mark's first byte, so a
                    // match starting at that byte is not lost.
                    if (i != 0 && marker[i] != marktobechecked[i])
                    {
                        marker[0] = marker[i];
                        i = 0;
                    }

                    if (marker[i] == marktobechecked[i])
                    {
                        i++;
                    }
                }

                Hash(marker, i); /* Track this sequence */

                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }

        static private string ValidateDocName(string docName)
        {
            return docName.Replace('\\', '_');
        }

        /// <summary>
        /// Returns the index of the first zero byte, or 0 when there is none; for the bytes 'A',
        /// 'B', 0 it returns 2.
        /// </summary>
        static int GetValidValueLen(byte[] value)
        {
            int len = 0; /* empty string */
            for (int p = 0; p < value.Length; p++)
            {
                if (value[p] == 0)
                {
                    len = p;
                    break; /* find first zero */
                }
            }
            return len;
        }
        
        //
        // IO
        //
        int BrRead(byte[] data, int index, int count)
        {
            // Reads exactly count bytes or throws, so the return value always equals count. Every
            // byte read here enters the running checksum that the stored checksums are compared
            // with.
            MethodTracer.GetMethodTracer().TraceMethod();
            
            int ret = inputStream.Read(data, index, count);

            if (ret != count)
            {
                throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
            }

            Hash(data, count); /* Track reads */
            return ret;
        }

        byte BrReadByte()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] buf = new byte[1];
            BrRead(buf, 0, 1);
            return buf[0];
        }

        int BrReadInt32()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] buf = new byte[4];
            BrRead(buf, 0, 4);
            // BitConverter uses the platform's byte order, so the stored integers are read in that
            // order, which is little-endian on common platforms.
            return BitConverter.ToInt32(buf, 0);
        }

        short BrReadInt16()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] buf = new byte[2];
            BrRead(buf, 0, 2);
            return BitConverter.ToInt16(buf, 0);
        }

        ushort BrReadUInt16()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            
            byte[] buf = new byte[2];
            BrRead(buf, 0, 2);
            // Unsigned, so a page count of 65535 survives as the electronic document marker
            // instead of turning negative.
            return BitConverter.ToUInt16(buf, 0);
        }

        int BrSeek(long offset, SeekOrigin origin)
        {
            // Seeks move the position without reading, so skipped bytes never enter the checksum.
            MethodTracer.GetMethodTracer().TraceMethod();

            return inputStream.Seek(offset, origin);
        }

        static void CrcInit()
        {
            // Each entry for a 7-bit index XORs POLY shifted right by j for every set bit j; for
            // index 3, with bits 0 and 1 set, the entry is POLY ^ (POLY >> 1).
            for (int i = 0; i < 128; i++)
            {
                int crc = 0;

                for (int j = 6; j >= 0; j--)
                {
                    if ((i & (1 << j)) != 0)
                        crc ^= POLY >> j;
                }
                CrcTable[i] = crc;
            }
        }

        /*  Keeps a running checksum over the bytes read.
            Passing null or a zero size returns the current
            sum and resets it. */
        private int Hash(byte[] name, int size)
        {
            // Each byte updates the sum: the low seven bits of Sum XOR the byte select a table
            // entry, which is XORed with Sum shifted right by seven. Starting from 0 with byte 3,
            // the new sum is CrcTable[3]. Sections call it with null to take the sum and reset it
            // in one step.
            MethodTracer.GetMethodTracer().TraceMethod();
                        
            if (name == null || size == 0)
            {
                int t = Sum;
                Sum = 0;
                return t;
            }

            int i = 0;

            while (size-- > 0)
            {
                Sum = (Sum >> 7) ^ CrcTable[(int)(Sum ^ name[i++]) & 127];
            }

            return Sum;
        }
    }
}
