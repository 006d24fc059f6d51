/*
 * Detects a system clock set back before the last run by keeping the last run date in a one-line
 * file in per-user, per-assembly isolated storage. SystemDateChanged reads the stored date through
 * GetLastSysPeriod and, only when the clock has not moved back, writes today's date through
 * SaveCurSysPeriod, so a backdated run leaves the stored date as it was. Writing goes through a
 * memory buffer that is then copied into the storage file.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;

namespace CloudAuthentication.Base
{
    internal class Common
    {

        /// <summary>
        /// 系统日期改变（系统日期早于上次运行日期）
        /// </summary>
        internal static bool SystemDateChanged()
        {
            // Fixed-width yyyyMMdd strings rank the same as the dates they hold, so string.Compare
            // orders them by date; an empty stored date ranks below any current date, so a first
            // run returns false and saves.
            string curDate = System.DateTime.Now.ToString("yyyyMMdd");
            string lastDate = GetLastSysPeriod();
            if (string.Compare(lastDate, curDate) > 0)
                return true; //系统日期改变
            else
            {
                SaveCurSysPeriod(curDate);
                return false;
            }

        }

        /// <summary>
        /// 获取上次运行系统日期
        /// </summary>
        internal static string GetLastSysPeriod()
        {
            // Must match the file name used in SaveCurSysPeriod.
            string datafile = "cjtcursysperiod";
            string lastdate = string.Empty;
            try
            {
                Stream stream = IsolatedStorageManageReadStream(datafile);
                StreamReader sr = new StreamReader(stream);
                string ln;
                // Lines without '=' are skipped, and the value from the last valid line wins.
                while ((ln = sr.ReadLine()) != null)
                {
                    int pos = ln.IndexOf("=");
                    if (pos == -1)
                    {
                        continue; //非法数据
                    }

                    // Takes everything after the first '=': for "lastdate=X", pos is 8, so it
                    // starts at 9 and takes Length minus 9 characters, giving X.
                    lastdate = ln.Substring(pos + 1, ln.Length - pos - 1);
                }
                stream.Close();
                sr.Close();

            }
            catch (Exception ex)
            {
                // Any failure is logged and the empty string returned, which SystemDateChanged
                // treats as no earlier date.
                LoggerAdapter.Error(ex.Message);
            }
            return lastdate;
        }

        #region IsolatedStorage

        private static Stream GetIsolatedStorageFile(FileMode mode, FileAccess access, string fileName, FileShare share)
        {
            // The store is scoped to the current user and calling assembly, so each user keeps a
            // separate date.
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForAssembly();
            return new IsolatedStorageFileStream(fileName, mode, access, FileShare.None, isoFile);
        }

        private static Stream IsolatedStorageManageReadStream(string datafile)
        {

            // OpenOrCreate lets a first run get an empty file, so the loop reads nothing and the
            // date stays empty.
            Stream stream = GetIsolatedStorageFile(FileMode.OpenOrCreate, FileAccess.Read, datafile, FileShare.Read);
            return stream;
        }

        private static void IsolatedStorageManageSaveStream(MemoryStream memStream, string datafile)
        {
            // FileMode.Create replaces any previous content, so the file holds only the newly
            // written line.
            Stream stream = GetIsolatedStorageFile(FileMode.Create, FileAccess.Write, datafile, FileShare.None);
            try
            {
                int count = 0;
                byte[] myData = new byte[4096];
                // Copies in 4096-byte chunks until Read returns 0 at the end of the buffer.
                while (true)
                {
                    count = memStream.Read(myData, 0, myData.Length);
                    if (count == 0)
                    {
                        break;
                    }
                    stream.Write(myData, 0, count);
                }
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// 保存当前系统时间
        /// </summary>
        internal static void SaveCurSysPeriod(string curPeriod)
        {

            MemoryStream memStream = null;
            StreamWriter sw = null;
            // Write failures are swallowed without logging.
            try
            {
                string datafile = "cjtcursysperiod";

                memStream = new MemoryStream();
                sw = new StreamWriter(memStream);

                sw.WriteLine("lastdate=" + curPeriod);


                sw.Flush();

                // Rewinds after writing; without it, Read would start at the end and an empty file
                // would be saved.
                memStream.Position = 0;
                IsolatedStorageManageSaveStream(memStream, datafile);
            }
            catch
            { }
            finally
            {
                sw.Close();
                memStream.Close();
            }
        }


        #endregion

    }
}
