using System;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Contains information about a highlighted hit in a search result.
    /// </summary>
    /// <remarks>
    /// <para>This class is not thread-safe.</para>
    /// </remarks>
    [Serializable]
    public sealed class SearchHitHighlight
    {
        /// <summary>
        /// Gets the <see cref="Obnevio.RepositoryAccess.HitType"/> for the search hit.
        /// </summary>
        public HitType HitType { get; private set; }

        /// <summary>
        /// Gets a value indicating if the search highlight is an annotation hit.  Annotation hits include sticky <see cref="HitType"/> <see cref="Obnevio.RepositoryAccess.HitType.Note"/>, callout <see cref="HitType"/> <see cref="Obnevio.RepositoryAccess.HitType.Callout"/>, or textbox <see cref="HitType"/> <see cref="Obnevio.RepositoryAccess.HitType.TextBox"/>.
        /// </summary>
        public bool IsAnnotationHit
        {
            get
            {
                return HitType == HitType.Note ||
                       HitType == HitType.Callout ||
                       HitType == HitType.TextBox;
            }
        }

        /// <summary>
        /// Gets the annotation id of a blackout redaction or an annotation if <see cref="IsAnnotationHit"/> is <c>true</c>.
        /// </summary>
        public int AnnotationId { get; private set; }

        /// <summary>
        /// Gets the Obnevio entry id which is matched by the search plan.
        /// </summary>
        public int EntryId { get; internal set; }

        /// <summary>
        /// Gets the page number of the original image that contains the search hit.
        /// </summary>
        public int PageNumber { get; private set; }

        /// <summary>
        /// Gets the start of the searched text which caused the search hit.
        /// </summary>
        public int TextOffset { get; private set; }

        /// <summary>
        /// Gets the length of the searched text which caused the search hit.
        /// </summary>
        public int HitLength { get; private set; }

        /// <summary>
        /// Gets the <see cref="Obnevio.RepositoryAccess.Common.LfRectangle"/> of where the hit was found.
        /// </summary>
        public Common.LfRectangle ImageLocation { get; private set; }

        /// <summary>
        /// Parses one word-found element. On return the reader sits on the node after its end tag,
        /// so the caller can look for the next hit from there.
        /// </summary>
        internal SearchHitHighlight(int entryId, int pageNumber, XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            EntryId = entryId;
            PageNumber = pageNumber;

            // Names are atomized in the reader's name table, so reference comparison with these
            // objects matches the same string without comparing characters.
            object cr_ns = reader.NameTable.Add(XmlUtil.CR_NS);
            object word_found = reader.NameTable.Add("word-found");
            // If the reader is not already on a word-found start tag, it moves forward to the next
            // one. Having none left counts as a bad response.
            if (reader.NodeType != XmlNodeType.Element || !Object.ReferenceEquals(reader.NamespaceURI, cr_ns) || !Object.ReferenceEquals(reader.LocalName, word_found))
            {
                if (!reader.ReadToFollowing("word-found", XmlUtil.CR_NS))
                {
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
                }
            }

            // Steps inside word-found so the loop sees the child elements and not the parent start
            // tag again.
            reader.Read();

            // A corner that is missing from the response stays 0, and the rectangle is built from
            // whatever arrived.
            int bottom = 0, right = 0, top = 0, left = 0;
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "left")
                {
                    // ReadString leaves the reader on the child's end tag, and the Read at the end
                    // of the loop moves past it.
                    left = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "top")
                {
                    top = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "right")
                {
                    right = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "bottom")
                {
                    bottom = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "offset")
                {
                    TextOffset = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "length")
                {
                    HitLength = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "hit-type")
                {
                    // The integer is cast without checking, so a value the enum does not define
                    // passes through unchanged.
                    HitType = (HitType)XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.Element && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && reader.LocalName == "context-annotation-itemid")
                {
                    AnnotationId = XmlConvert.ToInt32(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.EndElement && Object.ReferenceEquals(reader.NamespaceURI, cr_ns) && Object.ReferenceEquals(reader.LocalName, word_found))
                {
                    // The corners become width and height. For example, left 10, top 20, right
                    // 110, bottom 50 gives a rectangle at (10, 20) that is 100 wide and 30 high.
                    ImageLocation = new Common.LfRectangle(left, top, right - left, bottom - top);
                    // Moves past the end tag so the next Read of the listing starts after this
                    // hit.
                    reader.Read();
                    break;
                }
                else
                {
                    // Unknown elements and other nodes are skipped as a whole. The continue avoids
                    // an extra Read, which would consume a sibling.
                    reader.Skip();
                    continue;
                }

                reader.Read();
            }
        }
    }
}
