/*
 * Pairs a format check with serializing a ticket to a string.
 */
namespace Obnevio.SecurityTokenService
{
    public interface ITicket
    {
        bool CanSerializeAsString(string format);

        string SerializeAsString(string format);
    }
}
