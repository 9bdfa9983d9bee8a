/*
 * Bundles what one thumbnail entry carries: an untyped ArrayList, an id, a position index, a local
 * image path, the ListViewItem that shows it and a ShowFormatTeacher view. The string and list
 * properties start non-null, while Item and STeacher start as null.
 */
using System.Collections;
using AlvaVo.Views;
using System.Windows.Forms;

namespace AlvaVo.Model
{
    public class ThumbObject
    {
    	private ArrayList thumbStrList = new ArrayList();
    	private string thumbID = "";
    	private int indexPosition;
    	private string imageLocalPath = "";
    	private ListViewItem item;
    	private ShowFormatTeacher sTeacher;
    	
		public ArrayList ThumbStrList {
			get { return thumbStrList; }
			set { thumbStrList = value; }
		}
		public string ThumbID {
			get { return thumbID; }
			set { thumbID = value; }
		}
		public int IndexPosition {
			get { return indexPosition; }
			set { indexPosition = value; }
		}
		public string ImageLocalPath {
			get { return imageLocalPath; }
			set { imageLocalPath = value; }
		}
		public ListViewItem Item {
			get { return item; }
			set { item = value; }
		}
		public ShowFormatTeacher STeacher {
			get { return sTeacher; }
			set { sTeacher = value; }
		}
		
		/// <summary>
		/// An auto-property kept apart from ImageLocalPath; it starts as null, not as an empty
		/// string.
		/// </summary>
		public string localFilePath {
			get;
			set;
		}
    }
}
