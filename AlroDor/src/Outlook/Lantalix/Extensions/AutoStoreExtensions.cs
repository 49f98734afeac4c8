using Lantalix.AutoStore;

namespace Outlook.Lantalix.Extensions
{

    using System.Collections.Generic;


    public static class AutoStoreExtensions
    {
        /// <summary>
        /// A template, security or workflow without a name is treated as unset, and so is an empty
        /// data protection value.
        /// </summary>
        public static void CleanDefaults(this global::Lantalix.AutoStore.AutoStore autoStore)
        {
            foreach (var docset in autoStore.DocumentSets)
            {
                if (docset.Template?.Name == null)
                    docset.Template = null;
                if (docset.Security?.Name == null)
                    docset.Security = null;
                if (docset.Workflow?.Name == null)
                    docset.Workflow = null;
                if (docset.DataProtection == "")
                    docset.DataProtection = null;

                var removeIndexes = new List<IndexInfo>();
                foreach (var index in docset.Indexes)
                {
                    if (string.IsNullOrEmpty(index.Data))
                        removeIndexes.Add(index);
                }
                // Removal happens in a second pass because changing Indexes while enumerating it
                // would throw.
                foreach (var remove in removeIndexes)
                {
                    docset.Indexes.Remove(remove);
                }
            }
        }
    }
}
