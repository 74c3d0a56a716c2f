/*
 * Sets a value validator on the wrapped parameter fluently; each call returns the same builder for
 * chaining and replaces any earlier validator.
 */
using Solid.Commands.Validation;

using System;

namespace Solid.Commands.Work
{
  public class ParameterBuilder<TParameter> where TParameter : CommandParameter
  {
    private readonly TParameter parameter;

    internal ParameterBuilder(TParameter parameter)
    {
      this.parameter = parameter;
    }

    public ParameterBuilder<TParameter> WithValueValidation(Func<object, IValidationLogger, bool> validateValue)
    {
      parameter.ValidateValue = validateValue;

      return this;
    }
  }
}
