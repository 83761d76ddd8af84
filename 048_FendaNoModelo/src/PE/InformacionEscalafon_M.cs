/*
 * Grade with its fiscal effect date and administrative act number and date; both dates are
 * nullable.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class InformacionEscalafon_M
    {
        public string Grado { get; set; }
        public DateTime? FechaEfectosFiscales { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        
    }
}
