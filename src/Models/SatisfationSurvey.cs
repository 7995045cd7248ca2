/*
 * Carries survey answers in two shapes. SatisfationSurvey sends one employee's answers as a
 * QandAList of question-number and answer-text pairs, along with audit fields.
 * SupervisorFeedbackList wraps SupervisorFeedback rows, one per question, and each row repeats the
 * employee, supervisor and question set. The question number is a string in SurveyQues but an int
 * in SupervisorFeedback, so moving data between the two needs a conversion.
 */
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class SupervisorFeedback
    {
        public string employee_id { get; set; }
        public string employee_name { get; set; }
        public string quest_set_id { get; set; }
        public int quest_no { get; set; }
        public string selected_ans_desc { get; set; }
        public string supervisor_name { get; set; }
        public string supervisor_id { get; set; }
        public DateTime created_date { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }
    }
    public class SupervisorFeedbackList
    {
        public List<SupervisorFeedback> supervisorFeedback { get; set; }
    }
    public class SatisfationSurvey
    {
        public string empId { get; set; }
        public string empName { get; set; }
        public string quest_set_id { get; set; }
        public string domain { get; set; }
        public string created_by { get; set; }
        public DateTime created_date { get; set; }
        public DateTime modified_date { get; set; }
        public string modified_by { get; set; }

        public List<SurveyQues> QandAList { get; set; }


    }
    public class SurveyQues
    {
        public string quest_no { get; set; }
        public string quest_ans { get; set; }
    }



}
