/*
 * Shapes for a skill search result made of categories. It is like RelatedSkillSearchList, but each
 * related category carries the ids of its ancestors, its parent and its skill, and a discrete
 * flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    public class RelatedCategorySkill
    {
        public string id { get; set; }

        public string skill_name { get; set; }

        /// <summary>
        /// Holds the ancestor ids as a list, while RelatedSkill keeps ancestor_names as a single
        /// string.
        /// </summary>
        public List<string> ancestor_ids { get; set; }

        public string parent_id { get; set; }
        public string skill_id { get; set; }
        public string is_discrete { get; set; }
    }

    public class RelatedCatogorySkillsList
    {
        public string skill_name { get; set; }

        public string is_role { get; set; }

        public string id { get; set; }

        public string category_name { get; set; }

        public string category_id { get; set; }

        public int is_category { get; set; }

        public List<RelatedSkill> related_skills { get; set; }

        public List<RelatedCategorySkill> related_categories { get; set; }
    }
}
