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
            var seen = Dialogs(() => result = Common.ShowMessage(2, 2, "是否继续？"), Reply(DialogResult.Yes));
            Assert.Equal(DialogResult.Yes, result);
            Assert.Equal(new[] { "系统提示" }, seen);
            seen = Dialogs(() => result = Common.ShowMessage(1, 3, "出错了"), Reply(DialogResult.OK));
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(new[] { "系统错误" }, seen);
        }
    }
}
