/*
 * Checks the start-up licence flow in Security. A missing data file makes Start throw, and without
 * an accepted licence Start opens the registration dialog. The Register helper answers that dialog
 * by reading the machine code and then either entering a code or pressing cancel. The licence file
 * in the startup folder is deleted before and after each test, since xUnit builds a new instance
 * per test and calls Dispose after it. The last test checks the stored-info round trip and machine
 * codes that depend on the time returned with them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AutoClassSecurity;
using Xunit;

namespace AutoClass.Tests
{
    public class SecurityTests : TestBase, IDisposable
    {
        /// <summary>
        /// The same file name and folder that the application reads, so the tests always start
        /// without a licence.
        /// </summary>
        private readonly string license = Path.Combine(Application.StartupPath, "AutoClass.License");
        private string machineCode;

        public SecurityTests()
        {
            // File.Delete does not throw when the file is absent.
            File.Delete(license);
        }

        public void Dispose()
        {
            File.Delete(license);
        }

        private static Control Find(Form form, Func<Control, bool> match)
        {
            // Only the form's direct child controls are searched, and First throws if nothing
            // matches.
            return form.Controls.Cast<Control>().First(match);
        }

        /// <summary>
        /// 注册窗体上的一步：记下机器码，填入注册码并点“注册”，或点“取消”
        /// </summary>
        private (string, Action<Form>) Register(string code)
        {
            // The read-only box holds the machine code, kept for later asserts. A null code
            // presses 取消 instead of 注册.
            return ("软件注册", delegate (Form f)
            {
                machineCode = Find(f, c => c is TextBox && ((TextBox)c).ReadOnly).Text;
                Find(f, c => c is TextBox && !((TextBox)c).ReadOnly).Text = code;
                ((Button)Find(f, c => c.Text == (code == null ? "取消" : "注册"))).PerformClick();
            });
        }

        [Fact]
        public void StartThrowsWhenTheDataFileIsMissing()
        {
            string data = Path.Combine(Application.StartupPath, "base.dat");
            // The data file is moved aside and put back in finally, so later tests still find it
            // even if this one fails.
            File.Move(data, data + ".bak");
            try
            {
                Exception ex = Assert.Throws<Exception>(() => Security.Start());
                Assert.StartsWith("数据文件丢失", ex.Message);
            }
            finally
            {
                File.Move(data + ".bak", data);
            }
        }

        [Fact]
        public void WithoutALicenceTheDialogRefusesAWrongCodeAndCancelWritesNothing()
        {
            bool result = false;
            // Three dialogs in order: registration with a code that is refused, the resulting
            // message box closed with OK, then registration cancelled.
            int done = Dialogs(() => result = Security.Start(),
                               Register("ABCDEFGH1234567890"), ("系统提示", f => f.DialogResult = DialogResult.OK), Register(null));
            Assert.Equal(3, done);
            // Start still returns true after the cancel, a machine code was shown, and no licence
            // file was written.
            Assert.True(result);
            Assert.False(string.IsNullOrEmpty(machineCode));
            Assert.False(File.Exists(license));
        }

        [Fact]
        public void ALicenceWithAWrongCodeBringsTheDialogBack()
        {
            // A licence is written through the private WriteLicense. Its code is refused, so
            // registration opens once and is cancelled, leaving the file in place.
            typeof(Security).GetMethod("WriteLicense", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "HHKEY", "ABCDEFGH12345678" });
            Assert.Equal(1, Dialogs(() => Security.Start(), Register(null)));
            Assert.True(File.Exists(license));
        }

        [Fact]
        public void RegisterCodesAreCheckedAgainstTheMachine()
        {
            // WriteSysInfo and ReadSysInfo must round-trip the same text.
            Assert.True(RegisterOperat.WriteSysInfo("ABC"));
            Assert.Equal("ABC", RegisterOperat.ReadSysInfo());
            DateTime first, second;
            string code1 = Security.GetMachineCode(out first);
            Thread.Sleep(5);
            string code2 = Security.GetMachineCode(out second);
            // Two codes taken 5 ms apart differ, because each depends on the time passed out with
            // it.
            Assert.NotEqual(code1, code2);
            // 注册表中存下的机器码加上同一时间截，得出同一个机器码：CheckRegisterCode 据此验证
            MethodInfo desCode = typeof(Security).GetMethod("GetDESCode", BindingFlags.NonPublic | BindingFlags.Static);
            // The ticks of the first time, passed to the private GetDESCode, rebuild code1.
            Assert.Equal(code1, desCode.Invoke(null, new object[] { first.Ticks.ToString() }));
            // Null, blank, seven-character input and a 32-character prefix joined to the tail of
            // those ticks must all be rejected.
            Assert.False(Security.CheckRegisterCode(null));
            Assert.False(Security.CheckRegisterCode("   "));
            Assert.False(Security.CheckRegisterCode("1234567"));
            Assert.False(Security.CheckRegisterCode("0123456789ABCDEF0123456789ABCDEF" + first.Ticks.ToString().Substring(10)));
        }
    }
}
