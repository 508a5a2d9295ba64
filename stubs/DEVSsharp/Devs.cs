// Stand-in for the DEVS# library (namespace DEVSsharp), written for this project from how src/ calls it:
// the base of all models, atomic models and coupled models.
using System;
using System.Collections.Generic;

namespace DEVSsharp
{
    public abstract class Devs
    {
        public static double TimeCurrent;

        internal double TimeLast;
        internal double TimeNext = double.PositiveInfinity;

        public string Name { get; }

        public double TimeElapsed
        {
            get { return TimeCurrent - TimeLast; }
        }

        protected Devs(string name)
        {
            Name = name;
        }

        public InputPort AddIP(string name)
        {
            return new InputPort(name, this);
        }

        public OutputPort AddOP(string name)
        {
            return new OutputPort(name, this);
        }

        public virtual string Get_s()
        {
            return "";
        }
    }

    public abstract class Atomic : Devs
    {
        public Atomic(string name, TimeUnit tu) : base(name)
        {
        }

        public abstract void init();
        public abstract double tau();
        public abstract bool delta_x(PortValue x);
        public abstract void delta_y(ref PortValue y);
    }

    public class Coupled : Devs
    {
        internal readonly List<Devs> models = new List<Devs>();
        internal readonly List<Tuple<Port, Port>> couplings = new List<Tuple<Port, Port>>();

        public Coupled(string name) : base(name)
        {
        }

        public void AddModel(Devs model)
        {
            models.Add(model);
        }

        public void AddCP(Port from, Port to)
        {
            couplings.Add(Tuple.Create(from, to));
        }

        public void PrintCouplings()
        {
            foreach (Tuple<Port, Port> coupling in couplings)
                Console.WriteLine(coupling.Item1 + " -> " + coupling.Item2);
        }
    }
}
