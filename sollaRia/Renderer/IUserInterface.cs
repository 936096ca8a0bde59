namespace sollaRia.Renderer
{
    public interface IUserInterface
    {
        /// <summary>
        /// Colours the status bar; true shows it, and false hides it.
        /// </summary>
        void SetStatusBar(Xamarin.Forms.Color color, bool visibility);
    }
}
