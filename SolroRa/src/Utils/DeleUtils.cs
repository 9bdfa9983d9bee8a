/*
 * Declares delegate types for callbacks that take a JSON string, plain text, or a MessageIcomet.
 */
using SolroRa.Entities;

namespace SolroRa.Utils
{
    public class DeleUtils
    {
       /// <summary>
       /// The handler bound here supplies the int result.
       /// </summary>
       public delegate int DeleUpdateTeacher(string teacherJson);

        public delegate void DeleNotify(string content);

        public delegate void DeleNotifyEx(MessageIcomet message);


    }
}
