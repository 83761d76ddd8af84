/*
 * Aggregates one bono request: keys, the Bono_M record, documents, process log, personal info,
 * calculation, permission flags, service time, liquidation and act data. Documents and LogProceso
 * start as empty lists; every other reference starts null.
 */
using FendaNo.Modelo.PE;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class SolicitudBono_M
    {

        public PrestacionBono_M Prestacion { get; set; }
        public Bono_M Bono{ get; set; }
        public List<BonoDocumento> Documentos { get; set; } = new List<BonoDocumento>();
        public List<LogProcesoBono_MPE> LogProceso { get; set; } = new List<LogProcesoBono_MPE>();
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

        public TiemposDeServicioBonosTrasladosViewModel TiempoServicio { get; set; }
        /// <summary>
        /// LiquidacionPrestacion carries its own Prestacion, Bono and flags that repeat fields of
        /// this object; nothing here keeps the copies in step.
        /// </summary>
        public LiquidacionBono_M LiquidacionPrestacion { get; set; }
        public BonoActo_M BonoActo { get; set; }
        public bool ExisteDocPago { get; set; }
        
    }
}
