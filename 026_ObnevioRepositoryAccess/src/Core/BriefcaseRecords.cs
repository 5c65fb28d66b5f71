using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>An object of a legacy briefcase: its number in the briefcase (LFB), the entry made for it (DB), its type, the object it links to and where its data starts.</summary>
    internal struct BrObject
    {
        public int LFB;
        public int DB;
        public byte Type;
        public int Link;
        public int DataPos;
    }

    /// <summary>The name of a legacy briefcase object.</summary>
    internal struct BrObjName
    {
        public int LFB;
        public string Name;
    }

    /// <summary>A template of a legacy briefcase and its fields.</summary>
    internal struct BrTemplate
    {
        public int Id;
        public string Name;
        public List<BrField> Fields;
    }

    /// <summary>A field of a legacy briefcase template.</summary>
    internal struct BrField
    {
        public string Name;
        public LegacyFieldType Type;
        public int Length;
        public string DefaultValue;
        public List<string> ListItems;
    }

    /// <summary>The header of a legacy briefcase annotation record.</summary>
    internal struct AnnotationHeader
    {
        public byte Version;
        public byte Layer;
        public StampAnnotType Type;
    }
}
