using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;

namespace AlroDor.Extensions
{
    public static class WordDocumentExtensions
    {
        /// <summary>
        /// For string the default is null, so a missing property reads as null.
        /// </summary>
        public static T GetCustomProperty<T>(this Word.Document doc, string name, T defaultValue = default(T))
        {
            // CustomDocumentProperties comes back untyped. The private helpers cast it before the
            // lookup.
            return doc.GetProperty((object)doc.CustomDocumentProperties, name, defaultValue);
        }
        public static T SetCustomProperty<T>(this Word.Document doc, string name, T value)
        {
            return doc.SetProperty((object)doc.CustomDocumentProperties, name, value);
        }


        private static T GetProperty<T>(this Word.Document d, object collection, string name, T defaultValue)
        {
            return ((Microsoft.Office.Core.DocumentProperties)collection).GetProperty<T>(name, defaultValue);
        }
        private static T SetProperty<T>(this Word.Document d, object collection, string name, T value)
        {
            return ((Microsoft.Office.Core.DocumentProperties)collection).SetProperty(name, value);
        }
    }
}
