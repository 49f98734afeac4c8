/*
 * Represents one index field of an archive template: its name, its entered value and the rules
 * used to validate it and suggest values. Setting Data revalidates it through
 * CalculateIsCorrectFormat and notifies both Data and PossibleValues, since the suggestion list is
 * filtered by the current text. Only Name and Data are written to JSON; every other public
 * property carries JsonIgnore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AlroDor.Dialogs.Extensions;
using Outlook.Lantalix.Models;
using Newtonsoft.Json;

namespace Outlook.Dialogs.Models
{
    public class IndexViewModel : BaseNotifyModel
    {
        /// <summary>
        /// Starts true, so a field counts as valid until CalculateIsCorrectFormat first runs.
        /// </summary>
        bool _indexcorrect=true;

        List<string> _possibleValues = new List<string>();
        private string _data;

        public string Data
        {
            get => _data;
            set { 
                if (string.Equals(_data, value)) 
                    return; 
                _data = value;
                CalculateIsCorrectFormat();
                NotifyPropertyChanged();
                this.NotifyPropertyChanged("PossibleValues");
            }
        }

        /// <summary>
        /// Regex string to validate if the entered data is valid
        /// </summary>
        [JsonIgnore]
        public string ExpectedFormat { get; set; }

        /// <summary>
        /// Automatic Retrieving of index
        /// </summary>
        [JsonIgnore]
        public IndexFetching Fetching { get; set; }
        [JsonIgnore]
        public bool Hidden { get; set; }
        [JsonIgnore]
        public bool IndexIsCorrect
        {
            get => _indexcorrect;
            set { if (_indexcorrect == value) return; 
                _indexcorrect = value; 
                NotifyPropertyChanged();
            }
        }
        [JsonIgnore]
        public bool Informative { get; set; }
        [JsonIgnore]
        public bool IsMultiIndex { get; set; }
        [JsonIgnore]
        public bool Mandatory { get; set; }
        public string Name { get; set; }
        [JsonIgnore]
        public List<string> PossibleValues
        {
            get
            {
                // Example: with Data "inv" and values "Invoice" and "Receipt", a new list holding
                // only "Invoice" is returned; text shorter than three characters returns the
                // stored list itself.
                if (!string.IsNullOrEmpty(this.Data) && this.Data.Length >= 3)
                {
                    return _possibleValues.Where(v => v.Contains(this.Data, StringComparison.InvariantCultureIgnoreCase)).ToList();
                }
                return _possibleValues;
            }
            set { _possibleValues = value; this.NotifyPropertyChanged(); }
        }
        [JsonIgnore]
        public bool ReadOnly { get; set; }

        public void CalculateIsCorrectFormat()
        {
            this.IndexIsCorrect = !Mandatory || IsMultiIndex || !string.IsNullOrWhiteSpace(this.Data);
            
            if (string.IsNullOrEmpty(this.ExpectedFormat))
                return;
            if (this.Data is null)
                return;
            
            // When a pattern exists it overrides the mandatory check, and Regex.Match is
            // unanchored, so "\d" accepts "a1". With no pattern, a mandatory single-value field is
            // correct only when Data has non-whitespace text.
            this.IndexIsCorrect = Regex.Match(this.Data, this.ExpectedFormat).Success;
        }
    }
}
