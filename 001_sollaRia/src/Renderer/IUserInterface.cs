namespace sollaRia.Renderer
{
    public interface IUserInterface
    {
        /// <summary>
        /// True shows the status bar, and false hides it.
        /// </summary>
        void SetStatusBarVisibility(bool visibility);
    }
}
