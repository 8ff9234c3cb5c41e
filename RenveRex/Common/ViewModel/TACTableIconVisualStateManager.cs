/*
 * Keeps a visual state group in "Running" until it moves to "Done": other states are refused while
 * "Running" is current, and a null state always fails.
 */
using System.Windows;

namespace RenveRex.Common.ViewModel
{
    public class TACTableIconVisualStateManager : System.Windows.VisualStateManager
    {
        protected override bool GoToStateCore(FrameworkElement control,
            FrameworkElement stateGroupsRoot, string stateName, VisualStateGroup group,
            VisualState state, bool useTransitions)
        {
            if (state != null)
            {
                // Example: with the group in "Running", a request for "Idle" returns false, while
                // "Done" reaches the base call.
                if ((stateName != "Done") && (stateName != "Running") && ((group != null) && (group.CurrentState != null) && (group.CurrentState.Name == "Running")))
                {
                    return false;
                }

                return base.GoToStateCore(control, stateGroupsRoot, stateName, group, state, useTransitions);
            }

            return false;
        }
    }
}
