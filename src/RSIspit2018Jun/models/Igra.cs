/*
 * Assembles the coupled model from one ball, a floor, a board, a printer and a controller.
 * External positions go to the ball, and every ball state goes to both the printer and the
 * controller. The controller forwards a hit to the matching surface, which returns a new velocity
 * to the ball and a sound level to the printer.
 */
using DEVSsharp;
using RSIspit2018Jun.vectors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSIspit2018Jun.models
{
    public class Igra : Coupled
    {
        public InputPort inPositionIgra;

        public Igra(String name) : base(name)
        {
            inPositionIgra = AddIP("inPositionIgra");

            Lopta lopta = new Lopta("Lopta", TimeUnit.SECOND);
            // The floor gets double.MaxValue extents so the controller's footprint test accepts
            // any X and Y on it.
            Povrsina pod = new Povrsina(double.MaxValue, double.MaxValue, new Vector3D(0, 0, 0), new Vector3D(0, 0, 1), "Pod", TimeUnit.SECOND);
            Povrsina tabla = new Povrsina(25, 25, new Vector3D(0, 5, 5), new Vector3D(1, 0, 0), "Tabla", TimeUnit.SECOND);
            List<Povrsina> povrsine = new List<Povrsina>() { pod, tabla };
            Printer printer = new Printer(povrsine.Count, "Printer", TimeUnit.SECOND);
            Kontrolor kontrolor = new Kontrolor(lopta, povrsine, "Kontrolor", TimeUnit.SECOND);

            AddModel(lopta);
            AddModel(printer);
            AddModel(pod);
            AddModel(tabla);
            AddModel(kontrolor);

            AddCP(inPositionIgra, lopta.inNewPosition);
            AddCP(lopta.outPosVel, printer.inPosVelPrinter);
            AddCP(lopta.outPosVel, kontrolor.inPosVelKontrolor);

            // Index i pairs the controller's i-th output, surface i and the printer's i-th sound
            // input, so the list order here also fixes which CSV column (ZvukPod, ZvukTabla) each
            // surface's sound lands in.
            for (int i = 0; i < povrsine.Count; i++)
            {
                AddCP(kontrolor.outUdaracKontrolori[i], povrsine[i].inUdaracPovrsina);
                AddCP(povrsine[i].outVelocityPovrsina, lopta.inNewVelocity);
                AddCP(povrsine[i].outZvukPovrsina, printer.inZvukPrinteri[i]);
            }

            PrintCouplings();
        }
    }
}
