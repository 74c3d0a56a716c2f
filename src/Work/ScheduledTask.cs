/*
 * Base for one named step of a command. Subclasses implement Execute, may list the tasks they
 * depend on in RequiredTasks, and declare their inputs as public InArgument properties. Validation
 * finds those properties by reflection and checks or resolves each one against an
 * IJobExecutionContext. The public Validate gathers the messages in a fresh ValidationLog.
 */
using Solid.Commands.Validation;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Solid.Commands.Work
{
    [XmlInclude(typeof(JobExecutionTask))]
    public abstract class ScheduledTask : NamedObject {
        [XmlArray(ElementName = "Dependencies", IsNullable = false)]
        [XmlArrayItem(ElementName = "RequiredTask")]
        public List<TaskDependency> RequiredTasks { get; } = new List<TaskDependency>();

        protected ScheduledTask() {
        }

        protected ScheduledTask(string name, string description = null) : base(name,description) {
        }

        [XmlAttribute("silent")]
        public bool Silent { get; set; }

        protected abstract void Execute(ITaskExecutionContext context);

        protected virtual bool IsValid(ITaskExecutionContext context, IValidationLogger messageLog)
        {
            // Casts the context to IJobExecutionContext, so a context that does not implement it
            // throws InvalidCastException here.
            return IsValid((IJobExecutionContext)context, messageLog);
        }

        protected static bool CanResolve<T>(StringInArgument inArgument, string propertyName,
            ITaskExecutionContext context, IValidationLogger messageLog) {
            // An empty or whitespace name counts as resolvable. Otherwise the context must
            // implement IObjectResolver and find a T under that name, or an error is logged
            // against propertyName.
            var name = inArgument.Get(context);

            if (string.IsNullOrWhiteSpace(name)) {
                return true;
            }

            return ((IObjectResolver)context).TryResolve<T>(name, out _) ||
                   messageLog.AddError(string.Format(Messages.CannotResolveTypeByName, typeof(T).Name, name), propertyName);
        }

        public IValidationResult Validate(ITaskExecutionContext context) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }

            var log = new ValidationLog();

            // The boolean result is dropped, and callers read the errors from the returned log.
            IsValid(context,log);

            return log;
        }

        internal void ExecuteInternal(ITaskExecutionContext executionContext) {
            Execute(executionContext);
        }

        internal virtual bool IsValid(IJobExecutionContext context, IValidationLogger messageLog) {
            var valid = true;

            // Checks only public instance properties whose current value is an InArgument. The
            // loop never breaks early, so every failing property gets logged.
            foreach (var prop in GetType().GetProperties(BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.Public)) {
                if (!(prop.GetValue(this) is InArgument inArgument)) {
                    continue;
                }

                if (!IsValidTaskProperty(inArgument, prop, context, messageLog)) {
                    valid = false;
                }
            }

            return valid;
        }

        private bool IsValidTaskProperty(InArgument inArgument, PropertyInfo propertyInfo,IJobExecutionContext context, IValidationLogger messageLog) {
            var attr = propertyInfo.GetCustomAttribute<InArgumentAttribute>();
            // A property with the attribute and no input provider is checked against the
            // attribute's IsRequired. When a provider exists, the argument is resolved through it
            // instead. A property without the attribute is checked as optional.
            if (attr != null) {
                if (context.UIContext.InputProvider == null) {
                    return inArgument.IsValid(propertyInfo.Name, attr.IsRequired, context, messageLog);
                } else {
                    return inArgument.Resolve(this, propertyInfo, context, messageLog);
                }
            } else {
                return inArgument.IsValid(propertyInfo.Name, false, context, messageLog);
            }
        }
    }
}
