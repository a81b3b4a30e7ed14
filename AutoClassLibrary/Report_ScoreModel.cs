/*
 * Holds score figures for one class: five float scores, a float SumScore and a student count, all
 * as plain settable properties with no checks.
 */
namespace AutoClassLibrary
{
    public class Report_ScoreModel
    {
        private string _ClassName;

        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; }
        }
        /// <summary>
        /// The score fields are float, so a value such as 0.1 is stored only approximately.
        /// SumScore is a plain field and is not computed from Score1 to Score5 here.
        /// </summary>
        private float _Score1;

        public float Score1
        {
            get { return _Score1; }
            set { _Score1 = value; }
        }
        private float _Score2;

        public float Score2
        {
            get { return _Score2; }
            set { _Score2 = value; }
        }
        private float _Score3;

        public float Score3
        {
            get { return _Score3; }
            set { _Score3 = value; }
        }
        private float _Score4;

        public float Score4
        {
            get { return _Score4; }
            set { _Score4 = value; }
        }
        private float _Score5;

        public float Score5
        {
            get { return _Score5; }
            set { _Score5 = value; }
        }
        private float _SumScore;

        public float SumScore
        {
            get { return _SumScore; }
            set { _SumScore = value; }
        }
        /// <summary>
        /// StuCount is a string here, unlike the int StuCount of Report_ClassStuCount, so callers
        /// must parse it before doing arithmetic.
        /// </summary>
        private string _StuCount;

        public string StuCount
        {
            get { return _StuCount; }
            set { _StuCount = value; }
        }

    }
}
