/*
 * Holds one chat bot message for binding: its text, timestamp, direction, optional attachment URL,
 * button and image flags, and the sender's image. Every settable property raises a change through
 * RaisePropertyChanged on each assignment, with no equality check.
 */
using System;
using Xamarin.Forms;

namespace JalveTo
{
    public class ChatBotMessageVM : BaseViewModel
    {
        string text;

        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        DateTime messageDateTime;
        public DateTime MessagDateTime
        {
            get
            {
                return messageDateTime;
            }

            set
            {
                messageDateTime = value;
                RaisePropertyChanged(nameof(MessagDateTime));
            }
        }
        /// <summary>
        /// Defaults to false, so a message counts as outgoing unless set otherwise.
        /// </summary>
        bool isIncoming = false;
        public bool IsIncoming
        {
            get
            {
                return isIncoming;
            }

            set
            {
                isIncoming = value;
                RaisePropertyChanged(nameof(IsIncoming));
            }
        }

        /// <summary>
        /// Computed on each read from the URL field: true for any non-empty URL, false for null or
        /// empty. It raises no change event of its own.
        /// </summary>
        public bool HasAttachement
        {
            get
            {
                return !string.IsNullOrEmpty(attachementUrl);
            }
        }

        string attachementUrl;
        public string AttachementUrl
        {
            get
            {
                return attachementUrl;
            }

            set
            {
                attachementUrl = value;
                RaisePropertyChanged(nameof(AttachementUrl));
            }
        }
        #region  Chatbot response button value and image value

        /// <summary>
        /// Both flags start false, so a response shows neither a button nor an image until one is
        /// set.
        /// </summary>
        private bool _button = false;
        public bool ButtonValue
        {
            get
            {
                return _button;
            }
            set
            {
                _button = value;
                RaisePropertyChanged(nameof(ButtonValue));
            }
        }
        private bool _image = false;
        public bool ImageValue
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                RaisePropertyChanged(nameof(ImageValue));
            }
        }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private ImageSource _userImage;
        public ImageSource UserImage
        {
            get
            {
                return _userImage;
            }
            set
            {
                _userImage = value;
                RaisePropertyChanged(nameof(UserImage));
            }
        }
        #endregion
    }
}
