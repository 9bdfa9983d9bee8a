/*
 * Turns rows from the shared DAL instance into the string-only objects returned to callers, such
 * as tree nodes, paged resource lists, scheme lists and single resource records. Each method makes
 * one or two DAL calls, copies named columns with ToString into properties of a new object, and
 * returns it. Most methods catch exceptions, log the message through InfoLog.write and return
 * null. Callers must therefore tell a null result (failure) apart from an empty or partly filled
 * one. Column names are string literals and must match what the DAL queries return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlvaVo.Utillity;
using AlvaVo.Interface;


namespace AlvaVo.SqlLiteUtil
{
    public class BLL
    {
        /// <summary>
        /// Every method in this class goes through this one DAL instance. Because the field is
        /// public, outside code can also reach it or replace it.
        /// </summary>
        public DAL sqllite_dal = new DAL();

        /// <summary>
        /// Builds the child nodes of the structure id. An empty row array gives an empty list,
        /// while a null array or any exception gives null. Every node gets the given id as its
        /// ParentID.
        /// </summary>
        internal List<CalteDex> GetToolStructures(string id)
        {
            List<CalteDex> listTreeNodesList=new List<CalteDex>();
            // This call sits outside the try block, so an exception thrown here reaches the caller
            // instead of being logged.
            DataRow[] StructureRows = sqllite_dal.GetToolStructures(id);

            try
            {
                if (StructureRows!=null)
                {
                    foreach (DataRow rw in StructureRows)
                    {
                        // Null entries in the array are skipped rather than producing blank nodes.
                        if (rw!=null)
                        {
                            CalteDex dstree=new CalteDex();
                            dstree.ParentID = id;
                            dstree.ID = rw["STRUCTURE_ID"].ToString();
                            // is_leaf "0" marks a node with children (IsParent "true") and "1"
                            // marks a leaf (IsParent "false"). Any other value, such as an empty
                            // string from DBNull, leaves IsParent unassigned here.
                            string staticCount = rw["is_leaf"].ToString();
                            if (staticCount.Equals("0"))
                            {
                                dstree.IsParent = "true";
                            }
                            if (staticCount.Equals("1"))
                            {
                                dstree.IsParent = "false";
                            } 
                            dstree.Name =rw["STRUCTURE_NAME"].ToString();
                            dstree.Structure_code = rw["STRUCTURE_CODE"].ToString();
                            
                            
                            listTreeNodesList.Add(dstree);

                        } 
                    }
                    return listTreeNodesList;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return null;
            }
            // Reached only when the DAL returned a null array.
            return null;
        }

        /// <summary>
        /// Returns one page of resources plus paging totals for a tree node. The rows and the total
        /// count are fetched separately with the same four arguments, so they must describe the
        /// same filter.
        /// </summary>
        internal ZY_List Tool_PrepareClass(string _currentTreeNodeID, string pageNumber,string is_root,string schemeid)
        {
            // Fetched outside the try block, so a DAL exception here is not logged by this method.
            DataRow[] dt=sqllite_dal.Tool_ManagePrepareClass(_currentTreeNodeID,pageNumber,is_root,schemeid);

            ZY_List listZys = new ZY_List();
            try
            {
                // success is set only when the page has rows. An empty page still gets totals but
                // leaves success at its default.
                if (dt!=null && dt.Length>0)
                {
                    listZys.success = "true";
                }
                object totalcount = sqllite_dal.GetPageNumberT_Resource_Info(_currentTreeNodeID, pageNumber, is_root, schemeid);
                listZys.totalRow = totalcount.ToString();
                listZys.pageNumber = pageNumber;
                // The page size of 20 is written here as text and used again in the arithmetic
                // below, so all three places must change together.
                listZys.pageSize = "20";
                // Rounds the page count up. For example, 45 rows give 45 / 20 = 2 remainder 5, so
                // 3 pages. 40 rows give 2 remainder 0, so 2 pages, and 0 rows give 0 pages.
                int zhenz = Convert.ToInt32(Convert.ToInt32(totalcount) / 20);
                int chuyu = Convert.ToInt32(totalcount) % 20;
                if (chuyu>0)
                {
                    listZys.totalPage = (zhenz + 1).ToString();
                }
                else
                {
                    listZys.totalPage = zhenz.ToString();
                }
                List<ZY> listzy=new List<ZY>();
                // A null row array makes this loop throw. The catch then logs it and the whole
                // method returns null.
                foreach (DataRow rw in dt)
                {
                    ZY zy=new ZY();
                    // Most properties share their column's name, but "id" maps to iid and
                    // "bk_type" maps to beike_type.
                    zy.iid = rw["id"].ToString();
                    zy.resource_id_int = rw["resource_id_int"].ToString();
                    zy.resource_id_char = rw["resource_id_char"].ToString();
                    zy.resource_title = rw["resource_title"].ToString();
                    zy.resource_type_name = rw["resource_type_name"].ToString();
                    zy.resource_format = rw["resource_format"].ToString();
                    zy.resource_page = rw["resource_page"].ToString();
                    zy.resource_size = rw["resource_size"].ToString();
                    zy.create_time = rw["create_time"].ToString();
                    zy.down_count = rw["down_count"].ToString();
                    zy.file_id = rw["file_id"].ToString();
                    zy.thumb_id = rw["thumb_id"].ToString();
                    zy.preview_status = rw["preview_status"].ToString();
                    zy.structure_id = rw["structure_id"].ToString();
                    zy.scheme_id_int = rw["scheme_id_int"].ToString();
                    zy.person_name = rw["person_name"].ToString();
                    zy.width = rw["width"].ToString();
                    zy.height = rw["height"].ToString();
                    zy.parent_structure_name = rw["parent_structure_name"].ToString();
                    zy.bk_type_name = rw["bk_type_name"].ToString();
                    zy.beike_type = rw["bk_type"].ToString();
                    zy.resource_size_int = rw["resource_size_int"].ToString();
                    zy.resource_type = rw["resource_type"].ToString();
                    zy.person_id = rw["person_id"].ToString();
                    zy.material_type = rw["material_type"].ToString();
                    zy.for_urlencoder_url = rw["for_urlencoder_url"].ToString();
                    zy.for_iso_url = rw["for_iso_url"].ToString();
                    
                    listzy.Add(zy);
                }
                listZys.list = listzy;
                
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return null;
            }
            return listZys;
        }

        /// <summary>
        /// Returns a list holding at most one scheme, or an empty list when the DAL finds no row.
        /// There is no try block, so exceptions go straight to the caller.
        /// </summary>
        internal List<Scheme> GetSchemesTang(string scheme_id)
        {
            List<Scheme> listScheme=new List<Scheme>();
            DataRow dt= sqllite_dal.GetSchemesTang(scheme_id);
            Scheme s=new Scheme();
            if (dt!=null)
            {
                s.SchemeId = dt["SCHEME_ID"].ToString();
                s.SchemeName = dt["SCHEME_NAME"].ToString();
                listScheme.Add(s);
            }
            return listScheme;
        }

        /// <summary>
        /// Passes the argument to the DAL and returns its string unchanged.
        /// </summary>
        internal string Get_ToolType(string p)
        {
           string ss= sqllite_dal.Get_ToolType(p);
           return ss;
        }

        /// <summary>
        /// Wraps a single resource row looked up by iid. success is set before any column is read.
        /// If the row is null or a column is missing, the indexer throws and the method logs the
        /// error and returns null.
        /// </summary>
        internal Toolres_List ToolRes_List(string iid)
        {
            Toolres_List tolistTolist=new Toolres_List();
            try
            {
                DataRow dr = sqllite_dal.ToolRes_List(iid);
                tolistTolist.success = "true";
                Toolres tolRESS=new Toolres();
                tolRESS.iid = dr["id"].ToString();
                tolRESS.for_urlencoder_url = dr["for_urlencoder_url"].ToString();
                tolRESS.resource_id_char = dr["resource_id_char"].ToString();
                tolRESS.preview_status = dr["preview_status"].ToString();
                tolRESS.resource_size = dr["resource_size"].ToString();
                tolRESS.height = dr["height"].ToString();
                tolRESS.resource_title = dr["resource_title"].ToString();
                tolRESS.resource_page = dr["resource_page"].ToString();
                tolRESS.resource_size_int = dr["resource_size_int"].ToString();
                tolRESS.scheme_id_int = dr["scheme_id_int"].ToString();
                tolRESS.file_id = dr["file_id"].ToString();
                tolRESS.resource_type = dr["resource_type"].ToString();
                tolRESS.resource_format = dr["resource_format"].ToString();
                tolRESS.resource_type_name = dr["resource_type_name"].ToString();
                tolRESS.for_iso_url = dr["for_iso_url"].ToString();
                tolRESS.resource_id_int = dr["resource_id_int"].ToString();
                tolRESS.parent_structure_name = dr["parent_structure_name"].ToString();
                tolRESS.person_name = dr["person_name"].ToString();
                tolRESS.bk_type_name = dr["bk_type_name"].ToString();
                tolRESS.width = dr["width"].ToString();
                tolRESS.create_time = dr["create_time"].ToString();
                tolRESS.down_count = dr["down_count"].ToString();
                tolRESS.beike_type = dr["bk_type"].ToString();
                tolRESS.release_status = dr["release_status"].ToString();
                tolRESS.thumb_id = dr["thumb_id"].ToString();
                tolRESS.structure_id = dr["structure_id"].ToString();
                tolistTolist.res_info = tolRESS;
                

            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return null;
            }
            return tolistTolist;
        }

        /// <summary>
        /// Same mapping as ToolRes_List but looked up by another key. This version also leaves out
        /// parent_structure_name.
        /// </summary>
        internal ResourceByChar_List GetResourceByChar(string tempresourceid)
        {
            ResourceByChar_List tolistTolist = new ResourceByChar_List();
            try
            {
                DataRow dr = sqllite_dal.GetResourceByChar(tempresourceid);
                // A missing row returns an empty wrapper with success unset and no res_info, not
                // null. Callers can therefore tell "not found" apart from an error.
                if (dr==null)
                {
                    return tolistTolist;
                }
                tolistTolist.success = "true";
                ResourceByChar tolRESS = new ResourceByChar();
                tolRESS.iid = dr["id"].ToString();
                tolRESS.for_urlencoder_url = dr["for_urlencoder_url"].ToString();
                tolRESS.resource_id_char = dr["resource_id_char"].ToString();
                tolRESS.preview_status = dr["preview_status"].ToString();
                tolRESS.resource_size = dr["resource_size"].ToString();
                tolRESS.height = dr["height"].ToString();
                tolRESS.resource_title = dr["resource_title"].ToString();
                tolRESS.resource_page = dr["resource_page"].ToString();
                tolRESS.resource_size_int = dr["resource_size_int"].ToString();
                tolRESS.scheme_id_int = dr["scheme_id_int"].ToString();
                tolRESS.file_id = dr["file_id"].ToString();
                tolRESS.resource_type = dr["resource_type"].ToString();
                tolRESS.resource_format = dr["resource_format"].ToString();
                tolRESS.resource_type_name = dr["resource_type_name"].ToString();
                tolRESS.for_iso_url = dr["for_iso_url"].ToString();
                tolRESS.resource_id_int = dr["resource_id_int"].ToString();
                tolRESS.person_name = dr["person_name"].ToString();
                tolRESS.bk_type_name = dr["bk_type_name"].ToString();
                tolRESS.width = dr["width"].ToString();
                tolRESS.create_time = dr["create_time"].ToString();
                tolRESS.down_count = dr["down_count"].ToString();
                tolRESS.beike_type = dr["bk_type"].ToString();
                tolRESS.release_status = dr["release_status"].ToString();
                tolRESS.thumb_id = dr["thumb_id"].ToString();
                tolRESS.structure_id = dr["structure_id"].ToString();
                tolistTolist.res_info = tolRESS;


            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return null;
            }
            return tolistTolist;
        }


       
    }
}
