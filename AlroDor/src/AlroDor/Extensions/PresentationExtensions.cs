/*
 * Gives a PowerPoint presentation typed get and set calls for its custom document properties. The
 * COM collection is cast to DocumentProperties and passed to the DocumentProperties extensions.
 * Those return the default when a property can't be read, and create the property on the first
 * set.
 */
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace AlroDor.Extensions;

public static class PresentationExtensions
{
    /// <summary>
    /// With no default given, a string lookup returns null for a missing property.
    /// </summary>
    public static T GetCustomProperty<T>(this PowerPoint.Presentation doc, string name, T defaultValue = default(T))
    {
        return doc.GetProperty((object)doc.CustomDocumentProperties, name, defaultValue);
    }
    public static T SetCustomProperty<T>(this PowerPoint.Presentation doc, string name, T value)
    {
        return doc.SetProperty((object)doc.CustomDocumentProperties, name, value);
    }

    /// <summary>
    /// The presentation argument is unused; it only lets these helpers be called as extensions from
    /// the public methods.
    /// </summary>
    private static T GetProperty<T>(this PowerPoint.Presentation d, object collection, string name, T defaultValue)
    {
        return ((Microsoft.Office.Core.DocumentProperties)collection).GetProperty<T>(name, defaultValue);
    }

    private static T SetProperty<T>(this PowerPoint.Presentation d, object collection, string name, T value)
    {
        return ((Microsoft.Office.Core.DocumentProperties)collection).SetProperty(name, value);
    }
}
