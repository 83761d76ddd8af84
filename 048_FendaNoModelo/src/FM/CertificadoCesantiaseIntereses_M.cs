/*
 * Empty partial class, plus a lookup model for one employee that carries file requests as
 * PeticionArchivoCertCes_M rows and a comando string.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public partial class CertificadoCesantiaseIntereses_M
    {
        

    }

    #region "Consulta Cesantias e Intereses"
    public class CertCesantiaseInteresesVM
    {
        /// <summary>
        /// Creates the request list, so it is empty rather than null until rows are added.
        /// </summary>
        public CertCesantiaseInteresesVM()
        {
            Peticiones = new List<PeticionArchivoCertCes_M>();
        }

        public decimal CodEmpleado { get; set; }
        public decimal? CodEntidad { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public string NombreEmpleado { get; set; }

        #region Resultado Query Ejecutar Proceso 

        public List<PeticionArchivoCertCes_M> Peticiones { get; set; }
        /// <summary>
        /// Lower-case string carried alongside Peticiones; nothing in this model fills it.
        /// </summary>
        public string comando { get; set; }

        #endregion


    }
    /// <summary>
    /// One file request with code, start date, text, state code and description, file name, a
    /// Descargar flag and CodConexion.
    /// </summary>
    public class PeticionArchivoCertCes_M
    {
        public decimal CodPeticion { get; set; }
        public DateTime? FechaIni { get; set; }
        public string Peticion { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
        public string Archivo { get; set; }
        public bool Descargar { get; set; }
        ////Para buscar el archivo generado 
        public string CodConexion { get; set; }

    }
        #endregion
}
