/*
 * Pairs a display name with a numeric id and orders such pairs by id first, then by name. A pair
 * can also be compared directly against a bare string or int. ToString yields the name alone.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public struct NameIdStruct : IComparable, IComparable<NameIdStruct>, IComparable<string>, IComparable<int>
    {
        private string name;
        private int id;

        public NameIdStruct(string name, int id)
        {
            this.name = name;
            this.id = id;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Id decides the order and the name breaks ties: ("b", 1) sorts before ("a", 2), and ("a",
        /// 1) before ("b", 1).
        /// </summary>
        public int CompareTo(NameIdStruct other)
        {
            int nameResult = CompareTo(other.name);
            int idResult = CompareTo(other.id);

            if (nameResult == 0 && idResult == 0)
                return 0;

            if (idResult != 0)
                return idResult;

            return nameResult;
        }

        public int CompareTo(string other)
        {
            // Uses the culture-aware String.CompareTo on the stored name, which must be set for
            // any comparison that reaches this overload.
            return name.CompareTo(other);
        }

        public int CompareTo(int other)
        {
            return id.CompareTo(other);
        }

        /// <summary>
        /// Null, or any type other than NameIdStruct, int or string, reaches the throw.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is NameIdStruct)
                return CompareTo((NameIdStruct)obj);

            if (obj is int)
                return CompareTo((int)obj);

            if (obj is string)
                return CompareTo((string)obj);

            throw ER.NewNotSupportedException();
        }
    }
}
