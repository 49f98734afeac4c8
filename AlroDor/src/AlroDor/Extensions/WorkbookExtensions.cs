using Excel = Microsoft.Office.Interop.Excel;

namespace AlroDor.Extensions
{
    public static class WorkbookExtensions
    {
        /// <summary>
        /// For string the default is null, so a missing property reads as null.
        /// </summary>
        public static T GetCustomProperty<T>(this Excel.Workbook doc, string name, T defaultValue = default(T))
        {
            // CustomDocumentProperties is passed on as a plain object, and GetProperty casts it to
            // DocumentProperties.
            return doc.GetProperty((object)doc.CustomDocumentProperties, name, defaultValue);
        }
        public static T SetCustomProperty<T>(this Excel.Workbook doc, string name, T value)
        {
            return doc.SetProperty((object)doc.CustomDocumentProperties, name, value);
        }

        private static T GetProperty<T>(this Excel.Workbook d, object collection, string name, T defaultValue)
        {
            // The cast throws InvalidCastException if the collection is not a DocumentProperties.
            return ((Microsoft.Office.Core.DocumentProperties)collection).GetProperty<T>(name, defaultValue);
        }
        private static T SetProperty<T>(this Excel.Workbook d, object collection, string name, T value)
        {
            return ((Microsoft.Office.Core.DocumentProperties)collection).SetProperty(name, value);
        }
    }
}
