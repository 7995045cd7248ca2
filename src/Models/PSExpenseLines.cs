using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    /// <summary>
    /// One line of an expense sheet sent for approval. Only the lines whose approver is the
    /// signed-in user can be checked and acted on.
    /// </summary>
    public class PSExpenseLines : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int LINE_NBR { get; set; }
        public string APPROVER_ID { get; set; }
        public string PROJECT_ID { get; set; }
        public string EXPENSE_TYPE { get; set; }
        public string CURRENCY_CD { get; set; }
        public double MONETARY_AMOUNT { get; set; }

        [JsonConverter(typeof(DateObjConverter))]
        public DateTime TRANS_DT { get; set; }

        [JsonIgnore]
        public string TRANS_DT_label => TRANS_DT.ToString("dd'/'MM'/'yyyy");

        [JsonIgnore]
        public bool IsEnabled => APPROVER_ID == Config.UserId;

        private bool _isChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
                }
            }
        }
    }
}
