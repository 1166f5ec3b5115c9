/*
 * Switches the application language at runtime by LCID. It looks up the culture name in a static
 * list and moves the matching string-resource dictionary to the end of the merged dictionaries.
 * Then it sets the current thread's culture and UI culture. supportLangList must be filled before
 * SetCurrentLang is called, or every LCID falls back to en-US.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Threading;

namespace Installer.MultiLang
    {

    internal struct MultiLangInfo
    {
        public int LCID;// 用LCID作为国家的标识
        public string cultureName;//cultureName格式为"zh-CN"或"fr"等格式
       
        public MultiLangInfo(int _lcid, string _cultureName, string _LocalName = "")
        {
            LCID = _lcid;
            cultureName = _cultureName;
        }
    }

    internal class MultiLangSetting
    {

        public static List<MultiLangInfo> supportLangList = new List<MultiLangInfo>();
        /// <summary>
        /// Starts at 3033, so a call with 3033 returns at once and changes nothing.
        /// </summary>
        private static int curLCID = 3033;

        public static int CurLCID
        {
            get { return curLCID; }

        }//获取当前国家的LCID值


        public static void SetCurrentLang(int gLanguage)
        {


            if (CurLCID == gLanguage)//如果当前语言LCID和用户所设语言LCID一致，则不再进行任何设置
            {
                return;
            }

            // Stored before the lookup, so an unlisted LCID is still remembered even though en-US
            // is what gets applied.
            curLCID = gLanguage;

            //名为StringResource.zh-CN.xaml的资源字典是中国简体文件名。
            string cultureName = string.Empty;
            // The loop does not stop at a match, so with duplicate LCIDs the last entry wins.
            foreach (var item in supportLangList)
            {
                if (gLanguage == item.LCID)
                {
                    cultureName = item.cultureName;
                }
            }
            // An unlisted LCID falls back to en-US (the dictionary shipped) for both the
            // dictionary and the culture.
            if (string.Empty == cultureName)
            {
                cultureName = "en-US";
            }
            // Copies the merged dictionaries into a list, so the search below reads a snapshot
            // rather than the collection that is then changed.
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }


            var requestedCulture = string.Format(@"Resources\StringResource.{0}.xaml", cultureName);//翻译文件命名需为“StringResource.cultureName.xaml”的格式
            //遍历多语言字典查找请求的语言
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));

            //如果请求的语言不为空
            if (resourceDictionary != null)
            {
                //移除字典，重新添加，需要移除他是因为，如果原有字典添加一个同名资源字段的话会报错，移除再添加可以覆盖之前那个
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                // WPF searches later merged dictionaries first, so re-adding this one at the end
                // makes its strings override those of earlier language files. If no file matches,
                // only the culture changes.
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            // Only the calling thread is affected. CreateSpecificCulture turns a neutral name such
            // as "fr" into a specific culture for formatting.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(cultureName);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
        }


    }

}
