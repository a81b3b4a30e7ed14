/*
 * Command-line sample that runs the whole placement flow: it starts the license check, reads a
 * student CSV, creates a current scheme, imports the students, balances them into classes, assigns
 * student numbers and prints the reports. Rows become StudentModel objects, go into the database
 * through DAL under the flag that Common.InitBaseInfo loads for the new scheme, and Balance and
 * the report queries read them back from there. The scheme must be added and loaded before
 * AddStudent, since every student takes Common.MAIN_FLAG.
 */
#region 命名空间
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AutoClassArithmetic;
using AutoClassLibrary;
using AutoClassSecurity;
#endregion

namespace AutoClassExample
{
    /// <summary>
    /// 示例：调用方的工作——授权检查、新建方案、导入学生、均衡分班、编学号、输出结果
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        /// <param name="args">学生 CSV 文件、班级数</param>
        /// <returns>0 成功，1 参数有误</returns>
        [STAThread]
        static int Main(string[] args)
        {
            Security.Start();

            #region 读取参数
            int classes = 0;
            List<StudentModel> students = new List<StudentModel>();
            try
            {
                string[] lines = File.ReadAllLines(args[0], Encoding.UTF8);
                classes = int.Parse(args[1]);
                //第一行是表头：学生编号,学生姓名,学生性别,科目1,科目2,科目3
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Trim() == string.Empty) continue;
                    string[] cells = lines[i].Split(',');
                    StudentModel model = new StudentModel();
                    model.STUID = cells[0].Trim();
                    model.STUXM = cells[1].Trim();
                    // Any value other than "女", including an empty cell, is stored as a boy.
                    model.STUXB = cells[2].Trim() == "女";
                    model.SCORE1 = float.Parse(cells[3]);
                    model.SCORE2 = float.Parse(cells[4]);
                    model.SCORE3 = float.Parse(cells[5]);
                    model.SUMSCORE = model.SCORE1 + model.SCORE2 + model.SCORE3;
                    students.Add(model);
                }
            }
            catch (Exception)
            {
                // Any failure above sends the run to the usage message and exit code 1 before
                // anything is imported. Examples are a missing argument, an unreadable file, a row
                // with fewer than six cells or a non-numeric score.
                classes = 0;
            }
            if (classes < 1)
            {
                Console.WriteLine("用法：AutoClassExample.exe 学生.csv 班级数");
                return 1;
            }
            #endregion

            #region 新建方案并导入学生
            DAL dal = new DAL();
            SetModel set = new SetModel();
            // The scheme is named after the CSV file, so grades7.csv gives "grades7"; FCourse 3
            // matches the three score columns read above.
            set.FName = Path.GetFileNameWithoutExtension(args[0]);
            set.FCurrent = true;
            set.FCourse = 3;
            set.FClass = classes;
            set.FType = Common.AUTOCLASS_SCORE;
            dal.AddAutoClassSet(set);
            // This loads the new current scheme into Common, which sets the MAIN_FLAG each student
            // receives below.
            Common.InitBaseInfo();
            foreach (StudentModel model in students)
            {
                model.FLAG = Common.MAIN_FLAG;
                // A rejected student only prints DAL's message, and the import goes on with the
                // rest.
                if (!dal.AddStudent(model))
                {
                    Console.WriteLine(dal.ErrorMsg);
                }
            }
            #endregion

            #region 分班、编学号、输出
            // Neither control is ever shown; Balance and AutoStudentNo take them by ref, so
            // instances must exist.
            ProgressBar pb = new ProgressBar();
            ListView lv = new ListView();
            Balance balance = new Balance(ref pb, ref lv);
            balance.Run();
            dal.AutoStudentNo(ref pb);

            Console.WriteLine(dal.GetAutoClassResult());
            Console.WriteLine("班级\t科目1\t科目2\t科目3\t总分\t男/女");
            foreach (Report_ScoreModel row in dal.GetScoreReport())
            {
                Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", row.ClassName, row.Score1, row.Score2, row.Score3, row.SumScore, row.StuCount);
            }
            Console.WriteLine("班级\t学号\t学生编号\t学生姓名");
            foreach (Report_StudentModel student in dal.GetClassStudentList(0))
            {
                Console.WriteLine("{0}\t{1}\t{2}\t{3}", student.ClassName, student.StuNo, student.StuId, student.StuName);
            }
            #endregion
            return 0;
        }
    }
}
