/*
 * Holds one record's date, author, description, role and check advice for display, raising a
 * change notification on each set. The role decides the background brush and icon: Check gives the
 * red pair and every other role the green pair, while a non-empty advice makes the advice element
 * visible. Display-only members are kept out of JSON, so serialized data carries the plain values
 * and the derived ones follow from them.
 */
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WordVstoTest.Unities;

namespace WordVstoTest.ViewModels
{
    [Serializable]
    public class RecordModel : NotifyPropertyObject
    {
        private string _recordDateTime;
        private string _recordAuthor;
        private string _recordDesc;
        private Role _role;
        private string _authorInfo;
        private string _checkAdvice;
        private SolidColorBrush _backGround;
        private Visibility _adviceVisible;
        private BitmapImage _img;

        public string RecordDateTime
        {
            get { return _recordDateTime; }
            set 
            { 
                _recordDateTime = value;
                OnpropertyChanged("RecordDateTime");
            }
        }

        public string RecordAuthor
        {
            get { return _recordAuthor; }
            set 
            { 
                _recordAuthor = value;
                OnpropertyChanged("RecordAuthor");
            }
        }

        public string RecordDesc
        {
            get { return _recordDesc; }
            set 
            { 
                _recordDesc = value;
                OnpropertyChanged("RecordDesc");
            }
        }

        /// <summary>
        /// Assigns both derived visuals through their setters, so their notifications fire before
        /// Role's own; default shares the green branch with Analysis, so any unlisted role is
        /// green.
        /// </summary>
        public Role Role
        {
            get { return _role; }
            set 
            { 
                _role = value;
                switch (_role)
                {
                    case Role.Analysis:
                    default:
                        {
                            BackGround = green;
                            Img = ImageHelper.Info_green;
                            break;
                        }
                    case Role.Check:
                        {
                            BackGround = red;
                            Img = ImageHelper.Info_red;
                            break;
                        }
                }
                OnpropertyChanged("Role");
            }
        }

        public string AuthorInfo
        {
            get { return _authorInfo; }
            set
            {
                _authorInfo = value;
                OnpropertyChanged("AuthorInfo");
            }
        }

        /// <summary>
        /// Null and empty both collapse the advice element; any other text, even whitespace, shows
        /// it.
        /// </summary>
        public string CheckAdvice
        {
            get { return _checkAdvice; }
            set 
            { 
                _checkAdvice = value;
                if (string.IsNullOrEmpty(_checkAdvice))
                {
                    AdviceVisible = Visibility.Collapsed;
                }
                else
                {
                    AdviceVisible = Visibility.Visible;
                }                
                OnpropertyChanged("CheckAdvice");
            }
        }

        /// <summary>
        /// Per-instance brushes with light tints; the BackGround getter picks between them.
        /// </summary>
        [JsonIgnore]
        SolidColorBrush green = new SolidColorBrush(Color.FromRgb(235, 245, 231));
        [JsonIgnore]
        SolidColorBrush red = new SolidColorBrush(Color.FromRgb(254, 233, 234));

        [JsonIgnore]
        public SolidColorBrush BackGround 
        { 
            // Recomputed from the role on every read, so a value assigned through the setter is
            // replaced on the next read; the setter mainly serves to raise the notification.
            get
            {
                switch (_role)
                {
                    case Role.Analysis:
                    default:
                        {
                            _backGround = green;
                            break;
                        }
                    case Role.Check:
                        {
                            _backGround = red;
                            break;
                        }
                }
                return _backGround;
            }
            set 
            { 
                _backGround = value;
                OnpropertyChanged("BackGround");
            }
        }

        [JsonIgnore]
        public Visibility AdviceVisible
        {
            get { return _adviceVisible; }
            set 
            {
                _adviceVisible = value;
                OnpropertyChanged("AdviceVisible");
            }
        }

        [JsonIgnore]
        public BitmapImage Img
        {
            // As with BackGround, the image follows the role whatever was last assigned.
            get 
            {
                switch (_role)
                {
                    case Role.Analysis:
                    default:
                        {
                            _img = ImageHelper.Info_green;
                            break;
                        }
                    case Role.Check:
                        {
                            _img = ImageHelper.Info_red;
                            break;
                        }
                }
                return _img;
            }
            set
            {
                _img = value;
                OnpropertyChanged("Img");
            }
        }
    }
}
