/*
 * Picks the cell layout for each chat message in a list. Outgoing messages get one cell, and
 * incoming messages get a button, image or plain cell depending on their flags.
 */
using JalveTo.ChatBotCells;
using Xamarin.Forms;

namespace JalveTo.Utilities
{
    public class MyDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate incomingDataTemplate;
        private readonly DataTemplate incomingDataTemplateWithButton;
        private readonly DataTemplate outgoingDataTemplate;
        private readonly DataTemplate incomingDataTemplateWithImage;
        /// <summary>
        /// The templates are built once, so the same instances are returned on every call.
        /// </summary>
        public MyDataTemplateSelector()
        {
            incomingDataTemplate = new DataTemplate(typeof(IncomingCell));
            outgoingDataTemplate = new DataTemplate(typeof(OutgoingCell));
            incomingDataTemplateWithButton = new DataTemplate(typeof(IncomingCellWithButton));
            incomingDataTemplateWithImage = new DataTemplate(typeof(IncomingCellWithImage));
        }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var chatMsg = item as ChatBotMessageVM;
            // Items that are not ChatBotMessageVM get no template.
            if(chatMsg == null) {
                return null;
            }
            // The button flag is checked first, so a message with both flags shows the button
            // cell. Outgoing messages ignore both flags.
            if (chatMsg.IsIncoming){
                if (chatMsg.ButtonValue)
                {
                    return incomingDataTemplateWithButton;
                }
                if(chatMsg.ImageValue)
                {
                    return incomingDataTemplateWithImage;
                }
                return incomingDataTemplate;
            }
            return outgoingDataTemplate;
        }
    }
}
