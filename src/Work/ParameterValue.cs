/*
 * Named entry with optional description; the constructors chain, setting Name before Description.
 */
namespace Solid.Commands.Work
{
  public sealed class ParameterValue : NamedObject
  {
    public ParameterValue() { }

    public ParameterValue(string name) : this()
    {
      Name = name;
    }

    public ParameterValue(string name, string description) : this (name)
    {
      Description = description;
    }
  }
}
