using Microsoft.Office.Core;
using System;

namespace AlroDor.Extensions
{
    public static class DocumentPropertiesExtensions
    {
        /// <summary>
        /// Given call will check document for property and compare to see if defined value is same
        /// If property doesnt exist it will create it with given value
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="properties">Document Properties</param>
        /// <param name="name">Property Name</param>
        /// <param name="value">Property Value</param>
        /// <returns>Returns given value for testing puropses</returns>
        public static T SetProperty<T>(this DocumentProperties properties, string name, T value)
        {
            // An empty collection skips the lookup and goes straight to Add.
            if (properties.Count > 0)
            {
                try
                {
                    // A missing name is expected as ArgumentException, which falls through to Add.
                    var property = properties[name];
                    // A stored value of another type fails the cast. That exception is not caught.
                    // Office keeps a Float property as a double, so a float is converted back.
                    var storedValue = (T)(typeof(T) == typeof(float) ? Convert.ChangeType(property.Value, typeof(T)) : property.Value);
                    if (!storedValue.Equals(value))
                    {
                        property.Value = value;
                    }
                    return value;
                }
                catch (ArgumentException)
                {
                }
            }

            //if we cant read it or dont have on
            MsoDocProperties type;
            // Only bool, DateTime, double, float and int get a matching type. Anything else, e.g.
            // a long, is added as a string property.
            if (value is bool)
                type = MsoDocProperties.msoPropertyTypeBoolean;
            else if (value is DateTime)
                type = MsoDocProperties.msoPropertyTypeDate;
            else if (value is double || value is float)
                type = MsoDocProperties.msoPropertyTypeFloat;
            else if (value is int)
                type = MsoDocProperties.msoPropertyTypeNumber;
            else
                type = MsoDocProperties.msoPropertyTypeString;

            // LinkToContent false stores the value itself, not a link to document content.
            properties.Add(name, false, type, value);

            return value;
        }

        public static T GetProperty<T>(this DocumentProperties properties, string name, T defaultValue)
        {
            // An empty collection or a missing name returns defaultValue.
            if (properties.Count > 0)
            {
                try
                {
                    //this may not throw... but can throw exception. Not sure why
                    var value = properties[name].Value;
                    return (T)(typeof(T) == typeof(float) ? Convert.ChangeType(value, typeof(T)) : value);
                }
                catch (ArgumentException)
                {
                }
            }
            return defaultValue;
        }
    }
}
