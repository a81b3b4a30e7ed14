/*
 * Holds one student's data as public mutable fields: identity, several bool flags, five float
 * scores and their total, and three grade strings.
 */
namespace AutoClassLibrary
{
    public class StudentModel
    {
        public string STUID;
        public string STUXM;
        public bool STUXB;
        public int FLAG;
        public bool OPFLAG;
        public bool STUFLAG;
        public float SCORE1;
        public float SCORE2;
        public float SCORE3;
        public float SCORE4;
        public float SCORE5;
        public float SUMSCORE;
        public string LEVEL1;
        public string LEVEL2;
        public string LEVEL3;
        public int BJ;
        public bool TFLAG;
    }
}
