/*
 * Transfer-specific extensions of two base types: a view model that adds a detail list, and a
 * detail row that adds entity, day, contribution and capitalization figures.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TiemposDeServicioTrasladoViewModel : TiemposDeServicioViewModel
    {
        /// <summary>
        /// Starts as an empty list, so callers can add rows without a null check.
        /// </summary>
        public List<LiqVinculacionTrasladoPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionTrasladoPreDet>();
    }

    public class LiqVinculacionTrasladoPreDet : LiqVinculacionPreDet
    {
        public decimal CODENTIDAD { get; set; }
        public string NOMBRENTIDAD { get; set; }
        public int DIAS { get; set; }
        public decimal PORCENTAJEAPORTE { get; set; }
        public decimal APORTE { get; set; }
        public decimal IPC { get; set; }
        public decimal FACTORCAPITALIZACION { get; set; }
        public decimal APORTEACTUALIZADO { get; set; }
    }
}
