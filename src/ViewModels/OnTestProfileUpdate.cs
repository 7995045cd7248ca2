/*
 * A parameterless delegate with no return value, used for profile update callbacks.
 */
namespace JalveTo.ViewModels
{
    public delegate void OnTestProfileUpdate();
}
