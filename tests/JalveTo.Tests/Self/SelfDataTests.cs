using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalveTo.Host;
using JalveTo.Models;
using Xamarin.Forms;
using Xunit;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// Tests of the signed-in employee E100, with the API stand-in answering from Self/Data.
    /// </summary>
    public abstract class SelfDataTests : IClassFixture<Api>
    {
        protected readonly Api api;

        protected SelfDataTests(Api api)
        {
            this.api = api;
            api.Clear();
            api.AnswerFrom("Self/Data");
            Config.UserId = User.Id = "E100";
            HostPlatform.CreateApp();
        }
    }

    /// <summary>
    /// Focus on a field of the page shown, as a person's tap into it gives (the host's Screen has no
    /// focus command; some pages act when a field gains or loses focus).
    /// </summary>
    static class Field
    {
        public static void Focus(string name, bool leave = false)
        {
            var field = Descendants(Application.Current.MainPage.Navigation.NavigationStack.Last()).OfType<VisualElement>().First(e => e.StyleId == name);
            var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            ((IVisualElementController)field).SetValueFromRenderer(focused, true);
            if (leave)
                ((IVisualElementController)field).SetValueFromRenderer(focused, false);
        }

        static IEnumerable<Element> Descendants(Element element)
            => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
    }
}
