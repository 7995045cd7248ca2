/*
 * Holds a list of jalveto_forms_configuration records under a property of the same name.
 */
using System.Collections.Generic;

namespace JalveTo
{
    public class Forms_configurationInfoList
    {
        public List<jalveto_forms_configuration> jalveto_forms_configuration { get; set; }
    }
}
