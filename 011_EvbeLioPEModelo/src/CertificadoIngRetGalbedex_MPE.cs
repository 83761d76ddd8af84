/*
 * Collects the shapes used around certificate requests: a filter model with its result lists, a
 * request model with person-type and document data, list rows, and result containers.
 * LiquidacionDetalle is the shared line type. ConsolidadoPrestacionResultado uses it for two
 * lists, and LiquidacionResultado and LiquidacionResultadoPension both use it, differing only in
 * their key field.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    public class CertificadoIngRetGalbedex_M
    {
                
    }

    public class CertificadoIngRetFiltroViewModel
    {
        public decimal CodEmpleado { get; set; }
        public string Vigencia { get; set; }
        public decimal NumDocumento { get; set; }
        public decimal? CodTipoDocumentoBeneficiario { get; set; }
        public string NumDocumentoBeneficiario { get; set; }
        /// <summary>
        /// Certificados starts null while Peticiones is created empty, so only Peticiones can take
        /// new items without first assigning a list.
        /// </summary>
        public List<CertificadoIngRetItem> Certificados { get; set; }
        public List<PeticionArchivoCert_M> Peticiones { get; set; } = new List<PeticionArchivoCert_M>();
    }

    public class CertificadoIngRetPeticionViewModel
    {
        /// <summary>
        /// When TipoPersona is not set it holds the enum's zero value, so a model built without it
        /// still carries a person type.
        /// </summary>
        public EnumTipoPersonaFiltroCertIngRet TipoPersona { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string Vigencia { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string NumDocumentoBeneficiario { get; set; }
        public decimal? CodTipoDocumentoBeneficiario { get; set; }
        /// <summary>
        /// UsuarioExterno is named with its full namespace, so it needs no using directive here.
        /// </summary>
        public EvbeLio.HG.Modelo.UsuarioExterno_M UsuarioExterno { get; set; }
    }

    public class CertificadoIngRetItem
    {
        public decimal CodPeticion { get; set; }
        public DateTime Fecha { get; set; }
        public string Peticion { get; set; }
        public string Vigencia { get; set; }
        public string Estado { get; set; }
        public string DetalleEstado { get; set; }
    }

    public class VigenciaItem
    { 
        public string Vigencia { get; set; }      
        public string Valor { get; set; }        
    }

    public class ConsolidadoPrestacionResultado
    {
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// Liquidation and deduction lines use the same type but sit in separate lists; both lists
        /// start null.
        /// </summary>
        public List<LiquidacionDetalle> DetallesLiquidacion { get; set; }
        public List<LiquidacionDetalle> DetallesDeduccion { get; set; }
    }

    public class LiquidacionResultado
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public List<LiquidacionDetalle> Detalles { get; set; }
    }

    public class LiquidacionResultadoPension
    {
        public decimal NumVinculacion { get; set; }
        public List<LiquidacionDetalle> Detalles { get; set; }
    }

    public class LiquidacionDetalle
    {
        public string CODIGO { get; set; }
        public string CONCEPTO { get; set; }
        /// <summary>
        /// Nothing here applies NATURALEZA to VALOR; the amount is stored as given and the string
        /// sits beside it.
        /// </summary>
        public decimal VALOR { get; set; }
        public string NATURALEZA { get; set; }
    }

    public class PeticionArchivoCert_M
    {
        public decimal CodPeticion { get; set; }
        /// <summary>
        /// FechaIni is nullable, unlike Fecha on CertificadoIngRetItem, so a request row can exist
        /// without a start date.
        /// </summary>
        public DateTime? FechaIni { get; set; }
        public string Peticion { get; set; }
        public string Estado { get; set; }
        public string EstadoDescripcion { get; set; }
        public string Archivo { get; set; }
        public bool Descargar { get; set; }
        /// <summary>
        /// Parameters starts null and holds values of any type under string keys, so a dictionary
        /// must be assigned before entries are added.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }
    }
    
}
