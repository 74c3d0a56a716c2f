/*
 * Declares one internal yes-or-no check of a task execution context's endpoint reference.
 */
namespace Solid.Commands.Work
{
    internal interface IEndpointCheck
    {
        bool IsValidEndpointReference(ITaskExecutionContext context);
    }
}
