/*
 * Holds settings shared across the process and helpers that show message boxes. InitBaseInfo reads
 * the first row returned by DAL.GetCurrentAutoClassSet into the static MAIN_ fields, which any
 * caller can then read. Those fields are a snapshot: they change only when InitBaseInfo runs again
 * or a caller assigns them. ShowMessage picks a dialog by button count and message kind, and
 * returns the user's choice as a DialogResult.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace AutoClassLibrary
{
    public class Common
    {
        /// <summary>
        /// These mode labels are const, so their text is compiled into any calling assembly;
        /// changing one means rebuilding those callers too.
        /// </summary>
        public const string AUTOCLASS_SCORE = "初中分值版";
        public const string AUTOCLASS_LEVEL = "初中等第版";
        public const string AUTOCLASS_RANDOM = "小学随机版";
        public const string AUTOCLASS_PSCORE = "小学分值版";

        /// <summary>
        /// The grade letters A to D, each held as a one-character string.
        /// </summary>
        public const string LEVEL_A = "A";
        public const string LEVEL_B = "B";
        public const string LEVEL_C = "C";
        public const string LEVEL_D = "D";

        /// <summary>
        /// These are the dialog titles. Only ShowBox1 uses WARTITLE and ERRORTITLE; the two- and
        /// three-button dialogs always use INFOTITLE.
        /// </summary>
        private const string INFOTITLE = "系统提示";
        private const string WARTITLE = "系统警告";
        private const string ERRORTITLE = "系统错误";

        public const string EXINFO_1 = "学生编号";
        public const string EXINFO_2 = "学生姓名";
        public const string EXINFO_3 = "学生性别";
        public const string EXINFO_4 = "科目1";
        public const string EXINFO_5 = "科目2";
        public const string EXINFO_6 = "科目3";
        public const string EXINFO_7 = "等级1";
        public const string EXINFO_8 = "等级2";
        public const string EXINFO_9 = "等级3";

        /// <summary>
        /// LightRed is built from RGB 255,192,192. LightGrey follows the system scroll-bar color,
        /// so it changes with the user's display theme.
        /// </summary>
        public static Color LightRed = Color.FromArgb(255, 192, 192);
        public static Color LightGrey = System.Drawing.SystemColors.ScrollBar;

        /// <summary>
        /// InitBaseInfo fills this state for the current setting. MAIN_FLAG stays -1 until a
        /// settings row is found, and InitBaseInfo sets it back to -1 when none is returned.
        /// </summary>
        public static int MAIN_FLAG = -1;
        public static string MAIN_TYPE = string.Empty;
        public static int MAIN_CLASSES = 0;
        public static int MAIN_COURSES = 0;
        public static string MAIN_NAME = string.Empty;
        public static bool MAIN_DISABLED = false;
        public static int MAIN_MIN = 0;

        /// <summary>
        /// This shared list starts empty, and nothing in this class fills or clears it.
        /// </summary>
        public static List<string> MIN_EXT = new List<string>();

        /// <summary>
        /// btnNum picks the button set: 1 gives OK, 2 gives OK/Cancel or Yes/No, and 3 gives
        /// Yes/No/Cancel. Any other value falls back to 1. For example, ShowMessage(2, 2, text)
        /// shows Yes/No with a question icon and returns DialogResult.Yes or DialogResult.No.
        /// </summary>
        public static DialogResult ShowMessage(int btnNum, int infType, string contentStr)
        {
            switch (btnNum)
            {
                case 1:
                    return ShowBox1(infType, contentStr);
                case 2:
                    return ShowBox2(infType, contentStr);
                case 3:
                    return ShowBox3(infType, contentStr);
                default:
                    return ShowBox1(infType, contentStr);
            }
        }

        /// <summary>
        /// infType 1, 2 and 3 give the information, warning and error icon, each with its matching
        /// title. Any other value behaves as 1.
        /// </summary>
        private static DialogResult ShowBox1(int infType, string contentStr)
        {
            switch (infType)
            {
                case 1:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                case 2:
                    return MessageBox.Show(contentStr, WARTITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                case 3:
                    return MessageBox.Show(contentStr, ERRORTITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                default:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// infType 2 switches to Yes/No with a question icon; any other value gives OK/Cancel with
        /// an information icon. In both cases the first button is the default.
        /// </summary>
        private static DialogResult ShowBox2(int infType, string contentStr)
        {
            switch (infType)
            {
                case 1:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                case 2:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                default:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// infType is ignored here. Every call shows Yes/No/Cancel with Yes, the first button, as
        /// the default.
        /// </summary>
        private static DialogResult ShowBox3(int infType, string contentStr)
        {
            switch (infType)
            {
                default:
                    return MessageBox.Show(contentStr, INFOTITLE, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Only the first row is read, by column position 0 to 6, so the column order of the DAL
        /// query must match these assignments. int.Parse and bool.Parse throw if a column holds
        /// text they cannot parse.
        /// </summary>
        public static void InitBaseInfo()
        {
            DAL oDal = new DAL();
            DataTable oTable = oDal.GetCurrentAutoClassSet();
            if (oTable.Rows.Count > 0)
            {
                MAIN_FLAG = int.Parse(oTable.Rows[0][0].ToString());
                MAIN_NAME = oTable.Rows[0][1].ToString();
                MAIN_COURSES = int.Parse(oTable.Rows[0][2].ToString());
                MAIN_CLASSES = int.Parse(oTable.Rows[0][3].ToString());
                MAIN_DISABLED = bool.Parse(oTable.Rows[0][4].ToString());
                MAIN_TYPE = oTable.Rows[0][5].ToString();
                // An empty column is turned into "0" before parsing, and so is a database null,
                // whose ToString is empty. MAIN_MIN then becomes 0 instead of throwing.
                MAIN_MIN = int.Parse(oTable.Rows[0][6].ToString() == string.Empty ? "0" : oTable.Rows[0][6].ToString());
            }
            else
            {
                // Only MAIN_FLAG is reset; the other MAIN_ fields keep the values they already
                // held.
                MAIN_FLAG = -1;
            }
        }
    }
}
