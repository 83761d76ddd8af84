using System.Collections.Generic;
using EvbeLio.PP.Modelo.Cetil.Entity;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Historias laboral y salarial Cetil guardadas en base de datos de un empleado.
    /// </summary>
    public class CetilHistorias_M
    {
        public List<CetilHistoriaLaboral_MPP> HistorialLaboral { get; set; }
        public List<CetilHistoriaSalarial_MPP> HistorialSalarial { get; set; }
    }
}
