/*
 * Describes one active employee as returned by PlantaActivaSe.FuncionariosActivos, filled property
 * by property from the active-staff stored procedure row.
 */
using System;

namespace EvbeLio.PP.Negocio.ServiciosEntidad
{
    class ModeloPersonalActivo
    {
        public string Cedula { get; set; }
        public string Apellido { get; set; }
        public string Nombre { get; set; }
        public string Direccion { get; set; }
        /// <summary>
        /// CodCiudad and CodArea are plain decimals taken directly from the source row.
        /// </summary>
        public decimal CodCiudad { get; set; }
        public string CiudadResidencia { get; set; }
        public decimal CodTipoContrato { get; set; }
        public string TipoContrato { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public string CodCentroCosto { get; set; }
        public string CentroCosto { get; set; }
        public string CodCargo { get; set; }
        public string Cargo { get; set; }
        public decimal? Sucursal { get; set; }
        public decimal CodArea { get; set; }
        public string NumeroContrato { get; set; }
        /// <summary>
        /// Read with .Value from the source column, so a row lacking a start date aborts the whole
        /// list and the error goes to the exception handler.
        /// </summary>
        public DateTime FechaInicioContrato { get; set; }
        public DateTime? FechaRetiro { get; set; }
    }
}
