/*
 * Lists SQL Server column types as enum members named after the type keywords, and tags each one
 * with a Category attribute that places it in an ESqlDataTypeCategory group. Members get implicit
 * values from 0 in declaration order, so udt is 0, sql_variant is 1 and image is last. The group
 * comes only from the attribute, never from the value or position. Reordering members changes
 * their numbers.
 */
using System;

namespace RenveRex.Model.General.Database.DataTypes
{
    public enum ESqlDataType
    {
        [Category(ESqlDataTypeCategory.Other)]
        udt,
        [Category(ESqlDataTypeCategory.Other)]
        sql_variant,
        [Category(ESqlDataTypeCategory.Other)]
        xml,


        [Category(ESqlDataTypeCategory.DateTime)]
        datetimeoffset,
        [Category(ESqlDataTypeCategory.DateTime)]
        datetime2,
        [Category(ESqlDataTypeCategory.DateTime)]
        datetime,
        [Category(ESqlDataTypeCategory.DateTime)]
        smalldatetime,
        [Category(ESqlDataTypeCategory.DateTime)]
        date,
        [Category(ESqlDataTypeCategory.DateTime)]
        time,

        [Category(ESqlDataTypeCategory.ApproximateNumerics)]
        @float,
        [Category(ESqlDataTypeCategory.ApproximateNumerics)]
        real,

        [Category(ESqlDataTypeCategory.ExactNumerics)]
        numeric,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        @decimal,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        money,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        smallmoney,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        bigint,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        @int,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        smallint,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        tinyint,
        [Category(ESqlDataTypeCategory.ExactNumerics)]
        bit,

        /// <summary>
        /// timestamp and uniqueidentifier are tagged Other, even though they sit between the
        /// numeric and string groups.
        /// </summary>
        [Category(ESqlDataTypeCategory.Other)]
        timestamp,
        [Category(ESqlDataTypeCategory.Other)]
        uniqueidentifier,

        [Category(ESqlDataTypeCategory.CharacterStrings)]
        nvarchar,
        [Category(ESqlDataTypeCategory.CharacterStrings)]
        nchar,
        [Category(ESqlDataTypeCategory.CharacterStrings)]
        varchar,
        [Category(ESqlDataTypeCategory.CharacterStrings)]
        @char,
        [Category(ESqlDataTypeCategory.CharacterStrings)]
        ntext,
        [Category(ESqlDataTypeCategory.CharacterStrings)]
        text,

        [Category(ESqlDataTypeCategory.BinaryStrings)]
        varbinary,
        [Category(ESqlDataTypeCategory.BinaryStrings)]
        binary,
        [Category(ESqlDataTypeCategory.BinaryStrings)]
        image,
    }

    /// <summary>
    /// These are the groups that the Category attributes above refer to. By implicit numbering,
    /// ExactNumerics is 0 and Other is 5.
    /// </summary>
    public enum ESqlDataTypeCategory
    { 
        ExactNumerics,
        ApproximateNumerics,
        DateTime,
        CharacterStrings,
        BinaryStrings,
        Other
    }
}
