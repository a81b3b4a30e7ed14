/*
 * Assigns each student row with STUXB 0 or 1 to a class by dealing boys and girls separately back
 * and forth across the class positions, then saves every row's class and lists the flagged ones.
 * Run clears earlier results and reads the table from the DAL. It fills BJ on the in-memory rows
 * through the arrays that Select returns, then walks all rows to write BJ back. Rows keep the
 * order GetAutoClassTable returns, since nothing here sorts them. The progress bar and list view
 * belong to the caller and are updated in place, and Application.DoEvents lets the form repaint
 * during the loop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;

namespace AutoClassArithmetic
{
    public class BalanceLevel
    {
        #region 字段

        /// <summary>
        /// The caller's progress bar and result list, kept so Run can update them directly.
        /// </summary>
        private ProgressBar _progressBar;
        private ListView _listView;
        private AutoClassLibrary.DAL dal = new AutoClassLibrary.DAL();

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pb">传入进度条原始指针</param>
        /// <param name="lv">传入输出的列表框原始指针</param>
        public BalanceLevel(ref ProgressBar pb, ref ListView lv)
        {
            _progressBar = pb;
            _listView = lv;
        }
        #endregion

        #region 类方法

        public bool Run()
        {
            //清除已执行过的编班结果
            dal.ClearResult();
            //从数据库文件中取出排班用数据
            DataTable student = dal.GetAutoClassTable();
            //1.用最大进度值显示已处理的记录数
            _progressBar.Maximum = student.Rows.Count*2;
            // Maximum is twice the row count: one step per row while assigning and one per row
            // while saving. Assigning skips a step at every turn, so the value is forced to
            // Maximum at the end.
            _progressBar.Value = 0;

            // Select returns references to rows of student, so setting BJ on them is seen by the
            // later loop over student.Rows.
            DataRow[] boys = student.Select("STUXB = 0");
            DataRow[] girls = student.Select("STUXB = 1");

            //设置班级数变量
            int classCount = AutoClassLibrary.Common.MAIN_CLASSES;
            //设置班级号临时存放位置的变量
            int classPos = 0;
            Balance b = new Balance();
            // rand maps a position to the class number stored in BJ. It is indexed by classPos, so
            // it needs at least classCount entries.
            int[] rand = b.GetRandom(classCount);
            bool flag = true; //当是按照当前次序往后排时，flag = true，否则为假
            //处理男生排班
            foreach (DataRow dr in boys)
            {
                //获取随机班级
                dr["BJ"] = rand[classPos];
                #region 计算classPos，规定其最大值和最小值
                // At an end the direction flips without moving, so the end class takes two
                // students in a row. With 3 classes the positions run 0,1,2,2,1,0,0,1,2,… With 1
                // class, flag only toggles and classPos stays 0.
                if (classPos == (classCount - 1) && flag==true)
                {
                    flag = false;                    
                }
                else if (classPos == 0 && flag==false)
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
            // Girls start at the last position moving down, mirroring the boys. With 3 classes
            // their positions run 2,1,0,0,1,2,2,…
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
            foreach (DataRow dr in student.Rows)
            {
                // Every row is saved by STUID, with BJ converted through its string form to an
                // int.
                dal.UpdateStudentClass(dr["STUID"].ToString(), Int32.Parse(dr["BJ"].ToString()));
                //当tflag == True的时候
                if (Convert.ToBoolean(dr["TFLAG"]))
                {
                    // Only rows with TFLAG true are shown: STUID, STUXM, 女 when STUXB is true and
                    // otherwise 男, and the class number followed by 组.
                    lvi = new ListViewItem(dr["STUID"].ToString());
                    lvi.SubItems.Add(dr["STUXM"].ToString());
                    lvi.SubItems.Add(Convert.ToBoolean(dr["STUXB"]) ? "女" : "男");
                    lvi.SubItems.Add(dr["BJ"].ToString()+"组");
                    _listView.Items.Add(lvi);
                    //刷新画面
                    Application.DoEvents();
                }
                _progressBar.Value += 1;
                
            }
            // Turn steps were never counted, so the bar would otherwise stop short of full.
            _progressBar.Value = _progressBar.Maximum;
            return true;
        }

        /// <summary>
        /// 按照level表中的次序获取已导入的学生的编班参数表，用于排班计算
        /// </summary>
        /// <returns>按层级排序，已导入的学生编班参数表</returns>
        private DataTable GetStudentLevelTable()
        {
            // Builds the query with string.Format, keeps rows whose FLAG equals MAIN_FLAG, orders
            // them by LEVEL1, LEVEL2 and LEVEL3, and returns only STUID and STUXB from the first
            // result table.
            return AutoClassLibrary.DBHelperAccess.Query(string.Format("SELECT STUID,STUXB FROM STU WHERE FLAG = {0} ORDER BY LEVEL1,LEVEL2,LEVEL3", AutoClassLibrary.Common.MAIN_FLAG)).Tables[0];
        }
        #endregion
    }
}
