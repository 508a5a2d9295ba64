/*
 * Builds the ball-and-surfaces coupled model and runs it under SRTEngine. Its console input
 * callback lets the user type s, then a line of three integers, to place the ball at a new
 * position. Any other input yields an empty PortValue.
 */
using DEVSsharp;
using RSIspit2018Jun.models;
using RSIspit2018Jun.vectors;
using System;
using System.Linq;

namespace RSIspit2018Jun
{
    class Program
    {
        static void Main(string[] args)
        {
            Igra igra = new Igra("Igra");
            SRTEngine sim = new SRTEngine(igra, 10000000, InputFunction);
            sim.RunConsoleMenu();
        }

        private static PortValue InputFunction(Devs model)
        {
            Igra igra = (Igra)model;

            // An empty line or end of input gives the default char, so the call falls through to
            // the empty result.
            Char c = (Console.ReadLine() ?? "").FirstOrDefault();


            if (c == 's')
            {
                String[] components = (Console.ReadLine() ?? "").Split(' ');
                if (components[0] == "")
                    return new PortValue(null, null);

                // Fewer than three space-separated parts, or a part that is not an integer, makes
                // this line throw.
                Vector3D v = new Vector3D(int.Parse(components[0]), int.Parse(components[1]), int.Parse(components[2]));

                return new PortValue(igra.inPositionIgra, v);
            }

            return new PortValue(null, null);
        }
    }
}
