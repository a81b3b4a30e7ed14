/*
 * Gives the xUnit tests a shared base that empties the STU and FFLAG tables and clears
 * Common.MAIN_FLAG before every test, plus helpers that create a current scheme, import students,
 * count each class by sex and answer modal dialogs. Before any test runs, a module initializer
 * sets the runtime's main arguments so the program's startup path points at the test output
 * directory. Tests must call NewScheme before Add or Import, because each student is stamped with
 * the Common.MAIN_FLAG that NewScheme loads through Common.InitBaseInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AutoClassLibrary;
using Xunit;

// 代码共用一个静态连接和 Common.MAIN_ 静态字段，测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The C# compiler recognises [ModuleInitializer] by this name and namespace, so declaring the
    /// attribute here lets Init run when the assembly loads even where the framework does not
    /// supply it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace AutoClass.Tests
{
    internal static class StartupPath
    {
        /// <summary>
        /// "__Internal" resolves the symbol inside the running Mono process itself, so this call
        /// only binds under the Mono runtime.
        /// </summary>
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// 程序从自己的目录启动，而测试运行在 vstest 的 testhost 中：载入测试程序集时把启动路径
        /// （Application.StartupPath）指向测试的输出目录，构建已在那里生成 base.dat
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            mono_runtime_set_main_args(1, new string[] { System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoClass.Tests.dll") });
        }
    }

    /// <summary>
    /// 测试基类：每个测试从空表开始
    /// </summary>
    public abstract class TestBase
    {
        /// <summary>
        /// The progress bar and list view are never shown; they exist only to be passed by ref to
        /// methods that require them, as Balance and DAL.AutoStudentNo do.
        /// </summary>
        protected DAL dal = new DAL();
        protected ProgressBar pb = new ProgressBar();
        protected ListView lv = new ListView();

        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one;
        /// MAIN_FLAG -1 means no scheme is loaded until NewScheme is called.
        /// </summary>
        protected TestBase()
        {
            DBHelperAccess.ExecuteSql("DELETE FROM STU");
            DBHelperAccess.ExecuteSql("DELETE FROM FFLAG");
            Common.MAIN_FLAG = -1;
        }

        /// <summary>
        /// 添加当前方案并载入
        /// </summary>
        protected int NewScheme(string type, int courses, int classes, int min = 0, string name = "方案")
        {
            // InitBaseInfo reloads the current scheme into Common, and that is where the returned
            // MAIN_FLAG comes from.
            Assert.True(dal.AddAutoClassSet(new SetModel { FName = name, FCurrent = true, FCourse = courses, FClass = classes, FType = type, FMin = min }));
            Common.InitBaseInfo();
            return Common.MAIN_FLAG;
        }

        /// <summary>
        /// 导入一个学生，总分为各科之和
        /// </summary>
        protected void Add(string id, string name, bool girl, params float[] scores)
        {
            StudentModel model = new StudentModel { STUID = id, STUXM = name, STUXB = girl, FLAG = Common.MAIN_FLAG };
            // Scores go into a fixed three-slot array, so missing subjects count as 0: Add("1",
            // "A", false, 80, 90) stores SCORE3 0 and SUMSCORE 170, while more than three scores
            // make CopyTo throw.
            float[] s = new float[3];
            scores.CopyTo(s, 0);
            model.SCORE1 = s[0];
            model.SCORE2 = s[1];
            model.SCORE3 = s[2];
            model.SUMSCORE = s[0] + s[1] + s[2];
            Assert.True(dal.AddStudent(model), dal.ErrorMsg);
        }

        /// <summary>
        /// 导入若干男生和女生，成绩由固定种子生成
        /// </summary>
        protected void Import(int boys, int girls, int courses, int seed = 7)
        {
            // The fixed seed gives the same scores on every run, and 40 + r.Next(61) yields 40 to
            // 100 inclusive. Boys come first: with Import(3, 2, 3), ids 1 to 3 are boys and ids 4
            // and 5 are girls.
            Random r = new Random(seed);
            for (int i = 0; i < boys + girls; i++)
            {
                float[] scores = new float[courses];
                for (int c = 0; c < courses; c++) scores[c] = 40 + r.Next(61);
                Add((i + 1).ToString(), "学生" + (i + 1), i >= boys, scores);
            }
        }

        /// <summary>
        /// 每个班各性别的人数，键为班级
        /// </summary>
        protected Dictionary<int, int[]> ClassSizes()
        {
            Dictionary<int, int[]> sizes = new Dictionary<int, int[]>();
            foreach (Report_StudentModel s in dal.GetClassStudentList(0))
            {
                if (!sizes.ContainsKey(s.Order)) sizes[s.Order] = new int[2];
                // Slot 1 counts students whose StuSex is "女"; slot 0 counts every other value.
                sizes[s.Order][s.StuSex == "女" ? 1 : 0]++;
            }
            return sizes;
        }

        /// <summary>
        /// 运行 run，期间用 WinForms 计时器依次应答弹出的窗体：最上层窗体的标题与下一步相同时，
        /// 把这一步交给窗体的消息循环去做；返回做过的步数
        /// </summary>
        protected static int Dialogs(Action run, params (string Title, Action<Form> Act)[] steps)
        {
            // A WinForms timer ticks through the message loop that a modal dialog pumps, so it can
            // fire while run is blocked inside ShowDialog. Each tick handles at most one step, and
            // only when the topmost open form's title matches; otherwise it waits for a later
            // tick. BeginInvoke defers the action so the tick handler returns before the form
            // closes. A result below steps.Length means some expected dialogs never appeared, and
            // the finally block stops the timer even if run throws.
            int done = 0;
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                if (done == steps.Length || Application.OpenForms.Count == 0) return;
                Form top = Application.OpenForms[Application.OpenForms.Count - 1];
                if (top.Text != steps[done].Title) return;
                Action<Form> act = steps[done++].Act;
                top.BeginInvoke(new Action(() => act(top)));
            };
            timer.Start();
            try
            {
                run();
            }
            finally
            {
                timer.Dispose();
            }
            return done;
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result; the default title
        /// matches the "系统提示" caption used by the program's message boxes.
        /// </summary>
        protected static (string, Action<Form>) Reply(DialogResult result, string title = "系统提示")
        {
            return (title, delegate (Form f) { f.DialogResult = result; });
        }
    }
}
