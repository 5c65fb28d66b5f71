/*
 * Holds a read-only snapshot of one discovered add-in: the token's name, publisher, version and
 * description, plus the contract type it was found under and a Guid key that AddInManager assigns.
 * The parameterless constructor leaves every field null or Guid.Empty.
 */
using System;
using System.AddIn.Hosting;

namespace Obnevio.ComponentModel
{
  public class AddInInformation
  {
    string publisher;
    string name;
    string description;
    string version;
    Type addInType;
    Guid id;

    public AddInInformation() : base()
    {}

    internal AddInInformation(AddInToken token, Type addInType, Guid addInId)
    {
      name = token.Name;
      publisher = token.Publisher;
      version = token.Version;
      description = token.Description;
      this.addInType = addInType;
      id = addInId;
    }

    public string Publisher{get{ return publisher; }}
    public string Name{get{ return name; }}
    public string Description{get{ return description; }}
    public string Version { get { return version; } }
    public Type AddInType { get { return addInType; } }
    public Guid Id { get { return id; } }
  }
}
