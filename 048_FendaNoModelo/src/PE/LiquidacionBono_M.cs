/*
 * Groups the data for a bono liquidation: prestación keys, the Bono_M record, personal info,
 * calculation, permission flags and linkage detail rows. It repeats the permission and step fields
 * of SolicitudBono_M.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class LiquidacionBono_M
    {
        public PrestacionBono_M Prestacion { get; set; }
        public Bono_M Bono{ get; set; }
        public PrestacionInfoBono_M PrestacionInfo { get; set; }
        public CalculoPrestacionBono_M CalculoBono { get; set; }
        public bool PuedeDesistir { get; set; }
        public bool PuedeEditar { get; set; }
        public bool PuedeGestionar { get; set; }
        public bool PuedeAdjuntar { get; set; }

        public bool AutorizaNotificacion { get; set; }
        public string TextoAutorizaNotificacion { get; set; }
        public decimal CodEstadoPaso { get; set; }
        public bool EsOrdenValido { get; set; }
        public string Observacion { get; set; }
        public string Suspendido { get; set; }
        /// <summary>
        /// LiqVinculacionDetLista starts empty, while every other reference starts null.
        /// </summary>
        public List<LiqVinculacionPreDet> LiqVinculacionDetLista { get; set; } = new List<LiqVinculacionPreDet>();
    }
}
