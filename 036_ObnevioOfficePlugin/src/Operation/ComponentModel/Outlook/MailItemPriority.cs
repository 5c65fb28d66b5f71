// The priority of a parsed e-mail (MessageParser.Priority), from the message's importance.
namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    public enum MailItemPriority
    {
        Low = 0,
        Normal = 1,
        High = 2
    }
}
