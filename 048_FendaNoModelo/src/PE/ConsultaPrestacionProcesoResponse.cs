
/*
 * Returns the progress of one prestación: four dates that may each be null, identifying strings
 * for the person, the administrative act, the entity and the filing, a list of ProcesoPasoMD steps
 * and a list of ProcesoPrestacion_MPE records.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionProcesoResponse
    {
        public DateTime? FechaRadicacion { get; set; }
        public DateTime? FechaActoAdministrativo { get; set; }
        public DateTime? FechaRecepcionGALBEDEX { get; set; }
        public DateTime? FechaPago { get; set; }
        public List<ProcesoPasoMD> ProcesoPasoLista { get; set; }
        public string Nombres { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string TipoPrestacion { get; set; }
        public string NumeroActoAdministrativo { get; set; }
        public string Entidad { get; set; }
        public string NumeroRadicado { get; set; }
        public List<FendaNo.Modelo.Particular.PE.ProcesoPrestacion_MPE> ProcesoPrestacionLista { get; set; }
    }
}
