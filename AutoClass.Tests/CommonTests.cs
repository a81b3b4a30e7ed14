/*
 * Checks that Common.ShowMessage shows exactly one dialog and returns the button that was pressed.
 * For the second call, the reply also expects the title "系统错误" when the first argument is 1.
 */
using System.Windows.Forms;
using AutoClassLibrary;
using Xunit;

namespace AutoClass.Tests
{
    public class CommonTests : TestBase
    {
        [Fact]
        public void ShowMessageReturnsTheAnswerUnderTheTitleOfItsKind()
        {
            DialogResult result = DialogResult.None;
            Assert.Equal(1, Dialogs(() => result = Common.ShowMessage(2, 2, "是否继续？"), Reply(DialogResult.Yes)));
            Assert.Equal(DialogResult.Yes, result);
            Assert.Equal(1, Dialogs(() => result = Common.ShowMessage(1, 3, "出错了"), Reply(DialogResult.OK, "系统错误")));
            Assert.Equal(DialogResult.OK, result);
        }
    }
}
