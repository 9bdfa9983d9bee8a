/*
 * Carries a semester's id, name and thumbnail URL as unvalidated strings, plus a delegate type for
 * teacher-JSON callbacks that return an int.
 */
namespace MiveTix.entities
{
    public class Semester
    {
        public string SemesterId
        {
            get;
            set;
        }

        public string SemesterName
        {
            get;
            set;
        }

        public string SemesterThumbUrl
        {
            get;
            set;
        }
    }
    public class DeleUtils
    {
        public delegate int DeleUpdateTeacher(string teacherJson);
    }
}
