/*
 * Shows the installer's license step: the constructor adapts layout direction and size to app-wide
 * settings, and the Loaded handler picks an embedded terms page by App.glcid and opens it in a
 * WebWindow placed over this window. The title bar drags the window. Next sets DialogResult to
 * true, so a ShowDialog caller can tell acceptance from Exit, which closes without setting it.
 * LoadFile and IsLangugeCn derive a language choice from MultiLangSetting.CurLCID and from the
 * registry respectively.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;


using System.IO;
using Installer.MultiLang;

namespace Installer
{
    /// <summary>
    /// LicenseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public LicenseWindow()
        {
            InitializeComponent();
            // When the app-wide right-to-left flag is set, the whole window mirrors its layout;
            // otherwise the XAML default stays.
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            // Scales the design size from XAML by the global rate, e.g. a 600 by 400 window with
            // rate 1.5 becomes 900 by 600; the constructor runs once per instance, so the factor
            // is applied once.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
        }

        private string filePath = "";
        private string htmlpath = "";
        /// <summary>
        /// Maps MultiLangSetting.CurLCID to a License.txt under Startup\License, one folder above
        /// App.currentFolder, e.g. 1041 gives the Japanese folder; folder names such as Portugues
        /// are used as they stand.
        /// </summary>
        private void LoadFile()
        {
            // This HTML path is the same for every language and does not depend on CurLCID.
            htmlpath = App.currentFolder + "\\..\\Startup\\License\\SimplifiedChinese\\UserAgree.html";
            switch (MultiLangSetting.CurLCID)
            {
                case 1033:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\English\\License.txt";
                    break;
                case 2052:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\SimplifiedChinese\\License.txt";
                    break;
                case 1036:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\French\\License.txt";
                    break;
                case 1031:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\German\\License.txt";
                    break;
                case 1034:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\Spanish\\License.txt";
                    break;
                case 1041:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\Japanese\\License.txt";
                    break;
                case 1046:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\Portugues\\License.txt";
                    break;
                case 1049:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\Russian\\License.txt";
                    break;
                // Any LCID not listed above, including 0, falls back to the English license text.
                default:
                    filePath = App.currentFolder + "\\..\\Startup\\License\\English\\License.txt";
                    break;
            }
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window template must contain a Border named TitleBar; this runs outside the try
            // block, so a missing one stops the handler before the terms page opens.
            Border title = Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // Any failure while resolving the resource or opening the web window is swallowed,
            // leaving this window open without the terms page.
            try
            {
                string strHtmlPath = "pack://application:,,,/Media/Galvorio_UserAgree_en.html";

                IsLangugeCn();


                // This assignment replaces the earlier default, so every LCID without a case
                // below, and 2058 explicitly, shows the en-us terms.
                strHtmlPath = "pack://application:,,,/Media/terms-en-us.htm";


                // Selects by App.glcid rather than MultiLangSetting.CurLCID, e.g. 1049 picks
                // terms-ru-ru.htm and 3076 picks terms-zh-hk.htm.
                switch (App.glcid)
                {
                    case 1025:  //阿拉伯语
                        strHtmlPath = "pack://application:,,,/Media/terms-ar-ae.htm";
                        break;
                    case 1030:  //丹麦
                        strHtmlPath = "pack://application:,,,/Media/terms-da-dk.htm";
                        break;
                    case 1031:  //德国
                        strHtmlPath = "pack://application:,,,/Media/terms-de-de.htm";
                        break;
                    case 2058:  //西班牙语（墨西哥）
                        strHtmlPath = "pack://application:,,,/Media/terms-en-us.htm";
                        break;
                    case 1034:  //西班牙语
                        strHtmlPath = "pack://application:,,,/Media/terms-es-es.htm";
                        break;
                    case 1035:  //芬兰
                        strHtmlPath = "pack://application:,,,/Media/terms-fi-fi.htm";
                        break;
                    case 1036:  //法国
                        strHtmlPath = "pack://application:,,,/Media/terms-fr-fr.htm";
                        break;
                    case 1040:  //意大利
                        strHtmlPath = "pack://application:,,,/Media/terms-it-it.htm";
                        break;
                    case 1086:  //马来语
                        strHtmlPath = "pack://application:,,,/Media/terms-ms-my.htm";
                        break;
                    case 1044:  //挪威
                        strHtmlPath = "pack://application:,,,/Media/terms-nb-no.htm";
                        break;
                    case 1045:  //波兰
                        strHtmlPath = "pack://application:,,,/Media/terms-pl-pl.htm";
                        break;
                    case 1049:  //俄罗斯
                        strHtmlPath = "pack://application:,,,/Media/terms-ru-ru.htm";
                        break;
                    case 1053:  //瑞典语
                        strHtmlPath = "pack://application:,,,/Media/terms-sv-se.htm";
                        break;
                    case 1055:  //土耳其
                        strHtmlPath = "pack://application:,,,/Media/terms-tr-tr.htm";
                        break;
                    case 1057:  //印度尼西亚
                        strHtmlPath = "pack://application:,,,/Media/terms-in-id.htm";
                        break;
                    case 1054:  //泰国
                        strHtmlPath = "pack://application:,,,/Media/terms-th-th.htm";
                        break;
                    case 1109:  //缅甸
                        strHtmlPath = "pack://application:,,,/Media/terms-my-mm.htm";
                        break;

                    case 2117:  //孟加拉
                        strHtmlPath = "pack://application:,,,/Media/terms-bn-bd.htm";
                        break;
                    case 1032:  //希腊语（希腊）
                        strHtmlPath = "pack://application:,,,/Media/terms-el-gr.htm";
                        break;
                    case 1107:  //柬埔寨
                        strHtmlPath = "pack://application:,,,/Media/terms-km-kh.htm";
                        break;
                    case 1108:  //老挝
                        strHtmlPath = "pack://application:,,,/Media/terms-lo-la.htm";
                        break;
                    case 1121:  //尼泊尔
                        strHtmlPath = "pack://application:,,,/Media/terms-ne-np.htm";
                        break;
                    case 2070:  //葡萄牙
                        strHtmlPath = "pack://application:,,,/Media/terms-pt-pt.htm";
                        break;
                    case 1048:  //罗马尼亚
                        strHtmlPath = "pack://application:,,,/Media/terms-ro-ro.htm";
                        break;
                    case 1115:  //斯里兰卡
                        strHtmlPath = "pack://application:,,,/Media/terms-si-lk.htm";
                        break;
                    case 1058: //乌克兰
                        strHtmlPath = "pack://application:,,,/Media/terms-uk-ua.htm";
                        break;
                    case 1066: //越南
                        strHtmlPath = "pack://application:,,,/Media/terms-vi-vn.htm";
                        break;
                    case 2052://中文（简体，中国）
                        strHtmlPath = "pack://application:,,,/Media/terms-zh-cn.htm";
                        break;
                    case 3076://中文（香港）
                        strHtmlPath = "pack://application:,,,/Media/terms-zh-hk.htm";
                        break;
                }

                // A pack URI with the application authority addresses a resource compiled into the
                // application, so it must be parsed as absolute.
                Uri uri = new Uri(strHtmlPath, UriKind.Absolute);
                var info = App.GetResourceStream(uri);
                // The web window is offset from this window's top-left corner, e.g. Top 100 and
                // Left 200 place it at 194 and 256, and it receives the resource stream to render.
                // Because this window is its Owner, it stays above it and closes with it.
                WebWindow web = new WebWindow() { Top = Top + 94, Left = Left + 56, stream = info.Stream, Owner = this };
                web.Show();

            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// DragMove only works while the left mouse button is down, which holds because this
        /// handler is attached to the title bar's MouseLeftButtonDown.
        /// </summary>
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, which the caller can
        /// treat as declining.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Setting DialogResult is only valid on a window opened with ShowDialog; true tells the
        /// caller the license was accepted.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Reads LocaleName from HKCU Control Panel\International read-only and returns true only
        /// for a Simplified Chinese (China) locale; a missing key gives false.
        /// </summary>
        private bool IsLangugeCn()
        {
            bool bRet = false;
            try
            {
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                String keyName = @"Control Panel\International";

                Microsoft.Win32.RegistryKey hk = hkcu.OpenSubKey(keyName, false);
                if (null != hk)
                {
                    // If LocaleName is absent, GetValue yields null and ToString throws; the catch
                    // below then returns false.
                    String Language = hk.GetValue("LocaleName").ToString();
                    // The comparison is case-insensitive through ToUpper and accepts a hyphen or
                    // an underscore, e.g. "zh-cn" and "ZH_CN" match but "zh-TW" does not.
                    if (Language.ToUpper().Equals("ZH-CN") || Language.ToUpper().Equals("ZH_CN"))
                    {
                        bRet = true;
                    }

                    hk.Close();
                }

            }
            catch (System.Exception ex)
            {
            }

            return bRet;
        }
    }
}
