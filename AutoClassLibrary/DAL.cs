/*
 * Reads and writes two tables with Access-style SQL (IIF, TOP, TRUE/FALSE literals): FFLAG holds
 * assignment schemes, and STU holds students, tagged with a scheme id in FLAG and an assigned
 * group number in BJ. Every statement is built as text with string.Format or StringBuilder, with
 * string values passed through SqlText, and is run by DBHelperAccess.Query, Scalar or ExecuteSql.
 * Most student methods read the active scheme, mode, course count and group count from
 * Common.MAIN_FLAG, MAIN_TYPE, MAIN_COURSES and MAIN_CLASSES, so these must be set before they are
 * called. A typical run fetches unplaced students with GetStudentTable and writes BJ back through
 * InsertStudentClass or UpdateStudentClass. It then rebalances bands with ChangeClass, numbers
 * students with AutoStudentNo, and builds report lists from the stored BJ values.
 */
#region 命名空间
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
#endregion

namespace AutoClassLibrary
{
    /// <summary>
    /// 数据层类
    /// </summary>
    public class DAL
    {
        /// <summary>
        /// Holds the message of the latest failure reported by DelAutoClassSet or AddStudent.
        /// Nothing resets it, so after a later successful call it still shows the old text.
        /// </summary>
        private string errorMsg = string.Empty;
        public string ErrorMsg
        {
            get { return this.errorMsg; }
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value">文本值</param>
        /// <returns>可放入单引号内的文本</returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the text can sit inside a quoted SQL literal: it's
            // becomes it''s. A null value gives an empty string, and numbers or other objects are
            // turned into text with ToString.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取分班方案集
        /// </summary>
        /// <returns>分班方案集</returns>
        public DataTable GetAutoClassSet()
        {
            // Lists every scheme, sorted by FCURRENT and then FID. The FCURRENT and FFLAG bit
            // columns come back as 是/否 text under the aliases DC and GD instead of their stored
            // values.
            return DBHelperAccess.Query("SELECT FID,FNAME,FCOURSE,FCLASS, IIF(FCURRENT=0 ,'否','是') AS DC,IIF(FFLAG=0 ,'否','是') AS GD,FMIN " +
                                          "FROM FFLAG ORDER BY FCURRENT,FID").Tables[0];
        }

        /// <summary>
        /// 读取对应fid的分班方案集
        /// </summary>
        /// <param name="fId">需要读取的分班方案</param>
        /// <returns>分班方案</returns>
        public DataTable GetAutoClassSet(int fId)
        {
            // Returns the raw row for one id, with FFLAG, FTYPE and FCURRENT as stored rather than
            // as 是/否 text. The table is empty when no row has that FID.
            return DBHelperAccess.Query(string.Format("SELECT FID,FNAME,FCOURSE,FCLASS,FFLAG,FTYPE,FCURRENT,FMIN " +
                                                       "FROM FFLAG WHERE FID = {0} ", fId)).Tables[0];
        }

        /// <summary>
        /// 获取当前默认分班方案
        /// </summary>
        /// <returns>默认分班方案</returns>
        public DataTable GetCurrentAutoClassSet()
        {
            // TOP 1 limits the result to a single row even if several rows have FCURRENT set. The
            // table is empty when none does.
            return DBHelperAccess.Query("SELECT TOP 1 FID,FNAME,FCOURSE,FCLASS,FFLAG,FTYPE,FMIN " +
                                         "FROM FFLAG WHERE FCURRENT = TRUE").Tables[0];
        }

        /// <summary>
        /// 添加分班方案
        /// </summary>
        /// <param name="model">分班方案类</param>
        /// <returns>添加成功返回TRUE</returns>
        public bool AddAutoClassSet(SetModel model)
        {
            string strSql;
            bool blnReturn;
            try
            {
                // Before a scheme marked current is inserted, the flag is cleared on every row.
                // This keeps at most one current scheme. The clear and the insert are separate
                // statements, so if the insert throws, no scheme is left current.
                if (model.FCurrent == true)
                {
                    DBHelperAccess.ExecuteSql("UPDATE FFLAG SET FCURRENT = 0 WHERE FCURRENT = TRUE");
                }
                // FCurrent is written as 1 or 0. FCourse, FClass and FMin go in unquoted, so they
                // must format as numbers. FName and FType are quoted through SqlText. FID is not
                // supplied here.
                strSql = string.Format("INSERT INTO FFLAG (FNAME,FCURRENT,FCOURSE,FCLASS,FTYPE,FMIN) VALUES " +
                                           "('{0}',{1},{2},{3},'{4}',{5})",
                                        SqlText(model.FName), model.FCurrent == true ? 1 : 0, model.FCourse, model.FClass, SqlText(model.FType), model.FMin);
                DBHelperAccess.ExecuteSql(strSql);
                blnReturn = true;
            }
            catch
            {
                // An exception from either statement is swallowed and reported only as false.
                // ErrorMsg is not set on this path.
                blnReturn = false;
            }
            return blnReturn;
        }

        /// <summary>
        /// 修改分班方案
        /// </summary>
        /// <param name="model">分班方案类</param>
        /// <returns>修改成功返回TRUE</returns>
        public bool EditAutoClassSet(SetModel model)
        {
            // Unlike AddAutoClassSet, there is no try/catch here, so database exceptions reach the
            // caller. The current flag is cleared before the update runs, even if the update then
            // matches no row.
            if (model.FCurrent == true)
            {
                DBHelperAccess.ExecuteSql("UPDATE FFLAG SET FCURRENT = 0 WHERE FCURRENT = TRUE");
            }
            // The placeholders are numbered out of order: {4} is FID in the WHERE clause and {5}
            // is FMin, matching the argument order below. FTYPE is not written by this statement,
            // so it keeps its stored value.
            string strSql = "UPDATE FFLAG SET FNAME = '{0}',FCURRENT = {1},FCOURSE = {2},FCLASS = {3},FMIN = {5} " +
                                "WHERE FID = {4}";
            strSql = string.Format(strSql, SqlText(model.FName), model.FCurrent == true ? 1 : 0, model.FCourse, model.FClass, model.FID, model.FMin);
            // Returns true when at least one row with that FID was changed.
            return DBHelperAccess.ExecuteSql(strSql) > 0;
        }

        /// <summary>
        /// 删除分班方案
        /// </summary>
        /// <param name="fid">删除的分班方案编号</param>
        /// <returns>删除成功返回TRUE</returns>
        public bool DelAutoClassSet(int fid)
        {
            // Deletion is refused while any STU row still carries this scheme id in FLAG, whatever
            // group it has. ErrorMsg then explains why.
            string strExists = DBHelperAccess.Scalar(string.Format("SELECT TOP 1 STUID FROM STU WHERE FLAG = {0}", fid));
            if (!string.IsNullOrEmpty(strExists))
            {
                errorMsg = "当前分组存在学生不允许删除！";
                return false;
            }
            // A zero row count, for example for an fid that does not exist, is reported as 删除失败！
            // through ErrorMsg.
            if (DBHelperAccess.ExecuteSql(string.Format("DELETE FROM FFLAG WHERE FID = {0}", fid)) > 0)
            {
                return true;
            }
            else
            {
                errorMsg = "删除失败！";
                return false;
            }
        }

        /// <summary>
        /// 不启用某一个分班方案
        /// </summary>
        /// <param name="fid">分班方案</param>
        /// <returns>操作成功返回TRUE</returns>
        public bool DisableAutoClassSet(int fid)
        {
            // Sets the FFLAG bit of the scheme row to 1, which GetAutoClassSet shows as 是 under
            // GD. Returns true when a row matched.
            return DBHelperAccess.ExecuteSql(string.Format("UPDATE FFLAG SET FFLAG = 1 WHERE FID = {0}", fid)) > 0;
        }

        /// <summary>
        /// 添加学生
        /// </summary>
        /// <param name="model">学生类</param>
        /// <returns>添加成功返回TRUE</returns>
        public bool AddStudent(StudentModel model)
        {
            StringBuilder strSql = new StringBuilder();
            bool blnReturn;
            // Works as an upsert keyed on STUID and FLAG. A student already present in the same
            // scheme is updated; otherwise a new row is inserted. The same STUID can therefore
            // exist once per scheme.
            if (StudentIsExists(model.STUID, model.FLAG)) //更新
            {
                strSql.AppendFormat("UPDATE STU SET STUXM = '{0}',STUXB = {1} ", SqlText(model.STUXM), model.STUXB ? 1 : 0, model.STUFLAG ? 1 : 0);
                // Only the score or level columns that belong to the mode in Common.MAIN_TYPE are
                // overwritten. Columns of the other modes keep their old values, and random mode
                // changes only STUXM and STUXB.
                switch (Common.MAIN_TYPE)
                {
                    case Common.AUTOCLASS_RANDOM:
                        break;
                    case Common.AUTOCLASS_SCORE:
                        strSql.AppendFormat(",SCORE1 = {0}", model.SCORE1);
                        strSql.AppendFormat(",SCORE2 = {0}", model.SCORE2);
                        strSql.AppendFormat(",SCORE3 = {0}", model.SCORE3);
                        strSql.AppendFormat(",SUMSCORE = {0}", model.SUMSCORE);
                        break;
                    case Common.AUTOCLASS_LEVEL:
                        strSql.AppendFormat(",LEVEL1 = '{0}',LEVEL2 = '{1}',LEVEL3 = '{2}' ", SqlText(model.LEVEL1), SqlText(model.LEVEL2), SqlText(model.LEVEL3));
                        break;
                    case Common.AUTOCLASS_PSCORE:
                        strSql.AppendFormat(",SCORE1 = {0},SUMSCORE = {1} ", model.SCORE1, model.SUMSCORE);
                        break;
                    default:
                        break;
                }
                // Re-importing a student discards any earlier result for that row: BJ and STUNO
                // become null and TFLAG is reset. The student has to go through assignment and
                // numbering again.
                strSql.AppendFormat(",BJ = NULL ,TFLAG = FALSE,STUNO = NULL WHERE STUID = '{0}' AND FLAG = {1}", SqlText(model.STUID), model.FLAG);
            }
            else //添加
            {
                // The INSERT column list follows Common.MAIN_TYPE. Score mode writes three scores
                // plus SUMSCORE, PSCORE mode writes SCORE1 and SUMSCORE, level mode writes three
                // LEVEL texts, and random mode writes only STUID, STUXM, STUXB and FLAG.
                switch (Common.MAIN_TYPE)
                {
                    case Common.AUTOCLASS_SCORE:
                        strSql.Append("INSERT INTO STU (STUID,STUXM,STUXB,FLAG,SCORE1,SCORE2,SCORE3,SUMSCORE) VALUES (");
                        strSql.AppendFormat("'{0}','{1}',{2},{3},{4},{5},{6},{7})",
                                                                    SqlText(model.STUID), SqlText(model.STUXM), model.STUXB ? 1 : 0, model.FLAG,
                                                                    model.SCORE1, model.SCORE2, model.SCORE3, model.SUMSCORE);
                        break;
                    case Common.AUTOCLASS_LEVEL:
                        strSql.Append("INSERT INTO STU (STUID,STUXM,STUXB,FLAG,LEVEL1,LEVEL2,LEVEL3) VALUES (");
                        strSql.AppendFormat("'{0}','{1}',{2},{3},'{4}','{5}','{6}')",
                                                                    SqlText(model.STUID), SqlText(model.STUXM), model.STUXB ? 1 : 0, model.FLAG,
                                                                    SqlText(model.LEVEL1), SqlText(model.LEVEL2), SqlText(model.LEVEL3));
                        break;
                    case Common.AUTOCLASS_PSCORE:
                        strSql.Append("INSERT INTO STU (STUID,STUXM,STUXB,FLAG,SCORE1,SUMSCORE) VALUES (");
                        strSql.AppendFormat("'{0}','{1}',{2},{3},{4},{5})",
                                                                    SqlText(model.STUID), SqlText(model.STUXM), model.STUXB ? 1 : 0, model.FLAG,
                                                                    model.SCORE1, model.SUMSCORE);
                        break;
                    case Common.AUTOCLASS_RANDOM:
                        strSql.Append("INSERT INTO STU (STUID,STUXM,STUXB,FLAG) VALUES (");
                        strSql.AppendFormat("'{0}','{1}',{2},{3})", SqlText(model.STUID), SqlText(model.STUXM), model.STUXB ? 1 : 0, model.FLAG,
                                                                    model.SCORE1, model.SCORE2, model.SCORE3, model.SUMSCORE);
                        break;
                    default:
                        break;
                }
            }
            // Only the final statement runs inside the try. An exception thrown by the
            // StudentIsExists query above is not caught here.
            try
            {
                DBHelperAccess.ExecuteSql(strSql.ToString());
                blnReturn = true;
            }
            catch (Exception ex)
            {
                // ex.ToString() stores the exception type, message and stack trace, not just the
                // message.
                this.errorMsg = ex.ToString();
                blnReturn = false;
            }
            return blnReturn;
        }

        /// <summary>
        /// 检查某个学生是否已经存在
        /// </summary>
        /// <param name="stuId">学号</param>
        /// <param name="inFlag">班级</param>
        /// <returns>存在返回TRUE</returns>
        public bool StudentIsExists(string stuId, int inFlag)
        {
            // Scalar returns text, and any non-empty result counts as a match. The pair of STUID
            // and FLAG identifies a student, so the same id in another scheme does not count.
            string result = DBHelperAccess.Scalar(string.Format("SELECT STUID FROM STU WHERE FLAG = {0} AND STUID = '{1}'", inFlag, SqlText(stuId)));
            return !string.IsNullOrEmpty(result);
        }

        /// <summary>
        /// 按性别统计学生数量
        /// </summary>
        /// <param name="stuSex">性别</param>
        /// <returns>数量</returns>
        public int GetStudentCountBySex(bool stuSex)
        {
            // Counts the students of the active scheme whose STUXB equals the flag, written as an
            // Access TRUE or FALSE literal. int.Parse needs Scalar to return integer text.
            return int.Parse(DBHelperAccess.Scalar(string.Format("SELECT COUNT(STUID) FROM STU " +
                                                                  "WHERE FLAG = {0} AND STUXB = {1}", Common.MAIN_FLAG,
                                                                                              stuSex ? "TRUE" : "FALSE")));
        }

        /// <summary>
        /// 获取学生列表
        /// </summary>
        /// <returns>学生列表</returns>
        public DataTable GetViewStudentTable(string searchStr)
        {
            StringBuilder strSql = new StringBuilder();
            int courses = Common.MAIN_COURSES;
            // Column headings come from the Common.EXINFO_* texts. STUXB 0 is shown as 男 and any
            // other value as 女.
            strSql.AppendFormat("SELECT STUID AS {0}, STUXM AS {1}, IIF(STUXB = 0,'男','女') AS {2} ",
                                                  Common.EXINFO_1, Common.EXINFO_2, Common.EXINFO_3);
            // The score columns depend on both the mode and Common.MAIN_COURSES. For example,
            // score mode with MAIN_COURSES = 2 adds SCORE1 and SCORE2 but not SCORE3, followed by
            // SUMSCORE as 总分.
            switch (Common.MAIN_TYPE)
            {
                case Common.AUTOCLASS_RANDOM:
                    break;
                case Common.AUTOCLASS_SCORE:
                    strSql.AppendFormat(",SCORE1 AS {0}", Common.EXINFO_4);
                    if (courses > 1)
                    {
                        strSql.AppendFormat(",SCORE2 AS {0}", Common.EXINFO_5);
                    }
                    if (courses > 2)
                    {
                        strSql.AppendFormat(",SCORE3 AS {0}", Common.EXINFO_6);
                    }
                    strSql.Append(", SUMSCORE AS 总分 ");
                    break;
                case Common.AUTOCLASS_LEVEL:
                    strSql.AppendFormat(",LEVEL1 AS {0}", Common.EXINFO_7);
                    if (courses > 1)
                    {
                        strSql.AppendFormat(",LEVEL2 AS {0}", Common.EXINFO_8);
                    }
                    if (courses > 2)
                    {
                        strSql.AppendFormat(",LEVEL3 AS {0}", Common.EXINFO_9);
                    }
                    break;
                case Common.AUTOCLASS_PSCORE:
                    strSql.AppendFormat(",SCORE1 AS {0}, SUMSCORE AS 总分 ", Common.EXINFO_4);
                    break;
                default:
                    break;
            }
            // Unlike most methods here, rows are limited through the join to the scheme with
            // FCURRENT = TRUE, not to Common.MAIN_FLAG. TFLAG is shown as 是/否 under 跟踪.
            strSql.Append(",IIF(TFLAG = 0 ,'否','是') AS 跟踪 FROM STU INNER JOIN FFLAG ON STU.FLAG = FFLAG.FID WHERE FCURRENT = TRUE ");
            if (!string.IsNullOrEmpty(searchStr))
            {
                // The search text matches any substring of STUID or STUXM.
                strSql.AppendFormat("AND (STUID LIKE '%{0}%' OR STUXM LIKE '%{0}%')", SqlText(searchStr));
            }
            // Sorting by LEN(STUID) before STUID gives numeric-looking order when ids differ in
            // length: 9 comes before 10, which a plain text sort would reverse.
            strSql.Append("ORDER BY LEN(STUID),STUID");
            return DBHelperAccess.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 设置学生跟踪
        /// </summary>
        /// <param name="stuId">学生</param>
        /// <param name="setOrCancel">设置或取消</param>
        public bool SetStudentTrack(string stuId, bool setOrCancel)
        {
            // Sets TFLAG to 1 or clears it to 0 for one student of the active scheme. Returns
            // false when no such student exists.
            return DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET TFLAG = {0} WHERE STUID = '{1}' AND FLAG = {2}",
                                                            setOrCancel ? 1 : 0, SqlText(stuId), Common.MAIN_FLAG)) > 0;
        }

        /// <summary>
        /// 获取分班列表
        /// </summary>
        /// <returns>分班列表</returns>
        public DataTable GetAutoClassTable()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT FLAG,STUID,STUXM,STUXB");
            // Score and PSCORE modes leave out students whose SUMSCORE is 0. Level mode sorts by
            // LEVEL1, LEVEL2 and LEVEL3, while the other modes ask for no order. Any mode that
            // matches no case falls back to the random column list.
            switch (Common.MAIN_TYPE)
            {
                case Common.AUTOCLASS_SCORE:
                    strSql.AppendFormat(",SCORE1,SCORE2,SCORE3,SUMSCORE,BJ,TFLAG FROM STU WHERE FLAG = {0} AND SUMSCORE <> 0 ", Common.MAIN_FLAG);
                    break;
                case Common.AUTOCLASS_LEVEL:
                    strSql.AppendFormat(",LEVEL1,LEVEL2,LEVEL3,BJ,TFLAG FROM STU WHERE FLAG = {0} ORDER BY LEVEL1,LEVEL2,LEVEL3", Common.MAIN_FLAG);
                    break;
                case Common.AUTOCLASS_PSCORE:
                    strSql.AppendFormat(",SCORE1,SUMSCORE,BJ,TFLAG FROM STU WHERE FLAG = {0} AND SUMSCORE <> 0", Common.MAIN_FLAG);
                    break;
                case Common.AUTOCLASS_RANDOM:
                    strSql.AppendFormat(",BJ,TFLAG FROM STU WHERE FLAG = {0}", Common.MAIN_FLAG);
                    break;
                default:
                    strSql.AppendFormat(",BJ,TFLAG FROM STU WHERE FLAG = {0}", Common.MAIN_FLAG);
                    break;
            }
            return DBHelperAccess.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 读取对应的学生
        /// </summary>
        /// <param name="stuId">学生编号</param>
        /// <returns>学生</returns>
        public StudentModel GetStudent(string stuId)
        {
            // Reads the columns of every mode, whatever Common.MAIN_TYPE is. The columns are then
            // read by position, so the SELECT order must stay as written.
            string strSql = string.Format("SELECT STUID,STUXM,STUXB,SCORE1,SCORE2,SCORE3,SUMSCORE,LEVEL1,LEVEL2,LEVEL3,BJ " +
                                            "FROM STU WHERE STUID = '{0}' AND FLAG = {1}", SqlText(stuId), Common.MAIN_FLAG);
            DataTable dtStudent = DBHelperAccess.Query(strSql).Tables[0];
            // When no row matches, the newly constructed model is returned with its default values
            // rather than null.
            StudentModel studentModel = new StudentModel();
            float tempValue = 0f;
            int tempInt = 0;
            if (dtStudent.Rows.Count > 0)
            {
                studentModel.STUID = dtStudent.Rows[0][0].ToString();
                studentModel.STUXM = dtStudent.Rows[0][1].ToString();
                studentModel.STUXB = Convert.ToBoolean(dtStudent.Rows[0][2]);
                // A null score gives an empty string from ToString, and float.TryParse turns that
                // into 0, so missing scores read as 0.
                float.TryParse(dtStudent.Rows[0][3].ToString(), out tempValue);
                studentModel.SCORE1 = tempValue;
                tempValue = 0f;
                float.TryParse(dtStudent.Rows[0][4].ToString(), out tempValue);
                studentModel.SCORE2 = tempValue;
                tempValue = 0f;
                float.TryParse(dtStudent.Rows[0][5].ToString(), out tempValue);
                studentModel.SCORE3 = tempValue;
                tempValue = 0f;
                float.TryParse(dtStudent.Rows[0][6].ToString(), out tempValue);
                studentModel.SUMSCORE = tempValue;
                studentModel.LEVEL1 = dtStudent.Rows[0][7].ToString();
                studentModel.LEVEL2 = dtStudent.Rows[0][8].ToString();
                studentModel.LEVEL3 = dtStudent.Rows[0][9].ToString();
                // BJ reads as 0 when the student has no group yet.
                int.TryParse(dtStudent.Rows[0][10].ToString(), out tempInt);
                studentModel.BJ = tempInt;
            }
            return studentModel;
        }

        /// <summary>
        /// 获取被跟踪的学生列表
        /// </summary>
        /// <returns>被跟踪的学生列表</returns>
        public DataTable GetTrackStudentList()
        {
            // Lists the tracked students of the active scheme, meaning those with TFLAG set,
            // together with their group. STUXB 0 is shown as 男 and anything else as 女.
            string strSql = string.Format("SELECT STUID,STUXM,IIF(STUXB = 0 ,'男','女') AS XB,BJ FROM STU WHERE FLAG = {0} AND TFLAG = TRUE",
                                            Common.MAIN_FLAG);
            return DBHelperAccess.Query(strSql).Tables[0];
        }

        /// <summary>
        /// 自动获取学生编号 班级+序号(两位)
        /// </summary>
        public void AutoStudentNo(ref ProgressBar pb)
        {
            // Rows are ordered by BJ and then STUXM, so numbering within a group follows STUXM
            // order.
            DataTable dtStudentNo = DBHelperAccess.Query(string.Format("SELECT STUID,BJ FROM STU WHERE FLAG = {0} ORDER BY BJ,STUXM ASC", Common.MAIN_FLAG)).Tables[0];
            // The bar's maximum is the total row count. That total includes students whose BJ is
            // null or outside 1..MAIN_CLASSES, and the loop below never visits them.
            pb.Maximum = dtStudentNo.Rows.Count;
            pb.Value = 0;
            string strDatePrefix, stuId;
            int intClass;
            DataRow[] drs;
            string strNewStuId;
            DateTime nowTime = DateTime.Now;
            strDatePrefix = nowTime.Year.ToString();
            // Each group from 1 to Common.MAIN_CLASSES is filtered in memory with
            // DataTable.Select, with no further query.
            for (intClass = 1; intClass <= Common.MAIN_CLASSES; intClass++) //循环班级
            {
                drs = dtStudentNo.Select(string.Format("BJ = {0}", intClass.ToString()));
                for (int i = 0; i < drs.Length; i++)
                {
                    // Each number is the year text, then the group as two digits, then the
                    // position in the group as two digits: the 7th student of group 3 gets the
                    // year followed by 0307. D2 pads but never truncates, so a value over 99
                    // lengthens the number.
                    strNewStuId = strDatePrefix + intClass.ToString("D2") + (i + 1).ToString("D2");
                    stuId = drs[i]["STUID"].ToString();
                    // Runs one UPDATE per student. A STUNO from an earlier run is simply
                    // overwritten.
                    DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET STUNO = '{0}' WHERE STUID = '{1}' AND FLAG = {2}", strNewStuId, SqlText(stuId), Common.MAIN_FLAG));
                    pb.Value += 1;
                    // DoEvents lets the form process messages, including repainting the bar,
                    // during this long loop.
                    Application.DoEvents();
                }
            }
            // Sets the bar to full because skipped rows never advanced it.
            pb.Value = pb.Maximum;
        }

        /// <summary>
        /// 更新学生分班信息
        /// </summary>
        /// <param name="stuId">学生编号</param>
        /// <param name="className">班级编号</param>
        /// <returns>更新成功返回TRUE</returns>
        public bool UpdateStudentClass(string stuId, int className)
        {
            // Assigns one student of the active scheme to the given group number. Returns false
            // when the student is not found.
            return DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET BJ = {0} WHERE STUID = '{1}' AND FLAG = {2}",
                                                            className, SqlText(stuId), Common.MAIN_FLAG)) > 0;
        }

        /// <summary>
        /// 清理分班计算结果
        /// </summary>
        /// <returns>清理成功返回TRUE</returns>
        public bool ClearResult()
        {
            // Removes every group assignment in the active scheme. Returns false when the scheme
            // has no students.
            return DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET BJ = NULL WHERE FLAG = {0}", Common.MAIN_FLAG)) > 0;
        }

        /// <summary>
        /// 计算当前分组的男女学生数量
        /// </summary>
        /// <returns>数量 0 男 1 女</returns>
        public int[] StudentCount()
        {
            // Index 0 counts STUXB FALSE (男) and index 1 counts STUXB TRUE (女), both within
            // Common.MAIN_FLAG.
            string strBoyCount = "SELECT COUNT(1) FROM STU WHERE STUXB = FALSE AND FLAG = {0} ";
            string strGirlCount = "SELECT COUNT(1) FROM STU WHERE STUXB = TRUE  AND FLAG = {0} ";
            int[] intCount = new int[2];
            // Convert.ToInt16 limits each count to 32767; a larger count throws OverflowException.
            intCount[0] = Convert.ToInt16(DBHelperAccess.Scalar(string.Format(strBoyCount, Common.MAIN_FLAG)));
            intCount[1] = Convert.ToInt16(DBHelperAccess.Scalar(string.Format(strGirlCount, Common.MAIN_FLAG)));
            return intCount;
        }

        /// <summary>
        /// 按性别计算每班应有同学数量
        /// </summary>
        /// <param name="ClassCount">班级数量</param>
        /// <returns>应有数量</returns>
        public int[] StudentSexCount(int ClassCount)
        {
            // Each entry is that sex's share per group by integer division, with a floor of 1. For
            // example, 45 boys over 4 groups gives 11, dropping the remainder of 1, while 3 boys
            // over 4 groups keeps the default 1.
            int[] intSexCount = StudentCount();
            int[] intSexReturn = new int[2] { 1, 1 };
            if (intSexCount[0] > ClassCount)
                intSexReturn[0] = intSexCount[0] / ClassCount;
            if (intSexCount[1] > ClassCount)
                intSexReturn[1] = intSexCount[1] / ClassCount;
            return intSexReturn;
        }

        /// <summary>
        /// 获取学生班级的科目平均分 0 代表总分
        /// </summary>
        /// <returns>科目平均分数组 0是总分</returns>
        public float[] GetCourseAvg()
        {
            // The array has one slot per course plus one. Columns A1..An and then S are read by
            // position, so slot i-1 holds the SCOREi average and the last slot holds the SUMSCORE
            // average. For MAIN_COURSES = 2 the result is [avg SCORE1, avg SCORE2, avg SUMSCORE].
            float[] arrAvg = new float[Common.MAIN_COURSES + 1];
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ");
            for (int i = 1; i <= Common.MAIN_COURSES; i++)
            {
                strSql.AppendFormat("ROUND(AVG(SCORE{0}),2) AS A{0},", i.ToString());
            }
            // Averages every student of the scheme, including those with SUMSCORE 0 and those
            // without a group.
            strSql.AppendFormat("ROUND(AVG(SUMSCORE),2) AS S  FROM STU WHERE FLAG = {0}", Common.MAIN_FLAG);
            DataTable dtAvgScore = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            float tempAvg = 0f;
            for (int i = 0; i <= Common.MAIN_COURSES; i++)
            {
                // A null average gives empty text, and TryParse stores 0 for it.
                float.TryParse(dtAvgScore.Rows[0][i].ToString(), out tempAvg);
                arrAvg[i] = tempAvg;
            }
            return arrAvg;
        }

        /// <summary>
        /// 获取班级同学数量集合图
        /// </summary>
        /// <returns>班级同学数量集合图</returns>
        public int[][] GetClassCountGroup()
        {
            // The result is indexed as [group - 1][band]: one inner array per group and one slot
            // per entry of GetSectionList, starting at 0.
            int[][] count = new int[Common.MAIN_CLASSES][];
            List<string> slist = GetSectionList();
            for (int i = 0; i < count.Length; i++) count[i] = new int[slist.Count];
            string sql = string.Empty;
            for (int i = 0; i < slist.Count; i++)
            {
                // The first, highest band uses BETWEEN on its two parts. Later bands use SUMSCORE
                // < first part AND >= second part, so a score equal to a later band's upper edge,
                // such as 260 with "260-240", is counted in the band above.
                if (i == 0)
                {
                    sql = string.Format("SELECT COUNT(STUID),BJ FROM STU WHERE FLAG = {0} AND SUMSCORE BETWEEN {1} AND {2} " +
                                    "AND BJ IS NOT NULL GROUP BY BJ", Common.MAIN_FLAG, slist[i].Split('-')[0], slist[i].Split('-')[1]);
                }
                else
                {
                    sql = string.Format("SELECT COUNT(STUID),BJ FROM STU WHERE FLAG = {0} AND SUMSCORE < {1} AND SUMSCORE >= {2} " +
                                           " AND BJ IS NOT NULL GROUP BY BJ", Common.MAIN_FLAG, slist[i].Split('-')[0], slist[i].Split('-')[1]);
                }
                DataTable dt = DBHelperAccess.Query(sql).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    // BJ is used as a 1-based group number. A BJ outside 1..MAIN_CLASSES would
                    // index past the outer array and throw.
                    int intClass = int.Parse(dr[1].ToString());
                    // Groups with nobody in a band return no row, so their slot stays 0.
                    count[intClass - 1][i] = int.Parse(dr[0].ToString());
                }
            }
            return count;
        }

        /// <summary>
        /// 调整班级情况
        /// </summary>
        /// <param name="changeCount">交换数量</param>
        /// <param name="bj1">班级1</param>
        /// <param name="bj2">班级2</param>
        /// <param name="section1">班级1区间</param>
        /// <param name="section2">班级2区间</param>
        /// <param name="index">区间序号</param>
        /// <returns>交换成功返回TRUE</returns>
        public bool ChangeClass(int changeCount, int bj1, int bj2, string section1, string section2, int index)
        {
            // Each pass swaps one pair of students. If a later pass returns false, the swaps
            // already made stay in place, since each swap is two separate UPDATEs.
            for (int i = 0; i < changeCount; i++)
            {
                string sql2 = string.Empty, sql1 = string.Empty;
                // Index 0 is the top band, and its bj1 query uses BETWEEN to match the band rule
                // of GetClassCountGroup. The bj2 query always uses the < and >= form, whatever the
                // index.
                if (index == 0)
                {
                    sql1 = "SELECT TOP 1 STUID,STUXB FROM STU WHERE SUMSCORE BETWEEN {0} AND {1} AND FLAG = {2} AND BJ = {3} ORDER BY SUMSCORE ASC";
                    sql2 = "SELECT TOP 1 STUID FROM STU WHERE SUMSCORE < {0} AND SUMSCORE >= {1} AND FLAG = {2} AND BJ = {3} AND STUXB = {4} ORDER BY SUMSCORE DESC";
                }
                else
                {
                    sql1 = "SELECT TOP 1 STUID,STUXB FROM STU WHERE SUMSCORE < {0} AND SUMSCORE >= {1} AND FLAG = {2} AND BJ = {3} ORDER BY SUMSCORE ASC";
                    sql2 = "SELECT TOP 1 STUID FROM STU WHERE SUMSCORE < {0} AND SUMSCORE >= {1} AND FLAG = {2} AND BJ = {3} AND STUXB = {4} ORDER BY SUMSCORE DESC";
                }
                // The student leaving bj1 is the one with the lowest SUMSCORE in section1. The
                // query must return a row, because Rows[0] throws IndexOutOfRangeException when
                // bj1 has nobody in that band.
                DataTable dt = DBHelperAccess.Query(string.Format(sql1, section1.Split('-')[0], section1.Split('-')[1], Common.MAIN_FLAG, bj1)).Tables[0];
                string stuId = dt.Rows[0][0].ToString();
                bool sex = Convert.ToBoolean(dt.Rows[0][1]);
                // The partner is the student of bj2 in section2 with the highest SUMSCORE and the
                // same STUXB. bool.ToString supplies True or False for that comparison, so each
                // swap leaves both groups' STUXB counts unchanged.
                string partnerId = DBHelperAccess.Scalar(string.Format(sql2, section2.Split('-')[0],
                                                                             section2.Split('-')[1], Common.MAIN_FLAG, bj2, sex.ToString()));
                // When bj2 has no matching partner, the loop stops at once without changing the
                // current pair.
                if (string.IsNullOrEmpty(partnerId))
                {
                    return false;
                }
                // The two students exchange groups: stuId moves to bj2 and partnerId moves to bj1.
                DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET BJ = {0} WHERE STUID = '{1}' AND FLAG = {2} ", bj2, SqlText(stuId), Common.MAIN_FLAG));
                DBHelperAccess.ExecuteSql(string.Format("UPDATE STU SET BJ = {0} WHERE STUID = '{1}' AND FLAG = {2} ", bj1, SqlText(partnerId), Common.MAIN_FLAG));
            }
            return true;
        }

        /// <summary>
        /// 获取分班结果
        /// </summary>
        /// <returns>分班结果</returns>
        public string GetAutoClassResult()
        {
            StringBuilder strSql = new StringBuilder();
            // UNION ALL keeps both counts even when they are equal. Row 0 is read as the scheme
            // total and row 1 as the number of students with a group.
            strSql.AppendFormat("SELECT COUNT(STUID) FROM STU WHERE FLAG = {0} UNION ALL ", Common.MAIN_FLAG);
            strSql.AppendFormat("SELECT COUNT(STUID) FROM STU WHERE FLAG = {0} AND BJ IS NOT NULL", Common.MAIN_FLAG);
            DataTable dtResult = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            int intCount = 0;
            int.TryParse(dtResult.Rows[0][0].ToString(), out intCount);
            int intTotal = intCount;
            intCount = 0;
            int.TryParse(dtResult.Rows[1][0].ToString(), out intCount);
            int intPlaced = intCount;
            // For example, 120 students with 118 placed gives 共参与分班120人 其中118人分班成功.
            return string.Format("共参与分班{0}人 其中{1}人分班成功", intTotal, intPlaced);
        }

        /// <summary>
        /// 获取总分班报表
        /// </summary>
        /// <returns>总分班报表</returns>
        public List<Report_ScoreModel> GetScoreReport()
        {
            List<Report_ScoreModel> reportList = new List<Report_ScoreModel>();
            Report_ScoreModel reportModel;
            int iCount = Common.MAIN_CLASSES;
            StringBuilder strSql;
            int boyMax = 0, boyMin = 0, girlMax = 0, girlMin = 0, intSexCount = 0;
            // Each group from 1 to MAIN_CLASSES gets a row. An aggregate without GROUP BY returns
            // exactly one row, and IIF(ISNULL(...)) turns the null averages of an empty group into
            // 0.
            for (int i = 1; i <= iCount; i++)
            {
                strSql = new StringBuilder();
                strSql.Append("SELECT StuCount,IIF(ISNULL(S1),0,S1),IIF(ISNULL(S2),0,S2),IIF(ISNULL(S3),0,S3),IIF(ISNULL(SCORE),0,SCORE) FROM (");
                strSql.Append("SELECT COUNT(STUID) AS StuCount,ROUND(AVG(SCORE1),2) AS S1,ROUND(AVG(SCORE2),2) AS S2,ROUND(AVG(SCORE3),2) AS S3,");
                strSql.AppendFormat("ROUND(AVG(SUMSCORE),2) AS SCORE FROM STU WHERE FLAG = {0} AND BJ = {1})T ", Common.MAIN_FLAG, i);
                DataTable dtMain = DBHelperAccess.Query(strSql.ToString()).Tables[0];
                foreach (DataRow dr in dtMain.Rows)
                {
                    reportModel = new Report_ScoreModel();
                    reportModel.ClassName = i + "组";
                    reportModel.Score1 = float.Parse(dr[1].ToString());
                    reportModel.Score2 = float.Parse(dr[2].ToString());
                    reportModel.Score3 = float.Parse(dr[3].ToString());
                    reportModel.SumScore = float.Parse(dr[4].ToString());
                    // "0/0" is a template. The boy count later replaces the 0 before the slash and
                    // the girl count replaces the 0 after it, so 12 boys and 10 girls give 12/10.
                    reportModel.StuCount = "0/0";
                    reportList.Add(reportModel);
                }
                strSql = new StringBuilder();
                // Returns one row per STUXB value present in the group. A group with students of
                // only one STUXB value leaves the other side of StuCount at 0.
                strSql.AppendFormat("SELECT STUXB,COUNT(STUID) FROM STU WHERE FLAG={0} AND BJ = {1} GROUP BY STUXB ORDER BY STUXB DESC ", Common.MAIN_FLAG, i);
                DataTable dtSexCount = DBHelperAccess.Query(strSql.ToString()).Tables[0];
                foreach (DataRow dr in dtSexCount.Rows)
                {
                    // Searches reportList for the row whose ClassName matches this group, because
                    // the average row was added above.
                    foreach (Report_ScoreModel model in reportList)
                    {
                        if (model.ClassName == i + "组")
                        {
                            if (Convert.ToBoolean(dr[0]) == false)
                            {
                                intSexCount = int.Parse(dr[1].ToString());
                                if (boyMax < intSexCount) boyMax = intSexCount;
                                // A boyMin of 0 means it is not set yet, so the first count seen
                                // becomes the minimum. Groups with no boys never lower it.
                                if (boyMin == 0)
                                    boyMin = intSexCount;
                                else
                                    if (boyMin > intSexCount) boyMin = intSexCount;
                                model.StuCount = model.StuCount.Replace("0/", intSexCount.ToString() + "/");
                            }
                            else
                            {
                                intSexCount = int.Parse(dr[1].ToString());
                                if (girlMax < intSexCount) girlMax = intSexCount;
                                // Tracks the girl minimum with the same rule: 0 means it is not
                                // set yet.
                                if (girlMin == 0)
                                    girlMin = intSexCount;
                                else
                                    if (girlMin > intSexCount) girlMin = intSexCount;
                                model.StuCount = model.StuCount.Replace("/0", "/" + intSexCount.ToString());
                            }
                        }
                    }
                }

            }
            strSql = new StringBuilder();
            // The final row holds, for each average column, the difference between the highest and
            // lowest group average. It covers students with a non-zero SUMSCORE, grouped by BJ.
            strSql.Append("SELECT MAX(S1)-MIN(S1), MAX(S2)-MIN(S2),MAX(S3)-MIN(S3),MAX(SM)-MIN(SM) FROM(SELECT ");
            strSql.Append("ROUND(AVG(SCORE1),2) AS S1,ROUND(AVG(SCORE2),2) AS S2,ROUND(AVG(SCORE3),2) AS S3,");
            strSql.AppendFormat("ROUND(AVG(SUMSCORE),2) AS SM FROM STU WHERE FLAG={0} AND SUMSCORE <> 0 GROUP BY BJ) T ", Common.MAIN_FLAG);
            DataTable dtResult = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            reportModel = new Report_ScoreModel();
            reportModel.ClassName = "统计最大差值";
            // An empty result, when there are no such students, becomes 0 instead of failing
            // float.Parse.
            reportModel.Score1 = float.Parse(dtResult.Rows[0][0].ToString() == string.Empty ? "0" : dtResult.Rows[0][0].ToString());
            reportModel.Score2 = float.Parse(dtResult.Rows[0][1].ToString() == string.Empty ? "0" : dtResult.Rows[0][1].ToString());
            reportModel.Score3 = float.Parse(dtResult.Rows[0][2].ToString() == string.Empty ? "0" : dtResult.Rows[0][2].ToString());
            reportModel.SumScore = float.Parse(dtResult.Rows[0][3].ToString() == string.Empty ? "0" : dtResult.Rows[0][3].ToString());
            // The final StuCount is the boy-count spread and the girl-count spread across groups.
            // For example, boys from 10 to 13 and girls always 9 give 3/0.
            reportModel.StuCount = (boyMax - boyMin).ToString() + "/" + (girlMax - girlMin).ToString();
            reportList.Add(reportModel);
            return reportList;
        }

        /// <summary>
        /// 获取班级科目平均报表
        /// </summary>
        /// <returns>班级科目平均报表</returns>
        public List<Report_ClassAvg> GetClassAvgReport()
        {
            List<Report_ClassAvg> reportList = new List<Report_ClassAvg>();
            StringBuilder strSql = new StringBuilder();
            // Score mode produces three rows per placed group, 科目1..3, from SCORE1..3. Every other
            // mode produces one row per group, labelled 科目1 but holding the SUMSCORE average.
            if (Common.MAIN_TYPE == Common.AUTOCLASS_SCORE)
            {
                strSql.Append("SELECT BJ,ROUND(AVG(SCORE1),2) AS A1,ROUND(AVG(SCORE2),2) AS A2,ROUND(AVG(SCORE3),2) AS A3 ");
                strSql.AppendFormat("FROM STU WHERE FLAG = {0} AND BJ IS NOT NULL GROUP BY BJ ORDER BY BJ", Common.MAIN_FLAG);
            }
            else
            {
                strSql.Append("SELECT BJ,ROUND(AVG(SUMSCORE),2) AS A1 ");
                strSql.AppendFormat("FROM STU WHERE FLAG = {0} AND BJ IS NOT NULL GROUP BY BJ ORDER BY BJ", Common.MAIN_FLAG);
            }
            DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            Report_ClassAvg reportModel;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                reportModel = new Report_ClassAvg();
                // Rows are ordered by BJ in the query, so the list comes out group by group, with
                // each group's course rows together.
                reportModel.ClassName = dt.Rows[i]["BJ"].ToString() + "组";
                reportModel.CourseName = "科目1";
                reportModel.AvgScore = double.Parse(dt.Rows[i]["A1"].ToString());
                reportList.Add(reportModel);
                if (Common.MAIN_TYPE == Common.AUTOCLASS_SCORE)
                {
                    reportModel = new Report_ClassAvg();
                    reportModel.ClassName = dt.Rows[i]["BJ"].ToString() + "组";
                    reportModel.CourseName = "科目2";
                    reportModel.AvgScore = double.Parse(dt.Rows[i]["A2"].ToString());
                    reportList.Add(reportModel);
                    reportModel = new Report_ClassAvg();
                    reportModel.ClassName = dt.Rows[i]["BJ"].ToString() + "组";
                    reportModel.CourseName = "科目3";
                    reportModel.AvgScore = double.Parse(dt.Rows[i]["A3"].ToString());
                    reportList.Add(reportModel);
                }
            }
            return reportList;
        }

        /// <summary>
        /// 获取班级总分段人数报表
        /// </summary>
        /// <returns>班级总分段人数报表</returns>
        public List<Report_ClassStuCount> GetClassStuCountReport()
        {
            List<Report_ClassStuCount> reportList = new List<Report_ClassStuCount>();
            Report_ClassStuCount reportModel;
            // Produces one row for each group and band pair. COUNT always returns one row, so zero
            // counts are included. Order and DOrder carry the group and band positions so the rows
            // can be sorted.
            List<string> slist = GetSectionList();
            string strSql = string.Empty;
            int classCount = Common.MAIN_CLASSES;
            int tempIntResult = 0;
            for (int i = 1; i <= classCount; i++)
            {
                for (int j = 0; j < slist.Count; j++)
                {
                    // Band bounds follow the same rule as GetClassCountGroup, so both methods
                    // agree on which band a score falls in.
                    if (j == 0)
                    {
                        strSql = string.Format("SELECT COUNT(STUID) FROM STU WHERE FLAG = {0} AND SUMSCORE BETWEEN {1} AND {2} AND BJ = {3}",
                                                                                        Common.MAIN_FLAG, slist[j].Split('-')[0], slist[j].Split('-')[1], i);
                    }
                    else
                    {
                        strSql = string.Format("SELECT COUNT(STUID) FROM STU WHERE FLAG = {0} AND SUMSCORE < {1} AND SUMSCORE >= {2} AND BJ = {3}",
                                                                                        Common.MAIN_FLAG, slist[j].Split('-')[0], slist[j].Split('-')[1], i);
                    }
                    DataTable dt = DBHelperAccess.Query(strSql).Tables[0];
                    foreach (DataRow dr in dt.Rows)
                    {
                        reportModel = new Report_ClassStuCount();
                        reportModel.ClassName = i.ToString() + "组";
                        reportModel.Order = i;
                        reportModel.DOrder = j;
                        reportModel.Mark = slist[j];
                        int.TryParse(dr[0].ToString(), out tempIntResult);
                        reportModel.StuCount = tempIntResult;
                        tempIntResult = 0;
                        reportList.Add(reportModel);
                    }
                }
            }
            return reportList;
        }

        /// <summary>
        /// 班级各科目各等第人数报表
        /// </summary>
        /// <returns>班级各科目各等第人数报表</returns>
        public List<Report_LevelClassStuCount> GetLevelStuCountReport()
        {
            List<Report_LevelClassStuCount> reportList = new List<Report_LevelClassStuCount>();
            Report_LevelClassStuCount reportModel;
            for (int i = 1; i <= Common.MAIN_CLASSES; i++)
            {
                // All three LEVEL columns are read for every group, whatever Common.MAIN_COURSES
                // is.
                for (int j = 1; j < 4; j++)
                {
                    // Placeholder {2} sits inside the column names, so j = 2 produces LEVEL2 in
                    // the SELECT, COUNT and GROUP BY. COUNT over a column skips nulls, so a null
                    // level group appears with an empty Mark and a count of 0.
                    string strSql = string.Format("SELECT LEVEL{2},COUNT(LEVEL{2}) FROM STU WHERE FLAG = {0} AND BJ = {1} GROUP BY LEVEL{2}",
                                                    Common.MAIN_FLAG, i, j);
                    DataTable dt = DBHelperAccess.Query(strSql).Tables[0];
                    foreach (DataRow dr in dt.Rows)
                    {
                        reportModel = new Report_LevelClassStuCount();
                        reportModel.ClassName = i.ToString() + "组";
                        reportModel.Level = "科目" + j.ToString();
                        reportModel.Mark = dr[0].ToString();
                        reportModel.StuCount = int.Parse(dr[1].ToString());
                        reportModel.Order = i;
                        reportList.Add(reportModel);
                    }
                }
            }
            return reportList;
        }

        /// <summary>
        /// 获取区间列表
        /// </summary>
        /// <returns>区间列表</returns>
        public List<string> GetSectionList()
        {
            List<string> slist = new List<string>();
            // Bands are held as high-low text that callers split on '-'. The top band starts at
            // 100 times the course count, for example 300-280 for three courses. Any other course
            // count returns an empty list, so the callers' band loops do nothing.
            switch (Common.MAIN_COURSES)
            {
                case 1:
                    slist.Add("100-80");
                    slist.Add("80-60");
                    slist.Add("60-40");
                    slist.Add("40-20");
                    slist.Add("20-0");
                    break;
                case 2:
                    slist.Add("200-180");
                    slist.Add("180-160");
                    slist.Add("160-140");
                    slist.Add("140-120");
                    slist.Add("120-100");
                    slist.Add("100-70");
                    slist.Add("70-40");
                    slist.Add("40-0");
                    break;
                case 3:
                    slist.Add("300-280");
                    slist.Add("280-260");
                    slist.Add("260-240");
                    slist.Add("240-220");
                    slist.Add("220-200");
                    slist.Add("200-170");
                    slist.Add("170-140");
                    slist.Add("140-100");
                    slist.Add("100-50");
                    slist.Add("50-0");
                    break;
                default:
                    break;
            }
            return slist;
        }

        /// <summary>
        /// 获取班级内的学生列表
        /// </summary>
        /// <param name="className">班级</param>
        /// <returns>班级内的学生列表</returns>
        public List<Report_StudentModel> GetClassStudentList(int className)
        {
            List<Report_StudentModel> studentList = new List<Report_StudentModel>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT STUID,STUXM,STUXB,SCORE1,SCORE2,SCORE3,SUMSCORE,");
            strSql.Append("IIF(ISNULL(LEVEL1),'',LEVEL1) AS L1,IIF(ISNULL(LEVEL2),'',LEVEL2) AS L2,IIF(ISNULL(LEVEL3),'',LEVEL3) AS L3");
            strSql.AppendFormat(",IIF(ISNULL(BJ),0,BJ) AS B,STUNO FROM STU WHERE FLAG = {0} AND BJ IS NOT NULL ", Common.MAIN_FLAG);
            // A className of 0 means every group. Only placed students, those with BJ not null,
            // are returned, ordered by BJ.
            if (className != 0)
            {
                strSql.AppendFormat("AND BJ = {0} ", className);
            }
            strSql.Append("ORDER BY BJ");
            DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            Report_StudentModel studentModel;
            float tempValue = 0f;
            foreach (DataRow dr in dt.Rows)
            {
                studentModel = new Report_StudentModel();
                // Order carries the numeric group so rows can be sorted, and ClassName adds the 组
                // suffix.
                studentModel.Order = int.Parse(dr["B"].ToString());
                studentModel.ClassName = dr["B"].ToString() + "组";
                studentModel.StuId = dr["STUID"].ToString();
                studentModel.StuName = dr["STUXM"].ToString();
                // STUXB true is shown as 女 and false as 男.
                studentModel.StuSex = Convert.ToBoolean(dr["STUXB"]) ? "女" : "男";
                // Missing scores read as 0 through TryParse. Null LEVEL values were already
                // replaced with empty text in the SQL.
                float.TryParse(dr["SCORE1"].ToString(), out tempValue);
                studentModel.Score1 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SCORE2"].ToString(), out tempValue);
                studentModel.Score2 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SCORE3"].ToString(), out tempValue);
                studentModel.Score3 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SUMSCORE"].ToString(), out tempValue);
                studentModel.SumScore = tempValue;
                studentModel.Level1 = dr["L1"].ToString();
                studentModel.Level2 = dr["L2"].ToString();
                studentModel.Level3 = dr["L3"].ToString();
                studentModel.StuNo = dr["STUNO"].ToString();
                studentList.Add(studentModel);
            }
            return studentList;
        }

        /// <summary>
        /// 获取班级内的学生列表
        /// </summary>
        /// <param name="searchStr">查询条件</param>
        /// <returns>班级内的学生列表</returns>
        public List<Report_StudentModel> GetClassStudentList(string searchStr)
        {
            List<Report_StudentModel> studentList = new List<Report_StudentModel>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT STUID,STUXM,STUXB,SCORE1,SCORE2,SCORE3,SUMSCORE,");
            strSql.Append("IIF(ISNULL(LEVEL1),'',LEVEL1) AS L1,IIF(ISNULL(LEVEL2),'',LEVEL2) AS L2,IIF(ISNULL(LEVEL3),'',LEVEL3) AS L3,");
            // Unlike the int overload, unplaced students are included here. The IIF turns their
            // null BJ into 0, so they get Order 0 and ClassName 0组.
            strSql.AppendFormat("IIF(ISNULL(BJ),0,BJ) AS B,STUNO FROM STU WHERE FLAG = {0} ", Common.MAIN_FLAG);
            if (!string.IsNullOrEmpty(searchStr))
            {
                // The search text matches any substring of STUXM or STUID.
                strSql.AppendFormat("AND (STUXM LIKE '%{0}%' OR STUID LIKE '%{0}%') ", SqlText(searchStr));
            }
            strSql.Append("ORDER BY BJ");
            DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            Report_StudentModel studentModel;
            float tempValue = 0f;
            foreach (DataRow dr in dt.Rows)
            {
                studentModel = new Report_StudentModel();
                studentModel.Order = int.Parse(dr["B"].ToString());
                studentModel.ClassName = dr["B"].ToString() + "组";
                studentModel.StuId = dr["STUID"].ToString();
                studentModel.StuName = dr["STUXM"].ToString();
                studentModel.StuSex = Convert.ToBoolean(dr["STUXB"]) ? "女" : "男";
                float.TryParse(dr["SCORE1"].ToString(), out tempValue);
                studentModel.Score1 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SCORE2"].ToString(), out tempValue);
                studentModel.Score2 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SCORE3"].ToString(), out tempValue);
                studentModel.Score3 = tempValue;
                tempValue = 0f;
                float.TryParse(dr["SUMSCORE"].ToString(), out tempValue);
                studentModel.SumScore = tempValue;
                studentModel.Level1 = dr["L1"].ToString();
                studentModel.Level2 = dr["L2"].ToString();
                studentModel.Level3 = dr["L3"].ToString();
                studentModel.StuNo = dr["STUNO"].ToString();
                studentList.Add(studentModel);
            }
            return studentList;
        }

        /// <summary>
        /// 获取学生表
        /// </summary>
        /// <param name="sex">男0 or 女1</param>
        /// <returns>学生表</returns>
        public DataTable GetStudentTable(int sex)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns unplaced students of one STUXB value with a non-zero SUMSCORE, highest
            // SUMSCORE first. SELECT * keeps every column, including the STUID and BJ that
            // InsertStudentClass reads.
            strSql.Append("SELECT * FROM STU WHERE BJ IS NULL ");
            strSql.AppendFormat("AND SUMSCORE <> 0 AND STUXB = {0} ", sex == 0 ? "FALSE" : "TRUE");
            strSql.AppendFormat("AND FLAG = {0} ORDER BY SUMSCORE DESC", Common.MAIN_FLAG);
            return DBHelperAccess.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 把学生写入分班表
        /// </summary>
        /// <param name="dtStudent">学生列表</param>
        public void InsertStudentClass(DataTable dtStudent)
        {
            StringBuilder strSql = new StringBuilder();
            // This part is added with Append, so {0} and {1} stay as literal placeholders. Only
            // the FLAG value is filled in now, and each row fills in BJ and STUID below.
            strSql.Append("UPDATE STU SET BJ={0} WHERE STUID = '{1}' ");
            strSql.AppendFormat("AND FLAG = {0}", Common.MAIN_FLAG);
            foreach (DataRow dr in dtStudent.Rows)
            {
                // Rows whose BJ is null or empty are skipped, so only students that were given a
                // group are written back.
                if (!string.IsNullOrEmpty(dr["BJ"].ToString()))
                {
                    DBHelperAccess.ExecuteSql(string.Format(strSql.ToString(), dr["BJ"].ToString(), SqlText(dr["STUID"].ToString())));
                }
            }
        }

        /// <summary>
        /// 获取总班级平均值
        /// </summary>
        /// <returns>总班级平均值</returns>
        public double[] GetAllCourseAvg()
        {
            int courses = Common.MAIN_COURSES;
            StringBuilder strSql = new StringBuilder();
            // Uses the same layout as GetCourseAvg: slots 0 to courses-1 hold the SCORE1..n
            // averages and the last slot holds the SUMSCORE average. Unlike GetCourseAvg, students
            // with SUMSCORE 0 are excluded and the values are doubles.
            double[] aryData = new double[courses + 1];
            string strData = string.Empty;
            int i;
            for (i = 1; i <= courses; i++)
            {
                strData += "ROUND(AVG(SCORE" + i.ToString() + "),2),";
            }
            strData += "ROUND(AVG(SUMSCORE),2)";
            strSql.AppendFormat("SELECT {0} FROM STU WHERE FLAG = {1} AND ", strData, Common.MAIN_FLAG);

            strSql.Append("SUMSCORE <> 0 ");

            DataTable dt = DBHelperAccess.Query(strSql.ToString()).Tables[0];
            // The aggregate normally returns one row. A null average arrives as empty text and is
            // stored as 0, and if no row comes back the array stays all zeros.
            if (dt.Rows.Count == 1)
            {
                for (i = 0; i <= courses; i++)
                {
                    aryData[i] = Convert.ToDouble(dt.Rows[0][i].ToString() == "" ? 0 : dt.Rows[0][i]);
                }
            }
            return aryData;
        }

        /// <summary>
        /// 获取是否已经分班
        /// </summary>
        /// <returns>是否已经分班</returns>
        public bool IsAutoClass()
        {
            // Takes the highest BJ in the active scheme. The method returns true when Scalar gives
            // non-empty text for it, which is taken to mean at least one student has a group.
            string strSql = string.Format("SELECT TOP 1 BJ FROM STU WHERE FLAG = {0} ORDER BY BJ DESC", Common.MAIN_FLAG);
            string strResult = DBHelperAccess.Scalar(strSql);
            return !string.IsNullOrEmpty(strResult);
        }
    }
}
