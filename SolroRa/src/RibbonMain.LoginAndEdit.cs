/*
 * Handles the ribbon's login, logout, "edit selected object" and design-mode buttons for a Word or
 * PowerPoint add-in, and holds the static state those handlers share. Login and logout walk every
 * ribbon tab whose Tag is an object[] of id, base URL, scheme array (id, name, switch flag), cloud
 * type and a numeric kind. They show or hide groups by comparing each group's StructsObject
 * Scheme_id with the tab's scheme id. Logout first clears all custom task panes through
 * removePanel. The edit handler reads parameters from the selected object and looks up its
 * resource online or in the local store, depending on isCacheFlag. It then downloads the tool file
 * under materialPath if it is absent and opens it in the shared SubjectToolUserControl.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Management;
using SolroRa.Utillity;
using SolroRa.Controls;
using SolroRa.Interface;
using SolroRa.Views;
using Microsoft.Office.Tools.Ribbon;
using System.Timers;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using SolroRa.Model;
using System.Drawing.Printing;
using Microsoft.Office.Interop.Word;

namespace SolroRa
{
	 public partial class RibbonMain : RibbonBase
	 {
		 public static string appname="";
	   public static int licensetype= 0;

	   public static string serviceURL="";
	
	   public static bool resourceIsOnline = false;
	  
	   public static string macAddress = "";

	   /// <summary>
	   /// When false, editFlash opens no new editor; it only hands the running tool process to
	   /// DSUtillity.HandleProcess and returns.
	   /// </summary>
	   public static bool threadflag =true;

	   private static bool _changePanel=true;

	   /// <summary>
	   /// removePanel points this at each pane while removing it and then sets it back to null, so
	   /// it is null once removal finishes.
	   /// </summary>
	   public static Microsoft.Office.Tools.CustomTaskPane myTaskPane = null;
	   public static System.Data.DataSet tempds=new System.Data.DataSet();
	
	   /// <summary>
	   /// editFlash stores tool files under this root as &lt;root&gt;\&lt;first two chars of
	   /// file_id&gt;\&lt;file_id&gt;\&lt;file_id&gt;.&lt;format&gt;.
	   /// </summary>
	   public static string materialPath="";  //存放OFFICE插件信息路径
	   public static string officePath="";
	   public static string appDataPath="";
	   public static string officePath1="";
	   public static string thumbsPath="";
	   public static ArrayList errorList=new ArrayList();
	   public static bool exceptionFlag=false;
	   public static int isSocket = 0;   //是否完成socket
	   public static bool productTypeFlag = false;  //产品类型声明
	   public static System.Net.IPEndPoint ipEndP = null;
	   public static string serviceMaterial = "";
	   public static string installPath="";
	   public static bool messageFlag = false;
	   public static bool cloudDownFlag = false;
	   public static string cloudMaterialPath="";
	   public static bool loginFlag=false;
	   public static string protocol="http://";

	   

	   public static ArrayList loginChangeStateBtnList=new ArrayList();
	   public static ArrayList loginChangeXKGJStateBtnList=new ArrayList();
	   public static ArrayList xkCacheStateBtnList=new ArrayList();//存储学科工具正常状态的按钮,缓存登录的时候会禁用，解禁的时候使用
	   public static ArrayList loginTBtnList=new ArrayList();
	   public static ArrayList ribbonGroupList=new ArrayList();

	   private static  String info = string.Empty;
	   public static  String _secondaryInfo = string.Empty;
	   private static String mark = string.Empty;
	   private static bool isRightProcess = false;
       private delegate void ShowTabFunction(object obj);

       /// <summary>
       /// Also decides where editFlash looks up resources (sqllite_bll instead of GetWebMessage)
       /// and which control's proc it hands off.
       /// </summary>
       public static bool isCacheFlag=false;//是否是缓存上课
	   public static ArrayList xkBtnTemp=new ArrayList();  //缓存的案例按钮
	   public static RibbonGallery switchBtn=null;  //版本切换按钮

	   public static System.Collections.ArrayList personList=null;//该学科学校的教师列表

	   public static System.Collections.ArrayList personListCache=null;//该学科学校的教师列表

	   public static bool debugEnvironmentFlag=false;//调试环境的值"debugEnvironmentFlag"
	   public static string envirKey="";//暗号，是调试环境就不验证暗号
	   public static CloudConfigInforLibrary.InforModel list = null;//config文件映射类

	   public static int ltimeout=1000;  //(恢复到默认)应该是连接服务器超时设置
	   /// <summary>
	   /// editFlash records this tab's Label with the resource title when ResUseRecord is "true",
	   /// so it must be set before that path runs.
	   /// </summary>
	   public static Microsoft.Office.Tools.Ribbon.RibbonTab tmpTab=null;
	   /// <summary>
	   /// editFlash fills this by reference through CheckSelectIsEvredorTool and resets it to empty
	   /// after the editor is loaded.
	   /// </summary>
	   public static string wordtype="";


		 /// <summary>
		 /// Shows the login dialog owned by the active Word or PowerPoint window. On success, each
		 /// tagged tab shows only its current scheme's groups, and the login group switches to its
		 /// post-login buttons.
		 /// </summary>
		 private void userLoginEvent(object sender, RibbonControlEventArgs e)
		 {
			 UserLogin login1 = new UserLogin();
			 if (Globals.ThisAddIn.Owner == (int)PlatformType.MicrosoftWord)
             {
				 login1.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
             }
             else
             {
				 login1.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
             }
           
			 // If the dialog did not set Loginflag, nothing on the ribbon is changed.
			 if (!login1.Loginflag)
             {
                 return;
             }
             foreach (Microsoft.Office.Tools.Ribbon.RibbonTab tab in this.Tabs)
             {
                 // Tabs without an object[] Tag are skipped. The Tag starts with id and base URL,
                 // followed by a scheme array of scheme_id, scheme_name and canswitch.
                 object[] ribbonlist = (object[])tab.Tag;
                  if(ribbonlist!=null){
                 string id = ribbonlist[0].ToString();

                 string baseurl = ribbonlist[1].ToString();
                 object[] scheme = (object[])ribbonlist[2];
                 string scheme_id = scheme[0].ToString();
                 string scheme_name = scheme[1].ToString();
                 int canswitch = Convert.ToInt32(scheme[2]);


                 foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in tab.Groups)
                 {
                     // Only groups tagged with a StructsObject take part here. For example, with
                     // tab scheme_id "5", a group whose Scheme_id is "5" is shown and one with "6"
                     // is hidden.
                     if (group.Tag != null)
                     {
                         StructsObject xk = (StructsObject)group.Tag;
                         String groupId = xk.Scheme_id;
                         if (groupId.Equals(scheme_id))
                         {
                             group.Visible = true;
                         }
                         else
                         {
                             group.Visible = false;
                         }
                         // A group labelled with the scheme name is hidden again when canswitch is
                         // 1, overriding the visibility set just above.
                         if (group.Label.Equals(scheme_name))
                         {
                             if (canswitch == 1)
                             {
                                 group.Visible = false;
                             }
							 group.ResumeLayout();
                             group.PerformLayout();

                             tab.ResumeLayout();
                             tab.PerformLayout();
                         }
                     }
					 // In the login group, the login button is hidden and every other button is
					 // shown. This check runs for all groups, tagged or not, and treats every item
					 // as a RibbonButton.
					 if(group.Label.Equals("登录")){
                       foreach (Microsoft.Office.Tools.Ribbon.RibbonButton btn1 in group.Items)
                       {
                           if (btn1.Label.Equals("登录"))
                           {
                                btn1.Visible = false;
                           }
			              else
                          {
                               btn1.Visible = true;
                           }
                       }
					 }
                 }
                 // Layout is resumed once per tab, after all of its groups have been changed.
                 tab.ResumeLayout(false);
                 tab.PerformLayout();
                 this.ResumeLayout(false);
				 
				 }
 }
          
		 }


		 /// <summary>
		 /// Logs out by clearing all task panes. Then, on each cloud tab, it hides every tagged
		 /// group and leaves only the login button visible, in the login group of the current
		 /// scheme.
		 /// </summary>
		 private void userLoginOutEvent(object sender, RibbonControlEventArgs e)
		 {
		    string strResponse="";
		    try
			{
			   InfoLog.write("注销接口返回信息： "+strResponse,true); 

			}catch(Exception ex)
 			{
		       InfoLog.write("注销异常： "+ex.Message+" "+strResponse,true); 

			}
				
		      // Panes are removed before the ribbon changes; this also resets userCtrl.
		      removePanel();
   
			 foreach (Microsoft.Office.Tools.Ribbon.RibbonTab tab in this.Tabs)
             {
                 object[] ribbonlist = (object[])tab.Tag;
                 if(ribbonlist!=null){
		         string cloudtype=ribbonlist[3].ToString();
		         int isZongXiao=Convert.ToInt32(ribbonlist[4]);
			   // Tabs whose cloud type is "local", or whose fifth Tag entry is 3, keep their
			   // groups unchanged on logout.
			   if (cloudtype.Equals("local") || isZongXiao == 3 ){
		               continue ;
		         }
                 string id = ribbonlist[0].ToString();
                 string baseurl = ribbonlist[1].ToString();
                 object[] scheme = (object[])ribbonlist[2];
                 string scheme_id = scheme[0].ToString();
                 string scheme_name = scheme[1].ToString();
                 int canswitch = Convert.ToInt32(scheme[2]);
                 foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in tab.Groups)
                 {
                     if (group.Tag != null)
                     {
                         // Every tagged group is hidden first; the login group is made visible
                         // again below only when its scheme matches the tab's.
                         group.Visible = false;
                     }

                     if (group.Label.Equals("登录"))
                     {
                         // The login group's Tag is read as a StructsObject whose Scheme_id
                         // decides whether the login button and group reappear.
                         StructsObject xk = (StructsObject)group.Tag;
                         String xkID = xk.Scheme_id;
                         foreach (Microsoft.Office.Tools.Ribbon.RibbonButton btn1 in group.Items)
                         {
							if (btn1.Label.Equals("登录"))
                             {
                                 //组里有登录按钮的时候判断并显示
                                 if (xkID.Equals(scheme_id))
                                 {
                                     btn1.Visible = true;
                                     group.Visible = true;
                                 }

                             }
							else
                             {
                                 btn1.Visible = false;
                             }
                         }

 
                     }
                 }
                 tab.ResumeLayout(false);
                 tab.PerformLayout();
                 this.ResumeLayout(false);
				 }
             }
		 }

		 /// <summary>
		 /// Reopens the editor for a tool object selected in the document. It requires a logged-in
		 /// session (non-null Cookiemsg) and parses the selection's parameter string. It then
		 /// resolves and, if needed, downloads the tool file, and passes loadEditTool an edit URL
		 /// carrying the object's size and position.
		 /// </summary>
		 private void editFlash(object sender ,RibbonControlEventArgs e){
			 if (Interface.GetWebMessage.Cookiemsg == null){
				 System.Windows.Forms.MessageBox.Show("用户登录后，才能使用\"编辑选中对象\"功能！", "编辑提示");
				 return;
			 }

	     // When threadflag is false, the current tool process of the cached or online control is
	     // passed to HandleProcess and the handler returns; any exception there is ignored.
	     if(!threadflag)
			 {
			  try
			   {
                 if (!isCacheFlag)
                 {
				   if (SubjectToolUserControl.proc != null)
					{
					   Utillity.DSUtillity.HandleProcess(SubjectToolUserControl.proc);
					 }
                 }
                 else
                 {

                     if (SubjectToolUserControlCache.proc != null)
                     {
                         Utillity.DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                     }

                 }
			  }catch{}
			   return;
			}

           string CaseFoldername = "";
		   float LiveVideoW = 0;
		   float LiveVideoH = 0;
		   float CaseTop = 0;
		   float CaseLeft =0;

		   InfoLog.write("editFlash方法 进入编辑事件,准备启动CheckSelectIsEvredorTool", true);  
		   // CheckSelectIsEvredorTool fills the parameter string, size, position and wordtype by
		   // reference; when it returns false, the user is told that only tool images or
		   // animations can be edited.
		   if (Controls.OfficeEdit.CheckSelectIsEvredorTool(ref CaseFoldername, ref LiveVideoW, ref LiveVideoH, ref CaseTop, ref CaseLeft, ref wordtype))
		   {
              // Takes the text between "&tempresouceid=" and "&id=", so both markers must appear
              // in that order. For example, "...&tempresouceid=r42&id=7" gives "r42"; if a marker
              // is missing, Substring throws.
              string tempresouceid = CaseFoldername.Substring(CaseFoldername.IndexOf("&tempresouceid=") + "&tempresouceid=".Length, CaseFoldername.IndexOf("&id=") - CaseFoldername.IndexOf("&tempresouceid=") - "&tempresouceid=".Length); ;

			   //取出案例的资源ID
			   InfoLog.write("使用案例ID查询最新编辑工具ID", true); 
               ResourceByChar_List res=null;
               // Cached mode looks the resource up in the local store; otherwise the lookup goes
               // through the web service.
               if (!isCacheFlag) {
                   res = GetWebMessage.GetResourceByChar(tempresouceid);
               }
               else {
                   res = sqllite_bll.GetResourceByChar(tempresouceid);
               }
			   // A null result from either lookup, or one without resource info, stops the edit here.
			   if (res == null || res.res_info == null)
			   {
			       MessageBox.Show("错误代码RM007：获取资源信息失败！", "提示");
			       return;
			   }
			   string file_id = res.res_info.file_id;	
			   // Files are bucketed by the first two characters of file_id, which therefore needs
			   // at least two characters. For example, file_id "ab123" with format "x" gives
			   // materialPath\ab\ab123\ab123.x, and cotDir is its folder.
			   string resPathTemp = materialPath + "\\" + file_id.Substring(0, 2) + "\\" + file_id + "\\" + file_id + "." + res.res_info.resource_format;
			   string cotDir = materialPath + "\\" + file_id.Substring(0, 2) + "\\" + file_id;
               string url = "";

			    // A use record is saved only when ResUseRecord is exactly "true"; a failure is
			    // logged and does not stop the edit.
			    if(ThisAddIn.ResUseRecord.Equals("true"))
                {
			        try{
                       SolroRa.Utillity.DSUtillity.SaveResUseRecord(res.res_info.resource_title,"教学工具二次编辑:" + res.res_info.resource_title,tmpTab.Label);
			        }catch(Exception ere)
                    {
			          InfoLog.write( ere.Message,true);
			        }
			    }

               try
               {
                   // When the tool file is missing, its folder is created and the file is
                   // downloaded from the service material path. The URL uses the same
                   // two-character bucket and the name file_id + ".dws"; a failed download shows
                   // RM006 and stops.
                   if (!File.Exists(resPathTemp))
                   {
                       InfoLog.write("案例编辑工具不存在，需重新下载", true); 
                       if (res != null && res.res_info != null)
                       {
                           if (!File.Exists(resPathTemp))
                           {
                               InfoLog.write("新获取信息的案例编辑工具不存在，需重新下载",true); 
                               if (!Directory.Exists(cotDir))
                                   Directory.CreateDirectory(cotDir);
                               DSUtillity ds = new DSUtillity();
                               string httpUrl = SolroRa.Utillity.DSUtillity.GetServiceMaterialPath() + file_id.Substring(0, 2) + "/" + file_id + ".dws?flag=download";
                               InfoLog.write("下载编辑工具路径为：" + httpUrl,true); 
				           	if (!ds.httpDownFileShowPercentage(httpUrl, resPathTemp))
				           	{
                                   MessageBox.Show("错误代码RM006：下载编辑工具失败！", "提示"); return;
				           	}

                           }
                           else
                           {
                               InfoLog.write("新获取信息的案例编辑工具已经存在，直接使用"+ resPathTemp,true); 
                           }
                       }
                       else
                       {
                           MessageBox.Show("错误代码RM007：获取资源信息失败！", "提示");
                           return;
                       }

                   }
				   else
				   {
				          InfoLog.write("案例编辑工具已经存在，直接使用"+ resPathTemp,true); 

				   }
               }
               catch(Exception ex)
               {
                   // Exceptions while checking or downloading are only logged, so the editor is
                   // still opened with the path resPathTemp holds.
                   InfoLog.write("点击编辑 开始下载资源工具异常"+ex.Message,true); 

               }
			   
               // The control is created on first use and reused for later edits.
               if (subjectControl == null)
                   subjectControl = new SubjectToolUserControl();
			   string outName="编辑工具";

			   InfoLog.write("editFlash方法 返回的路径" + url, true);

			   string generationType;	
			   try
               {
                   // generationType is the text between "&generationtype=" and "&tempresouceid=";
                   // for example, "&generationtype=2&tempresouceid=r42" gives "2". If parsing
                   // throws, "1" is used instead.
                   generationType = CaseFoldername.Substring(CaseFoldername.IndexOf("&generationtype=") + "&generationtype=".Length, CaseFoldername.IndexOf("&tempresouceid=") - CaseFoldername.IndexOf("&generationtype=") - "&generationtype=".Length);
			    }
			   catch
               {
			       InfoLog.write("工具的生成类型错误！",true);
			       generationType = "1";
			    }
			    

			   InfoLog.write("editFlash方法 开始按照路径来找寻工具" + url, true);
			   // Marks the call as a second edit and appends the object's size and position. For
			   // example, width 320, height 240, top 10 and left 20 give
			   // "editorAgain=true&twoeditionW=320&twoeditionH=240&editorTop=10&editorLeft=20". A
			   // string without "editorAgain=false" passes through unchanged.
			   url=CaseFoldername.Replace("editorAgain=false", "editorAgain=true&twoeditionW=" + LiveVideoW + "&twoeditionH=" + LiveVideoH + "&editorTop=" + CaseTop + "&editorLeft=" + CaseLeft);
			   
			   //强制对8.2.2.135的工具转码,保证不会使用错误的版本,现已经不生成错误版本了
			   string realRes="";
			   // When getRealRes reports a substitute file, its path replaces the one resolved
			   // above.
			   if(Views.XpanelUserControl.getRealRes(resPathTemp,ref realRes)){
			   		resPathTemp=realRes;
			   }

			   subjectControl.loadEditTool(resPathTemp, url, outName, generationType ,true,tempresouceid,"1");
               InfoLog.write("editFlash方法 弹出工具完毕",true);
               // Clears the document type that CheckSelectIsEvredorTool filled in, so the next
               // edit starts empty.
               wordtype = "";
		   }
		   else
		   {
               System.Windows.Forms.MessageBox.Show("\"编辑选中对象\"，只对学科工具生成的\"图片对象\"或\"动画对象\"进行编辑！", "编辑提示");

   
		   }
		   InfoLog.write("editFlash方法 判断失败", true);
		 
			

		 }


		 //设计到教学选 中方法
		 private void toDesign(object sender, RibbonControlEventArgs e){
			 // The sender must be a toggle button. Its checked state is copied to every button in
			 // ThisAddIn.bfCheckList, so all design toggles agree; the handler works on Word's
			 // active document only.
			 RibbonToggleButton toggleButton = sender as RibbonToggleButton;
             bool IsChecked = toggleButton.Checked;

             Microsoft.Office.Interop.Word.Document MyDocument = Globals.ThisAddIn.WordApplication.ActiveDocument;


             for (int i = 0; i < ThisAddIn.bfCheckList.Count; i++)
             {
                 RibbonToggleButton controlButton_1 = ThisAddIn.bfCheckList[i] as RibbonToggleButton;
                 controlButton_1.Checked = IsChecked;

             }

             // ToggleFormsDesign flips the mode rather than setting it, so it is called only when
             // FormsDesign differs from the requested state. For example, a checked button with
             // design mode already on makes no call.
             bool isPrepare = MyDocument.FormsDesign;
             if (IsChecked)
             {
             	if(!isPrepare){
             		MyDocument.ToggleFormsDesign();
             	}
             }
             else
             {
             	if(isPrepare){
             		MyDocument.ToggleFormsDesign();
             	}
             }
		 }

		 /// <summary>
		 /// Removes every custom task pane of the add-in and clears userCtrl; the Word and
		 /// PowerPoint branches do the same work.
		 /// </summary>
		 public void removePanel(){
		  if (Globals.ThisAddIn.Owner == (int)PlatformType.MicrosoftWord)
          {

				int wordCount = Globals.ThisAddIn.CustomTaskPanes.Count;
				for (int i = 0; i < wordCount; i++)
				{
				   // Always takes index 0 because each Remove shifts the remaining panes down, and
				   // the count is read once before the loop. For example, 3 panes means three
				   // removals of the first item.
				   Microsoft.Office.Tools.CustomTaskPane cpwTmp = Globals.ThisAddIn.CustomTaskPanes[0];
                   myTaskPane = cpwTmp;
				   Globals.ThisAddIn.CustomTaskPanes.Remove(cpwTmp);
				   myTaskPane = null;
				}
          }
          else
         {
	               int pptCount = Globals.ThisAddIn.CustomTaskPanes.Count;
				   for (int i = 0; i < pptCount; i++)
				   {
				       Microsoft.Office.Tools.CustomTaskPane cpwTmp = Globals.ThisAddIn.CustomTaskPanes[0];
                       myTaskPane = cpwTmp;
				       Globals.ThisAddIn.CustomTaskPanes.Remove(cpwTmp);
				       myTaskPane = null;
				   }
		 }
		 userCtrl=null;
	  
		 }


     }

}
