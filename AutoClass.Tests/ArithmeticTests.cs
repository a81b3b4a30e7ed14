/*
 * Runs each class-placement routine end to end: Balance, BalanceMini, Snake, BalanceLevel,
 * RandomArithmetic and SupperBalance. A test first calls NewScheme with a type, a course count, a
 * class count and an optional minimum, then fills the scheme with Import or Add and runs the
 * routine. It then reads back the stored classes, the result summary, the tracked-student ListView
 * and the progress bar. Private steps of Balance and BalanceMini are called through the Invoke
 * reflection helper, after a shared setup method has put the data into a known edge state.
 * ClassesByRank and AssertSnakeDealing turn placements into a class sequence by rank and check the
 * back-and-forth pattern that several routines share.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AutoClassArithmetic;
using AutoClassLibrary;
using Xunit;

namespace AutoClass.Tests
{
    public class ArithmeticTests : TestBase
    {
        /// <summary>
        /// 按总分由高到低排列的某一性别学生的班级
        /// </summary>
        private int[] ClassesByRank(bool girl)
        {
            // Class 0 returns every placed student, as DalTests checks, so unplaced students never
            // appear here. The array holds each student's Order (class number), and index 0 is the
            // class of the highest total of that sex. Sex is compared with the text "女", so true
            // selects girls.
            return dal.GetClassStudentList(0).Where(s => (s.StuSex == "女") == girl)
                      .OrderByDescending(s => s.SumScore).Select(s => s.Order).ToArray();
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            // Only non-public instance methods are found. For a public or static name, GetMethod
            // returns null and the call throws NullReferenceException. An exception raised inside
            // the method comes out wrapped in TargetInvocationException.
            target.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>
        /// 成绩相同的四个男生，三个已在 1 班，剩下一个：2 班差的男生比剩下的多
        /// </summary>
        private void OneBoyLeftForAClassShortOfTwo()
        {
            // Three courses, two classes and a minimum of 4, with four boys whose totals are all
            // 60.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2, 4);
            for (int i = 1; i <= 4; i++) Add(i.ToString(), "学生" + i, false, 20, 20, 20);
            // Students 1 to 3 are written straight into class 1 through SQL, so only student 4 is
            // left unplaced.
            DBHelperAccess.ExecuteSql("UPDATE STU SET BJ = 1 WHERE STUID <> '4'");
        }

        /// <summary>
        /// 第二科成绩没有录入，总分不为 0
        /// </summary>
        private void ImportWithAnEmptyCourse()
        {
            // Two courses, two classes and a minimum of 6, with eight boys and eight girls.
            NewScheme(Common.AUTOCLASS_SCORE, 2, 2, 6);
            Import(8, 8, 2);
            // Only SCORE2 is cleared, on every STU row. The stored total stays as imported, so it
            // is above zero while a course score is null.
            DBHelperAccess.ExecuteSql("UPDATE STU SET SCORE2 = NULL");
        }

        /// <summary>
        /// Expects four boys and four girls in two classes. Boys by rank go A, B, B, A, and girls
        /// continue the snake with B, A, A, B; for example 1, 2, 2, 1 and then 2, 1, 1, 2.
        /// </summary>
        private void AssertSnakeDealing()
        {
            int[] boys = ClassesByRank(false);
            int[] girls = ClassesByRank(true);
            // Without this check, putting every student into one class would also satisfy the
            // equalities below.
            Assert.NotEqual(boys[0], boys[1]);
            Assert.Equal(boys[1], boys[2]);
            Assert.Equal(boys[0], boys[3]);
            Assert.Equal(new[] { boys[1], boys[0], boys[0], boys[1] }, girls.Take(4));
        }

        #region Balance

        [Fact]
        public void BalancePlacesEveryoneWithSizesWithinTwoAndListsTrackedStudents()
        {
            // 80 imported students plus one added with no scores make 81 participants. The summary
            // expects 80 placed, so the scoreless student is left out.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            Import(40, 40, 3);
            Add("0", "缺考", false);
            // Tracking student 5 must give exactly one ListView row holding id, name, sex and the
            // class as "N组".
            dal.SetStudentTrack("5", true);
            Assert.True(new Balance(ref pb, ref lv).Run());
            Assert.Equal("共参与分班81人 其中80人分班成功", dal.GetAutoClassResult());
            var sizes = ClassSizes();
            Assert.Equal(new[] { 1, 2, 3, 4 }, sizes.Keys.OrderBy(k => k));
            // Each size entry holds two counts whose sum is the class total. The largest and
            // smallest totals may differ by at most 2.
            Assert.InRange(sizes.Values.Max(v => v[0] + v[1]) - sizes.Values.Min(v => v[0] + v[1]), 0, 2);
            ListViewItem item = lv.Items.Cast<ListViewItem>().Single();
            Assert.Equal(new[] { "5", "学生5", "男", dal.GetStudent("5").BJ + "组" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            // The progress bar must finish full.
            Assert.Equal(pb.Maximum, pb.Value);
        }

        [Fact]
        public void BalanceWithOneCourseDealsLikeSnake()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2);
            // One course and two classes. Ids 5 to 8 are girls, and totals 99 down to 92 rank
            // every boy above every girl.
            for (int i = 1; i <= 8; i++) Add(i.ToString(), "学生" + i, i > 4, 100 - i);
            Assert.True(new Balance(ref pb, ref lv).Run());
            AssertSnakeDealing();
        }

        [Fact]
        public void BalanceWithTooFewStudentsAsksThenPlacesAtRandomOrStops()
        {
            // Three students for four classes must raise exactly one question.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            Import(2, 1, 3);
            bool result = true;
            // Cancel must return false and leave nothing placed. OK then places all three.
            Assert.Equal(1, Dialogs(() => result = new Balance(ref pb, ref lv).Run(), Reply(DialogResult.Cancel)));
            Assert.False(result);
            Assert.False(dal.IsAutoClass());
            Assert.Equal(1, Dialogs(() => result = new Balance(ref pb, ref lv).Run(), Reply(DialogResult.OK)));
            Assert.True(result);
            Assert.Equal("共参与分班3人 其中3人分班成功", dal.GetAutoClassResult());
        }

        [Fact]
        public void BalanceReadsAnEmptyCourseScoreAsZero()
        {
            // All sixteen must be placed even though every SCORE2 is null.
            ImportWithAnEmptyCourse();
            Assert.True(new Balance(ref pb, ref lv).Run());
            Assert.Equal("共参与分班16人 其中16人分班成功", dal.GetAutoClassResult());
        }

        [Fact]
        public void BalanceTopsUpAClassOnlyWhileStudentsRemain()
        {
            // ThirdTurn gets 2, 2, 2 and the progress bar. The one remaining boy must end in class
            // 2 and the call must return normally, since an exception would fail the test through
            // Invoke.
            OneBoyLeftForAClassShortOfTwo();
            Invoke(new Balance(), "ThirdTurn", 2, 2, 2, pb);
            Assert.Equal(2, dal.GetStudent("4").BJ);
        }

        [Fact]
        public void LeftoverStudentsGoToTheWeakestClassOfTheShuffledOrderFirst()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 3);
            // Three boys, three girls, three courses and three classes.
            Import(3, 3, 3);
            // 班级随机序列 {3, 1, 2} 的平均分依次为 80、60、70
            Invoke(new Balance(), "FourthTurn", dal.GetStudentTable(0), dal.GetStudentTable(1), new double[] { 80, 60, 70 }, new[] { 3, 1, 2 });
            // Boys from best to worst go to classes 1, 2, 3, weakest first. Girls then fill 3, 2,
            // 1.
            Assert.Equal(new[] { 1, 2, 3 }, ClassesByRank(false));
            Assert.Equal(new[] { 3, 2, 1 }, ClassesByRank(true));
        }

        #endregion

        #region BalanceMini

        [Fact]
        public void BalanceMiniGivesOneClassTheSmallClassPlacesSplitBySex()
        {
            // With a minimum of 10 and four classes, exactly one class must hold 5 of each count.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4, 10);
            Import(40, 40, 3);
            Assert.True(new BalanceMini(ref pb, ref lv).Run());
            Assert.Equal("共参与分班80人 其中80人分班成功", dal.GetAutoClassResult());
            var sizes = ClassSizes();
            Assert.Equal(4, sizes.Count);
            Assert.Single(sizes.Values, v => v[0] == 5 && v[1] == 5);
        }

        [Fact]
        public void BalanceMiniGivesAnOddSmallClassPlaceToOneSexOnly()
        {
            // With an odd minimum of 9 over three classes, exactly one class must total 9.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 3, 9);
            Import(30, 30, 3);
            Assert.True(new BalanceMini(ref pb, ref lv).Run());
            Assert.Single(ClassSizes().Values, v => v[0] + v[1] == 9);
        }

        [Fact]
        public void BalanceMiniReadsAnEmptyCourseScoreAsZero()
        {
            ImportWithAnEmptyCourse();
            Assert.True(new BalanceMini(ref pb, ref lv).Run());
            Assert.Equal("共参与分班16人 其中16人分班成功", dal.GetAutoClassResult());
        }

        [Fact]
        public void BalanceMiniTopsUpAClassOnlyWhileStudentsRemain()
        {
            OneBoyLeftForAClassShortOfTwo();
            BalanceMini mini = new BalanceMini();
            // On BalanceMini, ClassStudentCount is invoked on the same instance before ThirdTurn.
            // The Balance version of this test calls ThirdTurn alone.
            Invoke(mini, "ClassStudentCount");
            Invoke(mini, "ThirdTurn", 2, 2, 2, pb);
            Assert.Equal(2, dal.GetStudent("4").BJ);
        }

        [Fact]
        public void BalanceMiniWithOneCourseAsksThenRunsSnakeOrStops()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2, 4);
            for (int i = 1; i <= 8; i++) Add(i.ToString(), "学生" + i, i > 4, 100 - i);
            bool result = true;
            // With one course, BalanceMini asks once before going on. Cancel returns false with
            // nothing placed, and OK must give the snake pattern.
            Assert.Equal(1, Dialogs(() => result = new BalanceMini(ref pb, ref lv).Run(), Reply(DialogResult.Cancel)));
            Assert.False(result);
            Assert.False(dal.IsAutoClass());
            Assert.Equal(1, Dialogs(() => result = new BalanceMini(ref pb, ref lv).Run(), Reply(DialogResult.OK)));
            Assert.True(result);
            AssertSnakeDealing();
        }

        #endregion

        #region Snake, BalanceLevel, RandomArithmetic, SupperBalance

        [Fact]
        public void SnakeDealsEachSexByTotalBackAndForth()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2);
            // Even ids are girls, so totals 99 to 92 alternate between the sexes. Dealing is done
            // per sex, so the same pattern must still hold.
            for (int i = 1; i <= 8; i++) Add(i.ToString(), "学生" + i, i % 2 == 0, 100 - i);
            // Student 2 is a girl, so the only ListView row must show id 2 with 女 in its third
            // column.
            dal.SetStudentTrack("2", true);
            Assert.True(new Snake(ref pb, ref lv).Run());
            AssertSnakeDealing();
            Assert.Equal("2", lv.Items[0].Text);
            Assert.Equal("女", lv.Items[0].SubItems[2].Text);
        }

        [Fact]
        public void BalanceLevelDealsInLevelOrder()
        {
            // A level scheme with three courses and two classes. Ids 1 to 4 are boys and 5 to 8
            // girls, each sex gets LEVEL1 A, B, C, D, and LEVEL2 and LEVEL3 are all A. STUXM uses
            // the 0-based i while STUID uses i + 1.
            int fid = NewScheme(Common.AUTOCLASS_LEVEL, 3, 2);
            string[] levels = { "A", "B", "C", "D" };
            for (int i = 0; i < 8; i++)
            {
                dal.AddStudent(new StudentModel { STUID = (i + 1).ToString(), STUXM = "学生" + i, STUXB = i >= 4, FLAG = fid, LEVEL1 = levels[i % 4], LEVEL2 = "A", LEVEL3 = "A" });
            }
            // 同一进度条连续运行两次
            Assert.True(new BalanceLevel(ref pb, ref lv).Run());
            // The second run reuses the progress bar and places the students again, and it must
            // succeed.
            Assert.True(new BalanceLevel(ref pb, ref lv).Run());
            // Sorting by Level1 takes the place of rank, with A first. The expected classes form
            // the same snake that AssertSnakeDealing checks.
            var byLevel = dal.GetClassStudentList(0).OrderBy(s => s.Level1);
            int[] boys = byLevel.Where(s => s.StuSex == "男").Select(s => s.Order).ToArray();
            int[] girls = byLevel.Where(s => s.StuSex == "女").Select(s => s.Order).ToArray();
            Assert.NotEqual(boys[0], boys[1]);
            Assert.Equal(new[] { boys[0], boys[1], boys[1], boys[0] }, boys);
            Assert.Equal(new[] { boys[1], boys[0], boys[0], boys[1] }, girls);
        }

        [Fact]
        public void RandomPlacementPlacesEveryoneInEvenClasses()
        {
            // One course, three classes and 17 students. Every student must be placed and class
            // sizes may differ by at most one, for example 6, 6 and 5.
            NewScheme(Common.AUTOCLASS_RANDOM, 1, 3);
            Import(10, 7, 1);
            Assert.True(new RandomArithmetic(ref pb, ref lv).Run());
            Assert.Equal("共参与分班17人 其中17人分班成功", dal.GetAutoClassResult());
            var totals = ClassSizes().Values.Select(v => v[0] + v[1]).ToArray();
            Assert.Equal(3, totals.Length);
            Assert.InRange(totals.Max() - totals.Min(), 0, 1);
        }

        [Fact]
        public void SupperBalancePlacesEveryoneAndGivesTheBestAndWeakestBoyOneClass()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4, 10);
            Import(20, 20, 3);
            // Two extra boys with totals 300 and 3. Both must be placed, in the same class, and
            // every class number must lie between 1 and 4.
            Add("901", "最好", false, 100, 100, 100);
            Add("902", "最弱", false, 1, 1, 1);
            // SupperBalance runs through RUN, with no progress bar or list view.
            new SupperBalance().RUN();
            Assert.Equal("共参与分班42人 其中42人分班成功", dal.GetAutoClassResult());
            Assert.NotEqual(0, dal.GetStudent("901").BJ);
            Assert.Equal(dal.GetStudent("901").BJ, dal.GetStudent("902").BJ);
            Assert.True(dal.GetClassStudentList(0).All(s => s.Order >= 1 && s.Order <= 4));
        }

        #endregion

        #region 公共方法

        [Fact]
        public void HelpersGivePermutationsCountsAndAverages()
        {
            // Sorted, GetRandom(n) must equal 1..n, so it is a permutation with no repeats or
            // gaps. Balance is built here before any scheme exists, and SupperBalance only after
            // NewScheme.
            Assert.Equal(Enumerable.Range(1, 6), new Balance().GetRandom(6).OrderBy(i => i));
            NewScheme(Common.AUTOCLASS_SCORE, 2, 2);
            Assert.Equal(Enumerable.Range(1, 5), new SupperBalance().GetRandom(5).OrderBy(i => i));
            // Boys 1 and 2 score 90/70 and 70/50, girl 3 scores 80/80, and girl 4 has no scores.
            Add("1", "甲", false, 90, 70);
            Add("2", "乙", false, 70, 50);
            Add("3", "丙", true, 80, 80);
            Add("4", "丁", true);
            Balance balance = new Balance();
            // getStudentCount includes the scoreless girl, giving two of each sex.
            Assert.Equal(new[] { 2, 2 }, balance.getStudentCount());
            double[][] avg = balance.getCourseAvg(2);
            // Boy averages: (90+70)/2 = 80 and (70+50)/2 = 60.
            Assert.Equal(new[] { 80d, 60d }, avg[0]);
            // Girl averages stay 80 and 80, so girl 4 is left out; counting her would give 40.
            Assert.Equal(new[] { 80d, 80d }, avg[1]);
        }

        [Fact]
        public void TheSameProgressBarServesRepeatedRunsAndNumbering()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2);
            Import(3, 3, 1);
            // Two Snake runs and then numbering all reuse the same bar. Each of the six students
            // must get an 8-character number: year, two-digit class and two-digit place, as
            // DalTests checks.
            Assert.True(new Snake(ref pb, ref lv).Run());
            Assert.True(new Snake(ref pb, ref lv).Run());
            dal.AutoStudentNo(ref pb);
            Assert.Equal(6, dal.GetClassStudentList(0).Count(s => s.StuNo.Length == 8));
        }

        #endregion
    }
}
