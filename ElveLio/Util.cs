/*
 * Holds small helpers: converting stopwatch ticks to millisecond text, the project and settings
 * folders under the user's folders, and the three-part assembly version.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace ElveLio
{
    public static class Util
    {
        public static string TicksToMilliseconds(long ticks)
        {
            // Decimal keeps the division exact. For example, 31,234 ticks at a Frequency of
            // 10,000,000 is 3.1234 ms, formatted as "3.123".
            decimal ms = ticks * 1000m / Stopwatch.Frequency;
            return string.Format("{0:0.000}", ms);
        }

        ///<summary>プロジェクトファイルの保存先フォルダ</summary>
        public static string DefaultPath
        {
            // Personal is the user's Documents folder on Windows.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\ElveLio"; }
        }

        ///<summary>設定ファイルの保存先フォルダ</summary>
        public static string SettingFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\cyvetix\ElveLio"; }
        }

        ///<summary>設定ファイルのパス</summary>
        public static string SettingPath
        {
            // The settings file sits directly in SettingFolder.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\cyvetix\ElveLio\setting.xml"; }
        }

        ///<summary>バージョン</summary>
        public static string Version
        {
            // ToString(3) keeps major.minor.build and drops the revision.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); }
        }
    }
}
