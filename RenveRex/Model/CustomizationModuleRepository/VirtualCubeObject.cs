/*
 * Keeps a virtual cube customization, backed by an Analysis Services Cube through the base
 * analytical object, together with the IDs of the cubes it links. The three-argument constructor
 * reads those IDs from newline-separated text, and SaveConfigurationText writes them back in the
 * same form. Blank lines are dropped on input, so they do not survive a round trip.
 * OnBI4NameChanged checks the name through the base class and the parent database.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class VirtualCubeObject : CustomizationObjectNamedComponentBase
    {
        private List<string> _cubes;
        public List<string> LinkedCubes
        {
            get { return _cubes; }
            set
            {
                _cubes = value;
            }
        }

        public CustomizationAnalysisDatabase Parent { get; set; }

        public Cube VirtualCube
        {
            get
            {
                if (AnalyticalObject != null)
                    return AnalyticalObject as Cube;
                return null;
            }
        }
        
        public VirtualCubeObject(CustomizationAnalysisDatabase parentDatabase, string name = "") : base(CustomizationType.VirtualCube)
        {
            Parent = parentDatabase;
            LinkedCubes = new List<string>();
            CreateDefaultAnalyticalObject("Cube");
            BI4Name = name;
        }

        /// <summary>
        /// cubesString must be non-null, because Split is called on it directly.
        /// </summary>
        public VirtualCubeObject(CustomizationAnalysisDatabase parentDatabase, string name, string cubesString) : base(CustomizationType.VirtualCube)
        {
            Parent = parentDatabase;
            LinkedCubes = new List<string>();
            CreateDefaultAnalyticalObject("Cube");
            BI4Name = name;

            // Splitting on '\n' and trimming '\r' accepts both Unix and Windows line endings. Empty
            // entries from an empty string or blank lines are skipped.
            string[] parts = cubesString.Split('\n');
            for (int i = 0; i < parts.Length; i++)
            {
                string id = parts[i].Trim('\r');
                if (id.Length > 0)
                    LinkedCubes.Add(id);
            }
        }

        /// <summary>
        /// An ArgumentException marks the object Bad_Invalid and returns early. Without a Parent,
        /// the duplicate check against the database is skipped.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ae) { this.RefreshObjectState(ae.Message, CustomizationObjectState.Bad_Invalid); return; }

            if (!IsAddedInParentCollection)
            {
                if (VirtualCube != null)
                {
                    if (Parent != null)
                    {
                        var message = Parent.CanAddCube(VirtualCube);
                        if (message != null)
                            this.RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                    }
                }
                else
                    this.RefreshObjectState("Analytical object for virtual cube is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
            }
        }

        /// <summary>
        /// No duplicate check is made, so the same ID can be added more than once.
        /// </summary>
        public void AddLinkedCube(string linkedCubeId)
        {
            this.LinkedCubes.Add(linkedCubeId);
        }

        /// <summary>
        /// List.Remove drops only the first matching ID and does nothing if the ID is absent.
        /// </summary>
        public void RemoveLinkedCube(string linkedCubeId)
        {
            this.LinkedCubes.Remove(linkedCubeId);
        }

        /// <summary>
        /// Joins the IDs with Environment.NewLine and puts no separator after the last one. For
        /// example, ["A", "B"] gives "A", a newline, then "B". An empty list gives an empty string.
        /// </summary>
        public string SaveConfigurationText()
        {
            string values = string.Empty;
            for (int i = 0; i < LinkedCubes.Count; i++)
            {
                if (i > 0)
                    values += Environment.NewLine;
                values += LinkedCubes[i];
            }
            return values;
        }
    }
}
