/*
 * Business layer over the SQLite DAL held in sqllite_dal: each method queries the DAL and copies
 * DataRow columns into entity objects as strings. Tree nodes become CalteDex, a page of resources
 * becomes ZY_List with paging numbers computed here, a scheme becomes a list of at most one item,
 * and a single resource becomes Toolres_List or ResourceByChar_List. Most methods catch
 * exceptions, log the message through InfoLog and return null, so callers must treat null as
 * failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Utillity;
using System.Data;

namespace SolroRa.SqlLiteUtil
{
    public class BLL
    {
        /// <summary>
        /// Public and created along with the BLL, so each BLL instance has its own DAL and callers
        /// can reach it directly.
        /// </summary>
        public DAL sqllite_dal = new DAL();
        //数据库查询相关方法
        //根据父节点获取当前所有子节点
        internal List<CalteDex> GetToolStructures(string id)
        {
            List<CalteDex> list = new List<CalteDex>();
            // This DAL call sits outside the try, so its exceptions reach the caller instead of
            // being logged.
            DataRow[] rows = sqllite_dal.GetToolStructures(id);
            try
            {
                if (rows != null)
                {
                    foreach (DataRow row in rows)
                    {
                        if (row != null)
                        {
                            CalteDex ntree = new CalteDex();
                            ntree.ParentID = id;
                            ntree.ID = row["STRUCTURE_ID"].ToString();
                            // is_leaf "0" marks a node with children and "1" a leaf; any other
                            // value leaves IsParent null.
                            string isLeaf = row["is_leaf"].ToString();
                            if (isLeaf.Equals("0"))
                            {
                                ntree.IsParent = "true";
                            }
                            if (isLeaf.Equals("1"))
                            {
                                ntree.IsParent = "false";
                            }
                            ntree.Name = row["STRUCTURE_NAME"].ToString();
                            ntree.Structure_code = row["STRUCTURE_CODE"].ToString();
                            list.Add(ntree);
                        }
                    }
                    // A null rows array gives null, while an empty array gives an empty list.
                    return list;
                }
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                return null;
            }
            return null;
        }
        //资源管理的资源列表
        internal ZY_List Tool_PrepareClass(string _currentTreeNodeID, string pageNumber,string is_root,string schemeid)
        {
            // This query also sits outside the try, unlike the count query below.
            DataRow[] rows = sqllite_dal.Tool_ManagePrepareClass(_currentTreeNodeID, pageNumber, is_root, schemeid);
            ZY_List _list = new ZY_List();
            try
            {
                if (rows != null)
                {
                    // success is set only when the page has rows; otherwise it keeps the ZY_List
                    // default.
                    if (rows.Length > 0)
                    {
                        _list.success = "true";
                    }
                }
                // A second query with the same arguments returns the total count; a null result
                // throws on ToString and the method returns null.
                object totalRow = sqllite_dal.GetPageNumberT_Resource_Info(_currentTreeNodeID, pageNumber, is_root, schemeid);
                _list.totalRow = totalRow.ToString();
                _list.pageNumber = pageNumber;
                _list.pageSize = "20";//需要显示当前页大小
                // Page size is fixed at 20 and the page count is rounded up: 45 rows give 45/20 =
                // 2 with remainder 5, so 3 pages; 40 rows give exactly 2; 0 rows give 0.
                int ys = Convert.ToInt32(Convert.ToInt32(totalRow) / 20);
                int bb = Convert.ToInt32(totalRow) % 20;
                if (bb > 0)
                {
                    _list.totalPage = (ys + 1).ToString();
                }
                else
                {
                    _list.totalPage = ys.ToString();
                }
                List<ZY> zylist = new List<ZY>();
                // A null rows array reaches this foreach and throws, and the catch turns that into
                // a null result.
                foreach (var row in rows)
                {
                    ZY zy = new ZY();
                    zy.iid = row["id"].ToString();
                    zy.resource_id_int = row["resource_id_int"].ToString();
                    zy.resource_id_char = row["resource_id_char"].ToString();
                    zy.resource_title = row["resource_title"].ToString();
                    zy.resource_type_name = row["resource_type_name"].ToString();
                    zy.resource_format = row["resource_format"].ToString();
                    zy.resource_page = row["resource_page"].ToString();
                    zy.resource_size = row["resource_size"].ToString();
                    zy.create_time = row["create_time"].ToString();
                    zy.down_count = row["down_count"].ToString();
                    zy.file_id = row["file_id"].ToString();
                    zy.thumb_id = row["thumb_id"].ToString();
                    zy.preview_status = row["preview_status"].ToString();
                    zy.structure_id = row["structure_id"].ToString();
                    //来自于资源管理切换学科标志
                    zy.scheme_id_int = row["scheme_id_int"].ToString();
                    zy.person_name = row["person_name"].ToString();
                    zy.width = row["width"].ToString();
                    zy.height = row["height"].ToString();
                    zy.parent_structure_name = row["parent_structure_name"].ToString();
                    zy.bk_type_name = row["bk_type_name"].ToString();
                    // The bk_type column fills beike_type. Every column read here must exist in
                    // the row, or the indexer throws and the whole page returns null.
                    zy.beike_type = row["bk_type"].ToString();
                    zy.resource_size_int = row["resource_size_int"].ToString();
                    zy.resource_type = row["resource_type"].ToString();
                    zy.person_id = row["person_id"].ToString();
                    zy.material_type = row["material_type"].ToString();
                    zy.for_urlencoder_url = row["for_urlencoder_url"].ToString();
                    zy.for_iso_url = row["for_iso_url"].ToString();
                    zylist.Add(zy);
                }

                _list.list = zylist;
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                return null;
            }
            return _list;
        }
        //获取所有的学科(资源管理获取学科)
        internal List<Scheme> GetSchemesTang(string scheme_id)
        {
            List<Scheme> scheme = new List<Scheme>();
            // Not wrapped in a try, and the result holds at most one Scheme; it is empty when no
            // row is found.
            DataRow row = sqllite_dal.GetSchemesTang(scheme_id);
            Scheme schemelists = new Scheme();
            if (row != null)
            {
                schemelists.SchemeId = row["SCHEME_ID"].ToString();
                schemelists.SchemeName = row["SCHEME_NAME"].ToString();
                scheme.Add(schemelists);
            }
            return scheme;
        }

        //获取资源类型
        internal string Get_ToolType(string p)
        {
            string strReturn = "";
            // Straight pass-through to the DAL, with no logging or error handling here.
            strReturn = sqllite_dal.Get_ToolType(p);
            return strReturn;
        }

        //单个资源
        internal Toolres_List ToolRes_List(string iid)
        {
            Toolres_List t_list = new Toolres_List();
            try
            {
                DataRow row = sqllite_dal.ToolRes_List(iid);
                // success is set before the row is read, but a missing row makes row["id"] throw,
                // so the method returns null instead of a list with success set.
                t_list.success = "true";
                Toolres re = new Toolres();
                re.iid = row["id"].ToString();
                re.for_urlencoder_url = row["for_urlencoder_url"].ToString();
                re.resource_id_char = row["resource_id_char"].ToString();
                re.preview_status = row["preview_status"].ToString();
                re.resource_size = row["resource_size"].ToString();
                re.height = row["height"].ToString();
                re.resource_title = row["resource_title"].ToString();
                re.resource_page = row["resource_page"].ToString();
                re.resource_size_int = row["resource_size_int"].ToString();
                re.scheme_id_int = row["scheme_id_int"].ToString();
                re.file_id = row["file_id"].ToString();
                re.resource_type = row["resource_type"].ToString();
                re.resource_format = row["resource_format"].ToString();
                re.resource_type_name = row["resource_type_name"].ToString();
                re.for_iso_url = row["for_iso_url"].ToString();
                re.resource_id_int = row["resource_id_int"].ToString();
                re.parent_structure_name = row["parent_structure_name"].ToString();
                re.person_name = row["person_name"].ToString();
                re.bk_type_name = row["bk_type_name"].ToString();
                re.width = row["width"].ToString();
                re.create_time = row["create_time"].ToString();
                re.down_count = row["down_count"].ToString();
                re.beike_type = row["bk_type"].ToString();
                re.release_status = row["release_status"].ToString();
                re.thumb_id = row["thumb_id"].ToString();
                re.structure_id = row["structure_id"].ToString();
                t_list.res_info = re;

            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                return null;
            }
            return t_list;
        }

        //远程地址获取信息
        internal ResourceByChar_List GetResourceByChar(string tempresourceid)
        {
            ResourceByChar_List t_list = new ResourceByChar_List();
            try
            {
                DataRow row = sqllite_dal.GetResourceByChar(tempresourceid);
                // A null row returns the list with success unset and no resource info.
                if (row == null)
                {
                    return t_list;
                }
                t_list.success = "true";
                // Same column mapping as ToolRes_List, except that parent_structure_name is not
                // copied.
                ResourceByChar re = new ResourceByChar();
                re.iid = row["id"].ToString();
                re.for_urlencoder_url = row["for_urlencoder_url"].ToString();
                re.resource_id_char = row["resource_id_char"].ToString();
                re.preview_status = row["preview_status"].ToString();
                re.resource_size = row["resource_size"].ToString();
                re.height = row["height"].ToString();
                re.resource_title = row["resource_title"].ToString();
                re.resource_page = row["resource_page"].ToString();
                re.resource_size_int = row["resource_size_int"].ToString();
                re.scheme_id_int = row["scheme_id_int"].ToString();
                re.file_id = row["file_id"].ToString();
                re.resource_type = row["resource_type"].ToString();
                re.resource_format = row["resource_format"].ToString();
                re.resource_type_name = row["resource_type_name"].ToString();
                re.for_iso_url = row["for_iso_url"].ToString();
                re.resource_id_int = row["resource_id_int"].ToString();
                re.person_name = row["person_name"].ToString();
                re.bk_type_name = row["bk_type_name"].ToString();
                re.width = row["width"].ToString();
                re.create_time = row["create_time"].ToString();
                re.down_count = row["down_count"].ToString();
                re.beike_type = row["bk_type"].ToString();
                re.release_status = row["release_status"].ToString();
                re.thumb_id = row["thumb_id"].ToString();
                re.structure_id = row["structure_id"].ToString();
                t_list.res_info = re;

            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                return null;
            }
            return t_list;
        }
    }

}
