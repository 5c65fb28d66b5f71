/*
 * Pairs a classification level id with a name; ToString returns the name, or null if unset.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonClassificationLevel
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
