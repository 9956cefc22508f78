using Ui.Resources;
using Xunit;

namespace Wizard.Tests
{
    [Collection("wizard")]
    public class StartTests
    {
        [Fact]
        public void WindowOpensWithBothListsFilledAndTheLoadSequenceRun()
        {
            using (var w = new WizardHost())
            {
                Assert.True(w.Ui(() => w.Form.Visible));
                Assert.Equal(2, w.Ui(() => w.C<BrightIdeasSoftware.ObjectListView>("categoryList").Items.Count));
                Assert.Equal(29, w.Ui(() => w.C<BrightIdeasSoftware.ObjectListView>("itemList").Items.Count));
                // LoadEdition set the caption; with no edition key in the registry it is the trial one.
                Assert.Equal(ResourceKeys.GetString(17275), w.Ui(() => w.Form.Text));
            }
        }
    }
}
