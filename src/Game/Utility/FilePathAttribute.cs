/*
 * Class-level attribute that keeps a relative file path with one leading slash removed. A null or
 * empty path is reported through Unity's log instead of an exception.
 */
using System;
using UnityEngine;

namespace Game.Utility
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FilePathAttribute : Attribute
    {
        #region constructors

        public FilePathAttribute(string relativePath, Location location)
        {
            // On null or empty input the constructor returns early, so FilePath stays null.
            if (String.IsNullOrEmpty(relativePath))
            {
                Debug.LogError("Invalid relative path! (its null or empty)");
                return;
            }

            // Only one leading slash is removed: "/cfg/a.asset" becomes "cfg/a.asset", while "//a"
            // becomes "/a".
            if (relativePath[0] == '/')
            {
                relativePath = relativePath.Substring(1);
            }

            FilePath = relativePath;
        }

        #endregion constructors


        #region nested types

        public enum Location
        {
            PreferencesFolder,
            ProjectSettingsFolder,
            Scene
        }

        #endregion nested types


        #region properties

        public string FilePath { get; set; }

        #endregion properties
    } // class FilePathAttribute
}
