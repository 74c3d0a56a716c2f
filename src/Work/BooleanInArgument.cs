/*
 * Declares the concrete in-argument types for value-type parameters. Each inherits from
 * ValueInArgument<T> the lookup of a named context value with fallback to a configured default,
 * and adds only the ParameterType tag it stands for.
 */
using System;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    public sealed class BooleanInArgument : ValueInArgument<bool>
    {
        internal override ParameterType Type => ParameterType.BooleanParameter;
    }

    public sealed class DateTimeInArgument : ValueInArgument<DateTime>
    {
        internal override ParameterType Type => ParameterType.DateTimeParameter;
    }

    public sealed class DecimalInArgument : ValueInArgument<decimal>
    {
        internal override ParameterType Type => ParameterType.DecimalParameter;
    }

    public sealed class EnumInArgument<TEnum> : ValueInArgument<TEnum>, ISubType where TEnum : struct
    {
        internal override ParameterType Type => ParameterType.EnumParameter;

        /// <summary>
        /// Exposes the enum's own type through ISubType, because the shared EnumParameter tag does
        /// not say which enum is expected.
        /// </summary>
        Type ISubType.SubType => typeof(TEnum);
    }

    public sealed class UuidInArgument : ValueInArgument<Guid>
    {
        internal override ParameterType Type => ParameterType.UuidParameter;
    }

    public sealed class IntegerInArgument : ValueInArgument<int>
    {
        internal override ParameterType Type => ParameterType.IntegerParameter;
    }

    public sealed class LongInArgument : ValueInArgument<long>
    {
        internal override ParameterType Type => ParameterType.LongParameter;
    }
}
