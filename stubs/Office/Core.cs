// Stand-in for the Office core types (Microsoft.Office.Core, office.dll) that the add-in calls:
// custom document properties, tri-state flags and language settings. Plain in-memory objects.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1
    }

    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4,
        msoPropertyTypeFloat = 5
    }

    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2
    }

    public class DocumentProperty
    {
        private object _value;

        public string Name { get; set; }
        public MsoDocProperties Type { get; set; }

        /// <summary>A Float property keeps its value as a double, as Office does.</summary>
        public object Value
        {
            get => _value;
            set => _value = Type == MsoDocProperties.msoPropertyTypeFloat ? Convert.ToDouble(value) : value;
        }
    }

    public class DocumentProperties
    {
        private readonly List<DocumentProperty> _properties = new List<DocumentProperty>();

        public int Count => _properties.Count;

        /// <summary>An unknown name throws ArgumentException, as Office does.</summary>
        public DocumentProperty this[object index] =>
            _properties.Find(p => string.Equals(p.Name, (string)index, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"No custom property named '{index}'", nameof(index));

        public DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null)
        {
            var property = new DocumentProperty { Name = Name, Type = (MsoDocProperties)(Type ?? MsoDocProperties.msoPropertyTypeString), Value = Value };
            _properties.Add(property);
            return property;
        }
    }

    /// <summary>The stand-in hosts expose none (their LanguageSettings is null); one made here answers its UI language.</summary>
    public class LanguageSettings
    {
        private readonly int _uiLanguageId;

        public LanguageSettings(int uiLanguageId) => _uiLanguageId = uiLanguageId;

        public int get_LanguageID(MsoAppLanguageID Id) => _uiLanguageId;
    }
}
