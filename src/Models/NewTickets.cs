/*
 * Holds counts of new items per category and turns them into one summary text through Evaluate.
 * Evaluate reads the counts by reflection, builds Message and Type, sets HaveMultipeTickets when
 * more than one count is non-zero, and marks IsEvaluated, so those members hold only defaults
 * until it has run.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    class NewTickets
    {
        public int Expense_Reports { get; set; }

        public int Leave { get; set; }

        public int Cash_Advance { get; set; }

        public int Purchase_Request { get; set; }

        public int Purchase_Order { get; set; }

        public int Visitor_Management { get; set; }

        [JsonIgnore]
        private Boolean _havemultipletickets = false;
        [JsonIgnore]
        public bool IsEvaluated = false;
        [JsonIgnore]
        public string Message = null;
        [JsonIgnore]
        public string Type = null;

        [JsonIgnore]
        public Boolean HaveMultipeTickets
        {
            get
            {
                return _havemultipletickets;
            }
        }

        /// <summary>
        /// Reflection walks the public properties: the int counts, plus the bool
        /// HaveMultipeTickets, which Convert.ToInt32 turns into 0 or 1. Message, Type and
        /// IsEvaluated are fields and are not visited.
        /// </summary>
        public void Evaluate()
        {
           var prop = typeof(NewTickets).GetProperties();
            int nonempty=0;
            int iterator = 0;
            int last = Array.FindLastIndex(prop, q => Convert.ToInt32(q.GetValue(this)) != 0);

            foreach (var p in prop)
            {
                nonempty += Convert.ToInt32(p.GetValue(this)) == 0? 0:1;
                if (Convert.ToInt32(p.GetValue(this)) != 0)
                {
                    if (!string.IsNullOrEmpty(Message))
                    {
                        // Inserts " and " before the last non-zero category; other separators are
                        // ", ".
                        if (iterator == last)
                        {
                            Message += " and ";
                        }
                        else
                        {
                           Message +=", ";
                        }
                    }
                    Message += Convert.ToInt32(p.GetValue(this)).ToString() + " " + p.Name;
                    Type = p.Name;
                }
                iterator++;
            }
            // Leave 2 and Purchase_Order 1, visited in that order, give Message "2 Leave and 1
            // Purchase_Order" and Type "Multiple". A single non-zero count leaves Type as its
            // property name, and on a fresh object no non-zero count leaves both null.
            if (nonempty > 1)
            {
                _havemultipletickets = true;
                Type = "Multiple";
            }

            IsEvaluated = true;
        }
    }
}
