/*
 * Backs one numbered image choice in a question view. Each Change-prefixed wrapper reads and
 * writes the same value as its plain property and also raises PropertyChanged. Setting the plain
 * property directly stores the value without notifying bindings.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace sollaRia.Model
{
    public class ImagesQuestionModel : INotifyPropertyChanged
    {
        public string number { get; set; }
        public string Changenumber
        {
            get { return number; }
            // Raises the event with the wrapper's name, so a view refreshes only if it is bound to
            // Changenumber, not number.
            set
            {
                this.number = value;
                OnPropertyChanged("Changenumber");
            }
        }

        public bool selected { get; set; }
        public bool Changeselected
        {
            get { return selected; }
            set
            {
                this.selected = value;
                OnPropertyChanged("Changeselected");
            }
        }


        public ImageSource imageSource { get; set; }
        public ImageSource ChangeimageSource
        {
            get { return imageSource; }
            set
            {
                this.imageSource = value;
                OnPropertyChanged("ChangeimageSource");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; with no subscriber, setting a wrapper
        /// just stores the value.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
