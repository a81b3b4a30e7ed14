/*
 * Randomly assigns students to classes: each row gets a random sort key, boys and girls are each
 * shuffled by that key and dealt round-robin through a class order, then every row's class is
 * written back through DAL and rows with TFLAG set are shown in the list view while the progress
 * bar advances.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoClassLibrary;

namespace AutoClassArithmetic
{
    /// <summary>
    /// 随机算法
    /// </summary>
    public class RandomArithmetic
    {
        ProgressBar _progressBar;
        ListView _listView;
        DataTable _studentTable;
        DAL dal = new DAL();
        /// <param name="pb">进度条</param>
        /// <param name="lv">列表控件</param>
        public RandomArithmetic( ref  ProgressBar pb,  ref ListView lv)
        {
            _progressBar = pb;
            _listView = lv;
            // The table is loaded once here, so Run works on the rows fetched when the object was
            // built.
            _studentTable = dal.GetAutoClassTable();//获取要更改班级的学生数据
        }
        /// <summary>
        /// 获取随机分班结果
        /// </summary>
        public bool Run()
        {
            dal.ClearResult();
            Random rdm = new Random();
            foreach (DataRow student in _studentTable.Rows)
            {
                // Temporary random key 0–9999 held in BJ only so the two Select calls below can
                // sort by it; the class number replaces it later.
                student["BJ"] = rdm.Next(10000);
            }

            DataRow[] boys = _studentTable.Select("STUXB = FALSE", "BJ");//先排序后分班
            DataRow[] girls = _studentTable.Select("STUXB = TRUE", "BJ");
            // Two ticks per row: one in the boy or girl pass and one in the write-back pass.
            _progressBar.Maximum = _studentTable.Rows.Count*2;
            _progressBar.Value = 0;
            int i = 0;
            int mainClasses = Common.MAIN_CLASSES;
            Balance balance = new Balance();
            // classOrder is indexed from 0 to mainClasses-1, so it must hold at least mainClasses
            // entries.
            int[] classOrder = balance.GetRandom(mainClasses);//调用获取随机数
            foreach (DataRow boy in boys)
            {
                boy["BJ"] = classOrder[i];
                if (i == mainClasses - 1)
                {
                    i = 0;
                }
                else
                {
                    i++;
                }
                _progressBar.Value += 1;
            }
            // i is not reset, so girls continue the cycle where boys stopped: with order [2,3,1]
            // and four boys getting 2,3,1,2, the first girl gets 3.
            foreach (DataRow girl in girls)
            {
                girl["BJ"] = classOrder[i];
                if (i == mainClasses - 1)
                {
                    i = 0;
                }
                else
                {
                    i++;
                }
                _progressBar.Value += 1;
            }
            foreach (DataRow student in _studentTable.Rows)
            {
                dal.UpdateStudentClass(student["STUID"].ToString(), Int32.Parse(student["BJ"].ToString()));//更新表
                if (Convert.ToBoolean(student["TFLAG"]))//插入结果listView
                {
                    ListViewItem item = new ListViewItem(student["STUID"].ToString());
                    item.SubItems.Add(student["STUXM"].ToString());
                    item.SubItems.Add(Convert.ToBoolean(student["STUXB"]) ? "女" : "男");
                    item.SubItems.Add(student["BJ"].ToString() + "组");
                    _listView.Items.Add(item);
                    Application.DoEvents();//刷新界面
                }
                _progressBar.Value += 1;
            }
            // Forces a full bar even when some rows matched neither Select and so skipped a tick.
            _progressBar.Value = _progressBar.Maximum;
            return true;
        }
     }       
}
