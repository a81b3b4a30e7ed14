/*
 * Distributes students to classes in snake order by descending SUMSCORE, dealing boys and girls
 * separately, then saves each class number and lists the flagged students. The student table is
 * read once in the constructor. Run clears earlier results and swaps the table for a copy sorted
 * by score. It fills BJ through rows selected from that copy, then writes every row back from
 * highest to lowest score. A second call to Run works on the sorted copy left by the first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace AutoClassArithmetic
{
    public class Snake
    {
        #region 字段

        private ProgressBar _progressBar;
        private ListView _listView;
        private AutoClassLibrary.DAL dal = new AutoClassLibrary.DAL();
        /// <summary>
        /// Loaded in the constructor, so it holds the data as read before Run calls ClearResult.
        /// Run replaces it with its sorted copy.
        /// </summary>
        private DataTable _student;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pb">传入进度条原始指针</param>
        /// <param name="lv">传入输出的列表框原始指针</param>
        public Snake(ref ProgressBar pb, ref ListView lv)
        {
            _progressBar = pb;
            _listView = lv;
            _student = dal.GetAutoClassTable();
        }
        #endregion

        #region 类方法
        /// <summary>
        /// 添加运行蛇行算法
        /// </summary>
        /// <returns>运行正常返回真，运行结束返回假</returns>
        public bool Run()
        {


            //清除已执行过的编班结果
            dal.ClearResult();
            //1.用最大进度值显示已处理的记录数
            _progressBar.Maximum = _student.Rows.Count * 2;
            // One progress step per row while assigning and one per row while saving, hence twice
            // the row count.
            _progressBar.Value = 0;
            //2.排序（总分由大到小排序）
            _student.DefaultView.Sort = "SUMSCORE DESC";
            // ToTable builds a new table in the view's order. Reassigning _student makes the save
            // loop run from highest to lowest score. It also means the rows Select returns below
            // belong to this table, so the BJ values set on them are the ones saved.
            _student = _student.DefaultView.ToTable();

            // Each sex is taken in descending score, so the top boy goes to rand[0] and the top
            // girl to rand[classCount-1].
            DataRow[] boys = _student.Select("STUXB = 0", "SUMSCORE DESC");
            DataRow[] girls = _student.Select("STUXB = 1", "SUMSCORE DESC");

            //设置班级数变量
            int classCount = AutoClassLibrary.Common.MAIN_CLASSES;
            //设置班级号临时存放位置的变量
            int classPos = 0;
            Balance b = new Balance();
            // Indexed by classPos, so it needs at least classCount entries.
            int[] rand = b.GetRandom(classCount);
            bool flag = true; //当是按照当前次序往后排时，flag = true，否则为假
            //处理男生排班
            foreach (DataRow dr in boys)
            {
                //获取随机班级
                dr["BJ"] = rand[classPos];
                #region 计算classPos，规定其最大值和最小值
                // The direction flips at an end without moving. With 3 classes and boys scoring
                // 90, 85, 80 and 75, the positions are 0, 1, 2 and 2, so 80 and 75 share the last
                // class. Turns add no progress step.
                if (classPos == (classCount - 1) && flag == true)
                {
                    flag = false;
                }
                else if (classPos == 0 && flag == false)
                {
                    flag = true;
                }
                else
                {
                    if (flag == true)
                        classPos++;
                    else
                        classPos--;
                    _progressBar.Value += 1;
                }

                #endregion

            }
            //处理女生排班
            classPos = classCount - 1;
            // Girls snake down from the last position: 2,1,0,0,1,… with 3 classes.
            flag = false;
            foreach (DataRow dr in girls)
            {
                //获取随机班级
                dr["BJ"] = rand[classPos];
                #region 计算classPos，规定其最大值和最小值
                if (classPos == (classCount - 1) && flag == true)
                {
                    flag = false;
                }
                else if (classPos == 0 && flag == false)
                {
                    flag = true;
                }
                else
                {
                    if (flag == true)
                        classPos++;
                    else
                        classPos--;
                    _progressBar.Value += 1;
                }

                #endregion

            }

            //3.将排班情况写入数据库
            //与此同时，将数据输入到窗体中——排班结果的列表框
            ListViewItem lvi;
            foreach (DataRow dr in _student.Rows)
            {
                // BJ is read back as a string and parsed to the int class number.
                dal.UpdateStudentClass(dr["STUID"].ToString(), Int32.Parse(dr["BJ"].ToString()));
                //当tflag == True的时候
                if (Convert.ToBoolean(dr["TFLAG"]))
                {
                    // Only rows with TFLAG true are listed: STUID, STUXM, 女 or 男 from STUXB, and
                    // the class followed by 组.
                    lvi = new ListViewItem(dr["STUID"].ToString());
                    lvi.SubItems.Add(dr["STUXM"].ToString());
                    lvi.SubItems.Add(Convert.ToBoolean(dr["STUXB"]) ? "女" : "男");
                    lvi.SubItems.Add(dr["BJ"].ToString() + "组");
                    _listView.Items.Add(lvi);
                    //刷新画面
                    Application.DoEvents();
                }
                _progressBar.Value += 1;

            }
            // Turn steps were skipped, so the bar is filled explicitly.
            _progressBar.Value = _progressBar.Maximum;
            return true;

        }
        #endregion

    }
}
