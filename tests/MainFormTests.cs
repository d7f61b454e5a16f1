/*
 * Checks that a shown MainForm registers itself as the static instance and hosts its controls, and
 * that its execution-state call returns the previous state.
 */
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class MainFormTests {
    [Fact]
    public void MainWindowShowsItsControlsAndCloses() {
        using (var form = new MainForm()) {
            form.Show();
            Assert.Same(form, MainForm.Instance);
            Assert.Same(form, form.PreviewBrowser.FindForm());
            Assert.Same(form, form.StatusLabel.FindForm());
            // The tree views are private fields, so reflection reads them by name.
            foreach (var tree in new[] { "treeView1", "treeView2" })
                Assert.Same(form, ((TreeView)typeof(MainForm).GetField(tree, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).FindForm());
            form.Close();
        }
    }

    [Fact]
    public void KeepAwakeHoldsContinuousStateAndReturnsThePreviousOne() {
        uint first = 0;
        // Runs on a new thread so the state this test sets later cannot affect the first result.
        var thread = new Thread(() => first = MainForm.SetThreadExecutionState(MainForm.ContinuousFlag | MainForm.SystemRequiredFlag));
        thread.Start();
        thread.Join();
        Assert.Equal(MainForm.ContinuousFlag, first);

        MainForm.SetThreadExecutionState(MainForm.ContinuousFlag | MainForm.SystemRequiredFlag);
        // Without ContinuousFlag the held state stays, so the next call still sees the combined
        // value.
        Assert.Equal(0x80000001u, MainForm.SetThreadExecutionState(MainForm.SystemRequiredFlag));
        // Setting ContinuousFlag alone replaces the held state, which the final call then reports.
        Assert.Equal(0x80000001u, MainForm.SetThreadExecutionState(MainForm.ContinuousFlag));
        Assert.Equal(MainForm.ContinuousFlag, MainForm.SetThreadExecutionState(MainForm.ContinuousFlag));
    }
}
