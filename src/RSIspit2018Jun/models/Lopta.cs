/*
 * Simulates a ball under constant gravity along -Z, advancing position and velocity analytically
 * over the elapsed time. It schedules its next internal event for when it has moved a distance eL
 * from its last update, so outPosVel carries a sampled trajectory. A surface velocity replaces v,
 * and an external position moves the ball and zeroes its velocity.
 */
using DEVSsharp;
using RSIspit2018Jun.vectors;
using System;
using System.Collections.Generic;

namespace RSIspit2018Jun.models
{
    /// <summary>
    /// Payload of outPosVel, read by the controller and the printer.
    /// </summary>
    public class PositionVelocity
    {
        public Vector3D Position { get; set; }
        public Vector3D Velocity { get; set; }
    }

    public class Lopta : Atomic
    {
        public double rL;
        private double eL;
        private Vector3D s;
        private Vector3D v;
        private Vector3D g;

        private List<PortValue> buffer;

        public InputPort inNewPosition;
        public InputPort inNewVelocity;
        public OutputPort outPosVel;
        
        public Lopta(String name, TimeUnit tu) : base(name, tu)
        {
            inNewPosition = AddIP("inNewPosition");
            inNewVelocity = AddIP("inNewVelocity");
            outPosVel = AddOP("outPosVel");
        }

        public override void init()
        {
            rL = 1;
            eL = 0.5;
            s = new Vector3D(2, 0, 2);
            v = new Vector3D(2, 0, 30);
            g = new Vector3D(0, 0, -9.81);

            // The initial state is queued so that it is emitted at time zero.
            buffer = new List<PortValue>() { new PortValue(outPosVel, new PositionVelocity { Position = s, Velocity = v }) };
        }

        public override double tau()
        {
            if (buffer.Count > 0)
                return 0;
            return GetTime();
        }

        public override bool delta_x(PortValue x)
        {
            if (x.port == inNewPosition)
            {
                // Position must be advanced before velocity because both formulas read the old v;
                // swapping the calls would integrate position with the already updated velocity.
                CalculateNewPosition();
                CalculateNewVelocity();
                // The queued state is the one just before the jump, so consumers see where the
                // ball was when it was moved.
                buffer.Add(new PortValue(outPosVel, new PositionVelocity { Position = s, Velocity = v }));

                // The ball restarts at rest at the position given in the input.
                s = (Vector3D)x.value;
                v = new Vector3D();
                return true;
            }
            else if (x.port == inNewVelocity)
            {
                CalculateNewPosition();
                CalculateNewVelocity();

                v = (Vector3D)x.value;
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
            else
            {
                // With nothing queued, the ball advances to now and queues its state; y is
                // untouched here, and the state goes out on the following zero-delay step.
                CalculateNewPosition();
                CalculateNewVelocity();
                buffer.Add(new PortValue(outPosVel, new PositionVelocity { Position = s, Velocity = v }));
            }
        }

        private void CalculateNewPosition()
        {
            // Computes s + v t + g t²/2; for example s (2,0,2), v (2,0,30) and t 0.1 give (2.2, 0,
            // 4.95095).
            s = s + v * TimeElapsed + g * TimeElapsed * TimeElapsed * 0.5;
        }

        private void CalculateNewVelocity()
        {
            v += g * TimeElapsed;
        }

        private double GetTime()
        {
            // Finds the first positive root of GetFunction. It steps by 0.001 from zero until the
            // squared displacement reaches eL², then runs Newton iterations until within 1e-6.
            // With v (2,0,30) the squared speed is 904, so the root lies near 0.5/sqrt(904), about
            // 0.0166 s.
            double xn = 0;
            while (GetFunction(xn) < 0)
                xn += 0.001;

            while (Math.Abs(GetFunction(xn)) > 1e-6)
            {
                double fn = GetFunction(xn);
                double fnprim = GetFunctionPrim(xn);

                xn = xn - fn / fnprim;
            }

            return xn;
        }

        private double GetFunction(double t)
        {
            // Squared length of the displacement v t + g t²/2 when g has only a Z component: |v|²
            // t² + v.Z g.Z t³ + g.Z² t⁴/4.
            double S = 0.25 * g.Z * g.Z * t * t * t * t + v.Z * g.Z * t * t * t + (v.X * v.X + v.Y * v.Y + v.Z * v.Z) * t * t;
            double R = eL * eL;

            return S - R;
        }

        private double GetFunctionPrim(double t)
        {
            // Derivative of GetFunction with respect to t, used as the Newton slope.
            return g.Z * g.Z * t * t * t + 3 * v.Z * g.Z * t * t + 2 * (v.X * v.X + v.Y * v.Y + v.Z * v.Z) * t;
        }
    }
}
