/*
 * Builds REST URLs from static settings, decodes JSON responses with JsonFx into campaign and page
 * entities, and caches the page list read from a local file. Each URL combines baseApi, a resource
 * path, appKey as the token and the mRandom suffix. appKey is read at call time, so it must be
 * assigned before any URL is built. All file paths derive from Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

namespace JALMELOR.Ad {
	public class JalmelorUtils {

        public static string appKey = string.Empty;
        public static string campaignID = string.Empty;
        /// <summary>
        /// Computed once when the class initializes, so every URL in a session carries the same
        /// value.
        /// </summary>
        public static string mRandom = "&ramdom=" + UnityEngine.Random.value;

        public static string baseUrl = "http://content-server.example";
        public static string baseApi = baseUrl + "/api";
        public static string campaignClass = "Product";
        public static string pageClass = "Productdetail";
        public static List<PageDetail> mPageDetailList = null;
        public static string mobileType = "android";

        /// <summary>
        /// Static initializers run in textual order, so each path builds on the one above it.
        /// Moving one below its user would leave its prefix out.
        /// </summary>
        public static string path_base = Application.persistentDataPath;
        public static string path_campaigns = path_base + "/TargetAssets/QCAR/";
        public static string path_allPagesFile = path_campaigns + "allPages.json";
        public static string path_indexFile = path_campaigns + "initXML.json";
        public static List<CampaignList> campaignList = null;

        public static string UrlOfGetAllIndex() {
            string url = baseApi + "/Product/func/withDetails?token=" + appKey;
            url += mRandom;
            return url;
        }

        /// <summary>
        /// Derives IDs from the package fields. PkgName "p12.pkg" gives ID "p12", and PkgPath
        /// "/a/b/c/77/" splits into "", a, b, c, 77, so ParentID is "77". A PkgPath with fewer than
        /// five slash-separated parts throws IndexOutOfRangeException, and a null productdetails
        /// list throws as well.
        /// </summary>
        public static CampaignAndPages DecodeAllIndex(string result) {
            CampaignAndPages result_obj = JsonFx.Json.JsonReader.Deserialize<CampaignAndPages>(result);
            if (result_obj == null) {
                return null;
            }
            Debug.Log("cnp.productdetails.:" + result_obj.productdetails.Count);
            foreach (PageDetail pd in result_obj.productdetails) {
                Debug.Log("productdetails :" + pd.PkgName + " === " + pd.PkgPath);
                pd.ID = pd.PkgName.Split(new string[] { ".pkg" }, StringSplitOptions.None)[0];
                pd.ParentID = pd.PkgPath.Split('/')[4];
            }
            return result_obj;
        }

        /// <summary>
        /// Loads allPages.json once and caches it, so later calls return the cached list even if
        /// the file changes. The file must exist, since FileMode.Open throws otherwise. Its content
        /// is a bare JSON array, wrapped here under productdetails so it maps onto PageDetailList.
        /// </summary>
        public static List<PageDetail> GetPagedetailList() {
            if (mPageDetailList == null) {
                FileInfo fi = new FileInfo(path_campaigns + "allPages.json");
                FileStream FS = new FileStream(path_campaigns + "allPages.json", FileMode.Open);
                Byte[] BA = new Byte[fi.Length];
                

                FS.Read(BA, 0, (int)fi.Length);
                FS.Close();

                string s = System.Text.Encoding.UTF8.GetString(BA);
                Debug.Log("mmm  local pageList=" + s);
                PageDetailList pdl = JsonFx.Json.JsonReader.Deserialize<PageDetailList>("{productdetails:" + s + "}");
                mPageDetailList = pdl.productdetails;
                Debug.Log("mmm  local pageList1=" + mPageDetailList);
                Debug.Log("mmm  local pageList2=" + mPageDetailList.Count);
            }
            return mPageDetailList;
        }

        /// <summary>
        /// Returns false as soon as some page ID equals trackableName, and true when none does,
        /// including for an empty list.
        /// </summary>
        public static bool CheckIsPageConflict(string trackableName, List<PageDetail> pageDetailList) {
            foreach (PageDetail pageDetail in pageDetailList) {
                if (trackableName == pageDetail.ID) {
                    return false;
                }
            }
            return true;
        }

        public static string UrlOfGetCampaignList() {
            string url = baseApi + "/" + campaignClass + "?token=" + appKey;
            url += mRandom;
            return url;
        }

        public static List<CampaignDetail> DecodeGetCampaignList(string result) {
            // The response is a bare array, and wrapping it under list lets JsonFx fill
            // CampaignList.
            result = "{'list':" + result + "}";
            CampaignList result_obj = JsonFx.Json.JsonReader.Deserialize<CampaignList>(result);
            return result_obj.list;
        }

        /// <summary>
        /// Dataset1 and Dataset2 are used as complete URLs, with no base prefix added.
        /// </summary>
        public static string UrlOfCampaignXml(CampaignDetail campaignDetail) {
            return campaignDetail.Dataset1;
        }

        public static string UrlOfCampaignDat(CampaignDetail campaignDetail) {
            return campaignDetail.Dataset2;
        }

        public static string UrlOfGetPageDetail(string pageId) {
            string url = baseApi + "/" + pageClass + "/" + pageId + "?token=" + appKey;
            url += mRandom;
            return url;
        }

        public static PageDetail DecodePageDetail(string result) {
            PageDetail pageDetail = JsonFx.Json.JsonReader.Deserialize<PageDetail>(result);
            return pageDetail;
        }

        public static List<PageDetail> DecodePageDetailList(string result) {
            result = "{'productdetails':" + result + "}";
            PageDetailList resultList = JsonFx.Json.JsonReader.Deserialize<PageDetailList>(result);
            return resultList.productdetails;
        }

        /// <summary>
        /// PkgPath must start and end with a slash. For example, PkgPath "/pkgs/" and PkgName
        /// "x.pkg" give baseUrl + "/pkgs/android/x.pkg" while mobileType is android.
        /// </summary>
        public static string UrlOfPagePkg(PageDetail pageDetail) {
            return baseUrl + pageDetail.PkgPath + mobileType + "/" + pageDetail.PkgName;
        }

        public static string UrlOfPageIni(string pageId) {
            string url = baseApi + "/" + pageClass + "/" + pageId + "/func/params?token=" + appKey;
            url += mRandom;
            return url;
        }
    }

    public class CampaignList : EntityBase {
        public List<CampaignDetail> list;
    }

    public class CampaignDetail : EntityBase {
        public string ID = "-1";
        public string Name;

        public string Dataset1;
        public string Dataset2;

        public string UpdatedTime;

        public bool isUpdate;
        public bool newFlag = true;
        public bool willBeDelete = true;
    }

    public class PageDetail : EntityBase {
        public string ID = string.Empty;
        public string ParentID = string.Empty;

        public string PkgPath = string.Empty;
        public string PkgName = string.Empty;

        public string UpdatedTime = string.Empty;
    }


    public class CampaignAndPages : EntityBase {
        public List<CampaignDetail> products;
        public List<PageDetail> productdetails;
    }

    public class PageDetailList : EntityBase {
        public List<PageDetail> productdetails;
    }

    /// <summary>
    /// Shared base that gives every entity a name field.
    /// </summary>
    public class EntityBase {
        public string name;
    }
}
