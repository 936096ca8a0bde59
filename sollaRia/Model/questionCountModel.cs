/*
 * Holds one entry in a question count view: an id, a question label and a colour string.
 * ChangeColor sets the colour and raises PropertyChanged.
 */
using System.ComponentModel;

namespace sollaRia.Model
{
    public class questionCountModel : INotifyPropertyChanged
    {
        public int id { get; set; }
        public string Question { get; set; }
        public string Color { get; set; }
        /// <summary>
        /// Writes Color and then notifies under the name ChangeColor. Setting Color directly skips
        /// the notice, so bound views keep showing the old colour.
        /// </summary>
        public string ChangeColor
        {
            get { return Color; }
            set
            {
                this.Color = value;
                OnPropertyChanged("ChangeColor");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
