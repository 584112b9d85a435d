/*
 * File-system helpers: one makes sure a folder exists, optionally emptying it first, and the other
 * removes a file if it is present.
 */
using System.IO;

namespace Repository.Models
{
    public class FolderFunction
    {
        /// <summary>
        /// 用來檢查指定路徑上面的folder是否存在，type=1則確實會刪除重建
        /// </summary>
        /// <param name="folderPath">檢查的路徑</param>
        /// <param name="type">type=1則刪除重建</param>
        public void CreateFolder(string folderPath, int type)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
            if (dirInfo.Exists)
            {
                // With type 1, an existing folder is deleted recursively with its contents and
                // then recreated empty. Any other type leaves the folder and its contents
                // untouched, because Create does nothing for an existing directory.
                switch (type)
                {
                    case 1: dirInfo.Delete(true); break;
                }

                dirInfo.Create();
            }
            else
            {
                dirInfo.Create();
            }
        }

        /// <summary>
        /// 檢查文件是否存在，存在則刪除，不存在則不動作
        /// </summary>
        /// <param name="filePath">檢測的路徑，精確至檔名</param>
        public void DeleteFile(string filePath)
        {
            System.IO.FileInfo f = new System.IO.FileInfo(filePath);

            // A missing file is ignored rather than raising an error.
            if (File.Exists(filePath))
                f.Delete();
        }
    }
}
