/*
 * Extends the Forms ListView with four bindable boolean flags that are stored and read through the
 * bindable-property system. The class itself only holds these values and attaches no behaviour to
 * them, so setting a flag changes what its getter returns and raises the usual property-changed
 * notification for bindings.
 */
using Xamarin.Forms;

namespace JalveTo
{
    public class CustomListView : ListView
    {
        /// <summary>
        /// Registered under the name ScrollbarFadingEnable, which matches the CLR wrapper below
        /// rather than this field's name, and reads true until set.
        /// </summary>
        public static readonly BindableProperty IsScrollbarFadingProperty =
            BindableProperty.Create(propertyName: "ScrollbarFadingEnable",
                returnType: typeof(bool),
                declaringType: typeof(CustomListView),
                defaultValue: true);

        public static readonly BindableProperty IsVerticalScrollBarEnabledProperty =
            BindableProperty.Create(propertyName: "IsVerticalScrollBarEnabled",
                returnType: typeof(bool),
                declaringType: typeof(CustomListView),
                defaultValue: true);

        /// <summary>
        /// This flag and the nested one both default to false, unlike the two scroll-bar flags,
        /// which default to true.
        /// </summary>
        public static readonly BindableProperty IsAppListViewEnabledProperty =
            BindableProperty.Create(propertyName: "IsAppListViewEnabled",
                returnType: typeof(bool),
                declaringType: typeof(CustomListView),
                defaultValue: false);

        public static readonly BindableProperty IsNestedListViewEnabledProperty =
             BindableProperty.Create(propertyName: "IsNestedListViewEnabled",
                 returnType: typeof(bool),
                 declaringType: typeof(CustomListView),
                 defaultValue: false);
        public CustomListView() :base() { }
        /// <summary>
        /// The getter's cast to bool relies on each property having been registered with a bool
        /// returnType.
        /// </summary>
        public bool ScrollbarFadingEnable
        {
            get
            {
                return (bool)GetValue(IsScrollbarFadingProperty);
            }
            set
            {
                SetValue(IsScrollbarFadingProperty, value);
            }
        }

        public bool IsVerticalScrollBarEnabled
        {
            get { return (bool)GetValue(IsVerticalScrollBarEnabledProperty); }
            set { SetValue(IsVerticalScrollBarEnabledProperty, value); }
        }
        public bool IsAppListViewEnabled
        {
            get { return (bool)GetValue(IsAppListViewEnabledProperty); }
            set { SetValue(IsAppListViewEnabledProperty, value); }
        }

        public bool IsNestedListViewEnabled
        {
            get { return (bool)GetValue(IsNestedListViewEnabledProperty); }
            set { SetValue(IsNestedListViewEnabledProperty, value); }
        }
    }
}
