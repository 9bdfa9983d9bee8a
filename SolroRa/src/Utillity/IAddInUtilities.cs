/*
 * COM-visible interface through which a script host calls into the add-in: one method takes a user
 * name and an auth token, and the other two take nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.InteropServices;

namespace SolroRa.Utillity
{
    /// <summary>
    /// The ComVisible attribute has been added to make this interface accessible
    /// to JavaScript.
    /// </summary>
    [ComVisible(true)]
    public interface IAddInUtilities
    {
        void StartFromALIWeb(String user_name, String auth_token);
        void ShowEXM();
        void ClosePane();
    }
}
