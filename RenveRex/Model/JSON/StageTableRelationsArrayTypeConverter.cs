/*
 * Newtonsoft.Json converter that reads a JSON array of stage table relations into a single list
 * typed on ISqlTable, using each element's $type name to decide how to bind it. An element naming
 * the StageTableObject-typed relation is bound as that type and then rebuilt, field by field and
 * condition by condition, into the ISqlTable form. An element already in that form is bound and
 * added directly. Writing hands the value straight back to the serializer.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.SqlObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;


namespace RenveRex.Model.JSON
{
    public class StageTableRelationsArrayTypeConverter : JsonConverter
    {
        /// <summary>
        /// Returns true for every type, so the guard at the top of ReadJson can never reject one.
        /// </summary>
        public override bool CanConvert(Type objectType) => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (!CanConvert(objectType))
            {
                throw new JsonSerializationException(string.Format("Invalid type \"{0}\"", objectType));
            }

            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Loads the whole array into a token tree so each element's $type text can be edited
            // before the element is bound.
            JToken jToken = JToken.Load(reader);

            List<StageTableRelation<ISqlTable, StageColumnObject>> collection = new List<StageTableRelation<ISqlTable, StageColumnObject>>();

            foreach (JToken token in jToken)
            {
                // Every element must carry a $type string. The IStageTableObject part is renamed
                // to ISqlTable, so a name written with the old parameter resolves to the ISqlTable
                // relation and is bound directly by the second branch.
                token["$type"] = ((string)token["$type"]).Replace("IStageTableObject", "ISqlTable");

                string typeString = (string)token["$type"];
                // Type.GetType needs an assembly-qualified name for types outside the calling
                // assembly and the core library; when it returns null, neither branch matches and
                // the element is silently left out of the list.
                Type itemType = Type.GetType(typeString);

                if (itemType == typeof(StageTableRelation<StageTableObject, StageColumnObject>))
                {
                    // Binding goes through the same serializer, so nested $type names and the
                    // other settings still apply.
                    StageTableRelation<StageTableObject, StageColumnObject> x = (StageTableRelation<StageTableObject, StageColumnObject>)token.ToObject(itemType, serializer);
                    
                    // The new relation is built from the bound one's related table and join type,
                    // and the three flags are copied over afterwards.
                    var newROW = new StageTableRelation<ISqlTable, StageColumnObject>(x.RelatedTable, x.JoinType);

                    newROW.UseCompany = x.UseCompany;
                    newROW.UseDataSource = x.UseDataSource;
                    newROW.IsLocked = x.IsLocked;

                    if (x.FixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, double> relationCondition in x.FixedFieldRelationships)
                        {
                            // Conditions are re-added through the new relation's Add methods
                            // instead of being copied as objects; the Add call does not take the
                            // operator, so it is set afterwards on the condition it returns.
                            RelationCondition<StageColumnObject, double> rel = newROW.AddFixedFieldCondition(relationCondition.Column, relationCondition.RelationColumn, relationCondition.IsLocked);
                            rel.ConditionOperator = relationCondition.ConditionOperator;
                        }
                    }

                    if (x.FixedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, string> relationCondition in x.FixedStringFieldRelationships)
                        {
                            RelationCondition<StageColumnObject, string> rel = newROW.AddFixedStringFieldCondition(relationCondition.Column, relationCondition.RelationColumn, relationCondition.IsLocked);
                            rel.ConditionOperator = relationCondition.ConditionOperator;
                        }
                    }

                    if (x.RelatedFieldRelationships != null)
                    {
                        foreach (RelationCondition<StageColumnObject, StageColumnObject> relationCondition in x.RelatedFieldRelationships)
                        {
                            RelationCondition<StageColumnObject, StageColumnObject> rel = newROW.AddRelatedFieldCondition(relationCondition.Column, relationCondition.RelationColumn, relationCondition.IsLocked);
                            rel.ConditionOperator = relationCondition.ConditionOperator;
                        }
                    }

                    // Each null list is skipped, which leaves the matching list on the new
                    // relation as its constructor made it.
                    if (x.RelatedFixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<double, StageColumnObject> relationCondition in x.RelatedFixedFieldRelationships)
                        {
                            RelationCondition<double, StageColumnObject> rel = newROW.AddRelatedFixedFieldCondition(relationCondition.Column, relationCondition.RelationColumn, relationCondition.IsLocked);
                            rel.ConditionOperator = relationCondition.ConditionOperator;
                        }
                    }

                    if (x.RelatedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<string, StageColumnObject> relationCondition in x.RelatedStringFieldRelationships)
                        {
                            RelationCondition<string, StageColumnObject> rel = newROW.AddRelatedStringFieldCondition(relationCondition.Column, relationCondition.RelationColumn, relationCondition.IsLocked);
                            rel.ConditionOperator = relationCondition.ConditionOperator;
                        }
                    }

                    collection.Add(newROW);
                }
                else if (itemType == typeof(StageTableRelation<ISqlTable, StageColumnObject>))
                {
                    // Already in the target form, so it is bound and added as is.
                    StageTableRelation<ISqlTable, StageColumnObject> x = (StageTableRelation<ISqlTable, StageColumnObject>)token.ToObject(itemType, serializer);

                    collection.Add(x);
                }


            }

            // An empty array yields an empty list, whereas a JSON null returned null earlier.
            return collection;
        }

        /// <summary>
        /// Writes the value with the serializer's normal handling, including any $type names its
        /// settings emit.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => serializer.Serialize(writer, value);
    }

    
}
