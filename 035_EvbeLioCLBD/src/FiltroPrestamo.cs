/*
 * Adds an ordering list to the Filtro base class.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.HG.BD;
using System.Collections.Generic;

namespace EvbeLio.CL.BD
{
    public class FiltroPrestamo : Filtro
    {
        /// <summary>
        /// Holds FiltroDetallePrestamo.Miembros values and stays null until assigned.
        /// </summary>
        public List<FiltroDetallePrestamo.Miembros> OrderBy { get; set; }
    }
}
