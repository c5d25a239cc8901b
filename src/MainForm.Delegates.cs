/*
 * Declares a parameterless, void-returning delegate type that only MainForm's own code can use.
 */
namespace PlayNow
{
    partial class MainForm
    {
        private delegate void ResetLoopUiHandler();
    }
}
