/*
 * Carries query data between screens and services. ConsultaFiltro holds an optional code plus its
 * result rows, ConsultaEditar holds the editable parts of one query, and ConsultaEjecutar holds
 * the parameters and entity names for a run. All are plain property bags with no logic, so any
 * check on values belongs to the code that fills them.
 */
using FendaNo.Modelo.FM;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class ConsultaFiltro
    {
        /// <summary>
        /// Nullable, so a search can be made with no code given; null stays distinct from 0.
        /// </summary>
        public decimal? CodConsulta { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<ConsultaFiltroItem> ResultadoFiltro { get; set; }
    }
    public class ConsultaFiltroItem
    {
        public decimal CodConsulta { get; set; }
        public string Consulta { get; set; }
        public string Origen { get; set; }
    }
    public class ConsultaEditar
    {
        public decimal CodConsulta { get; set; }
        public string Consulta { get; set; }
        public string CampoSelect { get; set; }
        public string CampoFrom { get; set; }
        public string CampoWhere { get; set; }
        public string CampoOrderBy { get; set; }
        public string Rol { get; set; }
        public decimal CodConsultaOrigen { get; set; }
    }


    public class ConsultaEjecutar
    {
        public decimal CodConsulta { get; set; }
        public decimal CodConsultaOrigen { get; set; }
        public List<ConsultaParametro> ParametroLista { get; set; }
        /// <summary>
        /// Lista de entidades a consultar. Las instrucciones específicas se implementan en el Servicio del reporte.
        /// </summary>
        public List<String> EntidadLista { get; set; }
    }

    public class ConsultaParametro
    {
        public decimal CodParametro { get; set; }
        public string Parametro { get; set; }
        public decimal Orden { get; set; }
        public string TipoControl { get; set; }
        public string TipoDato { get; set; }
        public Dictionary<string, string> Lista { get; set; }
        public string ValorDefecto { get; set; }
        public string Valor { get; set; }
        /// <summary>
        /// A settable bool, unlike the computed ESOCULTO on ConsultaParametro_MFM, so whoever fills
        /// it decides its value.
        /// </summary>
        public bool EsOculto { get; set; }
    }
}
