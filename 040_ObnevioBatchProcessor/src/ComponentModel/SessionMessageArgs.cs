/*
 * Fixed bundle of an item name, a message text and its Message-type value, with the name exposed
 * as Item.
 */
namespace Obnevio.BatchProcessor.ComponentModel
{
    public class SessionMessageArgs
    {
        private string itemName;
        private string message;
        private Message messageType;

        public SessionMessageArgs(string itemName, string message, Message messageType)
        {
            this.itemName = itemName;
            this.message = message;
            this.messageType = messageType;
        }

        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Returns the item name passed to the constructor.
        /// </summary>
        public string Item
        {
            get { return itemName; }
        }

        public Message MessageType
        {
            get { return messageType; }
        }
    }
}
