/*
 * Holds a private RalreTo property and an instance-type string that starts empty; the constructor
 * sets nothing.
 */
using RenveRex.Model;
using System;

namespace RenveRex.Data
{
    public class InstanceConverter
    {
        RalreTo RalreTo { get; set; }
        string instanceType = String.Empty;


        public InstanceConverter()
        {
        }


    }
}
