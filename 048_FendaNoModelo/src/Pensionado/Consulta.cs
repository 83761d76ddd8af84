/*
 * Consulta_View gathers everything about one benefit consultation into a single object: personal
 * data, the benefit, its administrative act, and lists of settlement factors, salary and
 * employment history, beneficiaries, payments, payment deductions and documents. The other classes
 * in the file are the shapes of those sections and rows. None of them has behaviour, so a caller
 * fills the object and a view reads it. Each section also has a separate Mostrar string property
 * that is set on its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Pensionado
{
    public class Consulta_View
    {
        public DatosPersonales_View DatosPersonales { get; set; }
        public Prestacion_View Prestacion { get; set; }
        public ActoAdministrativo_View ActoAdministrativo { get; set; }
        /// <summary>
        /// List properties have no initializer, so each stays null until a caller assigns it; a
        /// reader that loops over them must allow for null.
        /// </summary>
        public List<Liquidacion_View> Liquidacion { get; set; }        
        public List<HistoriaSalarial_View> Salariales { get; set; }
        public List<HistoriaLaboral_View> Laborales { get; set; }
        public List<BeneficiarioItem_M> Beneficiarios { get; set; }
        public List<Mesada_Item> Mesadas { get; set; }
        public List<Mesada_Item> MesadasDescuentos { get; set; }
        public List<DocumentoPrestacion> Documentos { get; set; }
        /// <summary>
        /// The Mostrar strings have no fixed set of values here, and their names do not always
        /// match their sections: MostrarNovedadesLab goes with Laborales and
        /// MostrarHistoriaSalarial with Salariales.
        /// </summary>
        public String MostrarDatosPersonales { get; set; }
        public String MostrarPrestacion { get; set; }
        public String MostrarActoAdministrativo { get; set; }
        public String MostrarLiquidacion { get; set; }
        public String MostrarNovedadesLab { get; set; }
        public String MostrarHistoriaSalarial { get; set; }
        public String MostrarBeneficiarios { get; set; }
        public String MostrarMesadas { get; set; }
        public String MostrarMesadasDescuentos { get; set; }
        public String MostrarDocumentos { get; set; }
    }
    public class DatosPersonales_View
    {       
        public string Nombres { get; set; }        
        public string Apellidos { get; set; }        
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }        
        public string Telefono { get; set; }        
        public string Email { get; set; }                
        /// <summary>
        /// Codciudad is nullable and Ciudad is a separate string, so a city name can be filled in
        /// without a code, or the reverse.
        /// </summary>
        public decimal? Codciudad { get; set; }        
        public string Ciudad { get; set; }
        public string Direccion { get; set; }

    }
    public class Prestacion_View
    {        
        public decimal CodPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// These dates are nullable, so a date that was not loaded stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FechaSolicitud { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public decimal? ValorReconocido { get; set; }
        public DateTime? FechaEfectividad { get; set; }
        public DateTime? FechaStatus { get; set; }
        public String TipoPre { get; set; }
    }
    public class BeneficiarioItem_M
    {        
        public string NombreCompleto { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string Parentesco { get; set; }
        /// <summary>
        /// FechaNacimiento is not nullable, so a beneficiary loaded without a birth date shows
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FechaNacimiento { get; set; }
    }
    public class Liquidacion_View
    {
        public string CodFactor { get; set; }
        public decimal Valor { get; set; }
        public string Factor { get; set; }        
    }
    public class HistoriaSalarial_View
    {
        public string Entidad { get; set; }
        public DateTime FechaIni { get; set; }
        /// <summary>
        /// FechaFin is nullable while FechaIni is not, so a period with no end date recorded keeps
        /// FechaFin null.
        /// </summary>
        public DateTime? FechaFin { get; set; }
        public string Codconcepto { get; set; }
        public string Concepto { get; set; }
        public decimal Valor { get; set; }
        public decimal Basico { get; set; }
        public string TipoConcepto { get; set; }
    }
    public class HistoriaLaboral_View
    {        
        public string Entidad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Novedad { get; set; }
        public decimal Basico { get; set; }
    }
    public class ActoAdministrativo_View
    {   
        public decimal CodActo { get; set; }
        public decimal? CodPeticion { get; set; }
        /// <summary>
        /// ArchivoOriginal and ArchivoNombre are two separate names for the same act file, kept
        /// next to its Ruta.
        /// </summary>
        public string ArchivoOriginal { get; set; }
        public string ArchivoNombre { get; set; }
        public string Ruta { get; set; }
    }
    /// <summary>
    /// This row shape serves both Mesadas and MesadasDescuentos; Periodo is a string, not a date.
    /// </summary>
    public class Mesada_Item
    {
        public string CodConcepto { get; set; }
        public string Concepto { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public string Periodo { get; set; }
        public decimal Valor { get; set; }
    }
    public class DocumentoPrestacion
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public string NombreOriginal { get; set; }
        public string Ruta { get; set; }
        /// <summary>
        /// Existe is a decimal, not a bool, so callers compare it with a number.
        /// </summary>
        public decimal Existe { get; set; }
    }
}
