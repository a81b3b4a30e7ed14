/*
 * Holds the average score for one class and course pair as plain settable properties, with no
 * validation, as one row of data for a class-average report.
 */
namespace AutoClassLibrary
{
    public class Report_ClassAvg
    {
        private string _className;

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        private string _courseName;

        public string CourseName
        {
            get { return _courseName; }
            set { _courseName = value; }
        }
        private double _avgScore;

        public double AvgScore
        {
            get { return _avgScore; }
            set { _avgScore = value; }
        }
    }
}
