/*
 * Holds one employee's stored answer to one numbered question of a question set for one week, with
 * creation and modification stamps; it carries data only.
 */
using System;

namespace JalveTo.Models
{
        public class EmpweeklyStatus
        {
        public int week_id { get; set; }

        public string employee_id { get; set; }

        public string employee_name { get; set; }

        public string quest_set_id { get; set; }

        public int quest_no { get; set; }

        public string selected_ans_desc { get; set; }

        public DateTime created_date { get; set; }

        public string created_by { get; set; }

        public DateTime modified_date { get; set; }

        public string modified_by { get; set; }

    }
}
