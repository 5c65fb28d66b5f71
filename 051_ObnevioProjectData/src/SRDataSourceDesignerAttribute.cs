/*
 * Localizes every designer text through SR, returning the key when no resource matches, without
 * the base class's empty-value or LocalizeText checks.
 */
namespace Obnevio.Project.Data
{
    public class SRDataSourceDesignerAttribute : DataSourceDesignerAttribute
    {
        public SRDataSourceDesignerAttribute(bool requiresAuthentication, LocationType locationType) : base(requiresAuthentication, locationType)
        {
            LocalizeText = true;
        }
        protected override string GetString(string value)
        {
            string result = SR.GetString(value);
            return (result == null) ? value : result;
        }
    }
}
