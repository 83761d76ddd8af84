/*
 * Filter-and-result models: each Filtro class holds search criteria and returns matching rows in
 * its FiltroLista. CronogramaFiltro_M also carries a BancoLista and a pair of Asignar fields,
 * which are separate from its own CodCronogramaFiltro and CodNomina. CronogramaItemSeleccionado_M
 * holds the fields of one chosen row. The Embargo and Cooperativa pairs have the same shape.
 */
using System.Collections.Generic;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    public partial class CronogramaFiltro_M
    {
        public string CodCronogramaFiltro { get; set; }
        public string CodNomina { get; set; }
        /// <summary>
        /// Nullable criteria let "not filtered" (null) differ from a real code of 0.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEsquema { get; set; }
        public decimal? CodBanco { get; set; }
        public string Estado { get; set; }
        public string TipoBusqueda { get; set; }
        public string CodCronogramaAsignar { get; set; }
        public string CodNominaAsignar { get; set; }
        public string CodTipoCuenta { get; set; }
        public List<CronogramaItem_M> FiltroLista { get; set; }
        /// <summary>
        /// BancoLista is a list of Banco_MH rows kept apart from the FiltroLista results.
        /// </summary>
        public List<Banco_MH> BancoLista { get; set; }
        public string EsFallecidoRegistraduria { get; set; }
    }    
    public partial class CronogramaItem_M
    {
        public string CodNomina { get; set; }
        public decimal CodProceso { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public string Empleado { get; set; }
        public string Esquema { get; set; }
        public string Banco { get; set; }
        public string Cronograma { get; set; }
        public string Estado { get; set; }
        public string TipoCuenta { get; set; }
    }
    /// <summary>
    /// Only the NumVinculacion, CodNomina and CodProceso of an item are carried here, together with
    /// a CodTipoCuenta code; the item itself holds TipoCuenta as text.
    /// </summary>
    public class CronogramaItemSeleccionado_M
    {
        public decimal NumVinculacion { get; set; }
        public string CodNomina { get; set; }
        public decimal CodProceso { get; set; }
        public string CodTipoCuenta { get; set; }
    }
    public class CronogramaFiltroEmbargo_M
    {
        public string CodCronogramaFiltro { get; set; }
        public string CodNomina { get; set; }
        public List<CronogramaItemEmbargo_M> FiltroLista { get; set; }

        /// <summary>
        /// Consultar, Asignar and Reversar are strings, not bools.
        /// </summary>
        public string Consultar { get; set; }
        public string Asignar { get; set; }
        public string Reversar { get; set; }
    }
    public class CronogramaItemEmbargo_M
    {
        public string CodNomina { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Estado { get; set; }
        public string Respuesta { get; set; }
    }

    /// <summary>
    /// This class matches the Embargo filter field for field, and its item class matches too, so a
    /// change to one pair's shape does not carry over to the other.
    /// </summary>
    public class CronogramaFiltroCooperativa_M
    {
        public string CodCronogramaFiltro { get; set; }
        public string CodNomina { get; set; }
        public List<CronogramaItemCooperativa_M> FiltroLista { get; set; }

        public string Consultar { get; set; }
        public string Asignar { get; set; }
        public string Reversar { get; set; }
    }
    public class CronogramaItemCooperativa_M
    {
        public string CodNomina { get; set; }
        public string NumeroDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string Estado { get; set; }
        public string Respuesta { get; set; }
    }

    
}
