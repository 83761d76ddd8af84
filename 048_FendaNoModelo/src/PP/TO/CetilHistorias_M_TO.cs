using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Historia laboral traida de Cetil para un empleado. HistorialLaboral queda null hasta que se asigna.
    /// </summary>
    public class CetilHistorias_M_TO
    {
        public List<CetilHistoriaLaboral_MPP_TO> HistorialLaboral { get; set; }
    }

    /// <summary>
    /// Un periodo de la historia laboral Cetil (CETILHISTORIALABORAL_TPP), llave CODEMPLEADO y CONSECUTIVO.
    /// FECHAFIN null es un periodo abierto.
    /// </summary>
    public class CetilHistoriaLaboral_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
    }

    /// <summary>
    /// Un periodo de la historia salarial Cetil (CETILHISTORIASALARIAL_TPP), misma llave que la laboral.
    /// </summary>
    public class CetilHistoriaSalarial_MPP_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
