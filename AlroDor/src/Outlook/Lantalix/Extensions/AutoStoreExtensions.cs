/*
 * Strips unset defaults from each document set of an AutoStore before it is used. A template,
 * security or workflow without a Name becomes null, and an empty DataProtection becomes null.
 * Indexes with null or empty Data are removed. A DataProtection of spaces is kept.
 */
using Lantalix.AutoStore;

namespace Outlook.Lantalix.Extensions
{

    using System.Collections.Generic;


    public static class AutoStoreExtensions
    {
        public static void CleanDefaults(this global::Lantalix.AutoStore.AutoStore autoStore)
        {
            foreach (var documentSet in autoStore.DocumentSets)
            {
                if (documentSet.Template?.Name == null)
                    documentSet.Template = null;
                if (documentSet.Security?.Name == null)
                    documentSet.Security = null;
                if (documentSet.Workflow?.Name == null)
                    documentSet.Workflow = null;
                if (documentSet.DataProtection == "")
                    documentSet.DataProtection = null;

                // The empty indexes are collected first and removed afterwards, so the collection
                // is not changed while it is being enumerated.
                var removeIndexes = new List<IndexInfo>();
                foreach (var index in documentSet.Indexes)
                {
                    if (string.IsNullOrEmpty(index.Data))
                        removeIndexes.Add(index);
                }
                foreach (var index in removeIndexes)
                {
                    documentSet.Indexes.Remove(index);
                }
            }
        }
    }
}
