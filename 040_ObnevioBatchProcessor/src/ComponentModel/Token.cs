/*
 * Describes a named, typed token that can be grouped under a category and tied to the session item
 * or engine it belongs to. The constructors chain into a few base forms, and unless a display name
 * is given explicitly, the display name equals the final name. A .NET Type argument is mapped to a
 * TokenType through ConvertTypeToTokenType. Tokens sort by name, not by display name, and ToString
 * also returns the name.
 */
using Interop.BPINTERFACES10Lib;
using System;

namespace Obnevio.BatchProcessor.ComponentModel
{
  public class Token : IComparable<Token>, IComparable
  {
    private string name;
    private string displayName;
    private TokenType type;
    private string category;

    /// <summary>Gets or sets the item (process, document class) the token belongs to.</summary>
    public ISessionItem Parent { get; set; }

    public Token(string name, TokenType type)
    {
      this.name = name;
      this.type = type;
      this.displayName = name;
    }

    public Token(string name, Type type)
    {
      this.name = name;
      this.type = ConvertTypeToTokenType(type);
      this.displayName = name;
    }

    public Token(string name, TokenType type, string category)
    {
      this.name = name;
      this.type = type;
      this.category = category;
      this.displayName = name;
    }

    /// <summary>
    /// With prefixName the category is put in front, so category "Doc" and name "Id" give "Doc_Id"
    /// as both the name and the display name.
    /// </summary>
    public Token(string name, TokenType type, string category, bool prefixName)
    {
      if (prefixName)
        this.name = String.Format("{0}_{1}", category, name);
      else
        this.name = name;
      this.type = type;
      this.category = category;
      this.displayName = this.name;
    }

    /// <summary>A token of an item (process, document class).</summary>
    public Token(string name, TokenType type, ISessionItem parent)
      : this(name, type)
    {
      this.Parent = parent;
    }

    /// <summary>A token of an item, listed under the category and shown by its display name.</summary>
    public Token(string name, TokenType type, ISessionItem parent, string category)
      : this(name, type, category)
    {
      this.Parent = parent;
    }

    /// <summary>
    /// A token of the engine given, listed under the engine's name as the engine's own tokens are.
    /// </summary>
    public Token(string name, TokenType type, EngineProxy engine)
      : this(name, type, engine.Name)
    {
    }

    public Token(string name, TokenType type, ISessionItem parent, string category, bool prefixName)
      : this(name, type, category, prefixName)
    {
      this.Parent = parent;
    }

    public Token(string name, Type type, ISessionItem parent)
      : this(name, type)
    {
      this.Parent = parent;
    }

    /// <summary>
    /// Converts the type first and then chains to the TokenType form, which also sets the display
    /// name.
    /// </summary>
    public Token(string name, Type type, ISessionItem parent, string category, string displayName)
      : this(name, ConvertTypeToTokenType(type), parent, category, displayName)
    {
    }

    /// <summary>
    /// Together with the Type overload above, the only constructor that lets the display name
    /// differ from the name.
    /// </summary>
    public Token(string name, TokenType type, ISessionItem parent, string category, string displayName)
      : this(name, type, category)
    {
      this.Parent = parent;
      this.displayName = displayName;
    }

    public Token(string name, Type type, string category)
    {
      this.name = name;
      this.type = ConvertTypeToTokenType(type);
      this.category = category;
      this.displayName = name;
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public TokenType Type
    {
      get { return type; }
      set { type = value; }
    }

    public string Category
    {
      get { return this.category; }
      set { this.category = value; }
    }

    public string DisplayName
    {
      get { return this.displayName; }
      set { this.displayName = value; }
    }

    /// <summary>
    /// 32- and 64-bit integers of either sign map to LongNumeric, and 16-bit integers, byte and
    /// char map to Numeric; any other type, for example double or decimal, maps to Variant.
    /// </summary>
    public static TokenType ConvertTypeToTokenType(Type type)
    {
      TokenType tokenType = TokenType.Variant;
      if (type == typeof(String))
        tokenType = TokenType.String;
      else if (type == typeof(Boolean))
        tokenType = TokenType.Boolean;
      else if (type == typeof(DateTime))
        tokenType = TokenType.DateTime;
      else if (type == typeof(Int32) || type == typeof(UInt32) || type == typeof(Int64) || type == typeof(UInt64))
        tokenType = TokenType.LongNumeric;
      else if (type == typeof(Int16) || type == typeof(UInt16) || type == typeof(Byte) || type == typeof(Char))
        tokenType = TokenType.Numeric;
      else
        tokenType = TokenType.Variant;

      return tokenType;
    }

    public override string ToString()
    {
      return name;
    }

    #region IComparable<Token> Members

    /// <summary>
    /// Uses string.Compare on the names, which is culture-sensitive and orders a null name before
    /// any other name.
    /// </summary>
    public int CompareTo(Token other)
    {
      return string.Compare(name, other.name);
    }

    #endregion IComparable<Token> Members

    #region IComparable Members

    /// <summary>
    /// The argument is cast to Token, so an object of any other type throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((Token)obj);
    }

    #endregion IComparable Members
  }
}
