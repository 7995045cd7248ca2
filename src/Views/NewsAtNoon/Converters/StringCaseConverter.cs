/*
 * Binding converter that changes a string's letter case by a StringCase option passed as the
 * parameter, either as the enum itself or as its name. Non-string values, and options with no
 * matching case, come back unchanged.
 */
using System;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;

namespace JalveTo.Views.NewsAtNoon.Converters
{
  public class StringCaseConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is string text)
      {
        StringCase parameterEnum;
        if (parameter is StringCase stringCase)
          parameterEnum = stringCase;
        else
          Enum.TryParse(parameter?.ToString(), out parameterEnum);

        switch (parameterEnum)
        {
          case StringCase.Default:
            return text;
          case StringCase.Lower:
            // ToLower and ToUpper use the current culture, not the culture argument.
            return text.ToLower();
          case StringCase.Upper:
            return text.ToUpper();
          case StringCase.CapsEachWord:
            // Splitting on single spaces keeps empty entries, so "hELLO  wORLD" becomes "Hello",
            // "" and "World" and rejoins as "Hello  World" with its spacing intact.
            return string.Join(" ", text.Split(' ').Select(CapsFirstCharacterOfEachWord));
        }
      }
      return value;
    }
    private string CapsFirstCharacterOfEachWord(string arg)
    {
      if (arg.Length == 1) return arg.ToUpper();
      if (arg.Length > 1)
      {
        var firstCharacter = arg[0].ToString().ToUpper();
        var restOfCharacters = arg.Substring(1, arg.Length - 1).ToLower();
        return firstCharacter + restOfCharacters;
      }
      return arg;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
