/*
 * Serializable shapes for a JSON tab list: TagInfo holds one tab's fields as raw strings and an
 * integer index, and MetaData holds header values as strings. TabManager.ConvertToTab turns each
 * TagInfo into a TitleTagInfo.
 */
using System;
using Privilge.IntegrateEvritraID;

namespace Privilge.App.Model
{
    [Serializable]
    public class TagInfo
    {
        public int index { get; set; }

        public string title { get; set; }

        public string url { get; set; }

        public string picture_Url { get; set; }

        public string picture_Selected_Url { get; set; }

        public string section { get; set; }

        public string accept_Token { get; set; }

        public string accept_MachineInfo { get; set; }

        public string parameter_Method { get; set; }  
    }

    [Serializable]
    public class MetaData
    {
        public string result { get; set; }

        public string lastupdate { get; set; }

        public string count { get; set; }
    }
}
