/*
 * Carries filter values (an entity, optional employee and novelty codes, and the FechaIni to
 * FechaFin range) plus an AfiliadoCotizante_MFM result list that starts empty rather than null.
 */
using FendaNo.Modelo.Particular.FM;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class AfiliadoCotizanteFiltroViewModel
    {
        public decimal CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodNovedad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public List<AfiliadoCotizante_MFM> AfiliadoCotizanteLista { get; set; } = new List<AfiliadoCotizante_MFM>();
    }
}
