/*
 * Stand-in for the maker's logging library: a named area of a program whose messages go through
 * the component's event source.
 */
namespace FSLogging
{
    public class LogSubcomponent
    {
        public LogSubcomponent(LogComponent component, int id, string name)
        {
            Component = component;
            Id = id;
            Name = name;
        }

        public LogComponent Component { get; }

        public int Id { get; }

        public string Name { get; }
    }
}
