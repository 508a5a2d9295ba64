// Stand-in for the DEVS# library (namespace DEVSsharp), written for this project from how src/ calls it:
// time units, ports and the values that travel between them.
namespace DEVSsharp
{
    public enum TimeUnit
    {
        SECOND
    }

    public class Port
    {
        public string Name { get; }
        public Devs Model { get; }

        public Port(string name, Devs model)
        {
            Name = name;
            Model = model;
        }

        public override string ToString()
        {
            return Model.Name + "." + Name;
        }
    }

    public class InputPort : Port
    {
        public InputPort(string name, Devs model) : base(name, model)
        {
        }
    }

    public class OutputPort : Port
    {
        public OutputPort(string name, Devs model) : base(name, model)
        {
        }
    }

    public class PortValue
    {
        public Port port;
        public object value;

        public PortValue(Port port, object value)
        {
            this.port = port;
            this.value = value;
        }
    }
}
