/*
 * Keeps one shared instance that caches the user's sync settings, read on first request through
 * SerializeFormatHelper. SaveUserSyncSetInfo replaces the cache and writes it back. Dispose drops
 * both the cache and the instance, so the next access creates a fresh object and reloads the
 * settings.
 */
using System;
using System.Text;
using CalveTor.Data.Define;


namespace CalveTor.Global
{
    public class UserDataSynchronous
    {
        /// <summary>
        /// 单例
        /// </summary>
        private static UserDataSynchronous instance;

        /// <summary>
        /// 同步设置信息
        /// </summary>
        UserSyncOperatorInfo info = null;

        private UserDataSynchronous()
        { }

        public static UserDataSynchronous Instance
        {
            get
            {
                return instance ?? (instance = new UserDataSynchronous());
            }
        }

        /// <summary>
        /// 获取的同步历史为JSON格式，将对象转换为JSON格式后保存到Command中，以便同步历史服务器界面客户端能直接获取并且计算客户端能直接调用程序PushScriptCommand及Execute方法
        /// </summary>
        /// <returns></returns>
        public string GetCommand()
        {
            StringBuilder sb = new StringBuilder();
            try
            {
            }
            catch (Exception)
            { 
            }
            return sb.ToString();
        }

        /// <summary>
        /// 被服务器解析后由计算器执行
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool SetCommand(string command)
        {
            #region
            try
            {
            }
            catch
            {
                return false;
            }
            return true;
            #endregion
        }

        /// <summary>
        /// 从xml中获取对象，同服务器历史记录后获取到的历史记录对象相同
        /// </summary>
        /// <returns></returns>
        public UserSyncOperatorInfo GetUserSyncSetInfo()
        {
            // Loads from local storage only while the cache is null; later calls return the same
            // object without reading again.
            if (info == null)
                info = SerializeFormatHelper.GetUserSyncSetInfo();
            return info;
        }

        /// <summary>
        /// 将设置保存到本地
        /// </summary>
        /// <param name="uInfo"></param>
        public void SaveUserSyncSetInfo(UserSyncOperatorInfo uInfo)
        {
            // The cache is replaced before saving, so later gets return uInfo even if the save
            // fails.
            info = uInfo;
            SerializeFormatHelper.SaveUserSyncSetInfo(info);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clearing instance makes the next Instance read build a new object, whose first get
            // reloads from storage.
            info = null;
            instance = null;
        }
    }
}
