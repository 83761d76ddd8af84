using System;
using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Historia salarial y liquidación de una sanción por mora (un trámite de otros trámites): los datos de otros trámites
    /// más el último salario del docente, el escenario de liquidación y las prestaciones de referencia con su prescripción.
    /// </summary>
    public class HistoriaSalarialSXMListas : HistoriaSalarialOTListas
    {
        public PrestacionOTCtrl_MPE CtrolOT { get; set; }
        public DateTime? FechaUltimoSalario { get; set; }
        public decimal? ValorUltimoSalario { get; set; }
        public List<PrestacionPrescripcionSXM> PrestacionPrescripcion { get; set; } = new List<PrestacionPrescripcionSXM>();
        public bool Prescribio { get; set; }
        public EscenarioSXM DatosEscenario { get; set; }
        public string Determinacion { get; set; }
        public string MensajeAceptar { get; set; }
        public string Observacion { get; set; }
    }
}
