/*
 * Same request layout for certificates: an empty partial class, a filter model by entity,
 * employee, document, person type and Vigencia with request rows, and an API payload listing
 * request codes.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public partial class CertificadoIngRet_M
    {
        

    }

    #region "Consultas Certificados Ingresos Retenciones"
    public class CertificadoIngRetFiltroViewModel
    {
        public CertificadoIngRetFiltroViewModel()
        {
			// Fills Peticiones with an empty list so views can iterate it; comando starts null.
			Peticiones = new List<PeticionArchivoCert_M>();
		}

        public decimal? CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public string NombreEmpleado { get; set; }
        public decimal? TipoPersona { get; set; }
        /// <summary>
        /// Vigencia is text, not a number or date.
        /// </summary>
        public string Vigencia { get; set; }

        #region Resultado Query Ejecutar Proceso 

        public List<PeticionArchivoCert_M> Peticiones { get; set; }
		public string comando { get; set; }

		#endregion
		

	}
    public class PeticionArchivoCert_M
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
	public class PeticionArchivoConsultaApi
    {
		/// <summary>
		/// Not initialised, so it stays null unless the caller sets it.
		/// </summary>
		public List<decimal> Peticiones { get; set; }
		public decimal CodEntidad { get; set; }
	}
	#endregion
}
