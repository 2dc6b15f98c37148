/*
 * An MSBuild task that collects every file under a content directory, filters them by folder
 * prefix and by file-name ending, packs the remaining files into one pak file in an output
 * directory, and then deletes those source files. MSBuild sets the string properties from the
 * project file before calling Execute. Execute does all the work in one pass: it resolves the
 * paths, parses the semicolon lists into lowercase arrays kept in fields, selects the files,
 * compares timestamps, writes the pak through PakFile and then cleans up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using EasyPak;

namespace EasyPak
{
    /// <summary>
    /// PakName, OutDir and ContentDir carry the Required attribute, so MSBuild fails the build
    /// before Execute if any of them is missing.
    /// </summary>
    public class PakWriter : Task
    {
        #region Member Vars

        private bool saveFolders = true;

        private bool isEnabled = true;
        /// <summary>
        /// Each array is built in Execute from the matching string property and stays null while
        /// that property is empty.
        /// </summary>
        private string[] excludeExtensionsList;
        private string[] excludeFolderList;
        private string[] includeFolderList;

        #endregion

        #region Properties

        public string IsEnabled 
        { 
            get { return isEnabled ? "true" : "false"; }
            // The comparison ignores case, so "True" enables the task, while null or any other
            // text such as "yes" disables it.
            set { isEnabled = (value != null && value.ToLower() == "true"); }
        }

        private string contentDirectory;
        private string excludeExtensions;
        private string excludeFolders;
        private string includeFolders;
        private string outputDirectory;
        private string pakName;

        [Required]
        public string PakName
        {
            get { return this.pakName; }
            set { this.pakName = value; }
        }
        [Required]
        public string OutDir
        {
            get { return this.outputDirectory; }
            set { this.outputDirectory = value; }
        }
        [Required]
        public string ContentDir
        {
            get { return this.contentDirectory; }
            set { this.contentDirectory = value; }
        }
        public string ExcludeExtensions
        {
            get { return this.excludeExtensions; }
            set { this.excludeExtensions = value; }
        }
        public string ExcludeFolders
        {
            get { return this.excludeFolders; }
            set { this.excludeFolders = value; }
        }
        public string IncludeFolders
        {
            get { return this.includeFolders; }
            set { this.includeFolders = value; }
        }

        #endregion

        #region Execute

        public override bool Execute()
        {
            // For example, OutDir "bin" and PakName "data.pak" give "bin\data.pak".
            string outputFile = Path.Combine(OutDir, PakName);
            // The content directory is made absolute so that its length can be cut from each
            // absolute file path to get a relative path.
            string fullContentDir = Path.GetFullPath(ContentDir);

            if (isEnabled) 
                Log.LogMessage(MessageImportance.High, "-- EasyPak: Executing PakWriter task for {0}", pakName);
            else
                Log.LogMessage(MessageImportance.High, "-- EasyPak: PakWriter task disabled for {0}", pakName);

            // The search runs even when the task is disabled, so ContentDir must exist in either
            // case.
            string[] allContentFiles =
                    Directory.GetFiles(fullContentDir, "*", SearchOption.AllDirectories);

            List<string> addedContentFiles = new List<string>();

            if (!String.IsNullOrEmpty(excludeExtensions))
            {
                // For example, " .TMP;.bak; " is lowercased and trimmed of ';' and ' ' at both
                // ends to ".tmp;.bak", which gives [".tmp", ".bak"].
                excludeExtensionsList = excludeExtensions.ToLower().Trim(new char[] { ';', ' ' }).Split(new char[] { ';' });

                for (int i = 0; i < excludeExtensionsList.Length; ++i)
                    excludeExtensionsList[i] = excludeExtensionsList[i].ToLower();

                Log.LogMessage(MessageImportance.High, "EasyPak: Excluding Extensions: {0}", excludeExtensions);
            }
            if (!String.IsNullOrEmpty(excludeFolders))
            {

                // Forward slashes become backslashes so that an entry like "Textures/UI" matches
                // the backslash-separated relative paths built below.
                excludeFolderList = excludeFolders.ToLower().Trim(new char[] { ';', ' ' }).Split(new char[] { ';' });

                for (int i = 0; i < excludeFolderList.Length; ++i)
                    excludeFolderList[i] = excludeFolderList[i].ToLower().Replace('/', '\\');

                Log.LogMessage(MessageImportance.High, "EasyPak: Excluding folders: {0}", excludeFolders);
            }
            if (!String.IsNullOrEmpty(includeFolders))
            {

                includeFolderList = includeFolders.ToLower().Trim(new char[] { ';', ' ' }).Split(new char[] { ';' });

                for (int i = 0; i < includeFolderList.Length; ++i)
                    includeFolderList[i] = includeFolderList[i].ToLower().Replace('/', '\\');

                Log.LogMessage(MessageImportance.High, "EasyPak: Including folders: {0}", includeFolders);
            }

            // Decide which files to add
            foreach (var file in allContentFiles)
            {
                bool add = true;
                string contentFile = Path.GetFullPath(file);
                // For example, content dir C:\C and file C:\C\Tex\A.png give "\tex\a.png", and
                // trimming the leading backslash gives "tex\a.png".
                string path = contentFile.Substring(fullContentDir.Length).ToLower().TrimStart(new char[] { '\\' });

                // When IncludeFolders is set, ExcludeFolders is never consulted.
                if (!String.IsNullOrEmpty(includeFolders))
                {
                    add = false;

                    foreach (var folder in includeFolderList)
                    {
                        // This is a plain prefix test, so "tex" also admits "texture\b.png".
                        if (path.StartsWith(folder))
                        {
                            add = true;
                            break;
                        }
                    }
                }
                else if (!String.IsNullOrEmpty(excludeFolders))
                {
                    add = true;

                    foreach (var folder in excludeFolderList)
                    {
                        if (path.StartsWith(folder))
                        {
                            add = false;
                            break;
                        }
                    }
                }

                // Extension exclusion runs after the folder rules and can drop a file that an
                // include folder admitted. Because it tests the end of the whole relative path,
                // "png" without a dot also matches "a.png".
                if (excludeExtensionsList != null)
                {
                    foreach (var extension in excludeExtensionsList)
                    {
                        if (path.EndsWith(extension))
                        {
                            add = false;
                            break;
                        }
                    }
                }

                if (add)
                    addedContentFiles.Add(file);

            }

            // Check last modified
            if (!Directory.Exists(OutDir)) Directory.CreateDirectory(OutDir);

            bool needsUpdate = true;

            if (isEnabled)
            {
                if (File.Exists(outputFile))
                {
                    FileInfo pakInfo = new FileInfo(outputFile);
                    DateTime modified = pakInfo.LastWriteTimeUtc;

                    // A file newer than the existing pak sets needsUpdate. A file whose time
                    // cannot be read is ignored.
                    foreach (var file in addedContentFiles)
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(file);
                            if (fileInfo.LastWriteTimeUtc.CompareTo(modified) == 1)
                            {                                
                                needsUpdate = true;
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (needsUpdate) File.Delete(outputFile);
                }
                else
                {
                    needsUpdate = true;
                }
            }

            if (needsUpdate)
            {
                if (isEnabled)
                {
                    // Any pak still on disk is removed before a new PakFile is created at that
                    // path.
                    if (File.Exists(outputFile))
                    {
                        File.Delete(outputFile);
                    }

                    PakFile pakFile = new PakFile(outputFile);
                    // This changes the working directory for the whole build process, and the
                    // change lasts after the task ends.
                    Directory.SetCurrentDirectory(fullContentDir);

                    Log.LogMessage(MessageImportance.High, "EasyPak: Adding files to {0}", Path.GetFileName(outputFile));
                    foreach (var file in addedContentFiles)
                    {
                        Log.LogMessage(MessageImportance.High, "\t{0}", file);
                        string filePath = Path.GetFullPath(file);
                        // The pak receives the path relative to the content directory with its
                        // leading separator and original case, for example "\Tex\A.png", unlike
                        // the lowercased path used for filtering.
                        AddFileToPak(pakFile, filePath.Remove(0, fullContentDir.Length));
                    }

                    Log.LogMessage(MessageImportance.High, "EasyPak: Saving {0}", PakName);
                    pakFile.Save();
                }
                else
                {
                    Log.LogMessage(MessageImportance.High, "EasyPak: {0} already up to date", PakName);
                }
            }

            // Clean content folder
            if (isEnabled)
            foreach (var file in addedContentFiles)
            {
                File.Delete(file);
            }

            // The task reports success on every path that does not throw. I/O exceptions from the
            // search, the delete calls or PakFile reach MSBuild unhandled.
            return true;
        }

        /// <summary>
        /// Forwards the relative path to PakFile.AddFile.
        /// </summary>
        private void AddFileToPak(PakFile file, string path)
        {
                file.AddFile(path);
        }

        
        #endregion

    }
}
