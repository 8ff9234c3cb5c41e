/*
 * Models a measure whose analytical expression is DAX text written by the user.
 * GenerateAnalyticalExpression writes that text into Measure.Expression, wrapping it when
 * ZeroAsNull is set, and then calls the base version. OnBI4NameChanged checks for duplicates only
 * before the measure is added to its parent.
 */
#region Using directives

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

#endregion

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class DaxMeasureObject : MeasureObjectBase
    {
        public string Expression
        {
            get => _expression;
            set
            {
                _expression = value;
                OnPropertyChanged("Expression");
            }
        }
        private string _expression = string.Empty;

        [JsonConstructor]
        public DaxMeasureObject() { }
        public DaxMeasureObject(TabularMeasureGroupObject parent) : base(parent, CustObjType.BI4DaxMeasure) { }

        protected override void GenerateAnalyticalExpression()
        {
            if (ZeroAsNull)
            {
                // Binds the user's expression to a variable and returns it only when it is
                // non-zero; IF with no else branch yields BLANK, so zero results show as empty.
                Measure.Expression = "VAR _Measure =\r\n" + Expression + "\r\n\r\nRETURN\r\n    IF( _Measure <> 0, _Measure )";
            }
            else
                Measure.Expression = Expression;

            // Called after Measure.Expression is set, so the base step works on the final,
            // possibly wrapped, text.
            base.GenerateAnalyticalExpression();
        }

        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                // Objects already in the parent collection skip the duplicate check and return
                // true.
                if (!IsAddedInParentCollection && Parent != null)
                {
                    if (!TabularValidators.CanAdd(Parent, this, out string messageInvalidation))
                    {
                        RefreshObjectState(messageInvalidation, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
                return true;
            }
            return false;
        }
    }
}
