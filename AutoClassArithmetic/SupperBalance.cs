/*
 * Assigns classes in two passes and stores them through DAL. The constructor fills static state:
 * per-class status rows, a random permutation of class numbers 1..MAIN_CLASSES, and the course
 * averages. RUN clears earlier results, then FIRST gives every boy and girl a class by mirrored
 * dealing over that order. SECOND re-reads both groups and deals round-robin, but only to students
 * whose score in some course, or whose total, lies within 3 of the average. Both passes save boys
 * and girls as separate tables.
 */
using System;
using System.Collections;
using System.Data;
using AutoClassLibrary;

namespace AutoClassArithmetic
{
    /// <summary>
    /// 超级平衡 - 先根据限制条件进行基础随机排班，然后进行融合
    /// </summary>
   public class SupperBalance
    {
        private const int ON = 1;
        private const int OFF = 0;
        private const int PAUSE = -1;
       /// <summary>
       /// 班级开关
       /// </summary>
        private static int[][] ClassStatus;
       /// <summary>
       /// 班级顺序
       /// </summary>
        private static int[] ClassOrder;
        private DAL dal = new DAL();
        /// <summary>
        /// Per-course averages followed by the total's average at index MAIN_COURSES, which is how
        /// StudentFilter reads them.
        /// </summary>
        private static double[] CourseAVG;

        private static double SumAVG = 0;

       public SupperBalance()
       {
           InitClassStatus();
           ClassOrder = GetRandom(Common.MAIN_CLASSES);
           CourseAVG = dal.GetAllCourseAvg();
       }
        /// <summary>
        /// 运行程序，不设置进度条和学生列表信息
        /// </summary>
        public void RUN()
        {
            // Earlier results are cleared before the two passes insert new ones.
            dal.ClearResult();
            FIRST();
            SECOND();
        }


        private enum CType 
        {
            BOY,
            GIRL,
            ALL
        }
        /// <summary>
        /// 排第一次数据 - 通过排序命令直接生成
        /// </summary>
        private bool FIRST() 
        {
            DataTable dt = dal.GetStudentTable(0);//男生数据
            // Row i and the row counted from the end get the same class, and the classes repeat in
            // ClassOrder, so with 4 classes and 10 boys rows 0–3 and 9–6 take classes 1–4 of the
            // order and rows 4–5 take the first again.
            for (int i = 0; i < (dt.Rows.Count + 1) / 2; i++)//正序
            {
                dt.Rows[i]["BJ"] = ClassOrder[i % ClassOrder.Length];
                dt.Rows[dt.Rows.Count - i - 1]["BJ"] = ClassOrder[i % ClassOrder.Length];//逆序
            }
            DataTable dtGirl = dal.GetStudentTable(1);
            for (int i = 0; i < (dtGirl.Rows.Count + 1) / 2; i++)
            {
                dtGirl.Rows[i]["BJ"] = ClassOrder[i % ClassOrder.Length];
                dtGirl.Rows[dtGirl.Rows.Count - i - 1]["BJ"] = ClassOrder[i % ClassOrder.Length];//逆序
            }
            dal.InsertStudentClass(dt);
            dal.InsertStudentClass(dtGirl);
            return true;
        }


        private bool SECOND() 
        {
            // The tables are fetched again rather than reusing the rows FIRST changed.
            DataTable dt = dal.GetStudentTable(0);//男生数据
            // Shared by boys and girls, so the girls' cycle continues from where the boys'
            // stopped.
            int orderIndex = 0;//班级顺序
            foreach (DataRow row in dt.Rows)
            {
                if (StudentFilter(row,3))//根据筛选条件判断该学生是否符合
                {
                    // The break makes this run at most once: it assigns the next class in
                    // ClassOrder and advances the index.
                    while (orderIndex < ClassOrder.Length)//分班
                    {
                        row["BJ"] = ClassOrder[orderIndex];
                        orderIndex++;
                        break;
                    }
                    // Wraps to the start: with 3 classes, matching students get the 1st, 2nd and
                    // 3rd order entries, then the 1st again.
                    if (orderIndex == ClassOrder.Length)
                    {
                        orderIndex = 0;
                    }
                }
            }

            DataTable dtGirl = dal.GetStudentTable(1);//女生数据
            foreach (DataRow row in dtGirl.Rows)
            {
                if (StudentFilter(row, 3))//根据筛选条件判断该学生是否符合
                {
                    while (orderIndex < ClassOrder.Length)//分班
                    {
                        row["BJ"] = ClassOrder[orderIndex];
                        orderIndex++;
                        break;
                    }
                    if (orderIndex == ClassOrder.Length)
                    {
                        orderIndex = 0;
                    }
                }
            }
            dal.InsertStudentClass(dt);
            dal.InsertStudentClass(dtGirl);
            return true;
        }














        /// <summary>
        /// 获取随机数组
        /// </summary>
        /// <param name="classCount">班级数量</param>
        /// <returns>1至班级数量的随机排列</returns>
        public int[] GetRandom(int classCount)
        {
            // Draws from 0..classCount, discarding 0 and repeats, until classCount distinct values
            // fill the array, giving a permutation of 1..classCount; for 3, the draws 2,0,2,3,1
            // yield [2,3,1]. A count of 0 returns an empty array at once.
            int[] total = new int[classCount];
            Random rdm = new Random();
            int m = classCount + 1;
            Hashtable Temp = new Hashtable();
            int index = 0;
            while (Temp.Count < classCount)
            {
                int num = rdm.Next(m);
                if (!Temp.ContainsValue(num) && num != 0)
                {
                    total[index] = num;
                    Temp.Add(num, num);
                    index++;
                }
            }
            return total;
        }
        /// <summary>
        /// 根据系统人数设置班级开关 - 初始化班级开关和班级随机顺序
        /// </summary>
        private void InitClassStatus()
        {
            ClassStatus = new int[Common.MAIN_CLASSES][];
            // count supplies the first two entries of every class after the first.
            int[] count = dal.StudentSexCount(Common.MAIN_CLASSES);
            // Integer division, so an odd MAIN_MIN rounds down, e.g. 5 gives 2.
            int minMainClass = Common.MAIN_MIN/2;//目前调成两个班为一个组
            for (int i = 0; i < ClassStatus.Length; i++)
            {
                if (i == 0)//第一个班级
                {
                    ClassStatus[i] = new int[] { minMainClass,minMainClass, 0, 0, ON, ON, ON };
                }
                else
                {
                    ClassStatus[i] = new int[] { count[0], count[1], 0, 0, ON, ON, ON };
                }

            }
        }
        /// <summary>
        /// 判断学生是否可以加入班级
        /// </summary>
        /// <param name="student"></param>
        /// <param name="filter">筛选级别</param>
        private bool StudentFilter(DataRow student, int filter)
        {
            int count = Common.MAIN_COURSES;
            double num = 0;
            //循环科目成绩
            for (int i = 1; i <= count; i++)
            {
                num = Convert.ToDouble(string.IsNullOrEmpty(student["SCORE" + i].ToString()) ? "0" : student["SCORE" + i].ToString());
                // Inclusive band: with average 80 and filter 3, scores 77 through 83 pass and 76.5
                // does not; the first matching course returns true at once.
                if (num <= SupperBalance.CourseAVG[i - 1] + filter && num >= SupperBalance.CourseAVG[i - 1] - filter)
                {
                    return true;
                }
            }
            //总成绩
            num = Convert.ToDouble(string.IsNullOrEmpty(student["SUMSCORE"].ToString()) ? "0" : student["SUMSCORE"].ToString());
            // Reached only when no course matched; the total is checked against the last average.
            if (num <= SupperBalance.CourseAVG[count] + filter && num >= SupperBalance.CourseAVG[count] - filter)
            {
                return true;
            }
            return false;
        }
    }
}
