using Solid.Commands.Interactive;
using Solid.Commands.Validation;
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    /// <summary>
    /// An input of a task: the passed argument named by ArgumentName, or a configured value.
    /// </summary>
    public abstract class InArgument
    {
        private string argumentName;

        /// <summary>
        /// Gets or sets the name of the passed argument whose value the task reads; a blank name is
        /// stored as null.
        /// </summary>
        [XmlAttribute("argumentName")]
        public string ArgumentName
        {
            get => argumentName;
            set => argumentName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        internal abstract ParameterType Type { get; }

        protected abstract bool HasValue(ITaskExecutionContext context);

        internal virtual bool IsValid(string propertyName, bool isRequired, IJobExecutionContext context, IValidationLogger messageLog)
        {
            return !isRequired || HasValue(context) || messageLog.AddError(Messages.ValueIsRequired, propertyName);
        }

        /// <summary>
        /// Asks the user for an input that has no value and keeps the answer as the value of the
        /// named argument for this run; an input without an argument name has nowhere to keep it
        /// and is only checked.
        /// </summary>
        internal bool Resolve(ScheduledTask task, PropertyInfo propertyInfo, IJobExecutionContext context, IValidationLogger messageLog)
        {
            var isRequired = propertyInfo.GetCustomAttribute<InArgumentAttribute>()?.IsRequired == true;

            if (ArgumentName == null || HasValue(context))
            {
                return IsValid(propertyInfo.Name, isRequired, context, messageLog);
            }

            object value = null;
            var request = new VerifiableUserRequest(propertyInfo.Name, task.Description, text => Read(text, context.UIContext.FormatProvider, out value));
            var answer = context.UIContext.InputProvider.GetVerifiedInput(request);

            if (answer == null)
            {
                return !isRequired || messageLog.AddError(Messages.ValueIsRequired, propertyInfo.Name);
            }

            ((JobExecutionContext)context).SetValue(ArgumentName, value);

            return IsValid(propertyInfo.Name, isRequired, context, messageLog);
        }

        /// <summary>
        /// Reads the text as this input's type, by the parameter of that type.
        /// </summary>
        private IValidationResult Read(string text, IFormatProvider formatProvider, out object value)
        {
            var log = new ValidationLog();
            var parameter = Type == ParameterType.EnumParameter
                ? (CommandParameter)Activator.CreateInstance(typeof(EnumParameter<>).MakeGenericType(((ISubType)this).SubType))
                : Type == ParameterType.BooleanParameter ? new BooleanParameter()
                : Type == ParameterType.DateTimeParameter ? new DateTimeParameter()
                : Type == ParameterType.DecimalParameter ? new DecimalParameter()
                : Type == ParameterType.UuidParameter ? new UuidParameter()
                : Type == ParameterType.IntegerParameter ? new IntegerParameter()
                : Type == ParameterType.LongParameter ? new LongParameter()
                : Type == ParameterType.TimeSpanParamater ? new TimeSpanParameter()
                : (CommandParameter)new StringParameter();

            try
            {
                value = parameter.CreateArgument(text, formatProvider).Value;
            }
            catch (CommandProcessingException ex)
            {
                value = null;
                log.AddError(ex.Message);
            }

            return log;
        }
    }
}
