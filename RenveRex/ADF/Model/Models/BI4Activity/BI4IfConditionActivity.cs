/*
 * Models an IF_CONDITION activity: an expression plus two lists naming the activities for the true
 * and false branches.
 */
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4IfConditionActivity : BI4ActivityBase
    {
        public string Expression { get; set; }
        /// <summary>
        /// Branches refer to activities by name rather than holding the activity models.
        /// </summary>
        public List<string> IfTrueActivities { get; set; }
        public List<string> IfFalseActivities { get; set; }

        /// <summary>
        /// This overload leaves Dependencies null, and only the five-argument overload sets it.
        /// </summary>
        public BI4IfConditionActivity(string Name, string Expression, List<string> IfTrueActivities, 
            List<string> IfFalseActivities) : base(BI4ActivityType.IF_CONDITION, Name)
        {
            this.Expression = Expression;
            this.IfFalseActivities = IfFalseActivities;
            this.IfTrueActivities = IfTrueActivities;
        }
        public BI4IfConditionActivity(string Name, string Expression, List<string> IfTrueActivities,
            List<string> IfFalseActivities, List<BI4ActivityDependency> Dependencies)
            : this (Name, Expression, IfTrueActivities, IfFalseActivities)
        {
            this.Dependencies = Dependencies;
        }
    }
}
