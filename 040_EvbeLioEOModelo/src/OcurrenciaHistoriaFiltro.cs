/*
 * Holds filter settings: single-value string filters, multi-value List<string> filters, a
 * FechaCorte, Columnas and Orden strings, an export flag and option strings for four dependencia
 * levels. All strings start null.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.EO.Modelo
{
    public class OcurrenciaHistoriaFiltro
    {
        public string Columnas { get; set; }
        public string Orden { get; set; }
        public string CodCargoTipo { get; set; }
        /// <summary>
        /// Non-nullable, so an unset FechaCorte is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FechaCorte { get; set; }
        /// <summary>
        /// None of the lists are initialized, so each is null until assigned and must be checked
        /// before iterating.
        /// </summary>
        public List<string> EstadosVacante { get; set; }
        public string CodOcurrencia { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string CodDependencia { get; set; }
        /// <summary>
        /// Levels 1 and 4 take a list of codes, while levels 2 and 3 take one string code each.
        /// </summary>
        public List<string> CodDependenciaTipoNivel1 { get; set; }
        public string CodDependenciaNivel2 { get; set; }
        public string CodDependenciaNivel3 { get; set; }
        public List<string> CodDependenciaTipoNivel4 { get; set; }
        public List<string> CodProyecto { get; set; }
        public List<string> CodTurno { get; set; }
        public List<string> CodCargoNivel { get; set; }
        public string Grado { get; set; }
        public List<string> CodNivelDicta { get; set; }
        public List<string> CodFuncion { get; set; }
        public string Reservada { get; set; }
        public string OcupacionFutura { get; set; }
        public string VacTempProrroga { get; set; }
        public string VacDefContinuidad { get; set; }
        public string FiltroSeleccionar { get; set; }
        public string FiltroOrdenar { get; set; }
        public string FiltroNoResultados { get; set; }
        public bool chkExportar { get; set; }
        public string OpcionesDependenciaNivel1 { get; set; }
        public string OpcionesDependenciaNivel2 { get; set; }
        public string OpcionesDependenciaNivel3 { get; set; }
        public string OpcionesDependenciaNivel4 { get; set; }

    }
}
