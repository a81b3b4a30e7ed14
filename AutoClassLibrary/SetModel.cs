/*
 * Holds one settings record as public fields, with no behavior and no defaults beyond C# zero
 * values.
 */
namespace AutoClassLibrary
{
    public class SetModel
    {
        public int FID;
        public string FName;
        public bool FCurrent;
        public int FCourse;
        public int FClass;
        public string FType;
        public bool FFlag;
        public int FMin;
    }
}
