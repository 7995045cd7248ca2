/*
 * Holds an approval type and its count, with two flags a view can bind to show a badge when the
 * count is positive or a zero state.
 */
using System;

namespace JalveTo
{
    public class Approval
    {

        public String type { get; set; }

        public int count { get; set; }

        public bool ShowNotificationIcon
        {
            get
            {
                // A negative count sets neither flag.
                if (count > 0)
                    return true;
                return false;

            }
        }

        public bool IsCountNull
        {
            get
            {
                if (count == 0)
                    return true;
                return false;
            }

        }
    }


}
