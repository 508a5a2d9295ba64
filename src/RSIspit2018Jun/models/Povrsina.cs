/*
 * Models a rectangular surface that answers a ball hit by sending back a reflected, damped
 * velocity and a sound level. It then keeps emitting a decaying sound while the level stays above
 * eZ. Outputs queued in delta_x are sent one per zero-delay step before any decay step is taken.
 */
using DEVSsharp;
using RSIspit2018Jun.vectors;
using System;
using System.Collections.Generic;

namespace RSIspit2018Jun.models
{
    public class Povrsina : Atomic
    {
        public double a, b;
        private double kZ;
        private double eZ;
        private double alfa;
        /// <summary>
        /// p is the centre and n the normal; only +Z and +X normals produce a reflected velocity.
        /// </summary>
        public Vector3D p, n;

        private bool imaZvuk = false;
        private double zvuk = -1;

        private List<PortValue> buffer;

        public InputPort inUdaracPovrsina;
        public OutputPort outVelocityPovrsina;
        public OutputPort outZvukPovrsina;

        public Povrsina(double a, double b, Vector3D p, Vector3D n, string name, TimeUnit tu) : base(name, tu)
        {
            this.a = a;
            this.b = b;
            this.p = p;
            this.n = n;

            inUdaracPovrsina = AddIP("inUdaracPovrsina");
            outVelocityPovrsina = AddOP("outVelocityPovrsina");
            outZvukPovrsina = AddOP("outZvukPovrsina");
        }

        public override bool delta_x(PortValue x)
        {
            if (x.port == inUdaracPovrsina)
            {
                Vector3D velocity = (Vector3D)x.value;

                if (n == new Vector3D(0, 0, 1))
                {
                    // Flips the normal component and keeps 90% of the speed, so (2,0,-20) becomes
                    // (1.8,0,18).
                    Vector3D newVelocity = new Vector3D(velocity.X, velocity.Y, -velocity.Z) * 0.9;
                    buffer.Add(new PortValue(outVelocityPovrsina, newVelocity));
                }
                else if (n == new Vector3D(1, 0, 0))
                {
                    Vector3D newVelocity = new Vector3D(-velocity.X, velocity.Y, velocity.Z) * 0.9;
                    buffer.Add(new PortValue(outVelocityPovrsina, newVelocity));
                }

                // Sound is the absolute normal speed times kZ, so a floor hit at (2,0,-20) gives
                // 20, above eZ 1.5, and decay begins. It is computed for any normal, so a surface
                // with another normal sends sound but no velocity.
                zvuk = Math.Abs(velocity.DotProduct(n)) * kZ;
                imaZvuk = zvuk > eZ;
                buffer.Add(new PortValue(outZvukPovrsina, zvuk));

                return true;
            }
            return false;
        }

        public override void delta_y(ref PortValue y)
        {
            if (buffer.Count > 0)
            {
                y = buffer[0];
                buffer.RemoveAt(0);
            }
            else if (imaZvuk)
            {
                // Decays exponentially at rate alfa over the time since the last transition; once
                // the level is at or below eZ it is zeroed and decay stops.
                zvuk *= Math.Exp(-alfa * TimeElapsed);
                buffer.Add(new PortValue(outZvukPovrsina, zvuk));

                if (zvuk <= eZ)
                {
                    imaZvuk = false;
                    zvuk = 0;
                }
            }
        }

        public override void init()
        {
            kZ = 1;
            eZ = 1.5;
            alfa = 0.1;

            buffer = new List<PortValue>();
        }

        /// <summary>
        /// Returns zero while messages wait and stays passive when silent; otherwise it returns
        /// -ln(1 - eZ/zvuk)/alfa, which for zvuk 3 is -10 ln 0.5, about 6.93 s. Since imaZvuk holds
        /// only while zvuk &gt; eZ, the log argument stays between 0 and 1.
        /// </summary>
        public override double tau()
        {
            if (buffer.Count > 0)
                return 0;
            else if (!imaZvuk)
                return double.MaxValue;
            else
                return -1.0 / alfa * Math.Log(1 - eZ / zvuk);
        }

        public override string Get_s()
        {
            return "{ imaZvuk: " + imaZvuk + " zvuk: " + zvuk + "}";
        }
    }
}
