/*
 * Holds a student count for one class at one grade level under a text Mark, with an integer Order,
 * as plain settable properties. It has the same fields as Report_ClassStuCount plus Level, but
 * without DOrder.
 */
namespace AutoClassLibrary
{
    public class Report_LevelClassStuCount
    {
        private string _className;

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }
        private string _level;

        public string Level
        {
            get { return _level; }
            set { _level = value; }
        }

        private string _mark;

        public string Mark
        {
            get { return _mark; }
            set { _mark = value; }
        }
        private int _stuCount;

        public int StuCount
        {
            get { return _stuCount; }
            set { _stuCount = value; }
        }
        private int _order;

        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
}
