/*
 * Persists user settings and OAuth tokens as XML in the application's isolated storage under one
 * fixed file name. Load returns the stored copy when the file exists and fresh defaults otherwise;
 * Save writes every public read/write property of this instance.
 */
using System;
using System.IO.IsolatedStorage;

namespace MyPaint
{
    public class AppSettings
    {
        private const string AppSettingsFileName = "MyPaint.Settings";


        public string SinaUserName { get; set; }

        public string SinaUserPwd { get; set; }

        public string AccessToken { get; set; }

        public string RefleshToken { get; set; }

        public DateTime TokenDate { get; set; }

        public static AppSettings Load()
        {
            AppSettings ret = null;
            using (var setting = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (setting.FileExists(AppSettingsFileName))
                {
                    using (var stream = setting.OpenFile(AppSettingsFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new  System.Xml.Serialization.XmlSerializer(typeof(AppSettings));
                        // The as cast yields null if the XML deserializes to something other than
                        // AppSettings.
                        ret = serializer.Deserialize(stream) as AppSettings;
                    }
                }
                else
                {
                    // No file yet, as on first run: all strings are null and TokenDate is
                    // DateTime.MinValue.
                    ret = new AppSettings();
                }
            }
            return ret;
        }

        public void Save()
        {
            using (var setting = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create replaces any earlier file, so the stored copy matches the last
                // Save.
                using (var stream = setting.OpenFile(AppSettingsFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AppSettings));
                    serializer.Serialize(stream, this);
                }
            }
        }
    }
}
