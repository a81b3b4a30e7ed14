/*
 * Holds one student's report line as plain settable properties: identity and sex as strings, three
 * float scores, three grade strings, the class name, a total and an integer Order. Nothing here
 * derives SumScore or Order from the other fields, so whoever builds the object must set them
 * consistently.
 */
namespace AutoClassLibrary
{
    public class Report_StudentModel
    {
        private string _stuId;

        public string StuId
        {
            get { return _stuId; }
            set { _stuId = value; }
        }
        private string _stuName;

        public string StuName
        {
            get { return _stuName; }
            set { _stuName = value; }
        }
        /// <summary>
        /// Sex is text here, while StudentModel keeps it as the bool STUXB, so moving data between
        /// the two needs a conversion.
        /// </summary>
        private string _stuSex;

        public string StuSex
        {
            get { return _stuSex; }
            set { _stuSex = value; }
        }
        private float _score1;

        public float Score1
        {
            get { return _score1; }
            set { _score1 = value; }
        }
        private float _score2;

        public float Score2
        {
            get { return _score2; }
            set { _score2 = value; }
        }
        private float _score3;

        public float Score3
        {
            get { return _score3; }
            set { _score3 = value; }
        }
        /// <summary>
        /// Level1 to Level3 accept any string; nothing limits them to the Common.LEVEL_A to LEVEL_D
        /// letters.
        /// </summary>
        private string _level1;

        public string Level1
        {
            get { return _level1; }
            set { _level1 = value; }
        }
        private string _level2;

        public string Level2
        {
            get { return _level2; }
            set { _level2 = value; }
        }
        private string _level3;

        public string Level3
        {
            get { return _level3; }
            set { _level3 = value; }
        }
        private string _className;

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }
        private float _sumScore;

        public float SumScore
        {
            get { return _sumScore; }
            set { _sumScore = value; }
        }
        private int order;

        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        /// <summary>
        /// StuNo is a string separate from StuId, and neither is checked against or derived from
        /// the other.
        /// </summary>
        private string _stuNo;

        public string StuNo
        {
            get { return _stuNo; }
            set { _stuNo = value; }
        }
    }
}
