/*
 * Turns a ribbon button's label into the add-in's current semester and subject by looking up their
 * ids, and also offers a GUID helper.
 */
using System;
using System.Windows.Forms;

using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Utillity;
using SolroRa.Views;

namespace SolroRa.Interfaces
{
    public class FunctionUtil
    {
        public static DownLoadFileMessage msg;

        /// <summary>
        /// 生成一个新的GUID字符串
        /// </summary>
        public string getGuidID()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns true only when the lookup finds the label. A null result logs the failure and
        /// shows error FU001, while an exception is only logged, with no message box.
        /// </summary>
        public static bool RibbonButtonGaveMsg(string name)
        {
            // Runs before the try block, so an exception thrown here leaves the method instead of
            // reaching the catch below.
            ThisAddIn.lastLogin= GetWebMessage.LL("");
            try
            {
                XmlMsg result = GetWebMessage.FindCurrentID(name);
                if (result != null)
                {
                    // The label is split by position: the first two characters become the semester
                    // name and the next two the subject name, so 高中数学 gives 高中 and 数学. A label
                    // shorter than four characters throws here and ends in the catch, returning
                    // false.
                    ThisAddIn._currentSemester = new Semester
                    {
                        SemesterId = result.XdID,                        
                        SemesterName = name.Substring(0, 2)
                    };
                    ThisAddIn._currentSubject = new Subject
                    {
                         SubjectId = result.XkID,
                        SubjectName = name.Substring(2,2)
                    };
                    return true;
                }
                else
                {
                    InfoLog.write("使用学科名称获取学段与学科ID信息失败", true);
                    MessageBox.Show("错误代码FU001:从服务器获取信息失败！");
                    return false;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return false;
            }
        }
    }
}
