// Stand-in for the DEVS# library (namespace DEVSsharp), written for this project from how src/ calls it:
// the simulation engine, which runs a model in scaled real time from a console menu.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace DEVSsharp
{
    public class SRTEngine
    {
        private readonly Devs model;
        private readonly double endTime;
        private readonly Func<Devs, PortValue> inputFunction;
        private readonly List<Atomic> atomics = new List<Atomic>();
        private readonly List<Tuple<Port, Port>> couplings = new List<Tuple<Port, Port>>();

        private readonly object sync = new object();
        private readonly Stopwatch clock = new Stopwatch();
        private Thread runner;
        private bool running;
        private double scale = 1;
        private double clockStart;

        public SRTEngine(Devs model, double endTime, Func<Devs, PortValue> inputFunction)
        {
            this.model = model;
            this.endTime = endTime;
            this.inputFunction = inputFunction;

            Collect(model);
            Devs.TimeCurrent = 0;
            foreach (Atomic atomic in atomics)
            {
                atomic.init();
                Schedule(atomic);
            }
        }

        private void Collect(Devs devs)
        {
            if (devs is Atomic atomic)
                atomics.Add(atomic);
            else if (devs is Coupled coupled)
            {
                couplings.AddRange(coupled.couplings);
                foreach (Devs child in coupled.models)
                    Collect(child);
            }
        }

        private static void Schedule(Atomic atomic)
        {
            atomic.TimeLast = Devs.TimeCurrent;
            double ta = atomic.tau();
            atomic.TimeNext = ta == double.MaxValue || double.IsInfinity(ta) || double.IsNaN(ta)
                ? double.PositiveInfinity
                : Devs.TimeCurrent + ta;
        }

        private Atomic Imminent()
        {
            Atomic imminent = null;
            foreach (Atomic atomic in atomics)
                if (atomic.TimeNext <= endTime && (imminent == null || atomic.TimeNext < imminent.TimeNext))
                    imminent = atomic;
            return imminent;
        }

        private bool Step()
        {
            Atomic imminent = Imminent();
            if (imminent == null)
                return false;

            Devs.TimeCurrent = imminent.TimeNext;
            PortValue y = new PortValue(null, null);
            imminent.delta_y(ref y);
            Schedule(imminent);
            if (y.port != null)
                Send(y.port, y.value);
            return true;
        }

        private void Send(Port from, object value)
        {
            foreach (Tuple<Port, Port> coupling in couplings)
            {
                if (coupling.Item1 != from)
                    continue;
                if (coupling.Item2.Model is Atomic atomic)
                {
                    if (atomic.delta_x(new PortValue(coupling.Item2, value)))
                        Schedule(atomic);
                }
                else
                    Send(coupling.Item2, value);
            }
        }

        private double ClockTime()
        {
            return clockStart + clock.Elapsed.TotalSeconds * scale;
        }

        private void Run()
        {
            Pause();
            lock (sync)
            {
                running = true;
                clockStart = Devs.TimeCurrent;
                clock.Restart();
            }
            runner = new Thread(RunLoop) { IsBackground = true };
            runner.Start();
        }

        private void RunLoop()
        {
            while (true)
            {
                lock (sync)
                {
                    if (!running)
                        return;
                    Atomic imminent = Imminent();
                    double next = imminent == null ? endTime : imminent.TimeNext;
                    double wait = scale > 0 ? (next - ClockTime()) / scale : 0;
                    if (wait > 0)
                        Monitor.Wait(sync, TimeSpan.FromSeconds(Math.Min(wait, 1)));
                    else if (!Step())
                        running = false;
                }
            }
        }

        private void Pause()
        {
            lock (sync)
            {
                running = false;
                Monitor.PulseAll(sync);
            }
            runner?.Join();
            runner = null;
        }

        private void SetScale(double newScale)
        {
            lock (sync)
            {
                clockStart = ClockTime();
                clock.Restart();
                scale = newScale;
                Monitor.PulseAll(sync);
            }
        }

        private void Inject()
        {
            PortValue x = inputFunction(model);
            lock (sync)
            {
                if (running && scale > 0)
                {
                    double now = Math.Min(ClockTime(), endTime);
                    Atomic imminent;
                    while ((imminent = Imminent()) != null && imminent.TimeNext <= now)
                        Step();
                    Devs.TimeCurrent = Math.Max(Devs.TimeCurrent, now);
                }
                if (x.port != null)
                    Send(x.port, x.value);
                Monitor.PulseAll(sync);
            }
        }

        private void Print()
        {
            lock (sync)
            {
                Console.WriteLine("TimeCurrent: " + Devs.TimeCurrent);
                foreach (Atomic atomic in atomics)
                    Console.WriteLine(atomic.Name + ": " + atomic.Get_s());
            }
        }

        public void RunConsoleMenu()
        {
            Console.WriteLine("Commands: step, run, pause, scale X, inject, print, exit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string command = words.Length > 0 ? words[0] : "";
                if (command == "step")
                {
                    Pause();
                    lock (sync)
                        if (!Step())
                            Console.WriteLine("No event before the end time.");
                }
                else if (command == "run")
                    Run();
                else if (command == "pause")
                    Pause();
                else if (command == "scale" && words.Length > 1)
                    SetScale(double.Parse(words[1], CultureInfo.InvariantCulture));
                else if (command == "inject")
                    Inject();
                else if (command == "print")
                    Print();
                else if (command == "exit")
                    break;
                else if (command != "")
                    Console.WriteLine("Unknown command: " + line);
            }
            Pause();
        }
    }
}
