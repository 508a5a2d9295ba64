/*
 * Checks Vector3D operators, products, angle and rotation against results worked out by hand.
 */
using RSIspit2018Jun.vectors;
using System;
using Xunit;

namespace RSIspit2018Jun.Tests
{
    public class Vector3DTests
    {
        [Fact]
        public void VectorMaths()
        {
            Vector3D a = new Vector3D(1, 2, 3);
            Vector3D b = new Vector3D(4, -5, 6);

            Assert.True(a + b == new Vector3D(5, -3, 9));
            Assert.True(a - b == new Vector3D(-3, 7, -3));
            Assert.True(a * 2 == new Vector3D(2, 4, 6));
            Assert.True(a != b);
            // 1·4 + 2·(−5) + 3·6 = 12.
            Assert.Equal(12, a.DotProduct(b), 9);
            // (2·6 − 3·(−5), 3·4 − 1·6, 1·(−5) − 2·4) = (27, 6, −13).
            Assert.True(a.CrossProduct(b) == new Vector3D(27, 6, -13));
            Assert.Equal(Math.PI / 2, new Vector3D(1, 0, 0).AngleBetween(new Vector3D(0, 3, 0)), 9);
            // The axis here has length 2, yet x still turns a quarter turn onto y,
            // counterclockwise as seen from the axis tip.
            Assert.True(new Vector3D(1, 0, 0).FreeRotate(new Vector3D(0, 0, 2), Math.PI / 2) == new Vector3D(0, 1, 0));
            Assert.True(new Vector3D(0, 1, 0).FreeRotate(new Vector3D(1, 0, 0), Math.PI / 2) == new Vector3D(0, 0, 1));
        }
    }
}
