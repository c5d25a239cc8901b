using System;
using System.Windows.Forms;
using PlayNow;
using Xunit;

namespace PlayNow.Tests
{
    public class StartTests
    {
        // The launcher's window is built whole; its Load handler runs and stops at the first hidden path.
        [Fact]
        public void StartBuildsTheWindowAndLoadStopsAtTheHiddenDataFolder()
        {
            var form = new MainForm();
            Assert.NotNull(App.Get<Button>(form, "ListModeButton"));
            var error = Assert.Throws<ArgumentException>(() => App.Call(form, "InitializeMainForm", form, EventArgs.Empty));
            Assert.Contains("CreateDirectoryAndWait", error.StackTrace);
            form.Dispose();
        }
    }
}
