/*
 * Holds a student count for one class under a text Mark, plus two integer ordering values, Order
 * and DOrder, all as plain settable properties without validation.
 */
namespace AutoClassLibrary
{
    public class Report_ClassStuCount
    {
        private string _className;

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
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
        /// <summary>
        /// DOrder is separate from Order, and nothing in this class relates the two or keeps them
        /// consistent.
        /// </summary>
        private int _dOrder;

        public int DOrder
        {
            get { return _dOrder; }
            set { _dOrder = value; }
        }
    }
}
