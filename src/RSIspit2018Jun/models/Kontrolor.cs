/*
 * Detects contact between the ball and each surface from every position-velocity message the ball
 * emits. On contact it queues the ball's velocity on the output paired with the touched surface.
 * Only surfaces whose normal is +Z or +X are tested, and queued hits go out one per zero-delay
 * step.
 */
using DEVSsharp;
using RSIspit2018Jun.vectors;
using System.Collections.Generic;

namespace RSIspit2018Jun.models
{
    public class Kontrolor : Atomic
    {
        public InputPort inPosVelKontrolor;
        public List<OutputPort> outUdaracKontrolori;

        private List<PortValue> buffer;
        /// <summary>
        /// Used only to read the ball radius rL.
        /// </summary>
        private Lopta lopta;
        private List<Povrsina> povrsine;

        private bool flag = false;
        
        public Kontrolor(Lopta lopta, List<Povrsina> povrsine, string name, TimeUnit tu) : base(name, tu)
        {
            this.lopta = lopta;
            this.povrsine = povrsine;

            inPosVelKontrolor = AddIP("inPosVelKontrolor");
            
            outUdaracKontrolori = new List<OutputPort>();
            for (int i = 0; i < povrsine.Count; i++)
                outUdaracKontrolori.Add(AddOP("outUdaracKontrolor" + i));
        }

        public override bool delta_x(PortValue x)
        {
            if (x.port == inPosVelKontrolor)
            {
                PositionVelocity pos = (PositionVelocity)x.value;

                for (int i = 0; i < povrsine.Count; i++)
                {
                    // A hit on the +Z surface needs the ball to straddle its plane, with the
                    // bottom at or below it and the top strictly above, and the centre inside the
                    // a by b footprint. For example, with rL 1 and the floor at Z 0, a centre at Z
                    // 0.8 gives -0.2 <= 0 and 1.8 > 0, so it counts.
                    if (povrsine[i].n == new Vector3D(0, 0, 1))
                    {
                        if (pos.Position.Z - lopta.rL <= povrsine[i].p.Z &&
                        pos.Position.Z + lopta.rL > povrsine[i].p.Z &&
                        pos.Position.X >= povrsine[i].p.X - povrsine[i].a / 2 &&
                        pos.Position.X <= povrsine[i].p.X + povrsine[i].a / 2 &&
                        pos.Position.Y >= povrsine[i].p.Y - povrsine[i].b / 2 &&
                        pos.Position.Y <= povrsine[i].p.Y + povrsine[i].b / 2)
                        {
                            buffer.Add(new PortValue(outUdaracKontrolori[i], pos.Velocity));
                            // Returns at the first surface hit, so at most one hit is queued per
                            // message even if the ball touches both surfaces.
                            return true;
                        }
                        
                    }
                    else if(povrsine[i].n == new Vector3D(1, 0, 0))
                    {
                        // The +X board is tested the same way, with X as the crossing axis, a
                        // spanning Y and b spanning Z.
                        if (pos.Position.X - lopta.rL <= povrsine[i].p.X &&
                        pos.Position.X + lopta.rL > povrsine[i].p.X &&
                        pos.Position.Y >= povrsine[i].p.Y - povrsine[i].a / 2 &&
                        pos.Position.Y <= povrsine[i].p.Y + povrsine[i].a / 2 &&
                        pos.Position.Z >= povrsine[i].p.Z - povrsine[i].b / 2 &&
                        pos.Position.Z <= povrsine[i].p.Z + povrsine[i].b / 2)
                        {
                            buffer.Add(new PortValue(outUdaracKontrolori[i], pos.Velocity));
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Emits the oldest queued hit; when nothing is queued, y is left as passed in.
        /// </summary>
        public override void delta_y(ref PortValue y)
        {
            if (buffer.Count > 0)
            {
                y = buffer[0];
                buffer.RemoveAt(0);
            }
        }

        public override void init()
        {
            buffer = new List<PortValue>();
        }

        /// <summary>
        /// Zero while hits are waiting so they leave at once; otherwise the model stays passive
        /// until the next input.
        /// </summary>
        public override double tau()
        {
            if (buffer.Count > 0)
                return 0;
            return double.MaxValue;
        }
    }
}
