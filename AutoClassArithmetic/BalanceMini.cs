/*
 * Assigns unplaced students in the STU table to classes for small-class mode, writing each choice
 * to the BJ column and tracking per-class boy and girl places in memory. Run sets those places
 * with ClassStudentCount and shuffles the class order with GetRandom. It then runs FirstTurn five
 * times, SecondTurn, and ThirdTurn, which hands what is left to FourthTurn, and finally lists
 * tracked students with AddListView. Every placement goes through InsertStudentClass, which
 * updates the database and decrements _classVolume, so the capacity array and the class-name list
 * from GetRandom must stay in the same order. Later rounds query only rows whose BJ is null, so
 * each round works only on the students earlier rounds left unplaced.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using AutoClassLibrary;
using System.Windows.Forms;

namespace AutoClassArithmetic
{
	public class BalanceMini
	{
		ProgressBar _progressBar;
		ListView _listView;
		/// <summary>
		/// _classVolume[i] is {boy places left, girl places left, class index}; GetRandom reorders
		/// the outer array and InsertStudentClass decrements the first two counts.
		/// </summary>
		int[][] _classVolume;
		private DAL dal = new DAL();
		
		/// <summary>
		/// Leaves the progress bar and list view null; Run writes to both, so it needs the other
		/// constructor.
		/// </summary>
		public BalanceMini()
		{
			
		}
		
		/// <summary>
		/// The stored references point to the caller's own controls, so Run's progress and list
		/// updates appear directly in them.
		/// </summary>
		public BalanceMini(ref ProgressBar pb, ref ListView lv)
		{
			_progressBar = pb;
			_listView = lv;
		}
		
		/// <summary>
		/// 获取l到班级总数的随机数组,并根据这个随机数组调整班级容量的顺序
		/// </summary>
		/// <param name="classCount">班级总数</param>
		/// <returns>返回l到班级总数的随机数组</returns>
		public int[] GetRandom(int classCount)
		{
			// Builds a random permutation of class names 1..classCount by rejection: a draw from
			// 0..classCount is dropped if it is 0 or already taken, and drawing continues until
			// every name has appeared once. Requires _classVolume from ClassStudentCount, whose
			// [2] entries are 0..classCount-1.
			int[] list = new int[classCount];
			Random random = new Random();
			int Max = classCount + 1;
			Hashtable h = new Hashtable();
			int num = 0;
			while (h.Count < classCount)
			{
				int i = random.Next(Max);
				if (!h.ContainsValue(i) && i != 0)
				{
					list[num] = i;
					h.Add(i, i);
					num++;
				}
			}
			// Reorders _classVolume so position i holds the entry for class list[i], matched by
			// its stored index list[i]-1. Example: list {2,3,1} gives positions 0, 1, 2 the
			// entries with index 1, 2, 0. Because the index travels with the entry, later calls
			// keep capacities and names aligned.
			int[][] classVolume2 = new int[classCount][];
			for (int i = 0; i < list.Length; i++)
			{
				foreach (int[] volume in _classVolume)
				{
					if (volume[2] == list[i] - 1)
					{
						classVolume2[i] = volume;
					}
				}
			}
			// Replacing the field means a classList from an earlier call no longer matches
			// _classVolume, so each round uses only the classList from its own call.
			_classVolume = classVolume2;
			
			return list;
		}
		
		/// <summary>
		/// 获取1到最大值的随机整数
		/// </summary>
		/// <param name="MaxNum">最大值</param>
		/// <returns>1到最大值的随机整数</returns>
		private int GetRandomNum(int MaxNum)
		{
			Random random = new Random();
			// Random.Next excludes its upper bound, so the result lies in 1..MaxNum-1:
			// GetRandomNum(2) always yields 1 and GetRandomNum(4) yields 1 to 3.
			return random.Next(1, MaxNum);
		}
		
		/// <summary>
		/// 执行小班模式均衡分班
		/// </summary>
		/// <returns>返回true，表示执行成功 false则表示执行失败</returns>
		public bool Run()
		{
			dal.ClearResult();
			// Must run before GetRandom, which reorders the capacities built here.
			ClassStudentCount();
			int ClassCount = Common.MAIN_CLASSES;
			int CourseCount = Common.MAIN_COURSES;		
			// A single course is handed to Snake after the user confirms; cancelling returns false
			// without grouping.
			if (CourseCount == 1)
			{
				if (DialogResult.OK != Common.ShowMessage(2, 1, "单科分组将使用蛇形分组，不支持小班算法，点击确定继续，取消退出分组！"))
					return false;
				Snake snake = new Snake(ref _progressBar, ref _listView);
				return snake.Run();
			}
			int[] StudentCount = dal.StudentSexCount(ClassCount);
			// For a positive ClassCount this is true only when the boy count is below 1; for
			// example, 6 classes and 0 boys gives 0 < 6, and grouping stops.
			if (StudentCount[0] * ClassCount < ClassCount)
			{
				Common.ShowMessage(2, 1, "由于男生分组数据过少无法继续，退出分组！");
				return false;
			}
			if (StudentCount[1] * ClassCount < ClassCount)
			{
				Common.ShowMessage(2, 1, "由于女生分组数据过少无法继续，退出分组！");
				return false;
			}
			// When the total is no more than the class count, the run falls back to
			// RandomArithmetic if the user accepts.
			if (StudentCount[0] + StudentCount[1] <= ClassCount)
			{
				if (DialogResult.OK == Common.ShowMessage(2, 1, "由于分组数据过少，可能造成分分组结果不均衡，点击确定继续，取消退出分组！"))
				{
					RandomArithmetic ra = new RandomArithmetic(ref _progressBar, ref _listView);
					return ra.Run();
				}
				else
					return false;
			}
			int[] classList = GetRandom(ClassCount);
			
			
			// The maximum of 11 covers ten single steps before the final jump to Maximum: three
			// here, five in the FirstTurn loop, one after SecondTurn and one inside ThirdTurn.
			_progressBar.Value = 0;
			_progressBar.Maximum = 11;
			_progressBar.Value += 1;
			Application.DoEvents();
			// para1 sets how many students StudentInsert takes from each end of a sorted list
			// (always 1 here, so blocks of two), and para2 is the allowed gap of 1 to 3 points
			// between a block's course means and the gender average.
			int para1 = GetRandomNum(2);			
			int para2 = GetRandomNum(4);
			_progressBar.Value += 1;					
			double[][] Avg = getCourseAvg(CourseCount);
			_progressBar.Value += 1;					
			// Location holds the next class position for boys in [0] and girls in [1]; passing it
			// back in keeps the round-robin going across the five passes.
			int[] Location = new int[2];
			for (int i = 0; i < 5; i++)
			{
				// Each pass re-queries unplaced students, so rows skipped earlier can pair
				// differently once others are placed. The caps are StudentCount minus 5 here and
				// minus 2 for SecondTurn, so these rounds stop short of the limits ThirdTurn uses.
				Location = FirstTurn(para1, para2, Avg, StudentCount[0] - 5, StudentCount[1] - 5, CourseCount, Location, ClassCount, classList);
				_progressBar.Value += 1;					
			}
			SecondTurn(ClassCount, StudentCount[0] - 2, StudentCount[1] - 2, CourseCount, Avg);
			_progressBar.Value += 1;					
			// ThirdTurn also calls FourthTurn, so every placement step has run when it returns.
			ThirdTurn(ClassCount, StudentCount[0], StudentCount[1], _progressBar);
			_progressBar.Value = _progressBar.Maximum;					
			// Only this path fills the list view; the Snake and RandomArithmetic paths return
			// before it.
			AddListView();
			return true;
		}
		
		/// <summary>
		/// 获取一个班级中同一性别的学生人数
		/// </summary>
		/// <param name="sex">性别</param>
		/// <param name="ClassName">班级名</param>
		/// <returns>班级中该性别的学生人数</returns>
		private int StudentCount(int sex, string ClassName)
		{
			// Counts students already placed in one class for one sex; sex 0 queries STUXB false
			// and any other value queries true. ClassName is written unquoted, so it is compared
			// as a number.
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT COUNT(1) FROM STU WHERE STUXB = ");
			strSql.AppendFormat("{0} AND BJ = {1} AND FLAG = {2}", sex == 0 ? "false" : "true", ClassName, Common.MAIN_FLAG);
			return Convert.ToInt32(DBHelperAccess.Scalar(strSql.ToString()));
		}
		
		/// <summary>
		/// 计算全年级男生成绩平均值和女生成绩平均值
		/// </summary>
		/// <param name="CourseCount">学科总数</param>
		/// <returns>返回全年级男生成绩平均值和女生成绩平均值</returns>
		private double[][] AllCourseAvg(int CourseCount)
		{
			// Runs one query per sex over students with a nonzero SUMSCORE, giving Avg[0] for
			// STUXB false and Avg[1] for true, each with CourseCount averages rounded to 2 places;
			// an empty cell becomes 0.
			StringBuilder strSql = new StringBuilder();
			double[][] Avg = new double[2][];
			string strProperty = string.Empty;
			for (int j = 1; j <= CourseCount; j++)
			{
				strProperty += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
			}
			strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
			strSql.AppendFormat("WHERE STUXB = FALSE AND SUMSCORE <> 0 AND FLAG = {0}", Common.MAIN_FLAG);
			DataSet ds = DBHelperAccess.Query(strSql.ToString());
			Avg[0] = new double[CourseCount];
			for (int j = 0; j < CourseCount; j++)
			{
				Avg[0][j] = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString() == "" ? 0 : ds.Tables[0].Rows[0][j]);
			}
			
			strSql = new StringBuilder();
			strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
			strSql.AppendFormat("WHERE STUXB = TRUE AND SUMSCORE <> 0 AND FLAG = {0} ", Common.MAIN_FLAG); 
			ds = DBHelperAccess.Query(strSql.ToString());
			Avg[1] = new double[CourseCount];
			for (int j = 0; j < CourseCount; j++)
			{
				Avg[1][j] = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString() == "" ? 0 : ds.Tables[0].Rows[0][j]);
			}
			return Avg;
		}
		
		/// <summary>
		/// 均衡分班第一轮
		/// </summary>
		/// <param name="para1">数值1</param>
		/// <param name="para2">数值2</param>
		/// <param name="Avg">每个班的平均值的集合</param> 
		/// <param name="Boy">男生总数</param>
		/// <param name="Girl">女生总数</param>
		/// <param name="CourseCount">学科总数</param>
		/// <param name="Location">位置</param>
		/// <param name="ClassCount">班级总数</param>
		/// <returns>返回Location</returns>
		private int[] FirstTurn(int para1, int para2, double[][] Avg, int Boy, int Girl, int CourseCount, int[] Location, int ClassCount, int[] classList)
		{
			// Boys are placed through every course first, then girls. For each course, the
			// unplaced students of that sex are re-read in order of that course's score, so
			// students placed under course 1 drop out before course 2 is tried.
			for (int i = 1; i <= CourseCount; i++)
			{
				StringBuilder strSql = new StringBuilder();
				strSql.Append("SELECT * FROM STU WHERE BJ IS NULL ");
				strSql.AppendFormat("AND SUMSCORE <> 0 AND STUXB = FALSE AND FLAG = {0} ", Common.MAIN_FLAG);
				strSql.AppendFormat("ORDER BY SCORE{0} DESC", i.ToString());
				DataTable tb = DBHelperAccess.Query(strSql.ToString()).Tables[0];
				// An empty list skips StudentInsert and leaves that sex's Location unchanged.
				if (tb.Rows.Count != 0)
				{
					Location[0] = StudentInsert(tb, para1, para2, Avg, Boy, 0, ClassCount, Location[0], CourseCount, classList);
				}
			}
			for (int i = 1; i <= CourseCount; i++)
			{
				StringBuilder strSql = new StringBuilder();
				strSql.Append("SELECT * FROM STU WHERE BJ IS NULL ");
				strSql.AppendFormat("AND SUMSCORE <> 0 AND STUXB = TRUE AND FLAG = {0} ", Common.MAIN_FLAG);
				strSql.AppendFormat("ORDER BY SCORE{0} DESC", i.ToString());
				DataTable tb = DBHelperAccess.Query(strSql.ToString()).Tables[0];
				if (tb.Rows.Count != 0)
				{
					Location[1] = StudentInsert(tb, para1, para2, Avg, Girl, 1, ClassCount, Location[1], CourseCount, classList);
				}
			}
			return Location;
		}
		
		/// <summary>
		/// 根据数据集合生成符合要求的最后班级学生数据集合并将结果保存到数据库之中
		/// </summary>
		/// <param name="dt">原数据表</param>
		/// <param name="para1">数值1</param>
		/// <param name="para2">数值2</param>
		/// <param name="Avg">每个班的平均值的集合</param> 
		/// <param name="Num">男生或女生总数</param>
		/// <param name="Sex">性别0男 1女</param>
		/// <param name="ClassCount">班级总数</param>
		/// <param name="Location">位置</param>
		/// <param name="CourseCount">学科总数</param>
		/// <returns>返回Location</returns>
		private int StudentInsert(DataTable dt, int para1, int para2, double[][] Avg, int Num, int Sex, int ClassCount, int Location, int CourseCount, int[] classList)
		{
			// Walks the sorted list in blocks that pair the para1 best remaining rows with the
			// para1 worst. Example: with 7 rows and para1 1, the blocks are rows (0,6), (1,5) and
			// (2,4), and row 3 is never tried. count must exceed 2*para1 for any block to form.
			ArrayList ExamNo = new ArrayList();
			int count = dt.Rows.Count;
			if (count > para1 * 2)
			{				
				for (int k = 1; k <= count / (para1 * 2); k++)
				{
					// DoubleList[j] holds, for course j, the top-half sum [0], the bottom-half sum
					// [1] and the block mean [2].
					double[][] DoubleList = new double[CourseCount][];
					for (int j = 0; j < CourseCount; j++)
					{
						DoubleList[j] = new double[3];
					}
					ExamNo.Clear();
					for (int i = 0; i < para1; i++)
					{
						int FirstIndex = ((k - 1) * para1 + i);
						int EndIndex = (count - (k - 1) * para1 - i - 1);
						for (int j = 0; j < DoubleList.Length; j++)
						{
							// Empty scores count as 0 in the sums.
							DoubleList[j][0] = DoubleList[j][0] + Convert.ToDouble(string.IsNullOrEmpty(dt.Rows[FirstIndex]["SCORE" + (j + 1)].ToString()) ? "0" : dt.Rows[FirstIndex]["SCORE" + (j + 1)]);
							DoubleList[j][1] = DoubleList[j][1] + Convert.ToDouble(string.IsNullOrEmpty(dt.Rows[EndIndex]["SCORE" + (j + 1)].ToString()) ? "0" : dt.Rows[EndIndex]["SCORE" + (j + 1)]);
						}
						ExamNo.Add(dt.Rows[FirstIndex]["STUID"]);
						ExamNo.Add(dt.Rows[EndIndex]["STUID"]);
					}
					for (int j = 0; j < DoubleList.Length; j++)
					{
						// Example: para1 1 with scores 90 and 50 gives a mean of 70; with a gender
						// average of 68 and para2 3, the course passes because 70 lies within
						// 65..71.
						DoubleList[j][2] = (DoubleList[j][0] + DoubleList[j][1]) / (para1 * 2);
					}
					bool IsTotal = false;
					for (int i = 0; i < CourseCount; i++)
					{
						// The block is accepted only if every course mean lies within para2 of the
						// gender average; the first miss stops the check, leaving IsTotal false.
						if (DoubleList[i][2] > Avg[Sex][i] + para2 || DoubleList[i][2] < Avg[Sex][i] - para2)
						{
							break;
						}
						else if (i == CourseCount - 1)
						{
							IsTotal = true;
						}
					}
					if (IsTotal)
					{
						// A block is placed only when the class at Location has room for the whole
						// block and its database count of this sex leaves at least one block's
						// worth under Num. Otherwise the block is skipped and Location stays put,
						// so the same class is tried with the next block.
						if (_classVolume[Location][Sex] >= ExamNo.Count)
						{ 
							string ClassName = classList[Location].ToString();
							if (Num - StudentCount(Sex, ClassName) >= para1 * 2)
							{
								// A failure for one student is swallowed by the empty catch, but
								// the class still advances after the loop.
								for (int i = 0; i < ExamNo.Count; i++)
								{
									try
									{
										// dt keeps its rows here; blocks never overlap within one
										// call, and later calls re-query with BJ null.
										DataRow[] drs = dt.Select(string.Format("STUID = '{0}'", ExamNo[i].ToString()));
										InsertStudentClass(drs[0]["STUID"].ToString(), classList[Location].ToString(), Sex, Location);
									}
									catch {}
								}
								// Location cycles through 0..ClassCount-1 and is returned so the
								// caller resumes at the next class.
								Location++;
								if (Location == ClassCount)
								{
									Location = 0;
								}
							}
						}
					}
				}
			}
			return Location;
		}
		
		/// <summary>
		/// 均衡小班分班第二轮
		/// </summary>
		/// <param name="ClassCount">班级总数</param>
		/// <param name="Boy">男生总数</param>
		/// <param name="Girl">女生总数</param>
		/// <param name="CourseCount">学科总数</param>
		/// <param name="Avg">每个班的平均值的集合</param> 
		private void SecondTurn(int ClassCount, int Boy, int Girl, int CourseCount, double[][] Avg)
		{
			// Runs a per-course matching round. Each class in turn takes one unplaced student
			// whose above/below pattern against the grade means mirrors the class's own, so weak
			// classes receive strong students and strong classes weak ones. Class sums and means
			// are updated after each placement.
			int[][] ClassIndex = new int[ClassCount][];
			double[][] AvgScore = new double[ClassCount][];
			double[][] SumScore = new double[ClassCount][];
			double[] SumAchieve = new double[CourseCount];
			for (int i = 0; i < CourseCount; i++)
			{
				// This is the plain mean of the boys' and girls' averages per course, not weighted
				// by head counts; for example, 72 and 78 give 75.
				SumAchieve[i] = ((Avg[0][i] + Avg[1][i]) / 2);
			}
			// A fresh shuffle; from here on, index i addresses classList, _classVolume,
			// ClassIndex, AvgScore and SumScore together.
			int[] classList = GetRandom(ClassCount);
			
			for (int i = 0; i < ClassCount; i++)
			{
				string className = classList[i].ToString();
				int BoyCount = StudentCount(0, className);
				int GirlCount = StudentCount(1, className);
				// ClassIndex entries are {boys placed, girls placed, boy state, girl state,
				// active}. A state of 0 means still searching, 1 means no boy matched, and 2 means
				// done; active drops to 0 when the class stops taking students.
				ClassIndex[i] = new int[5] { BoyCount, GirlCount, 0, 0, 1 };
			}
			for (int i = 0; i < ClassCount; i++)
			{
				string className = classList[i].ToString();
				StringBuilder strSql = new StringBuilder();
				string strProperty = string.Empty;
				AvgScore[i] = new double[CourseCount];
				for (int j = 1; j <= CourseCount; j++)
				{
					strProperty += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
				}
				strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
				strSql.AppendFormat("WHERE BJ = {0} AND FLAG = {1}", className, Common.MAIN_FLAG);
				DataTable tb = DBHelperAccess.Query(strSql.ToString()).Tables[0];
				for (int j = 0; j < CourseCount; j++)
				{
					AvgScore[i][j] = Convert.ToDouble(tb.Rows[0][j].ToString() == "" ? 0 : tb.Rows[0][j]);
				}
			}
			for (int i = 0; i < ClassCount; i++)
			{
				string className = classList[i].ToString();
				StringBuilder strSql = new StringBuilder();
				string strProperty = string.Empty;
				SumScore[i] = new double[CourseCount];
				for (int j = 1; j <= CourseCount; j++)
				{
					strProperty += "SUM(SCORE" + j.ToString() + "),";
				}
				strSql.AppendFormat("SELECT {0} FROM STU ", strProperty.TrimEnd(','));
				strSql.AppendFormat("WHERE BJ = {0} AND FLAG = {1}", className, Common.MAIN_FLAG);
				DataTable tb = DBHelperAccess.Query(strSql.ToString()).Tables[0];
				for (int j = 0; j < CourseCount; j++)
				{
					SumScore[i][j] = Convert.ToDouble(tb.Rows[0][j].ToString() == "" ? 0 : tb.Rows[0][j]);
				}
			}
			// Unplaced students with a nonzero SUMSCORE, lowest total first, so each scan picks
			// the weakest matching student.
			string strBoy = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND FLAG = {0} AND STUXB = FALSE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL ORDER BY SUMSCORE", Common.MAIN_FLAG);
			string strGirl = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND FLAG = {0} AND STUXB = TRUE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL ORDER BY SUMSCORE", Common.MAIN_FLAG);
			DataTable BoyList = DBHelperAccess.Query(strBoy).Tables[0];
			DataTable GirlList = DBHelperAccess.Query(strGirl).Tables[0];
			// The added state column stores each student's pattern string, so matching is a plain
			// string comparison.
			BoyList.Columns.Add("state", typeof(string));
			GirlList.Columns.Add("state", typeof(string));
			for (int j = 0; j < BoyList.Rows.Count; j++)
			{
				double[] arr = new double[CourseCount];
				for (int i = 0; i < CourseCount; i++)
				{
					arr[i] = Convert.ToDouble(string.IsNullOrEmpty(BoyList.Rows[j]["SCORE" + (i + 1)].ToString()) ? "0" : BoyList.Rows[j]["SCORE" + (i + 1)]);
				}
				// Example: with grade means {70, 80} and scores {72, 60}, course 1 is at or above
				// the mean (0) and course 2 is below (1), so the state is "01".
				BoyList.Rows[j]["state"] = StudentAchieveState(SumAchieve, arr);
			}
			for (int j = 0; j < GirlList.Rows.Count; j++)
			{
				double[] arr = new double[CourseCount];
				for (int i = 0; i < CourseCount; i++)
				{
					arr[i] = Convert.ToDouble(string.IsNullOrEmpty(GirlList.Rows[j]["SCORE" + (i + 1)].ToString()) ? "0" : GirlList.Rows[j]["SCORE" + (i + 1)]);
				}
				GirlList.Rows[j]["state"] = StudentAchieveState(SumAchieve, arr);
			}			
			bool IsAction = true;
			while (IsAction)
			{
				for (int i = 0; i < ClassCount; i++)
				{
					// The class pattern is recomputed each pass from AvgScore, which changes after
					// every placement into this class.
					string ClassState = ClassAchieveState(SumAchieve, AvgScore[i]);
					string className = classList[i].ToString();
					if (ClassIndex[i][4] != 0)
					{
						if (ClassIndex[i][2] == 0)
						{
							if (BoyList.Rows.Count != 0)
							{
								for (int j = 0; j < BoyList.Rows.Count; j++)
								{
									// A boy must match the pattern exactly, and the class must
									// have more than 2 boy places left, so this round keeps 2
									// places back for later rounds.
									if (BoyList.Rows[j]["state"].ToString() == ClassState && ( _classVolume[i][0] - 2 > 0))
									{
										InsertStudentClass(BoyList.Rows[j]["STUID"].ToString(), className, 0, i);
										ClassIndex[i][0]++;
										// The class is done with boys once its boy count equals
										// Boy.
										if (Boy - ClassIndex[i][0] == 0)
										{
											ClassIndex[i][2] = 2;
										}
										for (int k = 0; k < CourseCount; k++)
										{
											double score = Convert.ToDouble(string.IsNullOrEmpty(BoyList.Rows[j]["SCORE" + (k + 1)].ToString()) ? "0" : BoyList.Rows[j]["SCORE" + (k + 1)]);
											// The count was already incremented, so the new
											// student is included: a sum of 650 over 9 students
											// plus a 70 gives 720 / 10 = 72.
											AvgScore[i][k] = (SumScore[i][k] + score) / (ClassIndex[i][0] + ClassIndex[i][1]);
											SumScore[i][k] = SumScore[i][k] + score;
										}
										// Removing the row and breaking at once keeps index j
										// valid.
										BoyList.Rows.Remove(BoyList.Rows[j]);
										break;
									}
									else
									{
										// Reaching the last row without a match sets boy state 1,
										// which sends this class's next passes to girls.
										if (j == BoyList.Rows.Count - 1 && ClassIndex[i][2] != 2)
										{
											ClassIndex[i][2] = 1;
										}
									}
								}
							}
							else
							{
								ClassIndex[i][2] = 2;
							}
						}
						else
						{
							if (ClassIndex[i][3] == 0)
							{
								if (GirlList.Rows.Count != 0)
								{
									for (int j = 0; j < GirlList.Rows.Count; j++)
									{
										if (GirlList.Rows[j]["state"].ToString() == ClassState && ( _classVolume[i][1] - 2 > 0))
										{
											InsertStudentClass(GirlList.Rows[j]["STUID"].ToString(), className, 1, i);
											// A girl changes the class means, so a class stuck at
											// boy state 1 goes back to trying boys on the next
											// pass.
											if (ClassIndex[i][2] == 1)
											{
												ClassIndex[i][2] = 0;
											}
											ClassIndex[i][1]++;
											if (Girl - ClassIndex[i][1] == 0)
											{
												ClassIndex[i][3] = 2;
											}
											for (int k = 0; k < CourseCount; k++)
											{
												double score = Convert.ToDouble(string.IsNullOrEmpty(GirlList.Rows[j]["SCORE" + (k + 1)].ToString()) ? "0" : GirlList.Rows[j]["SCORE" + (k + 1)]);
												AvgScore[i][k] = (SumScore[i][k] + score) / (ClassIndex[i][0] + ClassIndex[i][1]);
												SumScore[i][k] = SumScore[i][k] + score;
											}
											GirlList.Rows.Remove(GirlList.Rows[j]);
											break;
										}
										else if (j == GirlList.Rows.Count - 1)
										{
											// No girl matches either, so the class leaves the
											// round.
											ClassIndex[i][4] = 0;
										}
									}
								}
								else
								{
									ClassIndex[i][3] = 2;
								}
							}
							else
							{
								// The break leaves the class loop, so later classes in classList
								// wait for the next pass of the while loop.
								ClassIndex[i][4] = 0;
								break;
							}
						}
					}
				}
				// The round ends when no class is active or both lists are empty.
				int ActiveClasses = 0;
				for (int i = 0; i < ClassCount; i++)
				{
					ActiveClasses = ActiveClasses + ClassIndex[i][4];
				}
				if (ActiveClasses == 0)
				{
					IsAction = false;
				}
				if (BoyList.Rows.Count == 0 && GirlList.Rows.Count == 0)
				{
					IsAction = false;
				}
			}
		}
		
		/// <summary>
		/// 根据但科均衡成就指数判断单科状态
		/// </summary>
		/// <param name="SumAchieveList">单科均衡成就指数集合</param>
		/// <param name="SumStudentList">学科总体成绩平均值集合</param>
		/// <returns>1表示高于0表示低于</returns>
		private string StudentAchieveState(double[] SumAchieveList, double[] SumStudentList)
		{
			// Builds one character per course: 0 when the student's score is at or above the
			// course mean, 1 when below. SumStudentList needs at least as many entries as
			// SumAchieveList.
			string score = string.Empty;
			for (int i = 0; i < SumAchieveList.Length; i++)
			{
				if (SumAchieveList[i] <= SumStudentList[i])
				{
					score += "0";
				}
				else
				{
					score += "1";
				}
			}
			return score;
		}
		
		/// <summary>
		/// 根据但科均衡成就指数判断单科状态
		/// </summary>
		/// <param name="SumAchieveList">单科均衡成就指数集合</param>
		/// <param name="ClassAchieveList">某班总体成绩平均值集合</param>
		/// <returns>1表示高于0表示低于</returns>
		private string ClassAchieveState(double[] SumAchieveList, double[] ClassAchieveList)
		{
			// Uses the opposite test to StudentAchieveState: 0 when the class mean is at or below
			// the grade mean, 1 when above, so equal strings pair a weak course of the class with
			// a strong course of the student. Example: means {70, 80} with class {65, 85} gives
			// "01".
			string score = string.Empty;
			for (int i = 0; i < SumAchieveList.Length; i++)
			{
				if (SumAchieveList[i] >= ClassAchieveList[i])
				{
					score += "0";
				}
				else
				{
					score += "1";
				}
			}
			return score;
		}
		
		/// <summary>
		/// 均衡小班分班第三轮
		/// </summary>
		/// <param name="ClassCount">班级总数</param>
		/// <param name="Boy">男生总数</param>
		/// <param name="Girl">女生总数</param>
		/// <param name="pb">进度条控件</param>
		private void ThirdTurn(int ClassCount, int Boy, int Girl, ProgressBar pb)
		{
			// Repeats the SecondTurn matching on total score alone, then tops classes up toward
			// Boy and Girl, and passes what is left to FourthTurn.
			double SumAchieve = 0d;
			double[] ClassAchieveList = new double[ClassCount];
			double[] ClassSumList = new double[ClassCount];
			int[][] ClassIndex = new int[ClassCount][];
			string className = string.Empty;
			
			string sqlCount = string.Format("SELECT ROUND(AVG(SUMSCORE),2) FROM STU WHERE SUMSCORE<>0 AND FLAG = {0} AND SUMSCORE IS NOT NULL ", Common.MAIN_FLAG);
			string result = DBHelperAccess.Scalar(sqlCount);
			// With no scored students, the grade mean is 0.
			if (string.IsNullOrEmpty(result))
			{
				SumAchieve = 0d;
			}
			else
			{
				SumAchieve = Convert.ToDouble(result);
			}
			
			// Another shuffle, so this round uses its own class order and _classVolume order.
			int[] classList = GetRandom(ClassCount);
			for (int i = 0; i < ClassCount; i++)
			{
				className = classList[i].ToString();
				int BoyCount = StudentCount(0, className);
				int GirlCount = StudentCount(1, className);
				ClassIndex[i] = new int[5] { BoyCount, GirlCount, 0, 0, 1 };
			}
			for (int i = 0; i < ClassCount; i++)
			{
				className = classList[i].ToString();
				string sqlAvg = string.Format("SELECT ROUND(AVG(SUMSCORE),2) FROM STU WHERE FLAG = {0} AND BJ = {1}", Common.MAIN_FLAG, className);
				string strResult = DBHelperAccess.Scalar(sqlAvg);
				// An empty class reads as a mean of 0 here and a sum of 0 below.
				ClassAchieveList[i] = Convert.ToDouble(strResult == "" ? "0" : strResult);
			}
			for (int i = 0; i < ClassCount; i++)
			{
				className = classList[i].ToString();
				string sqlSum = string.Format("SELECT SUM(SUMSCORE) FROM STU WHERE FLAG = {0} AND BJ = {1}", Common.MAIN_FLAG, className);
				string strResult = DBHelperAccess.Scalar(sqlSum);
				ClassSumList[i] = Convert.ToDouble(strResult == "" ? "0" : strResult);
			}
			
			string BoyInfo = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND STUXB=FALSE AND SUMSCORE <> 0 AND SUMSCORE IS NOT NULL AND FLAG ={0} ORDER BY SUMSCORE", Common.MAIN_FLAG);
			string GirlInfo = string.Format("SELECT * FROM STU WHERE BJ IS NULL AND STUXB=TRUE AND SUMSCORE <> 0 and SUMSCORE IS NOT NULL AND FLAG = {0} ORDER BY SUMSCORE", Common.MAIN_FLAG);
			DataTable BoyList = DBHelperAccess.Query(BoyInfo).Tables[0];
			DataTable GirlList = DBHelperAccess.Query(GirlInfo).Tables[0];
			BoyList.Columns.Add("state", typeof(string));
			GirlList.Columns.Add("state", typeof(string));
			for (int j = 0; j < BoyList.Rows.Count; j++)
			{
				double score = Convert.ToDouble(BoyList.Rows[j]["SUMSCORE"]);
				// The scalar overload gives 1 when the total is at or below the grade mean and 0
				// when above.
				BoyList.Rows[j]["state"] = StudentAchieveState(SumAchieve, score);
			}
			for (int j = 0; j < GirlList.Rows.Count; j++)
			{
				double score = Convert.ToDouble(GirlList.Rows[j]["SUMSCORE"]);
				GirlList.Rows[j]["state"] = StudentAchieveState(SumAchieve, score);
			}			
			bool IsAction = true;
			while (IsAction)
			{
				// Classes are visited from the end of classList backwards on each pass.
				for (int i = ClassCount - 1; i >= 0; i--)
				{
					className = classList[i].ToString();
					if (ClassIndex[i][2] == 0 && BoyList.Rows.Count != 0)
					{
						string ClassState = ClassAchieveState(SumAchieve, ClassAchieveList[i]);
						for (int j = 0; j < BoyList.Rows.Count; j++)
						{
							// Unlike SecondTurn, any remaining boy place is enough here.
							if (BoyList.Rows[j]["state"].ToString() == ClassState && ( _classVolume[i][0] > 0))
							{
								InsertStudentClass(BoyList.Rows[j]["STUID"].ToString(), className, 0, i);
								ClassIndex[i][0]++;
								if (Boy - ClassIndex[i][0] == 0)
								{
									ClassIndex[i][2] = 2;
								}
								ClassSumList[i] = ClassSumList[i] + Convert.ToDouble(BoyList.Rows[j]["SUMSCORE"]);
								// Denominator counts from the ClassIndex array, which was seeded from
								// the database at the start of this round.
								ClassAchieveList[i] = ClassSumList[i] / (ClassIndex[i][0] + ClassIndex[i][1]);
								BoyList.Rows.Remove(BoyList.Rows[j]);
								break;
							}
							else
							{
								if (j == BoyList.Rows.Count - 1 && ClassIndex[i][2] != 2)
								{
									ClassIndex[i][2] = 1;
								}
							}
						}
					}
					else
					{
						// Girls are tried once boys are stuck or done, or when no boys are left;
						// an empty girl list or a finished girl state makes the class inactive.
						if (ClassIndex[i][3] == 0 && GirlList.Rows.Count != 0)
						{
							string ClassState = ClassAchieveState(SumAchieve, ClassAchieveList[i]);
							for (int j = 0; j < GirlList.Rows.Count; j++)
							{
								if (GirlList.Rows[j]["state"].ToString() == ClassState && ( _classVolume[i][1] > 0))
								{
									InsertStudentClass(GirlList.Rows[j]["STUID"].ToString(), className, 1, i);
									if (ClassIndex[i][2] == 1)
									{
										ClassIndex[i][2] = 0;
									}
									ClassIndex[i][1]++;
									if (Girl - ClassIndex[i][1] == 0)
									{
										ClassIndex[i][3] = 2;
									}
									ClassSumList[i] = ClassSumList[i] + Convert.ToDouble(GirlList.Rows[j]["SUMSCORE"]);
									ClassAchieveList[i] = ClassSumList[i] / (ClassIndex[i][0] + ClassIndex[i][1]);
									GirlList.Rows.Remove(GirlList.Rows[j]);
									break;
								}
								else
								{
									if (j == GirlList.Rows.Count - 1)
									{
										ClassIndex[i][4] = 0;
									}
								}
							}
						}
						else
						{
							ClassIndex[i][4] = 0;
						}
					}
				}
				// Only the active flags end this loop; a searching class with no match moves to
				// boy state 1 and then becomes inactive after a failed girl scan.
				int ActiveClasses = 0;
				for (int i = 0; i < ClassCount; i++)
				{
					ActiveClasses = ActiveClasses + ClassIndex[i][4];
				}
				if (ActiveClasses == 0)
				{
					IsAction = false;
				}
			}
			// In the fill phase, each class in classList order takes up to Boy minus its boy count
			// more boys while places and students remain. A class at or below the grade mean takes
			// the highest total left, and one above takes the lowest.
			for (int i = 0; i < ClassCount; i++)
			{
				className = classList[i].ToString();
				if (Boy - ClassIndex[i][0] > 0 && BoyList.Rows.Count != 0)
				{
					for (int j = 0; j < Boy - ClassIndex[i][0] && BoyList.Rows.Count != 0; j++)
					{
						// ClassAchieveList is not updated in this phase, so every pick for one
						// class goes the same direction.
						string ClassState = ClassAchieveState(SumAchieve, ClassAchieveList[i]);
						// When the class has no boy places left, the iteration passes without
						// placing anyone.
						if (_classVolume[i][0] > 0)
						{
							if (ClassState == "0")
							{
								DataView dv = BoyList.DefaultView;
								dv.Sort = "SUMSCORE DESC";
								// ToTable makes a fresh sorted copy, so BoyList is replaced and the
								// row removed from it stays out of later picks.
								BoyList = dv.ToTable();
								InsertStudentClass(BoyList.Rows[0]["STUID"].ToString(), className, 0, i);
								BoyList.Rows.Remove(BoyList.Rows[0]);
							}
							else
							{
								DataView dv = BoyList.DefaultView;
								dv.Sort = "SUMSCORE Asc";
								BoyList = dv.ToTable();
								InsertStudentClass(BoyList.Rows[0]["STUID"].ToString(), className, 0, i);
								BoyList.Rows.Remove(BoyList.Rows[0]);
							}
						}
					}
				}
				if (Girl - ClassIndex[i][1] > 0 && GirlList.Rows.Count != 0)
				{
					for (int j = 0; j < Girl - ClassIndex[i][1] && GirlList.Rows.Count != 0; j++)
					{
						string ClassState = ClassAchieveState(SumAchieve, ClassAchieveList[i]);
						if (_classVolume[i][1] > 0)
						{
							if (ClassState == "0")
							{
								DataView dv = GirlList.DefaultView;
								dv.Sort = "SUMSCORE Desc";
								GirlList = dv.ToTable();
								InsertStudentClass(GirlList.Rows[0]["STUID"].ToString(), className, 1, i);
								GirlList.Rows.Remove(GirlList.Rows[0]);
							}
							else
							{
								DataView dv = GirlList.DefaultView;
								dv.Sort = "SUMSCORE Asc";
								GirlList = dv.ToTable();
								InsertStudentClass(GirlList.Rows[0]["STUID"].ToString(), className, 1, i);
								GirlList.Rows.Remove(GirlList.Rows[0]);
							}
						}
					}
				}
			}
			pb.Value += 1;
			// The students left in BoyList and GirlList go to FourthTurn together with class means
			// in classList order.
			FourthTurn(BoyList, GirlList, ClassAchieveList, classList);
		}
		
		/// <summary>
		/// 根据均衡成就指数判断学生状态
		/// </summary>
		/// <param name="SumAchieve">均衡成就指数</param>
		/// <param name="StudentAchieve">学生成就值</param>
		/// <returns>1表示高于0表示低于</returns>
		private string StudentAchieveState(double SumAchieve, double StudentAchieve)
		{
			string score = string.Empty;
			// A tie gives 1 here, whereas the array overload gives 0 on a tie.
			if (SumAchieve >= StudentAchieve)
			{
				score = "1";
			}
			else
			{
				score = "0";
			}
			return score;
		}
		
		/// <summary>
		/// 根据均衡成就指数判断班级状态
		/// </summary>
		/// <param name="SumAchieve">单科均衡成就指数集合</param>
		/// <param name="ClassAchieve">某班总体成绩平均值集合</param>
		/// <returns>1表示高于0表示低于</returns>
		private string ClassAchieveState(double SumAchieve, double ClassAchieve)
		{
			string score = string.Empty;
			// A class with mean 0 from being empty reads as 0 and so is matched with students
			// above the mean.
			if (SumAchieve >= ClassAchieve)
			{
				score = "0";
			}
			else
			{
				score = "1";
			}
			return score;
		}
		
		/// <summary>
		/// 均衡分班第四轮
		/// </summary>
		/// <param name="Boy">男生成就指数集合</param>
		/// <param name="Girl">女生成就指数集合</param>
		/// <param name="ClassSumAchieve">班级成就值集合</param>
		/// <param name="classList">班级随机序列</param>
		private void FourthTurn(DataTable Boy, DataTable Girl, double[] ClassSumAchieve, int[] classList)
		{
			// Places every leftover student, highest total first, over classes sorted by mean
			// ascending. Boys cycle forward from the lowest-mean class and girls backward from the
			// highest, skipping any class whose capacity for that sex is 0.
			DataTable SortList = new DataTable();
			SortList.Columns.Add("Achieve", typeof(double));
			SortList.Columns.Add("ClassName", typeof(string));
			SortList.Columns.Add("Order", typeof(string));
			for (int i = 0; i < ClassSumAchieve.Length; i++)
			{
				DataRow dr = SortList.NewRow();
				dr["Achieve"] = ClassSumAchieve[i];
				dr["ClassName"] = classList[i];
				// Order keeps the class's position in classList, which is also its index in
				// _classVolume.
				dr["Order"] = i;
				SortList.Rows.Add(dr);
			}
			DataView dv = SortList.DefaultView;
			dv.Sort = "Achieve asc";
			// Example: means {80, 75, 90} sort to positions 1, 0, 2, so boys go to positions 1, 0,
			// 2, 1, and so on, while girls start at 2, then 0, then 1.
			SortList = dv.ToTable();
			
			int Cnt = 0;
			if (Boy.Rows.Count != 0)
			{
				DataView dv1 = Boy.DefaultView;
				dv1.Sort = "SUMSCORE DESC";
				Boy = dv1.ToTable();
				// Class means stay fixed for the whole pass; placements here do not change the
				// order.
				for (int i = 0; i < Boy.Rows.Count; i++)
				{
					bool NotPlaced = true;
					// The search exits only on a placement, so at least one class must have
					// nonzero capacity for this sex.
					while (NotPlaced)
					{
						int order = Convert.ToInt32(SortList.Rows[Cnt]["Order"].ToString());
						if (_classVolume[order][0] != 0)
						{
							InsertStudentClass(Boy.Rows[i]["STUID"].ToString(), SortList.Rows[Cnt]["ClassName"].ToString(), 0, order);
							NotPlaced = false;
						}
						Cnt++;
						if (Cnt == SortList.Rows.Count)
						{
							Cnt = 0;
						}
					}
				}
			}
			
			// The girls' cursor starts at the highest-mean class, regardless of where the boys
			// finished.
			Cnt = SortList.Rows.Count - 1;
			if (Girl.Rows.Count != 0)
			{
				DataView dv1 = Girl.DefaultView;
				dv1.Sort = "SUMSCORE DESC";
				Girl = dv1.ToTable();
				for (int i = 0; i < Girl.Rows.Count; i++)
				{
					bool NotPlaced = true;
					while (NotPlaced)
					{
						int order = Convert.ToInt32(SortList.Rows[Cnt]["Order"].ToString());
						if (_classVolume[order][1] != 0)
						{
							InsertStudentClass(Girl.Rows[i]["STUID"].ToString(), SortList.Rows[Cnt]["ClassName"].ToString(), 1, order);
							NotPlaced = false;
						}
						Cnt--;
						if (Cnt == -1)
						{
							Cnt = SortList.Rows.Count - 1;
						}
					}
				}
			}
		}
		
		private void FifthTurn()
		{
			// For one section at a time, finds the classes with the most and fewest students in
			// that section and asks dal.ChangeClass to move half the gap, passing the next section
			// as well. The same section is re-checked after each successful move until the gap is
			// at most 1 or ChangeClass returns false.
			List<string> Sections = dal.GetSectionList();
			int sectionCount = 0;
			while (sectionCount < Sections.Count)
			{
				int[][] classCounts = dal.GetClassCountGroup();
				int maxInt = 0;
				// minInt starts at 100, so a class counts as the minimum only when its count is
				// below 100; otherwise minListInt stays 0.
				int minInt = 100;
				int maxListInt = 0;
				int minListInt = 0;
				for (int listCount = 0; listCount < classCounts.Length; listCount++)
				{
					if (maxInt < classCounts[listCount][sectionCount])
					{
						maxInt = classCounts[listCount][sectionCount];
						maxListInt = listCount;
					}
					if (minInt > classCounts[listCount][sectionCount])
					{
						minInt = classCounts[listCount][sectionCount];
						minListInt = listCount;
					}
				}
				// Example: counts of 12 and 7 give a gap of 5, so 2 students are moved.
				int count = maxInt - minInt;
				if (count > 1)
				{
					int stuCount = count / 2;
					// The last section has no next section, so an unbalanced last section ends the
					// loop.
					if (sectionCount >= Sections.Count - 1)
					{
						break;
					}
					// Class positions are passed one-based.
					if (!dal.ChangeClass(stuCount, maxListInt + 1, minListInt + 1, Sections[sectionCount], Sections[sectionCount + 1], sectionCount))
					{
						sectionCount++;
					}
				}
				else
				{
					sectionCount++;
				}
			}
		}
		
		/// <summary>
		/// 获取学生总数
		/// </summary>
		/// <returns>男生和女生总数的集合 0表示男生 1表示女生</returns>
		public int[] getStudentCount()
		{
			// Counts students per STUXB value: true goes to [1] and false to [0], and a sex with
			// no rows stays 0.
			string strSql = string.Format("SELECT COUNT(STUID) AS StudentCount,STUXB FROM STU WHERE FLAG = {0} GROUP BY STUXB ", Common.MAIN_FLAG);
			DataTable tb = DBHelperAccess.Query(strSql).Tables[0];
			int[] StudentCount = new int[2];
			for (int i = 0; i < tb.Rows.Count; i++)
			{
				if (Convert.ToBoolean(tb.Rows[i][1]))
				{
					StudentCount[1] = Convert.ToInt32(tb.Rows[i][0]);
				}
				else
				{
					StudentCount[0] = Convert.ToInt32(tb.Rows[i][0]);
				}
			}
			return StudentCount;
		}
		
		/// <summary>
		/// 获取男生和女生的各科成绩平均值的集合
		/// </summary>
		/// <param name="CourseCount">学科总数</param>
		/// <returns>男生和女生的各科成绩平均值的集合</returns>
		public double[][] getCourseAvg(int CourseCount)
		{
			StringBuilder strSql = new StringBuilder();
			double[][] Avg = new double[2][];
			Avg[0] = new double[CourseCount];
			Avg[1] = new double[CourseCount];
			string strProperty = string.Empty;
			for (int j = 1; j <= CourseCount; j++)
			{
				strProperty += "ROUND(AVG(SCORE" + j.ToString() + "),2),";
			}
			// strProperty keeps its trailing comma, so STUXB follows the averages as column
			// CourseCount, which the loop below reads to pick the row's sex.
			strSql.AppendFormat("SELECT {0} STUXB FROM STU WHERE FLAG = {1} AND ", strProperty, Common.MAIN_FLAG);
			strSql.Append("SUMSCORE <> 0 GROUP BY STUXB ");
			DataTable tb = DBHelperAccess.Query(strSql.ToString()).Tables[0];
			// Only students with a nonzero SUMSCORE are averaged; a missing group leaves its array
			// at 0, and an empty average reads as 0.
			foreach (DataRow dr in tb.Rows)
			{
				if (Convert.ToBoolean(dr[CourseCount]))
				{
					for (int j = 0; j < CourseCount; j++)
					{
						Avg[1][j] = Convert.ToDouble(dr[j].ToString() == "" ? 0 : dr[j]);
					}
				}
				else
				{
					for (int j = 0; j < CourseCount; j++)
					{
						Avg[0][j] = Convert.ToDouble(dr[j].ToString() == "" ? 0 : dr[j]);
					}
				}
			}
			return Avg;
		}
		
		/// <summary>
		/// 设定学生班级并对班级容量进行减一操作
		/// </summary>
		/// <param name="examNo">学号</param>
		/// <param name="sex">性别</param>
		/// <param name="order">序列</param>
		private void InsertStudentClass(string examNo, string className, int sex, int order)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.AppendFormat("UPDATE STU SET BJ={0} ",className);
			// Single quotes in the id are doubled before it goes into the quoted literal;
			// className is written unquoted, as a number.
			strSql.AppendFormat("WHERE STUID = '{0}' AND FLAG = {1}", examNo == null ? examNo : examNo.Replace("'", "''"), Common.MAIN_FLAG);
			DBHelperAccess.ExecuteSql(strSql.ToString());
			// order must be the class's current index in _classVolume, the same index as in the
			// caller's classList; nothing here stops a count from going below zero.
			_classVolume[order][sex]--;			
		}
		
		/// <summary>
		/// 将分组成绩追踪数据填入ListView之中
		/// </summary>
		private void AddListView()
		{
			// Adds one item per tracked student from the STUID, STUXM, XB and BJ columns,
			// appending the suffix 组 to the group; items already in the list are kept.
			DataTable dt = dal.GetTrackStudentList();
			foreach(DataRow row in dt.Rows)
			{
				ListViewItem li = new ListViewItem(row["STUID"].ToString());
				li.SubItems.Add(row["STUXM"].ToString());
				li.SubItems.Add(row["XB"].ToString());
				li.SubItems.Add(row["BJ"].ToString()+"组");
				_listView.Items.Add(li);
			}
			// Lets the list view repaint before Run returns.
			Application.DoEvents();
		}			
		
		/// <summary>
		/// 获取小班模式下每个班级男生女生应有的人数和编号
		/// </summary>
		private void ClassStudentCount()
		{
			// Builds _classVolume as {boy places, girl places, class index}. Index 0 is the small
			// class holding MinCount students, and the other classes share the remaining students
			// evenly.
			int ClassCount = Common.MAIN_CLASSES;
			int MinCount = Common.MAIN_MIN;
			_classVolume = new int[ClassCount][];
			int mStudent;
			int gStudent;
			mStudent = dal.GetStudentCountBySex(false);
			gStudent = dal.GetStudentCountBySex(true);
			int minMCount = MinCount / 2;
			int i = MinCount % 2;
			// An odd MinCount gives the extra place to the sex with more students, boys on a tie.
			// Example: MinCount 25 with 100 boys and 90 girls gives {13, 12, 0}.
			if (i != 0)
			{
				_classVolume[0] = new int[3] { mStudent >= gStudent ? minMCount + 1 : minMCount, mStudent >= gStudent ? minMCount : minMCount + 1, 0 };
			}
			else
			{
				_classVolume[0] = new int[3] { minMCount, minMCount, 0 };
			}
			
			mStudent = mStudent - _classVolume[0][0];
			gStudent = gStudent - _classVolume[0][1];
			// Integer division over the other classes, each then given one spare place. Continuing
			// the example with 4 classes, 87/3 = 29 and 78/3 = 26 give {30, 27, k} for classes 1
			// to 3. Requires at least two classes.
			mStudent = mStudent / (ClassCount - 1);
			gStudent = gStudent / (ClassCount - 1);
			for (int k = 1; k < ClassCount; k++)
			{
				_classVolume[k] = new int[3] { mStudent + 1, gStudent + 1, k };
			}
		}
	}	
}
