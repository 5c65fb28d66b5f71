/*
 * Category attribute whose shown name is the result of SR.GetString on the id passed to the
 * constructor.
 */
using System.ComponentModel;
namespace Obnevio.FieldsViewer
{

    [System.AttributeUsage(System.AttributeTargets.All)]
    sealed class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string stringId) : base(stringId)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            return SR.GetString(value);
        }
    }
}
