/*
 * Tracks validation messages per property name. ObjectState keeps a list of PropertyState entries,
 * each holding the error strings for one property. It creates an entry on the first error and
 * clears entries without removing them. The attribute class only carries a boolean flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RenveRex.Model.Validation
{
    public class ObjectState
    {
        /// <summary>
        /// Only properties with at least one message count, so entries emptied by ClearErrors do
        /// not set HasErrors.
        /// </summary>
        public bool HasErrors => PropertyStates.Any(x => x.Errors.Any());
        public List<PropertyState> PropertyStates { get; set; } = new List<PropertyState>();

        public ObjectState() { }

        /// <summary>
        /// An unknown property name gives false rather than an exception.
        /// </summary>
        internal bool PropertyHasErrors(string propertyName)
        {
            var state = PropertyStates.FirstOrDefault(x => x.PropertyName == propertyName)?.Errors;
            return state != null && state.Any() ? true : false;
        }
        /// <summary>
        /// Returns null for an unknown property, otherwise the live error list itself.
        /// </summary>
        internal IEnumerable GetErrors(string propertyName)
        {
            return PropertyStates.FirstOrDefault(x => x.PropertyName == propertyName)?.Errors;
        }
        /// <summary>
        /// Returns true only if messages existed and were removed; the property entry stays in the
        /// list, now empty.
        /// </summary>
        internal bool ClearErrors(string propertyName)
        {
            var state = PropertyStates.FirstOrDefault(x => x.PropertyName == propertyName);
            if (state != null && state.Errors.Any())
            {
                state.Errors.Clear();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Always returns true; the same message added twice is stored twice, in insertion order.
        /// </summary>
        internal bool AddError(string propertyName, string errorMessage)
        {
            var state = PropertyStates.FirstOrDefault(x => x.PropertyName == propertyName);
            if (state == null)
            {
                state = new PropertyState(propertyName);
                PropertyStates.Add(state);
            }

            state.Errors.Add(errorMessage);

            return true;
        }
    }

    public class PropertyState
    {
        public string PropertyName { get; set; }
        public List<string> Errors { get; set; } = new List<string>();

        public PropertyState(string propertyName)
        {
            PropertyName = propertyName;
        }
    }

    /// <summary>
    /// The initializer on Validate is overwritten by the constructor, so the flag always equals the
    /// constructor argument unless set later.
    /// </summary>
    public class ValidatePropertyAttribute : System.Attribute
    {
        public ValidatePropertyAttribute(bool validate)
        {
            Validate = validate;
        }

        public bool Validate { get; set; } = true;
    }
}
