/*
 * A plain holder of three settable strings: an id, a name and a thumbnail URL.
 */
namespace AlvaVo.Interface
{
    //已登录的教材版本 
    public class Semester
    {
        public string SemesterId { get; set; }
        public string SemesterName { get; set; }
        public string SemesterThumbUrl { get; set; }
    }
}
