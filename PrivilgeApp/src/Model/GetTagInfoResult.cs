using System;
using System.Collections.Generic;

namespace Privilge.App.Model
{
    /// <summary>
    /// The content of tabs.json, as TabManager.LoadData reads it.
    /// </summary>
    [Serializable]
    public class GetTagInfoResult
    {
        public MetaData metaData { get; set; }

        public List<TagInfo> tabs { get; set; }
    }
}
