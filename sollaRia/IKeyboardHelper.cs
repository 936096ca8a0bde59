/*
 * Platform contract that dismisses the on-screen keyboard when called.
 */
namespace sollaRia
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
