/*
 * Describes one custom document property. The constructor fills the identifier, display name,
 * invariable name and description; Value starts null and is set separately through its public
 * setter.
 */
namespace Obnevio.OfficePlugin.Base
{
    public class CustomPropertyDefinition
    {
        public CustomPropertyDefinition(string id, string name, string invariableName, string description)
        {
            Id = id;
            Name = name;
            InvariableName = invariableName;
            Description = description;
        }
        public string Id { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public string InvariableName { get; set; }
        public string Value { get; set; } 
    }

}
