/*
 * Assigns the students in the STU table to numbered classes (the BJ column, named 1..N) so that
 * each class gets a balanced mix of boys, girls and scores, then lists the result in a ListView.
 * Run picks the strategy: with one course it hands off to Snake; when there are too few students
 * per class it asks the user and may hand off to RandomArithmetic; otherwise it clears earlier
 * results and runs the rounds in order. FirstTurn runs five times and places top-and-bottom groups
 * whose mean stays near the per-sex course averages. SecondTurn and ThirdTurn then match unplaced
 * students to classes whose per-course or total averages lie on the opposite side of the school
 * average, and ThirdTurn passes the leftovers to FourthTurn. FifthTurn asks the DAL to even out
 * class sizes per section. All queries here filter on Common.MAIN_FLAG, and every unplaced-student
 * query selects BJ IS NULL, so each round only sees students the earlier rounds left.
 */
using AutoClassLibrary;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text;

namespace AutoClassArithmetic
{
    public class Balance
    {
        /// <summary>
        /// Only the two-argument constructor sets these; Run's balancing path writes
        /// _progressBar.Value and AddListView adds items to _listView, so that path needs them set.
        /// </summary>
        ProgressBar _progressBar;
        ListView _listView;
        /// <summary>
        /// One DAL per instance, used for the sex counts, clearing results, the section and
        /// class-count calls in FifthTurn and the final student list.
        /// </summary>
        DAL dal = new DAL();

        /// <summary>
        /// Leaves both UI fields null, so an instance built this way suits only members that never
        /// touch them, such as GetRandom, getStudentCount and getCourseAvg.
        /// </summary>
        public Balance()
        {
        }

        /// <summary>
        /// Stores the caller's controls; the same references are handed to Snake or
        /// RandomArithmetic when Run delegates.
        /// </summary>
        public Balance(ref ProgressBar pb, ref ListView lv)
        {
            _progressBar = pb;
            _listView = lv;
        }

        /// <summary>
        /// 遍历考试号，保证随机读取
        /// </summary>
        /// <param name="classCount">班级数</param>
        /// <returns>随机数</returns>
        public int[] GetRandom(int classCount)
        {
            // Builds a random permutation of 1..classCount: r.Next(end) yields 0..classCount, and
            // 0 and already-seen values are rejected, so each accepted value fills the next slot.
            // Example with classCount 3: draws 2, 0, 2, 3, 1 give [2, 3, 1]. These numbers are the
            // class names written to BJ everywhere below; classCount 0 gives an empty array.
            int[] arrInt = new int[classCount];
            Random r = new Random();
            int end = classCount + 1;
            Hashtable ht = new Hashtable();
            int k = 0;
            // ht.Count grows only on an accepted draw, so the loop ends once every value is taken;
            // ContainsValue scans all stored values, so each check is linear in the values seen so
            // far.
            while (ht.Count < classCount)
            {
                int i = r.Next(end);
                if (!ht.ContainsValue(i) && i != 0)
                {
                    arrInt[k] = i;
                    ht.Add(i, i);
                    k++;
                }
            }
            return arrInt;
        }

        /// <summary>
        /// Returns 1 to MaxNum - 1 because the upper bound of Random.Next is exclusive, so
        /// GetRandomNum(2) is always 1 and GetRandomNum(4) is 1, 2 or 3.
        /// </summary>
        private int GetRandomNum(int MaxNum)
        {
            Random r = new Random();
            return r.Next(1, MaxNum);
        }

        /// <summary>
        /// 分班程序主入口
        /// </summary>
        /// <returns>true,false</returns>
        public bool Run()
        {
            // These settings fix how many classes are filled and how many SCOREn columns the
            // queries read.
            int MAIN_CLASSES = Common.MAIN_CLASSES;
            int MAIN_COURSES = Common.MAIN_COURSES;
            // With a single course the whole job goes to Snake and none of the rounds below run.
            if (MAIN_COURSES == 1)
            {
                Snake snake = new Snake(ref _progressBar, ref _listView);
                return snake.Run();
            }
            else
            {
                // Index 0 is boys (STUXB false) and 1 is girls; the rounds below use these values
                // as each class's boy and girl limits.
                int[] StudentCount = dal.StudentSexCount(MAIN_CLASSES);
                // When the two limits together are no more than the class count, a dialog decides
                // between the random strategy and returning false.
                if (StudentCount[0] + StudentCount[1] <= MAIN_CLASSES)
                {
                    DialogResult OkOrCancel = Common.ShowMessage(2, 1, "由于分组数据过少，可能造成分分组结果不均衡，点击确定继续，取消退出分组！");

                    if (DialogResult.OK == OkOrCancel)
                    {
                        RandomArithmetic random = new RandomArithmetic(ref _progressBar, ref _listView);
                        return random.Run();
                    }
                    else
                    {
                        return false;
                    }
                }

                //班级排序号列表
                int[] arrClassOrder = GetRandom(MAIN_CLASSES);

                //初始化进度条和清除数据
                _progressBar.Value = 0;
                // Maximum 11 matches the steps below: three single steps, five FirstTurn passes,
                // one after SecondTurn and one inside ThirdTurn make ten, and the bar is set to
                // Maximum before FifthTurn.
                _progressBar.Maximum = 11;
                // Runs before any query that looks for students whose BJ is null.
                dal.ClearResult();
                _progressBar.Value += 1;
                // Lets the form repaint the bar while this thread stays busy with database work.
                Application.DoEvents();
                // para1 is always 1 and para2 is 1 to 3; para1 is how many students StudentInsert
                // takes from each end of a ranking, and para2 is the allowed distance from a
                // course average.
                int para1 = GetRandomNum(2);
                int para2 = GetRandomNum(4);
                _progressBar.Value += 1;
                // Per-sex, per-course averages over students with a nonzero SUMSCORE; FirstTurn
                // checks groups against them, and SecondTurn derives the school average from them.
                double[][] Ave = getCourseAvg(MAIN_COURSES);
                _progressBar.Value += 1;

                // Holds the next class position for boys [0] and girls [1] from one FirstTurn pass
                // to the next, so the rotation over classes resumes instead of restarting at the
                // first class.
                int[] StudentLocation = new int[2];

                // Five passes with limits five below each class quota; each pass re-queries the
                // unplaced students, so the rankings shrink and new top-and-bottom groups form.
                for (int FirstTurnCnt = 0; FirstTurnCnt < 5; FirstTurnCnt++)
                {
                    StudentLocation = FirstTurn(para1, para2, Ave, StudentCount[0] - 5, StudentCount[1] - 5, MAIN_COURSES, StudentLocation, MAIN_CLASSES, arrClassOrder);
                    _progressBar.Value += 1;
                }
                // The limits loosen from five below the quota in FirstTurn to two below here and
                // the full quota in ThirdTurn, so each round can fill what the one before left
                // open.
                SecondTurn(MAIN_CLASSES, StudentCount[0] - 2, StudentCount[1] - 2, MAIN_COURSES, Ave);
                _progressBar.Value += 1;
                // ThirdTurn also calls FourthTurn for any students still unplaced after its own
                // passes.
                ThirdTurn(MAIN_CLASSES, StudentCount[0], StudentCount[1], _progressBar);
                _progressBar.Value = _progressBar.Maximum;
                // Size balancing runs after every placement round, and the list view is filled
                // last from the stored assignments.
                FifthTurn();
                AddListView();
                return true;
            }
        }

        /// <summary>
        /// 获取班级指定性别人数
        /// </summary>
        /// <param name="sex">性别</param>
        /// <param name="ClassName">班级名称</param>
        /// <returns>指定性别人数</returns>
        private int StudentCount(int sex, string ClassName)
        {
            // Counts students of one sex already in class ClassName; sex 0 maps to STUXB false and
            // any other value to true. ClassName goes into the SQL unquoted, so it must be one of
            // the numeric class names from GetRandom.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT COUNT(1) FROM STU WHERE STUXB = ");
            strSql.AppendFormat("{0} AND BJ = {1} AND FLAG = {2}", sex == 0 ? "false" : "true", ClassName, Common.MAIN_FLAG);
            return Convert.ToInt32(DBHelperAccess.Scalar(strSql.ToString()));
        }

        /// <summary>
        /// 不分班时的男女平均成绩
        /// </summary>
        /// <param name="CourseCount">科目数</param>
        /// <returns>数组</returns>
        private double[][] AllCourseAvg(int CourseCount)
        {
            // Runs one query per sex that averages each SCORE1..SCOREn column, rounded to two
            // places, over students with a nonzero SUMSCORE. Row 0 holds the averages in course
            // order, and a null average becomes 0. Ave[0] is boys and Ave[1] girls, the same
            // layout getCourseAvg returns.
            StringBuilder strSql = new StringBuilder();
            double[][] Ave = new double[2][];
            string strValue = string.Empty;
            for (int j = 1; j <= CourseCount; j++)
            {
                // Example for CourseCount 2: the list becomes
                // ROUND(AVG(SCORE1),2),ROUND(AVG(SCORE2),2), and TrimEnd drops the final comma.
                strValue += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
            }

            strSql.AppendFormat("SELECT {0} FROM STU ", strValue.TrimEnd(','));
            strSql.AppendFormat("WHERE STUXB = FALSE AND SUMSCORE <> 0 AND FLAG = {0}", Common.MAIN_FLAG);
            DataSet ds = DBHelperAccess.Query(strSql.ToString());
            Ave[0] = new double[CourseCount];
            for (int i = 0; i < CourseCount; i++)
            {
                Ave[0][i] = Convert.ToDouble(ds.Tables[0].Rows[0][i].ToString() == "" ? 0 : ds.Tables[0].Rows[0][i]);
            }
            strSql = new StringBuilder();
            strSql.AppendFormat("SELECT {0} FROM STU ", strValue.TrimEnd(','));
            strSql.AppendFormat("WHERE STUXB = TRUE AND SUMSCORE <> 0 AND FLAG = {0} ", Common.MAIN_FLAG);
            ds = DBHelperAccess.Query(strSql.ToString());
            Ave[1] = new double[CourseCount];
            for (int i = 0; i < CourseCount; i++)
            {
                Ave[1][i] =
                    Convert.ToDouble(ds.Tables[0].Rows[0][i].ToString() == "" ? 0 : ds.Tables[0].Rows[0][i]);

            }
            return Ave;
        }

        /// <summary>
        /// 第一轮分班，均衡参数1，参数2
        /// </summary>
        /// <param name="para1">两个对象</param>
        /// <param name="para2">几科成绩的约束</param>
        /// <param name="Avg">平均成绩</param>
        /// <param name="Boy">男生人数</param>
        /// <param name="Girl">女生人数</param>
        /// <param name="CourseCount">科目数目</param>
        /// <param name="Location">班级首位</param>
        /// <param name="ClassCount">班级数量</param>
        /// <returns>待插入值</returns>
        private int[] FirstTurn(int para1, int para2, double[][] Avg, int Boy, int Girl, int CourseCount, int[] Location, int ClassCount, int[] classList)
        {
            //男生插班
            for (int i = 1; i <= CourseCount; i++)
            {
                // Boys are ranked separately by each course, best first, and each ranking goes to
                // StudentInsert; the query keeps only BJ IS NULL, so students placed while
                // handling course 1 are missing from the course 2 ranking.
                StringBuilder OrderStudent = new StringBuilder();
                OrderStudent.Append("SELECT * FROM STU WHERE BJ IS NULL ");
                OrderStudent.AppendFormat("AND SUMSCORE <> 0 AND STUXB = FALSE AND FLAG = {0} ", Common.MAIN_FLAG);
                OrderStudent.AppendFormat("ORDER BY SCORE{0} DESC", i.ToString());

                DataTable dt = DBHelperAccess.Query(OrderStudent.ToString()).Tables[0];
                if (dt.Rows.Count != 0)
                {
                    // The returned class position feeds the next course, so the rotation over
                    // classList runs on across courses and across the five calls from Run.
                    Location[0] = StudentInsert(dt, para1, para2, Avg, Boy, 0, ClassCount, Location[0], CourseCount, classList);
                }
            }

            //女生插班
            for (int i = 1; i <= CourseCount; i++)
            {
                // Girls go through the same steps with their own position Location[1], limit Girl
                // and sex index 1.
                StringBuilder OrderStudent = new StringBuilder();
                OrderStudent.Append("SELECT * FROM STU WHERE BJ IS NULL ");
                OrderStudent.AppendFormat("AND SUMSCORE <> 0 AND STUXB = TRUE AND FLAG = {0} ", Common.MAIN_FLAG);
                OrderStudent.AppendFormat("ORDER BY SCORE{0} DESC", i.ToString());

                DataTable dt = DBHelperAccess.Query(OrderStudent.ToString()).Tables[0];
                if (dt.Rows.Count != 0)
                {
                    //班级首位为Location[1],传入性别
                    Location[1] = StudentInsert(dt, para1, para2, Avg, Girl, 1, ClassCount, Location[1], CourseCount, classList);
                }
            }
            // The array passed in, updated in place, is what gets returned.
            return Location;
        }

        /// <summary>
        /// 插入学生
        /// </summary>
        /// <param name="dt">班级内学生</param>
        /// <param name="para1">两个对象</param>
        /// <param name="para2">几科成绩的约束</param>
        /// <param name="Avg">科目</param>
        /// <param name="Num">人数</param>
        /// <param name="Sex">性别变量</param>
        /// <param name="ClassCount">班级数量</param>
        /// <param name="Location">班级位置</param>
        /// <param name="CourseCount">科目数</param>
        /// <returns>插入后的位置</returns>
        private int StudentInsert(DataTable dt, int para1, int para2, double[][] Avg, int Num, int Sex, int ClassCount, int Location, int CourseCount, int[] classList)
        {
            //倒叙首位
            ArrayList arrTemp = new ArrayList();
            // Rows arrive sorted by one course, highest first. Each group takes para1 students
            // from the top and para1 from the bottom, moving inward, so strong and weak students
            // are placed together. Example with 10 rows and para1 1: five groups, rows (0,9),
            // (1,8), (2,7), (3,6), (4,5).
            int index = dt.Rows.Count;
            // At least 2 * para1 + 1 rows are needed; with exactly 2 * para1 rows nothing is
            // placed.
            if (index > para1 * 2)
            {
                // Count never exceeds index / (2 * para1), so top indexes stay below index / 2 and
                // bottom ones at or above it; no row appears in two slots.
                for (int Count = 1; Count <= (index / (para1 * 2)); Count++)
                {
                    // For each course, [0] is the top students' score sum, [1] the bottom
                    // students' sum and [2] the mean over the whole group.
                    double[][] dTotal = new double[CourseCount][];
                    for (int i = 0; i < CourseCount; i++)
                    {
                        dTotal[i] = new double[3];
                    }
                    arrTemp.Clear();
                    for (int i = 0; i < para1; i++) //插入两个元素
                    {
                        //得到首和尾
                        int FirstIndex = (Count - 1) * para1 + i;   //顺拿
                        int EndIndex = index - ((Count - 1) * para1) - i - 1;   //倒拿

                        //得分
                        for (int j = 0; j < dTotal.Length; j++)
                        {
                            // Empty score cells count as 0.
                            dTotal[j][0] += Convert.ToDouble(string.IsNullOrEmpty(dt.Rows[FirstIndex]["SCORE" + (j + 1)].ToString()) ? "0" : dt.Rows[FirstIndex]["SCORE" + (j + 1)]);
                            dTotal[j][1] += Convert.ToDouble(string.IsNullOrEmpty(dt.Rows[EndIndex]["SCORE" + (j + 1)].ToString()) ? "0" : dt.Rows[EndIndex]["SCORE" + (j + 1)]);
                        }

                        arrTemp.Add(dt.Rows[FirstIndex]["STUID"]);
                        arrTemp.Add(dt.Rows[EndIndex]["STUID"]);
                    }

                    for (int i = 0; i < dTotal.Length; i++)
                    {
                        // Example with para1 1: scores 92 and 58 give (92 + 58) / 2 = 75.
                        dTotal[i][2] = (dTotal[i][0] + dTotal[i][1]) / (para1 * 2);
                    }

                    // IsTotal becomes true only when the loop reaches the last course without a
                    // break, that is, when each course's group mean lies within Avg[Sex][i] ±
                    // para2; with CourseCount 0 it stays false. Example: average 74 and para2 2
                    // accept a mean of 75 and reject 77.
                    bool IsTotal = false;
                    for (int i = 0; i < CourseCount; i++)
                    {
                        //浮动范围分开验证
                        if (dTotal[i][2] > Avg[Sex][i] + para2 || dTotal[i][2] < Avg[Sex][i] - para2)
                        {
                            break;
                        }
                        if (i == CourseCount - 1)
                        {
                            IsTotal = true;
                        }
                    }
                    if (IsTotal)
                    {
                        // The target class is the number stored at classList[Location].
                        string ClassNames = classList[Location].ToString();
                        // The group is placed only if the class still has room for all 2 * para1
                        // members under the limit Num; a group that fails either check is skipped,
                        // and the same class is tried with the next group.
                        if (Num - StudentCount(Sex, ClassNames) >= para1 * 2)
                        {
                            for (int k = 0; k < arrTemp.Count; k++)
                            {
                                try
                                {
                                    // Looks the row up again by STUID; any failure in the lookup
                                    // or update is swallowed, and that student just stays unplaced
                                    // for a later round.
                                    DataRow[] Row = dt.Select(string.Format("STUID = '{0}'", arrTemp[k].ToString()));
                                    InsertStudentClass(Row[0]["STUID"].ToString(), classList[Location].ToString());
                                }
                                catch
                                { }
                            }
                            // After a placed group the position moves on and wraps at ClassCount,
                            // giving a round-robin over the classes.
                            Location += 1;
                            if (Location == ClassCount)
                            {
                                Location = 0;
                            }
                        }
                    }
                }
            }
            return Location;
        }

        /// <summary>
        /// 第二轮分班：随机分配一个班级， 每个学科的平均成绩必须在（总平均+正负参数2）
        /// </summary>
        /// <param name="ClassCount">班级数量</param>
        /// <param name="Boy">男生数量</param>
        /// <param name="Girl">女生数量</param>
        /// <param name="CourseCount">科目数量</param>
        /// <param name="Avg">平均</param>
        private void SecondTurn(int ClassCount, int Boy, int Girl, int CourseCount, double[][] Avg)
        {
            //存放班级信息 0男 1女 2男满状态 3女满状态 4班级状态
            int[][] ClassIndex = new int[ClassCount][];
            //每个班级的平均成绩
            double[][] AchievePerClass = new double[ClassCount][];
            //每个班级的成绩
            double[][] ClassAchieve = new double[ClassCount][];
            //全校平均成绩
            double[] SumAchieve = new double[CourseCount];
            // The school average per course is the plain mean of the boy and girl averages, not
            // weighted by head count; 80 and 70 give 75.
            for (int i = 0; i < CourseCount; i++)
            {
                SumAchieve[i] = (Avg[0][i] + Avg[1][i]) / 2;
            }
            //班级随机列表
            int[] ClassOrder = GetRandom(ClassCount);

            // ClassIndex[i], AchievePerClass[i] and ClassAchieve[i] all belong to class
            // ClassOrder[i]. Slots 2 and 3 are 0 for open, 1 for no match found (boys only) and 2
            // for full or no students left; slot 4 is 1 while the class is active.
            for (int i = 0; i < ClassCount; i++)
            {
                string ClassNames = ClassOrder[i].ToString();
                int BoyCount = StudentCount(0, ClassNames);
                int GirlCount = StudentCount(1, ClassNames);
                ClassIndex[i] = new int[5] { BoyCount, GirlCount, 0, 0, 1 };
            }

            //每班平均成绩
            for (int i = 0; i < ClassCount; i++)
            {
                // The averages cover every student already in the class, whatever their SUMSCORE;
                // a class with no students gets 0 for each course.
                string ClassNames = ClassOrder[i].ToString();
                StringBuilder strSql = new StringBuilder();
                string strProperty = string.Empty;
                AchievePerClass[i] = new double[CourseCount];
                for (int j = 1; j <= CourseCount; j++)
                {
                    strProperty += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
                }
                strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
                strSql.AppendFormat("WHERE BJ = {0} AND FLAG = {1}", ClassNames, Common.MAIN_FLAG);
                DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
                for (int j = 0; j < CourseCount; j++)
                {
                    AchievePerClass[i][j] = Convert.ToDouble(dt.Rows[0][j].ToString() == "" ? 0 : dt.Rows[0][j]);
                }
            }

            //每班总成绩
            for (int i = 0; i < ClassCount; i++)
            {
                // Per-course sums are kept next to the averages so each new student can update the
                // mean without another query.
                string ClassNames = ClassOrder[i].ToString();
                StringBuilder strSql = new StringBuilder();
                string strProperty = string.Empty;
                ClassAchieve[i] = new double[CourseCount];
                for (int j = 1; j <= CourseCount; j++)
                {
                    strProperty += "SUM(SCORE" + j.ToString() + "),";
                }
                strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
                strSql.AppendFormat("WHERE BJ = {0} AND FLAG = {1}", ClassNames, Common.MAIN_FLAG);
                DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
                for (int j = 0; j < CourseCount; j++)
                {
                    ClassAchieve[i][j] = Convert.ToDouble(dt.Rows[0][j].ToString() == "" ? 0 : dt.Rows[0][j]);
                }
            }

            //未分班学生记录
            #region
            string strBoy = "SELECT * FROM STU WHERE BJ IS NULL AND FLAG = {0} AND STUXB = FALSE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL ORDER BY SUMSCORE";
            // Both lists hold only unplaced students with a real SUMSCORE, lowest total first, so
            // each scan below picks the weakest matching student.
            string strGirl = "SELECT * FROM STU WHERE BJ IS NULL AND FLAG = {0} AND STUXB = TRUE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL ORDER BY SUMSCORE";

            strBoy = string.Format(strBoy, Common.MAIN_FLAG);
            strGirl = string.Format(strGirl, Common.MAIN_FLAG);

            DataTable dtBoy = DBHelperAccess.Query(strBoy).Tables[0];
            DataTable dtGirl = DBHelperAccess.Query(strGirl).Tables[0];

            // The state column exists only in these in-memory tables and stores the per-course
            // pattern from StudentAchieveState.
            dtBoy.Columns.Add("state", typeof(string));
            dtGirl.Columns.Add("state", typeof(string));

            for (int i = 0; i < dtBoy.Rows.Count; i++)
            {
                double[] StudentCourseList = new double[CourseCount];
                for (int j = 0; j < CourseCount; j++)
                {
                    StudentCourseList[j] = Convert.ToDouble(string.IsNullOrEmpty(dtBoy.Rows[i]["SCORE" + (j + 1)].ToString()) ? "0" : dtBoy.Rows[i]["SCORE" + (j + 1)]);
                }
                // Example with school averages [80, 70]: scores [85, 65] give 01, where 0 means at
                // or above average and 1 means below.
                dtBoy.Rows[i]["state"] = StudentAchieveState(SumAchieve, StudentCourseList);
            }
            for (int i = 0; i < dtGirl.Rows.Count; i++)
            {
                double[] StudentCourseList = new double[CourseCount];
                for (int j = 0; j < CourseCount; j++)
                {
                    StudentCourseList[j] = Convert.ToDouble(string.IsNullOrEmpty(dtGirl.Rows[i]["SCORE" + (j + 1)].ToString()) ? "0" : dtGirl.Rows[i]["SCORE" + (j + 1)]);
                }
                dtGirl.Rows[i]["state"] = StudentAchieveState(SumAchieve, StudentCourseList);
            }
            #endregion

            //循环插班
            bool IsAction = true;
            // Each pass visits the classes in ClassOrder order and places at most one student per
            // active class.
            while (IsAction)
            {
                for (int Count = 0; Count < ClassCount; Count++)    //循环班级
                {
                    // The class pattern has 0 where the class is at or below the school average
                    // and 1 where it is above, so an equal pattern means the student is strong
                    // exactly where the class is weak. Example: class averages [75, 72] against
                    // [80, 70] give 01, which matches the student pattern 01 above.
                    string ClassAchieveSign = ClassAchieveState(SumAchieve, AchievePerClass[Count]);
                    string ClassNames = ClassOrder[Count].ToString();
                    if (ClassIndex[Count][4] != 0)
                    {
                        //在男女未满的情况下插入
                        if (ClassIndex[Count][2] == 0)
                        {
                            if (dtBoy.Rows.Count != 0)
                            {
                                for (int i = 0; i < dtBoy.Rows.Count; i++)
                                {
                                    if (dtBoy.Rows[i]["state"].ToString() == ClassAchieveSign)
                                    {
                                        InsertStudentClass(dtBoy.Rows[i]["STUID"].ToString(), ClassNames);
                                        ClassIndex[Count][0] += 1;
                                        // The slot is marked full only when the count equals the
                                        // limit Boy exactly.
                                        if (Boy - ClassIndex[Count][0] == 0)
                                        {
                                            ClassIndex[Count][2] = 2;
                                        }
                                        for (int j = 0; j < CourseCount; j++)
                                        {
                                            double CourseScore = Convert.ToDouble(string.IsNullOrEmpty(dtBoy.Rows[i]["SCORE" + (j + 1)].ToString()) ? "0" : dtBoy.Rows[i]["SCORE" + (j + 1)]);
                                            // The counts already include the new student, so the
                                            // divisor is the class size after insertion. Example:
                                            // a sum of 300 over 4 students plus a score of 90
                                            // gives 390 / 5 = 78.
                                            AchievePerClass[Count][j] = (ClassAchieve[Count][j] + CourseScore) / (ClassIndex[Count][0] + ClassIndex[Count][1]);
                                            ClassAchieve[Count][j] += CourseScore;
                                        }
                                        // Removing the row and breaking keeps the index valid and
                                        // limits the class to one student per pass.
                                        dtBoy.Rows.Remove(dtBoy.Rows[i]);
                                        break;
                                    }
                                    // Reached only when the last row did not match, so the boy
                                    // slot stays parked at 1 until a girl changes the class
                                    // averages.
                                    if (i == dtBoy.Rows.Count - 1 && ClassIndex[Count][2] != 2)
                                    {
                                        ClassIndex[Count][2] = 1;
                                    }
                                }
                            }
                            else
                            {
                                // No boys are left, so the boy slot is closed for good.
                                ClassIndex[Count][2] = 2;
                            }
                        }
                        else if (ClassIndex[Count][3] == 0)
                        {
                            if (dtGirl.Rows.Count != 0)
                            {
                                for (int i = 0; i < dtGirl.Rows.Count; i++)
                                {
                                    if (dtGirl.Rows[i]["state"].ToString() == ClassAchieveSign)
                                    {
                                        InsertStudentClass(dtGirl.Rows[i]["STUID"].ToString(), ClassNames);
                                        if (ClassIndex[Count][2] == 1)
                                        {
                                            // A new girl shifts the class averages, so a boy slot
                                            // parked at 1 reopens for the next pass.
                                            ClassIndex[Count][2] = 0;
                                        }
                                        ClassIndex[Count][1] += 1;
                                        if (Girl - ClassIndex[Count][1] == 0)
                                        {
                                            ClassIndex[Count][3] = 2;
                                        }
                                        for (int j = 0; j < CourseCount; j++)
                                        {
                                            double CourseScore = Convert.ToDouble(string.IsNullOrEmpty(dtGirl.Rows[i]["SCORE" + (j + 1)].ToString()) ? "0" : dtGirl.Rows[i]["SCORE" + (j + 1)]);
                                            AchievePerClass[Count][j] = (ClassAchieve[Count][j] + CourseScore) / (ClassIndex[Count][0] + ClassIndex[Count][1]);
                                            ClassAchieve[Count][j] += CourseScore;
                                        }
                                        dtGirl.Rows.Remove(dtGirl.Rows[i]);
                                        break;
                                    }
                                    // When no girl matches either, the class is deactivated and is
                                    // not visited again in this round.
                                    if (i == dtGirl.Rows.Count - 1)
                                    {
                                        ClassIndex[Count][4] = 0;
                                    }
                                }
                            }
                            else
                            {
                                ClassIndex[Count][3] = 2;
                            }
                        }
                        else
                        {
                            // Both slots are closed, so the class is deactivated; the break also
                            // ends this pass, so classes later in ClassOrder wait for the next
                            // pass.
                            ClassIndex[Count][4] = 0;
                            break;
                        }
                    }
                }

                //判断结束
                int ClassState = 0;
                // The round ends when every class is inactive or both lists are empty; students
                // that never matched stay unplaced for ThirdTurn.
                for (int i = 0; i < ClassCount; i++)
                {
                    ClassState += ClassIndex[i][4];
                }
                if (ClassState == 0)
                {
                    IsAction = false;
                }
                if (dtBoy.Rows.Count == 0 && dtGirl.Rows.Count == 0)
                {
                    IsAction = false;
                }
            }
        }

        /// <summary>
        /// 计算学生状态
        /// </summary>
        /// <param name="SumAchieveList">总平均成绩，一个数</param>
        /// <param name="SumStudentList">学生各科平均成绩</param>
        /// <returns>学生状态</returns>
        private string StudentAchieveState(double[] SumAchieveList, double[] SumStudentList)
        {
            // Builds one character per course: 0 when the student's score is at or above the
            // school average, 1 when below. The length follows SumAchieveList, so SumStudentList
            // must be at least as long.
            string Achieve = string.Empty;
            for (int j = 0; j < SumAchieveList.Length; j++)
            {
                if (SumAchieveList[j] <= SumStudentList[j])
                {
                    Achieve += "0";
                }
                else
                {
                    Achieve += "1";
                }
            }
            return Achieve;
        }

        /// <summary>
        /// 计算班级状态
        /// </summary>
        /// <param name="SumAchieveList">总平均成绩，一个数</param>
        /// <param name="ClassAchieveList">班级各科平均成绩</param>
        /// <returns>班级状态</returns>
        private string ClassAchieveState(double[] SumAchieveList, double[] ClassAchieveList)
        {
            // One character per course, with the opposite sense to StudentAchieveState: 0 when the
            // class average is at or below the school average, 1 when above, so equal strings pair
            // a class with a student who offsets it.
            string ClassAchieveSign = string.Empty;
            for (int j = 0; j < SumAchieveList.Length; j++)
            {
                if (SumAchieveList[j] >= ClassAchieveList[j])
                {
                    ClassAchieveSign += "0";
                }
                else
                {
                    ClassAchieveSign += "1";
                }
            }
            return ClassAchieveSign;
        }

        /// <summary>
        /// 第三轮分班：顺序插班，分配给总平均相较最低的班级
        /// </summary>
        /// <param name="ClassCount">班级数量</param>
        /// <param name="Boy">男生数量</param>
        /// <param name="Girl">女生数量</param>
        private void ThirdTurn(int ClassCount, int Boy, int Girl, ProgressBar pb)
        {
            //全校平均成绩
            double Achieve = 0;
            //班级平均成绩
            double[] AveAchieve = new double[ClassCount];
            //班级总成绩
            double[] SumAchieve = new double[ClassCount];
            //班级位置
            int[][] ClassIndex = new int[ClassCount][];
            //当前班级名称
            string ClassNames = string.Empty;
            // Works on one number per student, the total SUMSCORE, instead of per-course scores;
            // an empty overall average is treated as 0.
            string sqlCount = string.Format("SELECT ROUND(AVG(SUMSCORE),2) FROM STU WHERE SUMSCORE<>0 AND FLAG = {0} AND SUMSCORE IS NOT NULL ", Common.MAIN_FLAG);
            string result = DBHelperAccess.Scalar(sqlCount);
            if (string.IsNullOrEmpty(result))
            {
                Achieve = 0;
            }
            else
            {
                Achieve = Convert.ToDouble(result);
            }
            //班级随机列表
            int[] ClassOrder = GetRandom(ClassCount);

            // ClassIndex has the same layout as in SecondTurn: boy count, girl count, boy slot,
            // girl slot and active flag.
            for (int i = 0; i < ClassCount; i++)
            {
                ClassNames = ClassOrder[i].ToString();
                ClassIndex[i] = new int[5] { StudentCount(0, ClassNames), StudentCount(1, ClassNames), 0, 0, 1 };
            }

            for (int i = 0; i < ClassCount; i++)
            {
                ClassNames = ClassOrder[i].ToString();
                string sqlAvg = string.Format("SELECT ROUND(AVG(SUMSCORE),2) FROM STU WHERE FLAG = {0} AND BJ = {1}", Common.MAIN_FLAG, ClassNames);
                // Each class's average and total are keyed by its position in the random order
                // ClassOrder.
                string strResult = DBHelperAccess.Scalar(sqlAvg);
                // An empty result, for a class without students, counts as 0.
                AveAchieve[i] = Convert.ToDouble((strResult == "" ? "0" : strResult));
            }
            for (int i = 0; i < ClassCount; i++)
            {
                ClassNames = ClassOrder[i].ToString();
                string sqlSum = string.Format("SELECT SUM(SUMSCORE) FROM STU WHERE FLAG = {0} AND BJ = {1}", Common.MAIN_FLAG, ClassNames);
                string strResult = DBHelperAccess.Scalar(sqlSum);
                SumAchieve[i] = Convert.ToDouble((strResult == "" ? "0" : strResult));
            }

            // Unplaced students with a real total, lowest first.
            string BoyInfo = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND STUXB=FALSE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL AND FLAG ={0} ORDER BY SUMSCORE", Common.MAIN_FLAG);
            string GirlInfo = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND STUXB=TRUE AND SUMSCORE <> 0 and SUMSCORE IS NOT NULL AND FLAG = {0} ORDER BY SUMSCORE", Common.MAIN_FLAG);
            DataTable dtBoyInfo = DBHelperAccess.Query(BoyInfo).Tables[0];
            DataTable dtGirlInfo = DBHelperAccess.Query(GirlInfo).Tables[0];

            dtBoyInfo.Columns.Add("state", typeof(string));
            dtGirlInfo.Columns.Add("state", typeof(string));

            for (int i = 0; i < dtBoyInfo.Rows.Count; i++)
            {
                double StudentAchieve = Convert.ToDouble(dtBoyInfo.Rows[i]["SUMSCORE"]);
                // The state is 1 when the student's total is at or below the school average and 0
                // when above.
                dtBoyInfo.Rows[i]["state"] = StudentAchieveState(Achieve, StudentAchieve);
            }
            for (int i = 0; i < dtGirlInfo.Rows.Count; i++)
            {
                double StudentAchieve = Convert.ToDouble(dtGirlInfo.Rows[i]["SUMSCORE"]);
                dtGirlInfo.Rows[i]["state"] = StudentAchieveState(Achieve, StudentAchieve);
            }

            bool IsAction = true;
            while (IsAction)
            {
                // Classes are visited from the end of ClassOrder backwards, one student per class
                // per pass, boys before girls.
                for (int i = ClassCount - 1; i >= 0; i--)
                {
                    ClassNames = ClassOrder[i].ToString();
                    //先插入男生
                    if (ClassIndex[i][2] == 0 && dtBoyInfo.Rows.Count != 0)
                    {
                        // The class state is 0 when its average is at or below the school average,
                        // so such a class only takes students marked 0, those above it. Example:
                        // school 400 and class 390 give 0, which a student with 420 matches.
                        string ClassAchieveState = this.ClassAchieveState(Achieve, AveAchieve[i]);
                        for (int j = 0; j < dtBoyInfo.Rows.Count; j++)
                        {
                            if (dtBoyInfo.Rows[j]["state"].ToString() == ClassAchieveState)
                            {
                                InsertStudentClass(dtBoyInfo.Rows[j]["STUID"].ToString(), ClassNames);
                                ClassIndex[i][0] += 1;
                                if (Boy - ClassIndex[i][0] == 0)
                                {
                                    ClassIndex[i][2] = 2;
                                }
                                SumAchieve[i] += Convert.ToDouble(dtBoyInfo.Rows[j]["SUMSCORE"]);
                                // Running totals are kept in memory, and the divisor is the class
                                // size including the new student.
                                AveAchieve[i] = SumAchieve[i] / (ClassIndex[i][0] + ClassIndex[i][1]);
                                dtBoyInfo.Rows.Remove(dtBoyInfo.Rows[j]);
                                break;
                            }
                            // No boy matched, so the boy slot is parked at 1 and the next pass
                            // tries girls for this class.
                            if (j == dtBoyInfo.Rows.Count - 1 && ClassIndex[i][2] != 2)
                            {
                                ClassIndex[i][2] = 1;
                            }
                        }
                    }
                    else if (ClassIndex[i][3] == 0 && dtGirlInfo.Rows.Count != 0)
                    {
                        string ClassAchieveState = this.ClassAchieveState(Achieve, AveAchieve[i]);
                        for (int j = 0; j < dtGirlInfo.Rows.Count; j++)
                        {
                            if (dtGirlInfo.Rows[j]["state"].ToString() == ClassAchieveState)
                            {
                                InsertStudentClass(dtGirlInfo.Rows[j]["STUID"].ToString(), ClassNames);
                                // A placed girl changes the class average, so a parked boy slot
                                // reopens.
                                if (ClassIndex[i][2] == 1)
                                {
                                    ClassIndex[i][2] = 0;
                                }
                                ClassIndex[i][1] += 1;
                                if (Girl - ClassIndex[i][1] == 0)
                                {
                                    ClassIndex[i][3] = 2;
                                }
                                SumAchieve[i] += Convert.ToDouble(dtGirlInfo.Rows[j]["SUMSCORE"]);
                                AveAchieve[i] = SumAchieve[i] / (ClassIndex[i][0] + ClassIndex[i][1]);
                                dtGirlInfo.Rows.Remove(dtGirlInfo.Rows[j]);
                                break;
                            }
                            // No girl matched, which ends this class's part in the matching loop.
                            if (j == dtGirlInfo.Rows.Count - 1)
                            {
                                ClassIndex[i][4] = 0;
                            }
                        }
                    }
                    else
                    {
                        // When neither the boy branch nor the girl branch applies, the class is
                        // deactivated; unlike SecondTurn, the pass goes on to the remaining
                        // classes.
                        ClassIndex[i][4] = 0;
                    }
                }
                //结束条件
                int ClassState = 0;
                for (int i = 0; i < ClassCount; i++)
                {
                    ClassState += ClassIndex[i][4];
                }
                // The loop stops only when every class is inactive; empty lists lead there too,
                // since each class then falls into the deactivating branch.
                if (ClassState == 0)
                {
                    IsAction = false;
                }
            }

            //收尾插班
            for (int i = 0; i < ClassCount; i++)
            {
                // Tops each class up, in ClassOrder order, to its boy and girl limits from the
                // leftover students; a class at or below the school average takes the highest
                // remaining total, and one above it takes the lowest.
                ClassNames = ClassOrder[i].ToString();
                if (Boy - ClassIndex[i][0] > 0 && dtBoyInfo.Rows.Count != 0)
                {
                    // ClassIndex and AveAchieve are not updated in this loop, so the number added
                    // is the gap measured before it, and the class state stays the same
                    // throughout.
                    for (int j = 0; j < Boy - ClassIndex[i][0] && dtBoyInfo.Rows.Count != 0; j++)
                    {
                        string ClassAchieveState = this.ClassAchieveState(Achieve, AveAchieve[i]);
                        if (ClassAchieveState == "0")
                        {
                            DataView dvBoy = dtBoyInfo.DefaultView;
                            dvBoy.Sort = "SUMSCORE DESC";
                            // ToTable copies the rows in sorted order, so row 0 holds the highest
                            // total; the local table is replaced by that copy each time.
                            dtBoyInfo = dvBoy.ToTable();
                            InsertStudentClass(dtBoyInfo.Rows[0]["STUID"].ToString(), ClassNames);
                            dtBoyInfo.Rows.Remove(dtBoyInfo.Rows[0]);
                        }
                        else
                        {
                            DataView dvBoy = dtBoyInfo.DefaultView;
                            // Ascending order puts the lowest total at row 0.
                            dvBoy.Sort = "SUMSCORE Asc";
                            dtBoyInfo = dvBoy.ToTable();
                            InsertStudentClass(dtBoyInfo.Rows[0]["STUID"].ToString(), ClassNames);
                            dtBoyInfo.Rows.Remove(dtBoyInfo.Rows[0]);
                        }
                    }
                }
                // Girls are topped up the same way against the girl limit.
                if (Girl - ClassIndex[i][1] > 0 && dtGirlInfo.Rows.Count != 0)
                {
                    for (int j = 0; j < Girl - ClassIndex[i][1] && dtGirlInfo.Rows.Count != 0; j++)
                    {
                        string ClassAchieveState = this.ClassAchieveState(Achieve, AveAchieve[i]);
                        if (ClassAchieveState == "0")
                        {
                            DataView dvGirl = dtGirlInfo.DefaultView;
                            dvGirl.Sort = "SUMSCORE Desc";
                            dtGirlInfo = dvGirl.ToTable();
                            InsertStudentClass(dtGirlInfo.Rows[0]["STUID"].ToString(), ClassNames);
                            dtGirlInfo.Rows.Remove(dtGirlInfo.Rows[0]);
                        }
                        else
                        {
                            DataView dvGirl = dtGirlInfo.DefaultView;
                            dvGirl.Sort = "SUMSCORE Asc";
                            dtGirlInfo = dvGirl.ToTable();
                            InsertStudentClass(dtGirlInfo.Rows[0]["STUID"].ToString(), ClassNames);
                            dtGirlInfo.Rows.Remove(dtGirlInfo.Rows[0]);
                        }
                    }
                }
            }
            pb.Value += 1;
            // Any students still unplaced go to FourthTurn, with the class averages as they stood
            // at the end of the matching loop.
            FourthTurn(dtBoyInfo, dtGirlInfo, AveAchieve, ClassOrder);
        }

        /// <summary>
        /// 计算学生状态
        /// </summary>
        /// <param name="SumAchieve">总平均成绩</param>
        /// <param name="StudentAchieve">学生成绩</param>
        /// <returns>学生状态</returns>
        private string StudentAchieveState(double SumAchieve, double StudentAchieve)
        {
            string Achieve = string.Empty;
            if (SumAchieve >= StudentAchieve)
            {
                Achieve = "1";
            }
            else
            {
                Achieve = "0";
            }

            return Achieve;
        }

        /// <summary>
        /// 计算班级状态
        /// </summary>
        /// <param name="SumAchieve">总平均成绩</param>
        /// <param name="ClassAchieve">班级成绩</param>
        /// <returns>班级状态</returns>
        private string ClassAchieveState(double SumAchieve, double ClassAchieve)
        {
            string ClassAchieveSign = string.Empty;
            if (SumAchieve >= ClassAchieve)
            {
                ClassAchieveSign = "0";
            }
            else
            {
                ClassAchieveSign = "1";
            }

            return ClassAchieveSign;
        }

        /// <summary>
        /// 第四轮：补充前后两个班级的平均分为全校总平均
        /// </summary>
        /// <param name="Boy">剩余男生</param>
        /// <param name="Girl">剩余女生</param>
        /// <param name="ClassSumAchieve">班级平均成绩</param>
        /// <param name="classList">班级随机序列</param>
        private void FourthTurn(DataTable Boy, DataTable Girl, double[] ClassSumAchieve, int[] classList)
        {
            // Pairs each class average with its class name so the classes can be sorted; position
            // i in ClassSumAchieve belongs to classList[i].
            DataTable dt = new DataTable();
            dt.Columns.Add("Achieve", typeof(double));
            dt.Columns.Add("ClassName", typeof(string));
            for (int i = 0; i < ClassSumAchieve.Length; i++)
            {
                DataRow dr = dt.NewRow();
                dr["Achieve"] = ClassSumAchieve[i];
                dr["ClassName"] = classList[i].ToString();
                dt.Rows.Add(dr);
            }
            DataView dv = dt.DefaultView;
            dv.Sort = "Achieve asc";
            // After sorting, row 0 is the class with the lowest average and the last row the class
            // with the highest.
            dt = dv.ToTable();
            int Cnt = 0;
            if (Boy.Rows.Count != 0)
            {
                DataView dvBoys = Boy.DefaultView;
                // Boys are dealt best first, starting at the lowest-average class and wrapping
                // around. Example with averages 70, 80 and 90: boys go to the 70, 80, 90 and then
                // 70 classes in turn.
                dvBoys.Sort = "SUMSCORE DESC";
                Boy = dvBoys.ToTable();
                for (int i = 0; i < Boy.Rows.Count; i++)
                {
                    InsertStudentClass(Boy.Rows[i]["STUID"].ToString(), dt.Rows[Cnt]["ClassName"].ToString());
                    Cnt += 1;
                    if (Cnt == dt.Rows.Count)
                    {
                        Cnt = 0;
                    }
                }
            }
            // Girls are dealt best first from the highest-average class downwards, wrapping to the
            // top; in the same example they go to the 90, 80, 70 and then 90 classes.
            Cnt = dt.Rows.Count - 1;
            if (Girl.Rows.Count != 0)
            {
                DataView dvGirls = Girl.DefaultView;
                dvGirls.Sort = "SUMSCORE DESC";
                Girl = dvGirls.ToTable();
                for (int i = 0; i < Girl.Rows.Count; i++)
                {
                    InsertStudentClass(Girl.Rows[i]["STUID"].ToString(), dt.Rows[Cnt]["ClassName"].ToString());
                    Cnt -= 1;
                    if (Cnt == -1)
                    {
                        Cnt = dt.Rows.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// 第五轮分班：使班级人数差距不超过2人
        /// </summary>
        private void FifthTurn()
        {
            // Works one section at a time, reading the counts from dal.GetClassCountGroup as
            // classCounts[class position][section index].
            List<string> arrSection = dal.GetSectionList();
            for (int i = 0; i < arrSection.Count; i++)
            {
                // The counts are read again on each iteration, so a repeat of the same section
                // sees the result of the last move.
                int[][] classCounts = dal.GetClassCountGroup();

                int max = 0;
                // min starts at 100, so only a count below 100 replaces it.
                int min = 100;
                int maxClass = 0;
                int minClass = 0;

                for (int j = 0; j < classCounts.Length; j++)
                {
                    if (max < classCounts[j][i])
                    {
                        max = classCounts[j][i];
                        maxClass = j;
                    }

                    if (min > classCounts[j][i])
                    {
                        min = classCounts[j][i];
                        minClass = j;
                    }
                }

                // Example: counts 42 and 37 give a difference of 5, and Count = 5 / 2 = 2 students
                // to move; a difference of 0 or 1 needs nothing.
                int Different = max - min;
                if (Different > 1)
                {
                    int Count = Different / 2;
                    if (i < arrSection.Count - 1)
                    {
                        // Class positions are passed as position + 1 to match the class names
                        // 1..N, together with this section and the next one. A true result
                        // decrements i, so the same section is checked again until its difference
                        // is at most 1 or ChangeClass returns false.
                        if (dal.ChangeClass(Count, maxClass + 1, minClass + 1, arrSection[i], arrSection[i + 1], i))
                        {
                            i--;
                        }
                    }
                    else
                    {
                        // The last section has no following section to pass, so an imbalance there
                        // ends the method.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取学生人数根据性别分组
        /// </summary>
        /// <returns>0男 1女</returns>
        public int[] getStudentCount()
        {
            // Returns [boys, girls] by grouping on STUXB: a true flag fills index 1 and false
            // fills index 0, and a sex with no rows keeps 0.
            string odbc = string.Format("SELECT COUNT(STUID) AS StudentCount,STUXB FROM STU WHERE FLAG = {0} GROUP BY STUXB ", Common.MAIN_FLAG);
            DataTable dt = DBHelperAccess.Query(odbc).Tables[0];
            int[] arrCountStudents = new int[2];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (Convert.ToBoolean(dt.Rows[i][1]))
                {
                    arrCountStudents[1] = Convert.ToInt32(dt.Rows[i][0]);
                }
                else
                {
                    arrCountStudents[0] = Convert.ToInt32(dt.Rows[i][0]);
                }
            }
            return arrCountStudents;
        }

        /// <summary>
        /// 返回男女班平均成绩
        /// </summary>
        /// <returns>double[2][]为男女班级数组，数组内容为科目平均成绩</returns>
        public double[][] getCourseAvg(int CourseCount)
        {
            // Builds one query grouped by STUXB. strProperty keeps its trailing comma, so STUXB
            // becomes the last column at index CourseCount, and columns 0..CourseCount-1 hold the
            // rounded course averages.
            StringBuilder strWhere = new StringBuilder();
            double[][] arr = new double[2][];
            arr[0] = new double[CourseCount];
            arr[1] = new double[CourseCount];
            string strProperty = string.Empty;
            for (int j = 1; j <= CourseCount; j++)
            {
                strProperty += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
            }

            strWhere.AppendFormat("SELECT {0} STUXB FROM STU WHERE FLAG = {1} AND ", strProperty, Common.MAIN_FLAG);
            strWhere.Append("SUMSCORE <> 0 GROUP BY STUXB ");

            DataTable dt = DBHelperAccess.Query(strWhere.ToString()).Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                // STUXB true fills arr[1] (girls) and false fills arr[0] (boys); a null average
                // becomes 0, and a sex without rows leaves zeros.
                if (Convert.ToBoolean(dr[CourseCount]))
                {
                    for (int j = 0; j < CourseCount; j++)
                    {
                        arr[1][j] = Convert.ToDouble(dr[j].ToString() == "" ? 0 : dr[j]);
                    }
                }
                else
                {
                    for (int j = 0; j < CourseCount; j++)
                    {
                        arr[0][j] = Convert.ToDouble(dr[j].ToString() == "" ? 0 : dr[j]);
                    }
                }
            }
            return arr;
        }

        /// <summary>
        /// 更新学生班级
        /// </summary>
        /// <param name="examNo">学生考号</param>
        /// <param name="className">班级名称</param>
        private void InsertStudentClass(string examNo, string className)
        {
            // Sets BJ for one student. The class name goes into the SQL unquoted, as a number, and
            // single quotes in the student ID are doubled so the value stays inside the SQL string
            // literal.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("UPDATE STU SET BJ={0} ", className);
            strSql.AppendFormat("WHERE STUID = '{0}' AND FLAG = {1}", examNo == null ? null : examNo.Replace("'", "''"), Common.MAIN_FLAG);
            DBHelperAccess.ExecuteSql(strSql.ToString());
        }

        /// <summary>
        /// 展示分班结果
        /// </summary>
        private void AddListView()
        {
            // Adds one row per returned student with the ID, name, XB and class name followed by
            // 组; existing items are not removed first.
            DataTable dt = dal.GetTrackStudentList();
            foreach (DataRow dr in dt.Rows)
            {
                ListViewItem lvi = new ListViewItem(dr["STUID"].ToString());
                lvi.SubItems.Add(dr["STUXM"].ToString());
                lvi.SubItems.Add(dr["XB"].ToString());
                lvi.SubItems.Add((dr["BJ"].ToString() + "组"));
                _listView.Items.Add(lvi);
            }
            // Lets the list view repaint before Run returns.
            Application.DoEvents();
        }
    }
}
