/*
 * Writes a CSV trace to Izlaz.csv. Each ball state or sound level it receives produces one row of
 * current time, last ball position and the latest sound level of every surface. It has no internal
 * events, and delta_x returns false for every input.
 */
using DEVSsharp;
using RSIspit2018Jun.vectors;
using System.Collections.Generic;

namespace RSIspit2018Jun.models
{
    public class Printer : Atomic
    {
        /// <summary>
        /// Opened in init, which must run before any input arrives; the file is created or
        /// overwritten in the working directory.
        /// </summary>
        private System.IO.StreamWriter sw;

        public InputPort inPosVelPrinter;
        public List<InputPort> inZvukPrinteri;

        private Vector3D pozicija;
        /// <summary>
        /// Latest sound per surface, index-aligned with inZvukPrinteri and starting at zero.
        /// </summary>
        private List<double> zvukovi;

        public Printer(int brPovrsi, string name, TimeUnit tu) : base(name, tu)
        {
            inPosVelPrinter = AddIP("inPosVelPrinter");

            inZvukPrinteri = new List<InputPort>();
            for (int i = 0; i < brPovrsi; i++)
                inZvukPrinteri.Add(AddIP("inZvukPrinter" + i));

            pozicija = new Vector3D(0, 0, 0);
            zvukovi = new List<double>();
            for (int i = 0; i < brPovrsi; i++)
                zvukovi.Add(0);
        }

        public override bool delta_x(PortValue x)
        {
            if (x.port == inPosVelPrinter)
            {
                PositionVelocity posvel = (PositionVelocity)x.value;
                pozicija = posvel.Position;

                string s = Devs.TimeCurrent + "," +
                    pozicija.X + "," + pozicija.Y + "," + pozicija.Z;

                for (int i = 0; i < zvukovi.Count; i++)
                    s += "," + zvukovi[i];

                sw.WriteLine(s);
                sw.Flush();
            }

            for (int i = 0; i < zvukovi.Count; i++)
            {
                // Only the first matching sound port is updated and logged, then the loop stops.
                if (x.port == inZvukPrinteri[i])
                {
                    zvukovi[i] = (double)x.value;

                    string s = Devs.TimeCurrent + "," +
                    pozicija.X + "," + pozicija.Y + "," + pozicija.Z;

                    for (int j = 0; j < zvukovi.Count; j++)
                        s += "," + zvukovi[j];

                    sw.WriteLine(s);
                    sw.Flush();

                    break;
                }
            }

            return false;
        }

        public override void delta_y(ref PortValue y)
        {
        }

        public override void init()
        {
            sw = new System.IO.StreamWriter("Izlaz.csv");
            // The column names assume exactly two surfaces in this order, while the row width
            // follows the surface count given to the constructor.
            sw.WriteLine("Time,X,Y,Z,ZvukPod,ZvukTabla");
            sw.Flush();
        }

        public override double tau()
        {
            return double.MaxValue;
        }
    }
}
