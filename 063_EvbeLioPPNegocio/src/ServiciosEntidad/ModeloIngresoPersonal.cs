/*
 * Carries one hire record built by PlantaActivaSe.IngresosDePersonal, with each property copied
 * from one upper-case column of the stored procedure's row.
 */
using System;

namespace EvbeLio.PP.Negocio.ServiciosEntidad
{
    class ModeloIngresoPersonal
    {
        public string Cedula { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        /// <summary>
        /// Non-nullable here because the mapping reads the source with .Value, so a row without a
        /// birth date makes the whole query fail into the exception handler.
        /// </summary>
        public DateTime FechaNacimiento { get; set; }
        public decimal? CodGenero { get; set; }
        public string Genero { get; set; }
        public string GrupoSanguineo { get; set; }
        public string Email { get; set; }
        public string NumeroCelular { get; set; }
        /// <summary>
        /// Filled from the source NIVELCONTRATACION column.
        /// </summary>
        public decimal CodNivelContratacion { get; set; }
        public string TipoContrato { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public string CodCentroCosto { get; set; }
        public string CentroCosto { get; set; }
        public decimal? Sucursal { get; set; }
        public string Compania { get; set; }
        public decimal CodArea { get; set; }
        public string CodCargo { get; set; }
        public string Cargo { get; set; }
        public decimal Salario { get; set; }
        public decimal CodVinculacionNovedad { get; set; }
        public string Novedad { get; set; }
        public string NumeroContrato { get; set; }
        public DateTime FechaInicioContrato { get; set; }
        /// <summary>
        /// Copied straight from a nullable source value, so it stays null when the row has no
        /// retirement date.
        /// </summary>
        public DateTime? FechaRetiro { get; set; }
        public DateTime? FechaCreacion { get; set; }
    }
}
