/*
 * Drives DAL against the database. It covers adding, editing, disabling and deleting schemes and
 * the rule that only one scheme is current. It also covers loading that scheme into Common,
 * importing students per scheme type, list and search views, tracking, placement bookkeeping,
 * numbering, score, band and level reports, and swapping students between classes. GetStudent,
 * GetViewStudentTable and the reports act on the current scheme, so a test switches scheme just by
 * calling NewScheme again, and earlier rows stay under their old FLAG. Column reads any column as
 * strings, and Place assigns classes to students "1", "2" and so on in order.
 */
using System;
using System.Data;
using System.Linq;
using AutoClassLibrary;
using Xunit;

namespace AutoClass.Tests
{
    public class DalTests : TestBase
    {
        private string[] Column(DataTable table, string name)
        {
            // Every cell goes through ToString, so numeric ids compare as strings and a DBNull
            // cell becomes "".
            return table.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();
        }

        /// <summary>
        /// 把学生 1、2、3…… 依次分到给出的班级
        /// </summary>
        private void Place(params int[] classes)
        {
            // classes[0] goes to student "1" and classes[1] to "2", so Place(2, 1) puts student 1
            // in class 2 and student 2 in class 1.
            for (int i = 0; i < classes.Length; i++) dal.UpdateStudentClass((i + 1).ToString(), classes[i]);
        }

        #region 分班方案

        [Fact]
        public void SchemesAreAddedReadEditedDisabledAndDeleted()
        {
            // Arguments are type, course count, class count, minimum and name, as the reads below
            // confirm.
            int fid = NewScheme(Common.AUTOCLASS_SCORE, 3, 4, 10, "初一");
            DataTable scheme = dal.GetAutoClassSet(fid);
            Assert.Equal("初一", scheme.Rows[0]["FNAME"]);
            Assert.Equal(Common.AUTOCLASS_SCORE, scheme.Rows[0]["FTYPE"]);
            // FCurrent stays true, so the edit keeps this scheme current.
            Assert.True(dal.EditAutoClassSet(new SetModel { FID = fid, FName = "初二", FCurrent = true, FCourse = 2, FClass = 5, FMin = 8 }));
            scheme = dal.GetAutoClassSet(fid);
            Assert.Equal("初二", scheme.Rows[0]["FNAME"]);
            Assert.Equal(5, Convert.ToInt32(scheme.Rows[0]["FCLASS"]));
            Assert.Equal(8, Convert.ToInt32(scheme.Rows[0]["FMIN"]));
            Assert.True(dal.DisableAutoClassSet(fid));
            // Disabling shows "是" in the GD column of the list.
            Assert.Equal("是", dal.GetAutoClassSet().Rows[0]["GD"]);
            // Deleting succeeds here because the scheme holds no students.
            Assert.True(dal.DelAutoClassSet(fid));
            Assert.Equal(0, dal.GetAutoClassSet().Rows.Count);
        }

        [Fact]
        public void OnlyOneSchemeIsCurrentAndItIsListedFirst()
        {
            // Each NewScheme creates a current scheme, and a third, non-current scheme is then
            // added directly.
            int first = NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            int second = NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            Assert.True(dal.AddAutoClassSet(new SetModel { FName = "三", FCurrent = false, FCourse = 1, FClass = 2, FType = Common.AUTOCLASS_RANDOM }));
            // The newest current scheme is listed first. Making it current cleared the flag on the
            // first scheme, so DC reads 是, 否, 否.
            Assert.Equal(new[] { second.ToString(), first.ToString() }, Column(dal.GetAutoClassSet(), "FID").Take(2));
            Assert.Equal(new[] { "是", "否", "否" }, Column(dal.GetAutoClassSet(), "DC"));
            // Marking the first scheme current again moves it to the top and still leaves exactly
            // one 是.
            Assert.True(dal.EditAutoClassSet(new SetModel { FID = first, FName = "一", FCurrent = true, FCourse = 3, FClass = 4 }));
            Assert.Equal(first.ToString(), dal.GetAutoClassSet().Rows[0]["FID"].ToString());
            Assert.Equal(new[] { "是", "否", "否" }, Column(dal.GetAutoClassSet(), "DC"));
        }

        [Fact]
        public void DeletingIsRefusedWhileTheSchemeHoldsStudents()
        {
            int fid = NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            Add("1", "张三", false, 80, 80, 80);
            // Even one student blocks deletion, and ErrorMsg gives the reason.
            Assert.False(dal.DelAutoClassSet(fid));
            Assert.Equal("当前分组存在学生不允许删除！", dal.ErrorMsg);
            Assert.Equal(1, dal.GetAutoClassSet().Rows.Count);
            // A separate DAL instance is used, so its ErrorMsg can only come from this failed
            // delete of an id that does not exist.
            DAL other = new DAL();
            Assert.False(other.DelAutoClassSet(fid + 100));
            Assert.Equal("删除失败！", other.ErrorMsg);
        }

        #endregion

        #region 当前方案

        [Fact]
        public void InitBaseInfoLoadsTheCurrentSchemeOrMarksNone()
        {
            // InitBaseInfo must load the current scheme even when it is disabled, copying FID,
            // name, type, course and class counts and the minimum into Common.
            int fid = NewScheme(Common.AUTOCLASS_LEVEL, 2, 6, 12, "初三");
            dal.DisableAutoClassSet(fid);
            Common.InitBaseInfo();
            Assert.Equal(fid, Common.MAIN_FLAG);
            Assert.Equal("初三", Common.MAIN_NAME);
            Assert.Equal(Common.AUTOCLASS_LEVEL, Common.MAIN_TYPE);
            Assert.Equal(2, Common.MAIN_COURSES);
            Assert.Equal(6, Common.MAIN_CLASSES);
            Assert.Equal(12, Common.MAIN_MIN);
            Assert.True(Common.MAIN_DISABLED);
            // Once no scheme is current, MAIN_FLAG becomes -1.
            dal.EditAutoClassSet(new SetModel { FID = fid, FName = "初三", FCurrent = false, FCourse = 2, FClass = 6 });
            Common.InitBaseInfo();
            Assert.Equal(-1, Common.MAIN_FLAG);
        }

        #endregion

        #region 学生导入与列表

        [Fact]
        public void EachEditionImportsItsOwnColumns()
        {
            // Each pass creates a new current scheme of the given type and stores the same full
            // model under id 7.
            foreach (string type in new[] { Common.AUTOCLASS_SCORE, Common.AUTOCLASS_LEVEL, Common.AUTOCLASS_PSCORE, Common.AUTOCLASS_RANDOM })
            {
                int fid = NewScheme(type, 3, 2);
                StudentModel model = new StudentModel { STUID = "7", STUXM = "李四", STUXB = true, FLAG = fid, SCORE1 = 90, SCORE2 = 80, SCORE3 = 70, SUMSCORE = 240, LEVEL1 = "A", LEVEL2 = "B", LEVEL3 = "C" };
                Assert.True(dal.AddStudent(model), dal.ErrorMsg);
                // Existence is checked per scheme, so id 7 is not found under fid + 1.
                Assert.True(dal.StudentIsExists("7", fid));
                Assert.False(dal.StudentIsExists("7", fid + 1));
                StudentModel stored = dal.GetStudent("7");
                Assert.Equal("李四", stored.STUXM);
                Assert.True(stored.STUXB);
                // Score schemes keep SCORE1, SCORE2 and the given total. PSCORE keeps the first
                // course and the total but stores SCORE2 as 0, and level and random schemes store
                // 0 for all three.
                Assert.Equal(type == Common.AUTOCLASS_SCORE || type == Common.AUTOCLASS_PSCORE ? 90f : 0f, stored.SCORE1);
                Assert.Equal(type == Common.AUTOCLASS_SCORE ? 80f : 0f, stored.SCORE2);
                Assert.Equal(type == Common.AUTOCLASS_SCORE || type == Common.AUTOCLASS_PSCORE ? 240f : 0f, stored.SUMSCORE);
                // Level letters are kept only in level schemes and read back as "" elsewhere.
                Assert.Equal(type == Common.AUTOCLASS_LEVEL ? "C" : "", stored.LEVEL3);
            }
        }

        [Fact]
        public void ImportingAgainUpdatesTheStudentAndClearsClassTrackingAndNumber()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("1", "张三", false, 60, 60, 60);
            // Student 1 is placed in class 2, tracked and numbered before being added again.
            dal.UpdateStudentClass("1", 2);
            dal.SetStudentTrack("1", true);
            dal.AutoStudentNo(ref pb);
            Assert.NotEqual("", dal.GetClassStudentList("1")[0].StuNo);
            // Adding the same id again overwrites name, sex and scores (90 × 3 = 270) and resets
            // class, tracking and number.
            Add("1", "张三丰", true, 90, 90, 90);
            StudentModel stored = dal.GetStudent("1");
            Assert.Equal("张三丰", stored.STUXM);
            Assert.True(stored.STUXB);
            Assert.Equal(270f, stored.SUMSCORE);
            Assert.Equal(0, stored.BJ);
            Assert.Equal(0, dal.GetTrackStudentList().Rows.Count);
            Assert.Equal("否", dal.GetViewStudentTable("").Rows[0]["跟踪"]);
            Assert.Equal("", dal.GetClassStudentList("1")[0].StuNo);
            // The student still counts as a participant but no longer as placed.
            Assert.Equal("共参与分班1人 其中0人分班成功", dal.GetAutoClassResult());
        }

        [Fact]
        public void StudentListShowsTheCurrentSchemeInNaturalIdOrderWithCounts()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            // This student belongs to the earlier scheme and must not appear in the new current
            // list.
            Add("1", "别的方案", false, 50, 50, 50);
            NewScheme(Common.AUTOCLASS_SCORE, 3, 4);
            // Ids are added from 10 down to 1, and ids 8 to 10 are girls.
            for (int i = 10; i >= 1; i--) Add(i.ToString(), "学生" + i, i > 7, i, i, i);
            // Ids come back 1 to 10, so "10" sorts after "9" by number rather than as text.
            Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Column(dal.GetViewStudentTable(""), "学生编号"));
            Assert.Equal("女", dal.GetViewStudentTable("").Rows[9]["学生性别"]);
            // GetStudent finds id 9 within the current scheme.
            Assert.Equal("学生9", dal.GetStudent("9").STUXM);
            Assert.Equal(7, dal.GetStudentCountBySex(false));
            Assert.Equal(3, dal.GetStudentCountBySex(true));
            // StudentCount returns boys, then girls.
            Assert.Equal(new[] { 7, 3 }, dal.StudentCount());
            // 女生不多于班级数时每班仍按 1 人计
            Assert.Equal(new[] { 1, 1 }, dal.StudentSexCount(4));
            // The share is rounded down: 7 boys give 1 per class over 4 classes and 3 over 2, and
            // 3 girls over 2 classes give 1.
            Assert.Equal(new[] { 3, 1 }, dal.StudentSexCount(2));
        }

        [Fact]
        public void SearchFindsPartOfAnIdOrANameAndQuotesRoundTrip()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("2023", "王五", false, 70, 70, 70);
            Add("1999", "O'Neil", true, 80, 80, 80);
            Add("3000", "赵六", false, 60, 60, 60);
            // "02" matches inside id 2023 only, so the search looks for the text anywhere in the
            // id.
            Assert.Equal(new[] { "2023" }, Column(dal.GetViewStudentTable("02"), "学生编号"));
            // A name containing a single quote can be searched for and is stored unchanged.
            Assert.Equal(new[] { "1999" }, Column(dal.GetViewStudentTable("O'N"), "学生编号"));
            Assert.Equal("O'Neil", dal.GetStudent("1999").STUXM);
            // With text, GetClassStudentList searches both names and ids. "0" matches 2023 and
            // 3000, and since their order is not fixed, the result is sorted.
            Assert.Equal(new[] { "赵六" }, dal.GetClassStudentList("赵").Select(s => s.StuName));
            Assert.Equal(new[] { "2023", "3000" }, dal.GetClassStudentList("0").Select(s => s.StuId).OrderBy(s => s));
        }

        [Fact]
        public void ListColumnsFollowTheEditionAndTheCourseCount()
        {
            // Column names of the current scheme's list view.
            string[] Columns()
            {
                return dal.GetViewStudentTable("").Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            }
            // Score schemes show one column per course plus a total, and level schemes show levels
            // without a total. PSCORE shows its course and total, and random shows only id, name,
            // sex and tracking.
            NewScheme(Common.AUTOCLASS_SCORE, 2, 2);
            Assert.Equal(new[] { "学生编号", "学生姓名", "学生性别", "科目1", "科目2", "总分", "跟踪" }, Columns());
            NewScheme(Common.AUTOCLASS_LEVEL, 3, 2);
            Assert.Equal(new[] { "学生编号", "学生姓名", "学生性别", "等级1", "等级2", "等级3", "跟踪" }, Columns());
            NewScheme(Common.AUTOCLASS_PSCORE, 1, 2);
            Assert.Equal(new[] { "学生编号", "学生姓名", "学生性别", "科目1", "总分", "跟踪" }, Columns());
            NewScheme(Common.AUTOCLASS_RANDOM, 1, 2);
            Assert.Equal(new[] { "学生编号", "学生姓名", "学生性别", "跟踪" }, Columns());
        }

        #endregion

        #region 跟踪与分班记录

        [Fact]
        public void TrackedStudentsAreListedWithSexAndClass()
        {
            // Girl 1 is placed in class 2 and tracked, while boy 2 stays untracked.
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("1", "张三", true, 80, 80, 80);
            Add("2", "李四", false, 70, 70, 70);
            dal.UpdateStudentClass("1", 2);
            Assert.True(dal.SetStudentTrack("1", true));
            // Tracking an id that does not exist returns false.
            Assert.False(dal.SetStudentTrack("9", true));
            DataTable tracked = dal.GetTrackStudentList();
            Assert.Equal(new[] { "1" }, Column(tracked, "STUID"));
            Assert.Equal("女", tracked.Rows[0]["XB"]);
            // BJ is compared as a string, whatever numeric type the column holds.
            Assert.Equal("2", tracked.Rows[0]["BJ"].ToString());
            // Untracking removes her from the list.
            dal.SetStudentTrack("1", false);
            Assert.Equal(0, dal.GetTrackStudentList().Rows.Count);
        }

        [Fact]
        public void PlacementBookkeepingWritesReadsAndClearsClasses()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("1", "甲", false, 70, 70, 70);
            Add("2", "乙", false, 90, 90, 90);
            Add("3", "丙", true, 80, 80, 80);
            // Student 4 has no scores.
            Add("4", "丁", false);
            // Only the three students with scores appear in GetAutoClassTable.
            Assert.Equal(3, dal.GetAutoClassTable().Rows.Count);
            Assert.False(dal.IsAutoClass());
            DataTable boys = dal.GetStudentTable(0);
            // Unplaced boys with scores come highest total first: 2 (270), then 1 (210). Student 4
            // is left out.
            Assert.Equal(new[] { "2", "1" }, Column(boys, "STUID"));
            // InsertStudentClass writes back the BJ set on the row, so only student 2 is placed by
            // it.
            boys.Rows[0]["BJ"] = 2;
            dal.InsertStudentClass(boys);
            Assert.True(dal.UpdateStudentClass("3", 1));
            Assert.True(dal.IsAutoClass());
            Assert.Equal(2, dal.GetStudent("2").BJ);
            Assert.Equal(0, dal.GetStudent("1").BJ);
            // Once placed, student 2 drops out of the unplaced list.
            Assert.Equal(new[] { "1" }, Column(dal.GetStudentTable(0), "STUID"));
            // All four count as participants, the scoreless one included, and two are placed.
            Assert.Equal("共参与分班4人 其中2人分班成功", dal.GetAutoClassResult());
            // After ClearResult, IsAutoClass is false again.
            Assert.True(dal.ClearResult());
            Assert.False(dal.IsAutoClass());
        }

        [Fact]
        public void StudentNumbersAreYearClassAndPlaceByNameWithinTheScheme()
        {
            int other = NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            // Zed belongs to another scheme and must keep an empty number.
            Add("1", "Zed", false, 50, 50, 50);
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("1", "Bob", false, 60, 60, 60);
            Add("2", "Ann", true, 70, 70, 70);
            Add("3", "Cid", false, 80, 80, 80);
            // Bob and Ann go to class 1, and Cid to class 2.
            Place(1, 1, 2);
            dal.AutoStudentNo(ref pb);
            string year = DateTime.Now.Year.ToString();
            // Numbers are year, two-digit class and two-digit place. Places follow name order, so
            // Ann (id 2) gets 01 before Bob.
            Assert.Equal(new[] { year + "0101", year + "0102", year + "0201" }, dal.GetClassStudentList(0).OrderBy(s => s.StuNo).Select(s => s.StuNo));
            Assert.Equal(year + "0101", dal.GetClassStudentList("Ann")[0].StuNo);
            Assert.Equal(pb.Maximum, pb.Value);
            // Numbering changes only the current scheme.
            Assert.Equal("", DBHelperAccess.Scalar("SELECT STUNO FROM STU WHERE FLAG = " + other));
        }

        #endregion

        #region 报表

        [Fact]
        public void ScoreReportGivesClassAveragesBoysGirlsAndTheLargestDifference()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            // Boy 1 and girl 2 go to class 1, and boys 3 and 4 to class 2. Girl 5 has zeros and
            // stays unplaced.
            Add("1", "甲", false, 90, 80, 70);
            Add("2", "乙", true, 70, 60, 50);
            Add("3", "丙", false, 60, 60, 60);
            Add("4", "丁", false, 80, 80, 80);
            Add("5", "戊", true, 0, 0, 0);
            Place(1, 1, 2, 2);
            var report = dal.GetScoreReport();
            // One row per class, plus a final row for the largest difference between classes.
            Assert.Equal(new[] { "1组", "2组", "统计最大差值" }, report.Select(r => r.ClassName));
            // StuCount is boys/girls per class: 1/1 and 2/0.
            Assert.Equal(new[] { "1/1", "2/0", "1/0" }, report.Select(r => r.StuCount));
            // Course 1: (90+70)/2 = 80 and (60+80)/2 = 70, a difference of 10.
            Assert.Equal(new[] { 80f, 70f, 10f }, report.Select(r => r.Score1));
            // Course 3: (70+50)/2 = 60 and (60+80)/2 = 70.
            Assert.Equal(new[] { 60f, 70f, 10f }, report.Select(r => r.Score3));
            // The total averages 210 in both classes, so the difference is 0.
            Assert.Equal(new[] { 210f, 210f, 0f }, report.Select(r => r.SumScore));
        }

        [Fact]
        public void ClassAverageReportHasThreeCoursesOrOnlyTheTotal()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            Add("1", "甲", false, 90, 80, 70);
            Add("2", "乙", true, 70, 60, 50);
            Place(1, 1);
            var report = dal.GetClassAvgReport();
            // One row per course for class 1: (90+70)/2, (80+60)/2 and (70+50)/2.
            Assert.Equal(new[] { "科目1", "科目2", "科目3" }, report.Select(r => r.CourseName));
            Assert.Equal(new[] { 80d, 70d, 60d }, report.Select(r => r.AvgScore));
            Assert.All(report, r => Assert.Equal("1组", r.ClassName));
            // After switching to a one-course PSCORE scheme, only that course is reported.
            NewScheme(Common.AUTOCLASS_PSCORE, 1, 2);
            Add("1", "甲", false, 90);
            Add("2", "乙", true, 75);
            Place(2, 2);
            report = dal.GetClassAvgReport();
            // Only class 2 holds students, giving one row of (90+75)/2 = 82.5.
            Assert.Equal("2组 科目1 82.5", string.Join("|", report.Select(r => r.ClassName + " " + r.CourseName + " " + r.AvgScore)));
        }

        [Fact]
        public void ScoreBandsCountEachClass()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            // The band count follows the course count: 10 for three courses, 8 for two and 5 for
            // one.
            Assert.Equal(10, dal.GetSectionList().Count);
            NewScheme(Common.AUTOCLASS_SCORE, 2, 2);
            Assert.Equal(8, dal.GetSectionList().Count);
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2);
            // One course splits 100 down to 0 into bands of 20.
            Assert.Equal(new[] { "100-80", "80-60", "60-40", "40-20", "20-0" }, dal.GetSectionList());
            Add("1", "甲", false, 95);
            Add("2", "乙", true, 50);
            Add("3", "丙", false, 45);
            Place(1, 2, 2);
            // Every class and band pair has a row, zeros included: 2 classes × 5 bands = 10.
            var counts = dal.GetClassStuCountReport();
            Assert.Equal(10, counts.Count);
            // 95 falls in 100-80 for class 1, and 50 and 45 both fall in 60-40 for class 2.
            Assert.Equal("1组 100-80 1", string.Join("|", counts.Where(c => c.StuCount > 0 && c.Order == 1).Select(c => c.ClassName + " " + c.Mark + " " + c.StuCount)));
            Assert.Equal("2组 60-40 2", string.Join("|", counts.Where(c => c.StuCount > 0 && c.Order == 2).Select(c => c.ClassName + " " + c.Mark + " " + c.StuCount)));
            // Each array holds one class's counts in the band order of GetSectionList.
            int[][] group = dal.GetClassCountGroup();
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, group[0]);
            Assert.Equal(new[] { 0, 0, 2, 0, 0 }, group[1]);
        }

        [Fact]
        public void ABandEdgeCountsOnlyInTheHigherBandAndTheTopIncludesFullMarks()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 1);
            // Scores placed on band edges: 80, 100, 60 and 0.5.
            Add("1", "甲", false, 80);
            Add("2", "乙", false, 100);
            Add("3", "丙", false, 60);
            Add("4", "丁", false, 0.5f);
            Place(1, 1, 1, 1);
            // 80 and 100 both count in 100-80, 60 in 80-60 and 0.5 in 20-0.
            Assert.Equal(new[] { 2, 1, 0, 0, 1 }, dal.GetClassCountGroup()[0]);
            Assert.Equal(new[] { 2, 1, 0, 0, 1 }, dal.GetClassStuCountReport().Select(c => c.StuCount));
        }

        [Fact]
        public void LevelReportCountsEachLevelPerClassAndCourse()
        {
            int fid = NewScheme(Common.AUTOCLASS_LEVEL, 3, 2);
            // Only the levels are set. STUXB and the scores are left at their model defaults.
            dal.AddStudent(new StudentModel { STUID = "1", STUXM = "甲", FLAG = fid, LEVEL1 = "A", LEVEL2 = "B", LEVEL3 = "A" });
            dal.AddStudent(new StudentModel { STUID = "2", STUXM = "乙", FLAG = fid, LEVEL1 = "A", LEVEL2 = "C", LEVEL3 = "A" });
            Place(2, 2);
            var report = dal.GetLevelStuCountReport();
            // Rows exist only for levels present in a class and course, so course 2 splits into B
            // and C with one student each.
            Assert.Equal(new[] { "2组 科目1 A 2", "2组 科目2 B 1", "2组 科目2 C 1", "2组 科目3 A 2" },
                         report.Select(r => r.ClassName + " " + r.Level + " " + r.Mark + " " + r.StuCount));
        }

        [Fact]
        public void ClassListsGiveOneClassAllPlacedOrASearchIncludingUnplaced()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 3, 2);
            // Student 1 is in class 2, student 2 in class 1, and student 3 stays unplaced.
            Add("1", "甲", false, 90, 80, 70);
            Add("2", "乙", true, 70, 60, 50);
            Add("3", "丙", true, 50, 50, 50);
            Place(2, 1);
            // Class 0 returns placed students only, so student 3 is absent.
            Assert.Equal(new[] { "2", "1" }, dal.GetClassStudentList(0).Select(s => s.StuId));
            var second = dal.GetClassStudentList(2);
            // The class name reads "2组" and the total is 90+80+70 = 240.
            Assert.Equal("1 甲 男 2组 240", string.Join("|", second.Select(s => s.StuId + " " + s.StuName + " " + s.StuSex + " " + s.ClassName + " " + s.SumScore)));
            // Searching with "" returns everyone, and the unplaced student shows as "0组".
            Assert.Equal(new[] { "0组", "1组", "2组" }, dal.GetClassStudentList("").Select(s => s.ClassName));
        }

        [Fact]
        public void CourseAveragesCountZeroTotalsOnlyInTheSchemeWideAverage()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 2, 2);
            // Girl 3 has no scores.
            Add("1", "甲", false, 90, 60);
            Add("2", "乙", true, 60, 40);
            Add("3", "丙", true);
            // GetCourseAvg divides by all three students and rounds to two places: 150/3 = 50,
            // 100/3 = 33.33 and 250/3 = 83.33.
            Assert.Equal(new[] { 50f, 33.33f, 83.33f }, dal.GetCourseAvg());
            // GetAllCourseAvg leaves out the zero total: 150/2 = 75, 100/2 = 50 and 250/2 = 125.
            Assert.Equal(new[] { 75d, 50d, 125d }, dal.GetAllCourseAvg());
        }

        #endregion

        #region 调整班级

        [Fact]
        public void ChangeClassSwapsSameSexStudentsBetweenBands()
        {
            NewScheme(Common.AUTOCLASS_SCORE, 1, 2);
            // Girls with 90 and 85 are in class 1; a girl with 70 and a boy with 75 are in class
            // 2.
            Add("1", "甲", true, 90);
            Add("2", "乙", true, 85);
            Add("3", "丙", true, 70);
            Add("4", "丁", false, 75);
            Place(1, 1, 2, 2);
            // Between classes 1 and 2, with bands 100-80 and 80-60, girl 2 (85) and girl 3 (70)
            // trade classes. Girl 1 and boy 4 stay where they are.
            Assert.True(dal.ChangeClass(1, 1, 2, "100-80", "80-60", 0));
            Assert.Equal(new[] { 1, 2, 1, 2 }, new[] { "1", "2", "3", "4" }.Select(id => dal.GetStudent(id).BJ));
            // 2 班 80-60 段已没有女生可换
            Assert.False(dal.ChangeClass(1, 1, 2, "100-80", "80-60", 0));
        }

        #endregion
    }
}
