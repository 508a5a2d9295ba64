/*
 * Runs the whole program through its console menu with scripted commands, then checks the rows it
 * writes to Izlaz.csv and the text it prints. Run swaps the console and working folder for each
 * call and restores them afterwards, leaving the printed text in output for the test that called
 * it. The tests step a thrown ball, inject new ball positions and check the bounce position, the
 * floor sound's decay, free-fall timing, and that time never runs backward.
 */
using RSIspit2018Jun.models;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace RSIspit2018Jun.Tests
{
    // One class, so that xunit runs these one after another: the engine's time is static and every run writes Izlaz.csv.
    public class SimulationTests
    {
        /// <summary>
        /// Set in the finally block, so it holds the latest run's console text even when reading or
        /// checking Izlaz.csv failed.
        /// </summary>
        private static string output;

        // Runs the program as a user does, typing the script's lines into its menu, in a fresh working folder.
        private static double[][] Run(string script)
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            string oldFolder = Directory.GetCurrentDirectory();
            StringWriter printed = new StringWriter();
            try
            {
                // Makes double.Parse read dots as decimal points on any machine; this setting is
                // not undone afterwards.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                // A new empty folder for each run means File.ReadAllLines sees only this run's
                // Izlaz.csv, never one left by an earlier test.
                Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
                Console.SetIn(new StringReader(script));
                Console.SetOut(printed);
                // Calls Main with an empty argument array; with Console.In replaced, the script
                // supplies every line the program reads, and the run ends at exit or where the
                // script runs out.
                typeof(Igra).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

                string[] lines = File.ReadAllLines("Izlaz.csv");
                // Fixes the column indexes used below: 0 is time, 1 to 3 are X, Y and Z, 4 is the
                // floor sound and 5 is the board sound.
                Assert.Equal("Time,X,Y,Z,ZvukPod,ZvukTabla", lines[0]);
                return lines.Skip(1).Select(l => l.Split(',').Select(double.Parse).ToArray()).ToArray();
            }
            finally
            {
                output = printed.ToString();
                Directory.SetCurrentDirectory(oldFolder);
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
        }

        private static string Steps(int count)
        {
            return string.Concat(Enumerable.Repeat("step\n", count));
        }

        [Fact]
        public void ThrownBallBouncesOffTheFloorWithADecayingSound()
        {
            double[][] rows = Run(Steps(800) + "exit\n");

            // At time 0 the ball is logged at (2, 0, 2) with both sounds silent.
            Assert.Equal(new double[] { 0, 2, 0, 2, 0, 0 }, rows[0]);
            int hit = Array.FindIndex(rows, r => r[4] > 0);
            Assert.Equal(6.156, rows[hit][0], 3);
            Assert.Equal(14.31, rows[hit][1], 2);
            Assert.Equal(0.80, rows[hit][3], 2);
            Assert.Equal(30.39, rows[hit][4], 2);
            // The row after the hit has a larger Z, so the ball is moving up again.
            Assert.True(rows[hit + 1][3] > rows[hit][3]);
            double next = rows.Skip(hit).First(r => r[4] != rows[hit][4])[4];
            // The floor sound's next distinct value is 1.5 lower, for example 30.39 followed by
            // 28.89.
            Assert.Equal(rows[hit][4] - 1.5, next, 6);
        }

        [Fact]
        public void PrintShowsTheFloorSoundAfterAHit()
        {
            Run(Steps(400) + "print\nexit\n");

            Assert.Contains("Igra.inPositionIgra -> Lopta.inNewPosition", output);
            Assert.Contains("Pod: { imaZvuk: True zvuk: ", output);
        }

        [Fact]
        public void InjectWithoutSOrAPositionInjectsNothing()
        {
            double[][] without = Run(Steps(30) + "exit\n");

            // The lines after inject answer the program's questions: a first line other than s, an
            // empty first line, s followed by an empty position, or a script that ends right after
            // inject or s must all leave the rows the same as the baseline.
            Assert.Equal(without, Run(Steps(10) + "inject\nx\n" + Steps(20) + "exit\n"));
            Assert.Equal(without, Run(Steps(10) + "inject\n\n" + Steps(20) + "exit\n"));
            Assert.Equal(without, Run(Steps(10) + "inject\ns\n\n" + Steps(20) + "exit\n"));
            Assert.Equal(without, Run(Steps(30) + "inject\n"));
            Assert.Equal(without, Run(Steps(30) + "inject\ns\n"));
        }

        [Fact]
        public void InjectedBallFallsFromRestToTheFloor()
        {
            double[][] rows = Run(Steps(3) + "inject\ns\n5 0 10\n" + Steps(60) + "exit\n");

            int first = Array.FindIndex(rows, r => r[1] == 5);
            // A drop of 0.5 from rest takes t = sqrt(1 / 9.81) ≈ 0.319 s, since 0.5 = 9.81 t² / 2;
            // the first row after the injection, at Z 9.5 below the injected 10, comes that long
            // after the previous row.
            Assert.Equal(rows[first - 1][0] + Math.Sqrt(1 / 9.81), rows[first][0], 3);
            double[][] fall = rows.Skip(first).TakeWhile(r => r[4] == 0).ToArray();
            for (int i = 0; i < fall.Length; i++)
            {
                Assert.Equal(new double[] { 5, 0 }, fall[i].Skip(1).Take(2));
                // Each logged row in the fall is 0.5 lower: 9.5, 9.0, 8.5 and so on, until the
                // floor sound turns on.
                Assert.Equal(9.5 - 0.5 * i, fall[i][3], 1e-5);
                Assert.True(i == 0 || fall[i][0] > fall[i - 1][0]);
            }
            double[] hit = rows[first + fall.Length];
            Assert.True(hit[3] <= 1 && hit[4] > 0);
        }

        [Fact]
        public void BallDroppedAlongTheBoardHitsIt()
        {
            double[][] rows = Run("inject\ns\n0 0 10\n" + Steps(10) + "print\nexit\n");

            // A ball dropped at X 0 must be logged at Z 9, and the print must show the board
            // without sound.
            Assert.Contains(rows, r => r[1] == 0 && Math.Abs(r[3] - 9) < 1e-6);
            Assert.Contains("Tabla: { imaZvuk: False zvuk: 0}", output);
        }

        [Fact]
        public void LongRunOfTheThrownBallKeepsTimeGoingForward()
        {
            double[][] rows = Run(Steps(3000) + "print\nexit\n");

            // Equal times in consecutive rows pass; only a decrease fails.
            for (int i = 1; i < rows.Length; i++)
                Assert.True(rows[i][0] >= rows[i - 1][0], "time goes back at row " + i);
            Assert.True(rows.Last()[0] > 60);
            Assert.Contains("TimeCurrent: ", output);
        }
    }
}
