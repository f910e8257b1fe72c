/*
 * View model for the feedback card shown among search results. It supplies an icon, a prompt text,
 * a feedback command, and the parameters that accompany the feedback request. Every setter raises
 * PropertyChanged even when the value is unchanged, and the command is created on first read.
 */
namespace Braletor.Goujianwu.UI.CardData
{
    using Commands;
    using Entities;
    using System.Windows.Input;
    using VisualLib.Pictures;

    class FeedbackCardData : ObservableObject
    {

        private ICommand _feedbackCommand = null;

        /// <summary>
        /// These default parameters hold this card's feedback type code and the region the feedback
        /// is reported from.
        /// </summary>
        private FeedBackParameters _feedBackParameters = new FeedBackParameters()
        {
            FeedbackType = "3",
            TriggerRegion = "Desktop_Search_Result_Card"
        };

        private string _icon = GjwPictures.PicQuestionMarkUri;

        /// <summary>
        /// This is the default prompt, split over three lines by CRLF breaks.
        /// </summary>
        private string _tip = "对搜索结果不满意？\r\n填写反馈，让我们帮您找到\r\n最合适的构件";

        public ICommand FeedbackCommand
        {
            get
            {
                // The command is created on first access and reused afterwards for the same
                // instance.
                return _feedbackCommand ?? (_feedbackCommand = new FeedBackCommand());
            }
        }

        public FeedBackParameters FeedBackParameters
        {
            get
            {
                return _feedBackParameters;
            }
            set
            {
                _feedBackParameters = value;
                OnPropertyChanged(nameof(FeedBackParameters));
            }
        }

        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        public string Tip
        {
            get
            {
                return _tip;
            }
            set
            {
                _tip = value;
                OnPropertyChanged(nameof(Tip));
            }
        }
    }
}
