/*
 * Mutable three-component vector of doubles with length, dot and cross products, angle, axis-angle
 * rotation and arithmetic operators. Operators build a new instance and leave their operands
 * unchanged. Equality compares components within 1e-6 rather than by reference.
 */
using System;

namespace RSIspit2018Jun.vectors
{
    public class Vector3D
    {
        private double x;
        private double y;
        private double z;

        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
        public double Z
        {
            get
            {
                return z;
            }
            set
            {
                z = value;
            }
        }

        public Vector3D()
        {
            Init(0, 0, 0);
        }

        public Vector3D(double x, double y, double z)
        {
            Init(x, y, z);
        }

        public Vector3D(Vector3D v)
        {
            Init(v.x, v.y, v.z);
        }

        private void Init(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Euclidean length; (3,4,0) gives 5.
        /// </summary>
        public double Intensity()
        {
            return Math.Sqrt(x*x + y*y + z*z);
        }

        public double DotProduct(Vector3D v)
        {
            return x * v.x + y * v.y + z * v.z;
        }

        /// <summary>
        /// Right-handed cross product; (1,0,0) x (0,1,0) gives (0,0,1).
        /// </summary>
        public Vector3D CrossProduct(Vector3D v)
        {
            Vector3D newVector = new Vector3D();
            newVector.x = y * v.z - z * v.y;
            newVector.y = -x * v.z + z * v.x;
            newVector.z = x * v.y - y * v.x;

            return newVector;
        }

        /// <summary>
        /// Takes atan2 of |u x v| and u·v, so the result lies between 0 and π radians; (1,0,0) and
        /// (0,1,0) give π/2. If either vector has zero length, the result is NaN.
        /// </summary>
        public double AngleBetween(Vector3D v) // O(u,v)
        {
            Vector3D c = CrossProduct(v);
            double sina = c.Intensity() / (Intensity() * v.Intensity());
            double cosa = DotProduct(v) / (Intensity() * v.Intensity());

            return Math.Atan2(sina, cosa);
        }

        /// <summary>
        /// Rotates this vector by alfa radians about axis v with the right-handed Rodrigues
        /// rotation matrix. The axis is normalised first; since * returns a new vector, only the
        /// local v is rebound and the caller's axis is unchanged.
        /// </summary>
        public Vector3D FreeRotate(Vector3D v, double alfa)
        {
            v *= (1.0 / v.Intensity());

            Vector3D newVector = new Vector3D();

            newVector.x = (Math.Cos(alfa) + v.x * v.x * (1 - Math.Cos(alfa))) * x +
                (v.x * v.y * (1 - Math.Cos(alfa)) - v.z * Math.Sin(alfa)) * y +
                (v.x*v.z*(1-Math.Cos(alfa)) + v.y*Math.Sin(alfa)) * z;
            newVector.y = (v.y*v.x*(1-Math.Cos(alfa)) + v.z*Math.Sin(alfa))*x +
                (Math.Cos(alfa) + v.y*v.y*(1-Math.Cos(alfa)))*y +
                (v.y*v.z*(1-Math.Cos(alfa)) - v.x*Math.Sin(alfa))*z;
            newVector.z = (v.z*v.x*(1-Math.Cos(alfa)) - v.y*Math.Sin(alfa))*x +
                (v.z*v.y*(1-Math.Cos(alfa)) + v.x*Math.Sin(alfa))*y +
                (Math.Cos(alfa) + v.z*v.z*(1-Math.Cos(alfa)))*z;

            return newVector;
        }

        public static Vector3D operator +(Vector3D a, Vector3D b)
        {
            Vector3D c = new Vector3D(a);
            c.x += b.x;
            c.y += b.y;
            c.z += b.z;
            return c;
        }

        public static Vector3D operator -(Vector3D a, Vector3D b)
        {
            Vector3D c = new Vector3D(a);
           
            c.x -= b.x;
            c.y -= b.y;
            c.z -= b.z;

            return c;
        }

        public static Vector3D operator *(Vector3D a, double k)
        {
            Vector3D c = new Vector3D(a);
            c.x *= k;
            c.y *= k;
            c.z *= k;

            return c;
        }

        /// <summary>
        /// The tolerant comparison keeps tests such as the normal checks in the controller and
        /// surfaces stable under rounding; both operands must be non-null because their fields are
        /// read directly.
        /// </summary>
        public static bool operator ==(Vector3D a, Vector3D b)
        {
            if (Math.Abs(a.x - b.x) < 1e-6 &&
                Math.Abs(a.y - b.y) < 1e-6 &&
                Math.Abs(a.z - b.z) < 1e-6)
                return true;

            return false;
        }

        /// <summary>
        /// Exact negation of ==, using the same 1e-6 tolerance.
        /// </summary>
        public static bool operator !=(Vector3D a, Vector3D b)
        {
            if (Math.Abs(a.x - b.x) < 1e-6 &&
                Math.Abs(a.y - b.y) < 1e-6 &&
                Math.Abs(a.z - b.z) < 1e-6)
                return false;

            return true;
        }

        public override string ToString()
        {
            return "Vector3D("
                + x + ", " + y + ", " + z + ")";
        }
    }
}
