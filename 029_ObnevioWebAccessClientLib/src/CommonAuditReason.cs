/*
 * Holds an audit reason's id, comment and reason text, and converts to a string as just the reason
 * text.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonAuditReason
    {
        public int Id { get; set; }

        public string Comment { get; set; } = string.Empty;

        public string ReasonText { get; set; } = string.Empty;

        public override string ToString()
        {
            return ReasonText;
        }
    }
}
