/*
 * Plain data classes: a Subject with an id, a name and a list of Scheme objects, and a Semester
 * with an id, a name and a thumbnail string.
 */
using System.Collections.Generic;

namespace SolroRa.Interface
{
    public class Subject
    {
        public string SubjectId { get; set; }
        public string SubjectName { get; set; }
        public List<Scheme> lstSchemes { get; set; }
    }

    public class Semester
    {
        public string SemesterId { get; set; }
        public string SemesterName { get; set; }
        public string SemesterThumbUrl { get; set; }
    }
}
