/*
 * Delegate type for callbacks taking one boolean isAdd flag.
 */
namespace RenveRex.Common.ViewModel.DevelopmentWizard
{
    public delegate void AttributeAddedEventArgs(bool isAdd);
}
