/*
 * Collects Fraccion spans in a list that starts empty. Spans are added one at a time or by copying
 * a sequence, and a single call can mark every stored span as applied.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.CL.Modelo
{
    public class FraccionesNormalizadas
    {
        public List<Fraccion> Fracciones { get; set; } = new List<Fraccion>();

        public void Agregar(DateTime fechaIni, DateTime fechaFin, bool aplicada)
        {
            Fracciones.Add(new Fraccion(fechaIni, fechaFin, aplicada));
        }

        /// <summary>
        /// Each item is copied into a new Fraccion through Agregar, so later changes to the source
        /// objects do not reach this list.
        /// </summary>
        public void AgregarRango(IEnumerable<Fraccion> fracciones)
        {
            foreach (var fraccion in fracciones)
                Agregar(fraccion.FechaIni, fraccion.FechaFin, fraccion.Aplicada);
        }

        public void MarcarComoAplicadas()
        {
            foreach (var f in Fracciones)
                f.Aplicada = true;
        }
    }
}
